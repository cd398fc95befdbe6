using System;

namespace Raylib.Calc
{

	/// <summary>
	/// calculating class for minimum value, maximum value, average, standard derivation and limits
	/// </summary>
	public class Statistics
	{
		public double Min;								// Block or Image Minimum Value
		public double Max;								// Block or Image Maximum Value
		public double Delta;							// Block or Image Delta ( Max - Min )
		public double Avg;								// Block or Image Average Value
		public double StdDev;							// Block or Image Standard Deviation
		public double MinLimit;							// Block or Image Minimum Limit
		public double MaxLimit;							// Block or Image Maximum Limit
		public double DeltaLimit;						// Block or Image Delta of Limit

		/// <summary>
		/// The order matters: the standard deviation uses the Avg from the first call, and the
		/// limits use both Avg and StdDev.
		/// </summary>
		public Statistics(short[,] Data, double Sigma)
		{
			CalcMinMaxAvg( Data );
			CalcStdDev( Data );
			CalcLimits( Sigma );
		}
		public Statistics(ushort[,] Data, double Sigma)
		{
			CalcMinMaxAvg( Data );
			CalcStdDev( Data );
			CalcLimits( Sigma );
		}
		public Statistics(int[,] Data, double Sigma)
		{
			CalcMinMaxAvg( Data );
			CalcStdDev( Data );
			CalcLimits( Sigma );
		}
		public Statistics(float[,] Data, double Sigma)
		{
			CalcMinMaxAvg( Data );
			CalcStdDev( Data );
			CalcLimits( Sigma );
		}
		public Statistics(double[,] Data, double Sigma)
		{
			CalcMinMaxAvg( Data );
			CalcStdDev( Data );
			CalcLimits( Sigma );
		}
		public Statistics(ushort[] Data, double Sigma)
		{
			CalcMinMaxAvg( Data );
			CalcStdDev( Data );
			CalcLimits( Sigma );
		}
		public Statistics(int[] Data, double Sigma)
		{
			CalcMinMaxAvg( Data );
			CalcStdDev( Data );
			CalcLimits( Sigma );
		}

		public void CalcMinMaxAvg( short[,] Data )
		{
			// Delta must be computed after Min and Max are filled.
			CalcMinMaxAvg( Data, out Min, out Max, out Avg );
			Delta = Max - Min;
		}
		/// <summary>
		/// Uses the current Avg field, so CalcMinMaxAvg must run before this method on the same
		/// data.
		/// </summary>
		public void CalcStdDev( short[,] Data )
		{
			StdDev = CalcStdDev( Data, Avg );
		}

		public void CalcMinMaxAvg( ushort[,] Data )
		{
			CalcMinMaxAvg( Data, out Min, out Max, out Avg );
			Delta = Max - Min;
		}
		public void CalcStdDev( ushort[,] Data )
		{
			StdDev = CalcStdDev( Data, Avg );
		}
		public void CalcMinMaxAvg( ushort[] Data )
		{
			CalcMinMaxAvg( Data, out Min, out Max, out Avg );
			Delta = Max - Min;
		}
		public void CalcStdDev( ushort[] Data )
		{
			StdDev = CalcStdDev( Data, Avg );
		}

		public void CalcMinMaxAvg( int[,] Data )
		{
			CalcMinMaxAvg( Data, out Min, out Max, out Avg );
			Delta = Max - Min;
		}
		public void CalcStdDev( int[,] Data )
		{
			StdDev = CalcStdDev( Data, Avg );
		}

		public void CalcMinMaxAvg( int[] Data )
		{
			CalcMinMaxAvg( Data, out Min, out Max, out Avg );
			Delta = Max - Min;
		}
		public void CalcStdDev( int[] Data )
		{
			StdDev = CalcStdDev( Data, Avg );
		}

