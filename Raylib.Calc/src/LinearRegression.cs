using System;

namespace Raylib.Calc
{

    /// <summary>
    /// Keeps only running sums, so Slope and YIntercept are least-squares results computed on
    /// demand.
    /// </summary>
    public struct LinearRegression
    {

        double n;   /* total # of data points */
        double s1;  /* sum of the x variables */
        double s2;  /* sum of the x^2 variables */
        double t0;	/* sum of the y variables */
        double t1;	/* sum of the x*y variables */

        public LinearRegression(double[] ys, double[] xs)
        {
            t0 = 0;
            t1 = 0;
            s1 = 0;
            s2 = 0;

            // A length mismatch throws; empty input gives n = 0 and both properties then divide
            // zero by zero.
            if (xs.Length != ys.Length) throw (new System.ArgumentException("xs and ys list not same size in Slope"));
            n = xs.Length;

            for (int I = 0; I < xs.Length; I++)
            {
                s1 = s1 + xs[I];
                s2 = s2 + xs[I] * xs[I];
                t0 = t0 + ys[I];
                t1 = t1 + xs[I] * ys[I];
            }

        }


        public double Slope
        {
            get
            {
                // The denominator is zero when all x values are equal, giving NaN or infinity
                // rather than an exception.
                return (n * t1 - s1 * t0) / (n * s2 - s1 * s1);
            }
        }

        public double YIntercept
        {
            get
            {
                return (s2 * t0 - s1 * t1) / (n * s2 - s1 * s1);
            }
        }
    }

}
