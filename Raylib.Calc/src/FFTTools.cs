/*
 * Provides helpers for power-of-two sizes: computing 2^n, testing whether a value is a power of
 * two, and finding its exponent. Log2 needs no loop: it runs a fixed binary search of nested
 * comparisons against powers of two and reaches an answer after at most six comparisons. The three
 * methods are independent and share no state.
 */
namespace Raylib.Calc
{
	public static class FFTTools
	{
		/// <summary>
		/// Returns 2 to the power.
		/// Max 2^30
		/// </summary>
		public static int Pow2(int power)
		{
			// The range stops at 30 because 1 << 31 sets the int sign bit and would give a
			// negative number; any power outside 0..30 returns 0.
			if(power <0 || power > 30)
				return 0;
			return 1 << power;
		}
		/// <summary>
		/// Retrun a true if Power Of 2.
		/// </summary>
		public static bool IsPowerOf2(int x)
		{
			// Subtracting 1 clears the lowest set bit and sets all bits below it, so the AND is
			// zero only when a single bit was set: 8 & 7 = 0, but 12 & 11 = 8. For x = 0 the AND
			// is also 0, so 0 counts as true.
			return (x & (x - 1)) == 0;
		}
		/// <summary>
		/// Function binary logarithm.
		/// </summary>
		/// <param name="x"> has to be power of 2.</param>
		/// <returns>power of 2, or 0.</returns>
		public static int Log2(int x)
		{
			// For an exact power of two this returns its exponent. Any other value falls into the
			// range of the next power of two up, so 5 gives 3 and 1000 gives 10. Values of 1 or
			// less, including zero and negatives, return 0, and anything above 2^30 returns 31.
			if (x <= 65536)             // 65536 = 2^16
			{
				if (x <= 256)               // 256   = 2^8
				{
					if (x <= 16)                // 16    = 2^4
					{
						if (x <= 4)                 // 4     = 2^2
						{
							if (x <= 2)                 // 2     = 2^1
							{
								if (x <= 1)                 // 1     = 2^0
									return 0;               // if x <= 0 or wrong 
								else
									return 1;
							}
							else
								return 2;
						}
						else
						{
							if (x <= 8)                  // 8     = 2^3
									return 3;
								else
									return 4;
						}
					}
					else //if x > 16
					{
						if (x <= 64)                // 64    = 2^6
						{
							if (x <= 32)                // 32    = 2^5
								return 5;
							else
								return 6;
						}
						else
						{
							if (x <= 128)                // 128   = 2^7
								return 7;
							else
								return 8;
						}
					}
				}
				else //(x > 256)
				{
					if (x <= 4096)              // 4096  = 2^12
					{
						if (x <= 1024)              // 1024  = 2^10
						{
							if (x <= 512)                // 512   = 2^9
								return 9;
							else
								return 10;
						}
						else
						{
							if (x <= 2048)               // 2048  = 2^11
								return 11;
							else
								return 12;
						}
					}
					else // (x > 4096) 
					{
						if (x <= 16384)             // 16384 = 2^14
						{
							if (x <= 8192)               // 8192  = 2^13
								return 13;
							else
								return 14;
						}
						else
						{
							if (x <= 32768)              // 32768 = 2^15
								return 15;
							else
								return 16;
						}
					}
				}
			}
			else //(x > 65536)
			{
				// The upper half of the search works the same way: each level halves the remaining
				// exponent range, first splitting 17..31 at 2^24.
				if (x <= 16777216)          // 16777216 = 2^24
				{
					if (x <= 1048576)           // 1048576  = 2^20
					{
						if (x <= 262144)            // 262144   = 2^18
						{
							if (x <= 131072)             // 131072   = 2^17
								return 17;
							else
								return 18;
						}
						else //(x > 262144)
						{
							if (x <= 524288)             // 524288   = 2^19
								return 19;
							else
								return 20;
						}
					}
					else //(x > 1048576) 
					{
						if (x <= 4194304)           // 4194304  = 2^22
						{
							if (x <= 2097152)            // 2097152  = 2^21
								return 21;
							else
								return 22;
						}
						else//(x > 4194304)
						{
							if (x <= 8388608)            // 8388608  = 2^23
								return 23;
							else
								return 24;
						}
					}
				}
				else //(x > 16777216)
				{
					if (x <= 268435456)         // 268435456  = 2^28
					{
						if (x <= 67108864)          // 67108864 = 2^26
						{
							if (x <= 33554432)           // 33554432 = 2^25
								return 25;
							else
								return 26;
						}
						else //(x > 67108864) 
						{
							if (x <= 134217728)          // 134217728 = 2^27
								return 27;
							else
								return 28;
						}
					}
					else //(x > 268435456) 
					{
						if (x <= 1073741824)          // 1073741824 = 2^30
						{
							if (x <= 536870912)          // 536870912  = 2^29
								return 29;
							else
								return 30;
						}
						else
							return 31;                  // 2147483648 = 2^31
					}
				}
			}
		}
	}
}
