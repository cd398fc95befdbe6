/*
 * Event arguments that carry their own copy of a double array of temperatures.
 */
using System;

namespace Raylib.IO.Serial
{
    public class Mi_TempEventArgs : EventArgs
    {
        public double[] Temps;

        public Mi_TempEventArgs(double[] d)
        {
            // Because of the copy, later changes to d don't reach Temps, and a null d throws here.
            int l = d.GetLength(0);
            Temps = new double[l];
            for (int i = 0; i < l; i++)
            {
                Temps[i] = d[i];
            }
        }
    }
}