		public void CalcMinMaxAvg( float[,] Data )
		{
			CalcMinMaxAvg( Data, out Min, out Max, out Avg );
			Delta = Max - Min;
		}
		public void CalcStdDev( float[,] Data )
		{
			StdDev = CalcStdDev( Data, Avg );
		}
		public void CalcMinMaxAvg( double[,] Data )
		{
			CalcMinMaxAvg( Data, out Min, out Max, out Avg );
			Delta = Max - Min;
		}
		public void CalcStdDev( double[,] Data )
		{
			StdDev = CalcStdDev( Data, Avg );
		}

		public void CalcLimits( double SigmaFact )
		{
			// This is a symmetric band of SigmaFact standard deviations around the average.
			// Example: Avg 100, StdDev 5, factor 3 gives 85..115 and DeltaLimit 30.
			MinLimit = Avg - SigmaFact * StdDev;
			MaxLimit = Avg + SigmaFact * StdDev;
			DeltaLimit = MaxLimit - MinLimit;
		}

		/// <summary>
		/// clear all fields
		/// </summary>
		public void Clear()
		{
			Min = 0;
			Max = 0;
			Delta = 0;
			Avg = 0;
			StdDev = 0;
			MinLimit = 0;
			MaxLimit = 0;
			DeltaLimit = 0;
		}

		/// <summary>
		/// calulate average from a center block of image
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <param name="CenterBlockSize">edge length of center block</param>
		/// <returns>average value</returns>
		public static double CalcCenterAvg( short[,] Data, int CenterBlockSize )
		{
			// Sums into a long, so large blocks do not wrap.
			long				Sum=0;
			// The block edge is always odd, 2*(size/2)+1. Example: size 4 gives a 5×5 block of 25
			// values, and size 5 also gives 5×5.
			int				HalfCenterBlock = CenterBlockSize/2;
			// The first index is x and the second is y, matching Data[j,i] below. Example: a width
			// of 640 gives XCenter 320.
			int				XCenter = (Data.GetUpperBound(0)+1) / 2;
			int				YCenter = (Data.GetUpperBound(1)+1) / 2;			
			// The block must fit inside the array, otherwise the indexing throws
			// IndexOutOfRangeException.
			for ( int i=YCenter-HalfCenterBlock; i <= YCenter+HalfCenterBlock; i++ )
			{
				for ( int j=XCenter-HalfCenterBlock; j <= XCenter+HalfCenterBlock; j++ )
					Sum += Data[j,i];
			}
			HalfCenterBlock = 2*HalfCenterBlock + 1;
			return (double)Sum / (double)(HalfCenterBlock*HalfCenterBlock);
		}

		/// <summary>
		/// calculate average from whole image
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <returns>average</returns>
		public static double CalcAvg( short[,] Data )
		{
			long Sum=0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
					Sum += Data[j,i];
			}
			// With an empty array this is 0/0 in double and returns NaN.
			return (double)Sum / (double)Data.Length;
		}

		/// <summary>
		/// calculate average from whole vector
		/// </summary>
		/// <param name="Data">vector</param>
		/// <returns>average</returns>
		public static double CalcAvg( short[] Data )
		{
			long Sum=0;
			for ( int i=0; i<Data.Length; i++ ) Sum += Data[i];

			return (double)Sum / (double)Data.Length;
		}
		
