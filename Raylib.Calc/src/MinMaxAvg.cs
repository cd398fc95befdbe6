/*
 * Holds the minimum, maximum and average of a one- or two-dimensional float or double array, found
 * in one pass by the calculate overloads that the array constructors call. Double input is
 * accumulated in double and narrowed to float only when stored. ModeVal picks one of the three by
 * an enum value.
 */
using System;

namespace Raylib.Calc
{
    /// <summary>
    /// Calculate Average, Min and Max in one structure
    /// </summary>


    public class MinMaxAvg
    {
        public float Min;
        public float Max;
        public float Avg;

        /// <summary>
        /// Uses the same sentinels calculate starts from; Avg stays 0.
        /// </summary>
        public MinMaxAvg()
        {
            Min = float.MaxValue;
            Max = float.MinValue;
        }
        public MinMaxAvg(float[] xs)
        {
            calculate(xs);
        }

        public MinMaxAvg(float[,] xs)
        {
            calculate(xs);
        }

        public MinMaxAvg(double[] xs)
        {
            calculate(xs);
        }

        public MinMaxAvg(double[,] xs)
        {
            calculate(xs);
        }

        /// <summary>
        /// Takes the given values as they are, with no check that Min &lt;= Avg &lt;= Max.
        /// </summary>
        public MinMaxAvg(float Min, float Max, float Avg)
        {
            this.Min = Min;
            this.Max = Max;
            this.Avg = Avg;
        }

        #region float version

        public void calculate(float[] xs)
        {
            // float.MinValue is the most negative float, not the smallest positive one, so any
            // input value replaces it.
            Min = float.MaxValue;
            Max = float.MinValue;

            float sum = 0;
            uint count = 0;

            foreach (float val in xs)
            {
                Min = Math.Min(val, Min);
                Max = Math.Max(val, Max);
                sum += val;
                count++;
            }

            // For {1, 2, 6}: sum 9, count 3, Avg 3. An empty array leaves count at 0, so Avg is
            // 0/0 = NaN and Min and Max keep their sentinels.
            Avg = sum / (float)count;
        }

        public void calculate(float[,] xs)
        {
            Min = float.MaxValue;
            Max = float.MinValue;

            float sum = 0;
            uint count = 0;

            foreach (float val in xs)
            {
                Min = Math.Min(val, Min);
                Max = Math.Max(val, Max);
                sum += val;
                count++;
            }

            Avg = sum / (float)count;
        }

        #endregion
        #region Double version

        public void calculate(double[] xs)
        {
            // Double locals keep the sum at double precision; only the final results are cast to
            // float.
            double Min2 = double.MaxValue;
            double Max2 = double.MinValue;

            double sum = 0;
            uint count = 0;

            foreach (double val in xs)
            {
                Min2 = Math.Min(val, Min2);
                Max2 = Math.Max(val, Max2);
                sum += val;
                count++;
            }

            double avg = sum / (double)count;

            // A double outside float range casts to infinity, so an empty array ends with Min =
            // +Infinity and Max = -Infinity here, unlike the float overloads.
            this.Min = (float)Min2;
            this.Max = (float)Max2;
            this.Avg = (float)avg;
        }

        public void calculate(double[,] xs)
        {
            double Min2 = double.MaxValue;
            double Max2 = double.MinValue;

            double sum = 0;
            uint count = 0;

            foreach (double val in xs)
            {
                Min2 = Math.Min(val, Min2);
                Max2 = Math.Max(val, Max2);
                sum += val;
                count++;
            }

            double avg = sum / (double)count;

            this.Min = (float)Min2;
            this.Max = (float)Max2;
            this.Avg = (float)avg;
        }

        #endregion

        public float ModeVal(MinMaxAvgMode mode)
        {
            switch (mode)
            {
                case MinMaxAvgMode.Min:
                    return Min;
                case MinMaxAvgMode.Max:
                    return Max;
                case MinMaxAvgMode.Avg:
                    return Avg;
                default:
                    // Any value other than the three listed gives NaN instead of throwing.
                    return (float.NaN);
            }
        }

        public override string ToString()
        {
            string s = $"Min={Min}, Max={Max}, Avg={Avg}";
            return "{" + s + "}";
        }
    }
}
