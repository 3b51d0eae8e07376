/*
 * Each row of P becomes an inverse-cube-distance weighted average of its columns, where w[i,0] is
 * column i's distance; the other methods do nothing, so Interpolate needs no earlier calls.
 */
using Matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	using System;

	internal class LinearInterpolationStrategy :  IInterpolationStrategy
	{
		public void Init(int count) { }
		public void StoreWeights(int currentQ, int otherQ, double distance)
		{
			return;
		}
		public void Train(Matrix P,int q)
		{
			return;
		}
		/// <summary>
		/// For each row of P, averages its columns with weights 1/d^3; distances 1 and 2 weight the
		/// values 8 to 1.
		/// </summary>
		public Matrix Interpolate(Matrix w, Matrix P)
		{
			var returnval = Matrix.Build.Dense(P.RowCount, 1);
			for (int rowI = 0; rowI < P.RowCount; rowI++)
			{
				double numerator = 0, denom = 0;
				for (int colI = 0; colI < w.RowCount; colI++)
				{
					double d = w[colI, 0];
					// A zero distance returns that column's value exactly and drops any sums
					// already gathered, which avoids dividing by zero.
					if (d == 0)
					{
						numerator = P[rowI, colI];
						denom = 1;
						break;
					}

					numerator += P[rowI,colI] / Math.Pow(d, 3);
					denom += 1 / Math.Pow(d, 3);
				}

				// Values 10 and 1 at distances 1 and 2 give 10.125 / 1.125 = 9.
				returnval[rowI,0] = numerator / denom;
			}
			return returnval;
		}
	}
}
