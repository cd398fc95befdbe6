/*
 * Computes a determinant by cofactor expansion, recursing until 2x2 blocks are reached, with
 * make_matrix building each minor by dropping one row and one column.
 */
namespace Raylib.Calc
{
	/// <summary>
	/// Description of Matrix utils.
	/// </summary>
	public static class Matrix
	{
		/// <summary>
		/// Copies the four blocks around the removed row and column, shifting the indices after
		/// each of them down by one, so an n x n input yields an (n-1) x (n-1) minor.
		/// </summary>
		private static double[,] make_matrix(double[,] matrix, int column, int row)
		{
			int r2, x, y;
			double[,] sub = new double[matrix.GetLength(0) - 1, matrix.GetLength(1) - 1];
			for (x = 0; x < column; x++)
				for (y = 0; y < row; y++)
					sub[y, x] = matrix[y, x];
			for (x = column + 1; x < matrix.GetLength(1); x++)
				for (y = 0; y < row; y++)
					sub[y, x - 1] = matrix[y, x];
			for (x = 0; x < column; x++)
				for (r2 = row + 1; r2 < matrix.GetLength(0); r2++)
					sub[r2 - 1, x] = matrix[r2, x];
			for (x = column + 1; x < matrix.GetLength(1); x++)
				for (r2 = row + 1; r2 < matrix.GetLength(0); r2++)
					sub[r2 - 1, x - 1] = matrix[r2, x];
			return sub;
		}
		public static double Determinant(double[,] matrix)
		{
			// A non-square input returns 0 instead of throwing.
			if (matrix.GetLength(0) != matrix.GetLength(1))
				return 0;
			if (matrix.GetLength(0) == 2 && matrix.GetLength(1) == 2)
			{
				return (matrix[0, 0] * matrix[1, 1]) - (matrix[0, 1]*matrix[1, 0]);
			}
			double sum=0.0;
			bool plus = true;
			// Expands along the second row (index 1). The sign starts negative at column 0,
			// matching (-1)^(1+column), and flips for each following column.
			for (int column = 0; column < matrix.GetLength(1); column++)
			{
				if (plus)
				{
					sum += (-1.0*matrix[1, column] * Determinant(make_matrix(matrix, column, 1)));
					plus = false;
				}
				else if(!plus)
				{
					sum += (matrix[1, column] * Determinant(make_matrix(matrix, column, 1)));
					plus = true;
				}
			}
			return sum;
		}
	}
}
