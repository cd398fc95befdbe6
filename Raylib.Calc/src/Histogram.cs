/*
 * Counts the values of a two-dimensional short or float array into a caller-supplied histogram
 * array, whose length sets the number of equally wide buckets. The overloads chain together. The
 * short forms discard the range results. The dynamic forms find min and max with ArrayMinMax and
 * pass them on. The ranged forms clear the array and fill it. The array is reused rather than
 * reallocated, and the returned interval is the bucket width.
 */
using System;

namespace Raylib.Calc
{

    public class Histogram
    {
        #region pub methods
        /// <summary>
        /// Calculates Minimum and Maximum of a 2D array
        /// </summary>
        public static void ArrayMinMax(short[,] data, out int min, out int max)
        {
            // Sentinels let the first element replace both; on an empty array min stays
            // Int32.MaxValue and max stays Int32.MinValue.
            min = Int32.MaxValue;
            max = Int32.MinValue;

            // x walks dimension 0 and y walks dimension 1; the order of visits does not change the
            // result.
            for (int y = 0; y <= data.GetUpperBound(1); y++)
                for (int x = 0; x <= data.GetUpperBound(0); x++)
                {
                    min = Math.Min(data[x, y], min);
                    max = Math.Max(data[x, y], max);
                }

        }

        public static void ArrayMinMax(float[,] data, out float min, out float max)
        {
            min = Single.MaxValue;
            max = Single.MinValue;

            for (int y = 0; y <= data.GetUpperBound(1); y++)
                for (int x = 0; x <= data.GetUpperBound(0); x++)
                {
                    min = Math.Min(data[x, y], min);
                    max = Math.Max(data[x, y], max);
                }

        }
        #region Build Resolution identify
        public static void BuildHistogram(short[,] data, ref int[] histogram)
        {

            int min;
            int max;
            float interval;

            BuildHistogram(data, ref histogram, out min, out max, out interval);
        }

        public static void BuildHistogram(float[,] data, ref float[] histogram)
        {
            Single min;
            Single max;
            Single interval;

            BuildHistogram(data, ref histogram, out min, out max, out interval);
        }
        #endregion

        #region Build Histogram Dynamic
        public static void BuildHistogram(short[,] data, ref int[] histogram, out int min, out int max, out float interval)
        {
            // The range comes from the data itself and is handed back to the caller together with
            // the bucket width.
            ArrayMinMax(data, out min, out max);
            BuildHistogram(data, ref histogram, min, max, out interval);
        }
        public static void BuildHistogram(float[,] data, ref float[] histogram, out float min, out float max, out float interval)
        {
            ArrayMinMax(data, out min, out max);
            BuildHistogram(data, ref histogram, min, max, out interval);
        }
        #endregion

        #region  Build Histogram with defined ranges
        public static void BuildHistogram(short[,] data, ref int[] histogram, int min, int max, out float interval)
        {
            // Dividing by length - 1 rather than length makes max land exactly on the start of the
            // last bucket, so with truncation that bucket collects only values equal to max.
            interval = (max - min) / (float)(histogram.Length - 1);

            for (int I = 0; I < histogram.Length; I++)
            {
                // Counts grow with ++, so anything left from a previous call on the same array
                // must be cleared first.
                histogram[I] = 0;
            }

            int maxHistogramm = histogram.Length - 1;
            for (int y = 0; y <= data.GetUpperBound(1); y++)
                for (int x = 0; x <= data.GetUpperBound(0); x++)
                {
                    // Buckets are (max - min) / (length - 1) wide and truncated, so with min 0,
                    // max 100 and 11 buckets the width is 10; min falls in bucket 0 and max in
                    // the last bucket.
                    int indexer = (int)((data[x, y] - min) / interval);
                    // Values below min give negative indexes and values above max give indexes
                    // past the end; both are skipped rather than clamped, which matters when the
                    // caller passes a narrower range than the data.
                    if ((indexer >= 0 & indexer <= maxHistogramm))
                        histogram[indexer]++;
                }
        }

        public static void BuildHistogram(float[,] data, ref Single[] histogram, float min, float max, out float interval)
        {
            interval = (max - min) / (histogram.Length - 1);
            for (int I = 0; I < histogram.Length; I++)
            {
                histogram[I] = 0;
            }

            int maxHistogramm = histogram.Length - 1;
            for (int y = 0; y <= data.GetUpperBound(1); y++)
                for (int x = 0; x <= data.GetUpperBound(0); x++)
                {
                    // Unlike the short version this rounds, so each bucket is centred on min + k *
                    // interval: with min 0, max 1 and 11 buckets the interval is 0.1, and 0.04
                    // goes to bucket 0 while 0.06 goes to bucket 1.
                    int indexer = (int)Math.Round((data[x, y] - min) / interval);
                    if ((indexer >= 0 & indexer < histogram.Length))
                        histogram[indexer]++;
                }
        }
        #endregion
        #endregion
    }
}
