/*
 * Converts between floats and fixed-point integers scaled by 2 to the power q, parses hex strings
 * into integers, and maps DateTime values to and from a day count. Each float-to-integer
 * conversion scales by 2^q, rounds and clamps to the target type. Every array overload loops over
 * the scalar form, and each allocating overload sizes a result array and passes it to the matching
 * ref overload. QtoFloat reverses the scaling by dividing by 2^q. The DateTime pair shares
 * WindowsStartTime as day zero and SECONDS_PER_DAY to express the time of day as a fraction.
 */
using System;

namespace Raylib.Calc
{
	/// <summary>
	/// Functions for converting variables.
	/// </summary>
	public class Conversions
	{
		#region Qshort
		public static short Qshort(int q, float x)
		{
			// The scale is 2^q; for negative q the shifted value is inverted, so q = -2 gives
			// 0.25. Example with q = 8: x = 1.5 becomes 384, while x = 200 gives 51200, which
			// saturates to 32767.
			float divider = (ulong)1 << q;
			if(q < 0)
				divider = 1f / ((ulong)1 << -q);
			//Round the number.
			x = (float)Math.Round(x*divider);
			//Check saturation.
			if(x > short.MaxValue)
				return short.MaxValue;
			if(x < short.MinValue)
				return short.MinValue;
			// Math.Round on the double product rounds halves to even before the cast, so 2.5
			// becomes 2 and 3.5 becomes 4.
			return (short)x;
		}
		///<summary>1 dimensional array conversion.</summary>
		public static void Qshort(int q, float[] x, ref short[] result)
		{
			// result must already hold at least x.Length elements; it is filled in place and never
			// resized.
			for(int i=0; i<x.Length; i++)
				result[i] = Qshort(q, x[i]);
		}
		public static short[] Qshort(int q, float[] x)
		{
			short[] result = new short[x.Length];
			Qshort(q, x, ref result);
			return result;
		}
		///<summary>2 dimensional array conversion.</summary>
		public static void Qshort(int q, float[,] x, ref short[,] result)
		{
			for(int dim1=0; dim1 <= x.GetUpperBound(0); dim1++)
				for(int dim2=0; dim2<=x.GetUpperBound(1); dim2++)
					result[dim1,dim2] = Qshort(q, x[dim1,dim2]);
		}
		///<summary>2 dimensional array conversion.</summary>
		public static short[,] Qshort(int q, float[,] x)
		{
			// GetUpperBound(n) + 1 is the length of dimension n, so the result has the same shape
			// as the source.
			short[,] result = new short[x.GetUpperBound(0)+1, x.GetUpperBound(1)+1];
			Qshort(q, x, ref result);
			return result;
		}
		#endregion
		#region Qushort
		public static ushort Qushort(int q, float x)
		{
			// Same scaling and rounding as Qshort, but the lower clamp is 0, so a negative input
			// such as -5 with q = 0 returns 0.
			float divider = (ulong)1 << q;
			if(q < 0)
				divider = 1f / ((ulong)1 << -q);
			//Round the number.
			x = (float)Math.Round(x*divider);
			//Check saturation.
			if(x > ushort.MaxValue)
				return ushort.MaxValue;
			if(x < ushort.MinValue)
				return ushort.MinValue;
			return (ushort)x;
		}
		///<summary>1 dimensional array conversion.</summary>
		public static void Qushort(int q, float[] x, ref ushort[] result)
		{
			for(int i=0; i<x.Length; i++)
				result[i] = Qushort(q, x[i]);
		}
		public static ushort[] Qushort(int q, float[] x)
		{
			ushort[] result = new ushort[x.Length];
			Qushort(q, x, ref result);
			return result;
		}
		///<summary>2 dimensional array conversion.</summary>
		public static void Qushort(int q, float[,] x, ref ushort[,] result)
		{
			for(int dim1=0; dim1 <= x.GetUpperBound(0); dim1++)
				for(int dim2=0; dim2<=x.GetUpperBound(1); dim2++)
					result[dim1,dim2] = Qushort(q, x[dim1,dim2]);
		}
		///<summary>2 dimensional array conversion.</summary>
		public static ushort[,] Qushort(int q, float[,] x)
		{
			ushort[,] result = new ushort[x.GetUpperBound(0)+1, x.GetUpperBound(1)+1];
			Qushort(q, x, ref result);
			return result;
		}
		#endregion
		#region Qto float
		/// <summary>
		/// Inverse of Qshort and Qushort: it divides by 2^q, so x = 384 with q = 8 gives 1.5. This
		/// overload takes (x, q), while the array overloads below take q first.
		/// </summary>
		public static float QtoFloat(int x, int q)
		{
			float divider = (ulong)1 << q;
			if(q < 0)
				divider = 1f / ((ulong)1 << -q);
			return x / divider;
		}
		public static void QtoFloat(int q, ushort[,] src, ref float[,] result)
		{
			for(int dim1=0; dim1 <= src.GetUpperBound(0); dim1++)
				for(int dim2=0; dim2<=src.GetUpperBound(1); dim2++)
				{
					// The divider is recomputed for each element by the same rule as the scalar
					// form, and results are written into a caller-allocated array of the source's
					// shape.
					float divider = (ulong)1 << q;
					if(q < 0)
						divider = 1f / ((ulong)1 << -q);
					result[dim1,dim2] = src[dim1,dim2] / divider;
				}
		}
		public static void QtoFloat(int q, short[,] src, ref float[,] result)
		{
			for(int dim1=0; dim1 <= src.GetUpperBound(0); dim1++)
				for(int dim2=0; dim2<=src.GetUpperBound(1); dim2++)
				{
					float divider = (ulong)1 << q;
					if(q < 0)
						divider = 1f / ((ulong)1 << -q);
					result[dim1,dim2] = src[dim1,dim2] / divider;
				}
		}
		public static void QtoFloat(int q, ushort[] src, ref float[] result)
		{
			for(int i=0; i <= src.GetUpperBound(0); i++)
			{
				float divider = (ulong)1 << q;
				if(q < 0)
					divider = 1f / ((ulong)1 << -q);
				result[i] = src[i] / divider;
			}
		}
		public static void QtoFloat(int q, short[] src, ref float[] result)
		{
			for(int i=0; i <= src.GetUpperBound(0); i++)
			{
				float divider = (ulong)1 << q;
				if(q < 0)
					divider = 1f / ((ulong)1 << -q);
				result[i] = src[i] / divider;
			}
		}
		#endregion
		#region Integers
		//Hex string to integer.
		public static int HexStrToInt(string s)
		{
			// Digits are read left to right, each shifting the running total four bits up: "1A"
			// gives 1, then 16 + 10 = 26. An empty string returns 0, and a non-hex character makes
			// Convert.ToByte throw a FormatException.
			int i;
			int result = 0;
			for(i=0; i<s.Length; i++)
				result = (result<<4) + Convert.ToByte(s.Substring(i, 1), 16);
			return result;
		}
		#endregion
		#region DateTime and conversions
		const double SECONDS_PER_DAY = 86400.0;
		private static DateTime WindowsStartTime = new DateTime(1899, 12, 30);
		public static double DateTimeToDouble(DateTime dateTime)
		{
			// Only the whole days come from the difference. The time of day is then rebuilt from
			// the clock fields and added as a fraction, so 18:00 adds 64800 / 86400 = 0.75.
			double d = (dateTime - WindowsStartTime).Days;
			TimeSpan t = new TimeSpan(0, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond);
			double dsecs = t.TotalSeconds;
			return d + dsecs / SECONDS_PER_DAY;
		}
		public static DateTime DoubleToDateTime(double x)
		{
			// The cast truncates toward zero to get the whole days, and the fractional rest is
			// turned back into seconds, so 2.75 gives two days plus 64800 seconds.
			double days = (int)x;  // whole days
			double dsecs = (x - days) * SECONDS_PER_DAY;  // remainder as time

			return WindowsStartTime.AddDays(days).AddSeconds(dsecs);
		}
		#endregion
	}
}
