/*
 * Fits an affine map from weight vectors to parameter values. Init creates a q×q matrix,
 * StoreWeights fills it with distances, Train solves P = T·w + b by least squares and Interpolate
 * applies that map to a new weight column. Init must run before StoreWeights, and Train before
 * Interpolate.
 */
using Matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	internal class MatrixInterpolationStrategy : IInterpolationStrategy
	{
		private Matrix _W;
		private Matrix _T;
		private Matrix _b;

		public void Init(int q)
		{
			_W = Matrix.Build.Dense(q, q); // QxQ
		}

		public void StoreWeights(int currentQ, int otherQ, double distance)
		{
			_W[currentQ, otherQ] = distance;
		}

		public void Train(Matrix P, int q)
		{
			// The extra row is filled with ones further down, so the last column of the fitted
			// matrix acts as the constant offset b.
			var w = Matrix.Build.Dense(q+1, q);
			for (int i = 0; i < w.RowCount - 1; i++)
			{
				for (int j = 0; j < w.ColumnCount; j++)
				{
					w[i, j] = _W[i, j];
				}
			}

			for (int j = 0; j < w.ColumnCount; j++)
			{
				w[w.RowCount - 1, j] = 1;
			}

			var wT = P * w.PseudoInverse(); // w is (q+1) x q: the older Matrix.Inverse solved it by least squares, which the pseudo-inverse gives

			// Splits the fitted matrix: its first q columns become T and its last column becomes
			// b.
			_T = Matrix.Build.Dense(wT.RowCount, wT.ColumnCount-1);
			_b = Matrix.Build.Dense(wT.RowCount, 1);
			for (int i = 0; i < wT.RowCount; i++)
			{
				for (int j = 0; j < wT.ColumnCount-1; j++)
				{
					_T[i, j] = wT[i, j];
				}
				_b[i, 0] = wT[i, wT.ColumnCount-1];
			}
		}

		public Matrix Interpolate(Matrix w, Matrix P)
		{
			return (_T * w) + _b;
		}
	}
}