		/// <summary>
		/// calculate minimum, maximum and average simultaneous
		/// </summary>
		/// <param name="Data">area</param>
		/// <param name="Min">minimum value in area</param>
		/// <param name="Max">maximum value in area</param>
		/// <param name="Avg">average value of area</param>
		public static void CalcMinMaxAvg( short[,] Data, out int Min, out int Max, out double Avg )
		{
			// Starts at the extremes of int, so an empty array returns Min Int32.MaxValue and Max
			// Int32.MinValue with Avg NaN.
			int MinV = Int32.MaxValue;
			int MaxV = Int32.MinValue;
			long Sum=0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
				{
					MinV = Math.Min( Data[j,i], MinV );
					MaxV = Math.Max( Data[j,i], MaxV );
					Sum += Data[j,i];
				}
			}
			Min = MinV;
			Max = MaxV;
			Avg = (double)Sum / (double)Data.Length;
		}

		/// <summary>
		/// calculate minimum, maximum and average simultaneous
		/// </summary>
		/// <param name="Data">area</param>
		/// <param name="Min">minimum value in area</param>
		/// <param name="Max">maximum value in area</param>
		/// <param name="Avg">average value of area</param>
		public static void CalcMinMaxAvg( short[,] Data, out double Min, out double Max, out double Avg )
		{
			int m, M;
			// The integer overload does the scan; this overload only widens its results to double.
			CalcMinMaxAvg( Data, out m, out M, out Avg );

			Min = (double)m;
			Max = (double)M;
		}

		/// <summary>
		/// calculates standard derivation of an area
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <param name="Avg">average value of area</param>
		/// <returns>standard derivation</returns>
		public static double CalcStdDev( short[,] Data, double Avg )
		{
			double	Sum = 0.0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
				{
					double diff = (double)Data[j,i] - Avg;
					Sum += diff*diff;
				}
			}
			// This is the population deviation, dividing by N rather than N-1. Avg must be the
			// mean of this same data.
			return Math.Sqrt( Sum / (double)Data.Length );
		}

		////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// calulate average from a center block of image
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <param name="CenterBlockSize">edge length of center block</param>
		/// <returns>average value</returns>
		public static double CalcCenterAvg( ushort[,] Data, int CenterBlockSize )
		{
			long				Sum=0;
			int				HalfCenterBlock = CenterBlockSize/2;
			int				XCenter = (Data.GetUpperBound(0)+1) / 2;
			int				YCenter = (Data.GetUpperBound(1)+1) / 2;			
			for ( int i=YCenter-HalfCenterBlock; i <= YCenter+HalfCenterBlock; i++ )
			{
				for ( int j=XCenter-HalfCenterBlock; j <= XCenter+HalfCenterBlock; j++ )
					Sum += Data[j,i];
			}
			HalfCenterBlock = 2*HalfCenterBlock + 1;
			return (double)Sum / (double)(HalfCenterBlock*HalfCenterBlock);
		}

		/// <summary>
		/// calculate average from whole image
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <returns>average</returns>
		public static double CalcAvg( ushort[,] Data )
		{
			long Sum=0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
					Sum += Data[j,i];
			}
			return (double)Sum / (double)Data.Length;
		}

		/// <summary>
		/// calculate average from whole vector
		/// </summary>
		/// <param name="Data">vector</param>
		/// <returns>average</returns>
		public static double CalcAvg( ushort[] Data )
		{
			long Sum=0;
			for ( int i=0; i<Data.Length; i++ ) Sum += Data[i];

			return (double)Sum / (double)Data.Length;
		}
		
		/// <summary>
		/// calculate minimum, maximum and average simultaneous
		/// </summary>
		/// <param name="Data">area</param>
		/// <param name="Min">minimum value in area</param>
		/// <param name="Max">maximum value in area</param>
		/// <param name="Avg">average value of area</param>
		public static void CalcMinMaxAvg( ushort[,] Data, out int Min, out int Max, out double Avg )
		{
			// The outputs are written directly as running values. An empty array leaves them at
			// the int extremes.
			Min = Int32.MaxValue;
			Max = Int32.MinValue;
			long Sum=0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
				{
					Min = Math.Min( Data[j,i], Min );
					Max = Math.Max( Data[j,i], Max );
					Sum += Data[j,i];
				}
			}
			Avg = (double)Sum / (double)Data.Length;
		}

		/// <summary>
		/// calculate minimum, maximum and average simultaneous
		/// </summary>
		/// <param name="Data">area</param>
		/// <param name="Min">minimum value in area</param>
		/// <param name="Max">maximum value in area</param>
		/// <param name="Avg">average value of area</param>
		public static void CalcMinMaxAvg( ushort[,] Data, out double Min, out double Max, out double Avg )
		{
			int m, M;
			CalcMinMaxAvg( Data, out m, out M, out Avg );

			Min = (double)m;
			Max = (double)M;
		}

		/// <summary>
		/// calculates standard derivation of an area
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <param name="Avg">average value of area</param>
		/// <returns>standard derivation</returns>
		public static double CalcStdDev( ushort[,] Data, double Avg )
		{
			double	Sum = 0.0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
				{
					double diff = (double)Data[j,i] - Avg;
					Sum += diff*diff;
				}
			}
			return Math.Sqrt( Sum / (double)Data.Length );
		}

		/// <summary>
		/// calculate minimum, maximum and average simultaneous
		/// </summary>
		/// <param name="Data">area</param>
		/// <param name="Min">minimum value in area</param>
		/// <param name="Max">maximum value in area</param>
		/// <param name="Avg">average value of area</param>
		public static void CalcMinMaxAvg( ushort[] Data, out double Min, out double Max, out double Avg )
		{
			int m, M;
			CalcMinMaxAvg( Data, out m, out M, out Avg );

			Min = (double)m;
			Max = (double)M;
		}

		/// <summary>
		/// calculate minimum, maximum and average simultaneous from vector
		/// </summary>
		/// <param name="Data">vector</param>
		/// <param name="Min">Minimum</param>
		/// <param name="Max">Maximum</param>
		/// <param name="Avg">Average</param>
		public static void CalcMinMaxAvg( ushort[] Data, out int Min, out int Max, out double Avg )
		{
			// ushort values widen to int for Math.Min and Math.Max, so all ushort values compare
			// correctly.
			Min = Int32.MaxValue;
			Max = Int32.MinValue;
			long Sum=0;

			for ( int i=0; i<Data.Length; i++ )
			{
				Min = Math.Min( Data[i], Min );
				Max = Math.Max( Data[i], Max );
				Sum += Data[i];
			}

			Avg = (double)Sum / (double)Data.Length;
		}
		
		/// <summary>
		/// calculates standard derivation of an vector
		/// </summary>
		/// <param name="Data">vector of data</param>
		/// <param name="Avg">average value of area</param>
		/// <returns>standard derivation</returns>
		public static double CalcStdDev( ushort[] Data, double Avg )
		{
			double	Sum = 0.0;
			for ( int i=0; i<Data.Length; i++ )
			{
				double diff = (double)Data[i] - Avg;
				Sum += diff*diff;
			}
			return Math.Sqrt( Sum / (double)Data.Length );
		}

		////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// calulate average from a center block of image
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <param name="CenterBlockSize">edge length of center block</param>
		/// <returns>average value</returns>
		public static double CalcCenterAvg( int[,] Data, int CenterBlockSize )
		{
			// Sums in double here, so large int blocks do not wrap.
			double			Sum=0;
			int				HalfCenterBlock = CenterBlockSize/2;
			int				XCenter = (Data.GetUpperBound(0)+1) / 2;
			int				YCenter = (Data.GetUpperBound(1)+1) / 2;			
			for ( int i=YCenter-HalfCenterBlock; i <= YCenter+HalfCenterBlock; i++ )
			{
				for ( int j=XCenter-HalfCenterBlock; j <= XCenter+HalfCenterBlock; j++ )
					Sum += Data[j,i];
			}
			HalfCenterBlock = 2*HalfCenterBlock + 1;
			return Sum / (double)(HalfCenterBlock*HalfCenterBlock);
		}

		/// <summary>
		/// calculate the sum of 2D values
		/// </summary>
		/// <param name="Data">values</param>
		public static long Sum( int[,] Data )
		{
			// Sums in long, and CalcAvg uses this sum, so large totals do not wrap.
			long Sum=0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
					Sum += Data[j,i];
			}
			return Sum;
		}
		/// <summary>
		/// calculate average from whole image
		/// </summary>
		/// <param name="Data">values</param>
		/// <returns>average</returns>
		public static double CalcAvg( int[,] Data )
		{
			return (double)Sum( Data ) / (double)Data.Length;
		}

		/// <summary>
		/// calculate minimum, maximum and average simultaneous
		/// </summary>
		/// <param name="Data">area</param>
		/// <param name="Min">minimum value in area</param>
		/// <param name="Max">maximum value in area</param>
		/// <param name="Avg">average value of area</param>
		public static void CalcMinMaxAvg( int[,] Data, out int Min, out int Max, out double Avg )
		{
			Min = Int32.MaxValue;
			Max = Int32.MinValue;
			long Sum=0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
				{
					Min = Math.Min( Data[j,i], Min );
					Max = Math.Max( Data[j,i], Max );
					Sum += Data[j,i];
				}
			}
			Avg = (double)Sum / (double)Data.Length;
		}

		/// <summary>
		/// calculate minimum, maximum and average simultaneous
		/// </summary>
		/// <param name="Data">area</param>
		/// <param name="Min">minimum value in area</param>
		/// <param name="Max">maximum value in area</param>
		/// <param name="Avg">average value of area</param>
		public static void CalcMinMaxAvg( int[,] Data, out double Min, out double Max, out double Avg )
		{
			int	 m, M;
			CalcMinMaxAvg( Data, out m, out M, out Avg );
			Min = (double)m;
			Max = (double)M;
		}

		/// <summary>
		/// calculates standard derivation of an area
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <param name="Avg">average value of area</param>
		/// <returns>standard derivation</returns>
		public static double CalcStdDev( int[,] Data, double Avg )
		{
			double	Sum = 0.0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
				{
					double diff = (double)Data[j,i] - Avg;
					Sum += diff*diff;
				}
			}
			return Math.Sqrt( Sum / (double)Data.Length );
		}

		/// <summary>
		/// calculate minimum, maximum and average simultaneous
		/// </summary>
		/// <param name="Data">area</param>
		/// <param name="Min">Minimum value in area</param>
		/// <param name="Max">Maximum value in area</param>
		/// <param name="Avg">Average value of area</param>
		public static void CalcMinMaxAvg( int[] Data, out double Min, out double Max, out double Avg )
		{
			int	 m, M;
			CalcMinMaxAvg( Data, out m, out M, out Avg );
			Min = (double)m;
			Max = (double)M;
		}

		/// <summary>
		/// calculate minimum, maximum and average simultaneous from vector
		/// </summary>
		/// <param name="Data">vector</param>
		/// <param name="Min">Minimum</param>
		/// <param name="Max">Maximum</param>
		/// <param name="Avg">Average</param>
		public static void CalcMinMaxAvg( int[] Data, out int Min, out int Max, out double Avg )
		{
			Min = Int32.MaxValue;
			Max = Int32.MinValue;
			long Sum=0;

			for ( int i=0; i<Data.Length; i++ )
			{
				Min = Math.Min( Data[i], Min );
				Max = Math.Max( Data[i], Max );
				Sum += Data[i];
			}

			Avg = (double)Sum / (double)Data.Length;
		}
		
		/// <summary>
		/// calculates standard derivation of an vector
		/// </summary>
		/// <param name="Data">vector of data</param>
		/// <param name="Avg">average value of area</param>
		/// <returns>standard derivation</returns>
		public static double CalcStdDev( int[] Data, double Avg )
		{
			double	Sum = 0.0;
			for ( int i=0; i<Data.Length; i++ )
			{
				double diff = (double)Data[i] - Avg;
				// Uses the population formula like the 2D version; an empty array gives NaN from
				// 0/0.
				Sum += diff*diff;
			}
			return Math.Sqrt( Sum / (double)Data.Length );
		}

		/////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// calulate average from a center block of image
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <param name="CenterBlockSize">edge length of center block</param>
		/// <returns>average value</returns>
		public static double CalcCenterAvg( float[,] Data, int CenterBlockSize )
		{
			double			Sum=0;
			int				HalfCenterBlock = CenterBlockSize/2;
			int				XCenter = (Data.GetUpperBound(0)+1) / 2;
			int				YCenter = (Data.GetUpperBound(1)+1) / 2;			
			for ( int i=YCenter-HalfCenterBlock; i <= YCenter+HalfCenterBlock; i++ )
			{
				for ( int j=XCenter-HalfCenterBlock; j <= XCenter+HalfCenterBlock; j++ )
					Sum += Data[j,i];
			}
			HalfCenterBlock = 2*HalfCenterBlock + 1;
			return Sum / (double)(HalfCenterBlock*HalfCenterBlock);
		}
		
		/// <summary>
		/// calculate average from whole image
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <returns>average</returns>
		public static double CalcAvg( float[,] Data )
		{
			double Sum=0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
					Sum += Data[j,i];
			}
			return Sum / (double)Data.Length;
		}

		/// <summary>
		/// calculate average from whole vector
		/// </summary>
		/// <param name="Data">vector</param>
		/// <returns>average</returns>
		public static double CalcAvg( float[] Data )
		{
			double Sum=0;
			for ( int i=0; i<Data.Length; i++ ) Sum += Data[i];

			return Sum / (double)Data.Length;
		}
		
		/// <summary>
		/// calculate minimum, maximum and average simultaneous
		/// </summary>
		/// <param name="Data">area</param>
		/// <param name="Min">minimum value in area</param>
		/// <param name="Max">maximum value in area</param>
		/// <param name="Avg">average value of area</param>
		public static void CalcMinMaxAvg( float[,] Data, out float Min, out float Max, out float Avg )
		{
			// Min, Max, Sum and Avg are all single precision here. For large images the float sum
			// loses low-order digits, unlike the double overload below.
			Min = Single.MaxValue;
			Max = Single.MinValue;
			float Sum=0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
				{
					Min = Math.Min( Data[j,i], Min );
					Max = Math.Max( Data[j,i], Max );
					Sum += Data[j,i];
				}
			}
			Avg = Sum / (float)Data.Length;
		}

		/// <summary>
		/// calculate minimum, maximum and average simultaneous
		/// </summary>
		/// <param name="Data">area</param>
		/// <param name="Min">minimum value in area</param>
		/// <param name="Max">maximum value in area</param>
		/// <param name="Avg">average value of area</param>
		public static void CalcMinMaxAvg( float[,] Data, out double Min, out double Max, out double Avg )
		{
			Min = Double.MaxValue;
			// Double.MinValue is the most negative double, so any finite value replaces it.
			Max = Double.MinValue;
			double Sum=0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
				{
					Min = Math.Min( Data[j,i], Min );
					Max = Math.Max( Data[j,i], Max );
					Sum += Data[j,i];
				}
			}
			Avg = Sum / (double)Data.Length;
		}

		/// <summary>
		/// calculates standard derivation of an area
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <param name="Avg">average value of area</param>
		/// <returns>standard derivation</returns>
		public static double CalcStdDev( float[,] Data, double Avg )
		{
			double	Sum = 0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
				{
					double diff = (double)Data[j,i] - Avg;
					Sum += diff*diff;
				}
			}
			return Math.Sqrt( Sum / (double)Data.Length );
		}

		/// <summary>
		/// calculate root mean square
		/// </summary>
		/// <param name="Data">vector</param>
		/// <returns>rms-value</returns>
		public static double CalcRMS( float[] Data )
		{
			double rms = 0;
			// An empty input returns 0 here, whereas CalcAvg on an empty array would give NaN.
			if ( Data.Length == 0 )
				return 0;

			// Deviations are taken from the mean, so the result equals the population standard
			// deviation, not the root of the mean of raw squares.
			Double Avg = CalcAvg( Data );
			for (int i=0; i < Data.Length; i++ )
				rms += Math.Pow( Data[i] - Avg, 2 );

			rms /= (double)Data.Length;

			return Math.Sqrt( rms );
		}

		/////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// calulate average from a center block of image
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <param name="CenterBlockSize">edge length of center block</param>
		/// <returns>average value</returns>
		public static double CalcCenterAvg( double[,] Data, int CenterBlockSize )
		{
			double			Sum=0;
			int				HalfCenterBlock = CenterBlockSize/2;
			int				XCenter = (Data.GetUpperBound(0)+1) / 2;
			int				YCenter = (Data.GetUpperBound(1)+1) / 2;			
			for ( int i=YCenter-HalfCenterBlock; i <= YCenter+HalfCenterBlock; i++ )
			{
				for ( int j=XCenter-HalfCenterBlock; j <= XCenter+HalfCenterBlock; j++ )
					Sum += Data[j,i];
			}
			HalfCenterBlock = 2*HalfCenterBlock + 1;
			return Sum / (double)(HalfCenterBlock*HalfCenterBlock);
		}
		
		/// <summary>
		/// calculate average from whole image
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <returns>average</returns>
		public static double CalcAvg( double[,] Data )
		{
			double Sum=0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
					Sum += Data[j,i];
			}
			return Sum / (double)Data.Length;
		}

		/// <summary>
		/// calculate average from whole vector
		/// </summary>
		/// <param name="Data">vector</param>
		/// <returns>average</returns>
		public static double CalcAvg( double[] Data )
		{
			double Sum=0;
			for ( int i=0; i<Data.Length; i++ ) Sum += Data[i];

			return Sum / (double)Data.Length;
		}
		
		/// <summary>
		/// calculate minimum, maximum and average simultaneous
		/// </summary>
		/// <param name="Data">area</param>
		/// <param name="Min">minimum value in area</param>
		/// <param name="Max">maximum value in area</param>
		/// <param name="Avg">average value of area</param>
		public static void CalcMinMaxAvg( double[,] Data, out double Min, out double Max, out double Avg )
		{
			Min = Double.MaxValue;
			// A NaN element makes Math.Min and Math.Max return NaN, and it stays NaN for the rest
			// of the scan.
			Max = Double.MinValue;

			double Sum=0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
				{
					Min = Math.Min( Data[j,i], Min );
					Max = Math.Max( Data[j,i], Max );
					Sum += Data[j,i];
				}
			}
			Avg = Sum / (double)Data.Length;
		}

		/// <summary>
		/// calculates standard derivation of an area
		/// </summary>
		/// <param name="Data">area of data</param>
		/// <param name="Avg">average value of area</param>
		/// <returns>standard derivation</returns>
		public static double CalcStdDev( double[,] Data, double Avg )
		{
			double	Sum = 0.0;
			for ( int i=0; i<=Data.GetUpperBound(1); i++ )
			{
				for ( int j=0; j<=Data.GetUpperBound(0); j++ )
				{
					double diff = Data[j,i] - Avg;
					Sum += diff*diff;
				}
			}
			return Math.Sqrt( Sum / (double)Data.Length );
		}

		/// <summary>
		/// calculate root mean square
		/// </summary>
		/// <param name="Data">vector</param>
		/// <returns>rms-value</returns>
		public static double CalcRMS( double[] Data )
		{
			double rms = 0;
			if ( Data.Length == 0 )
				return 0;

			// The mean is subtracted before squaring, so a constant vector gives 0.
			Double Avg = CalcAvg( Data );
			for (int i=0; i < Data.Length; i++ )
				rms += Math.Pow( Data[i] - Avg, 2 );

			rms /= (double)Data.Length;

			return Math.Sqrt( rms );
		}

	}

	public enum MinMaxAvgMode : int 
	{
		Min = 0,
		Max = 1,
		Avg = 2,
	}
}
