/*
 * Interpolates by multiplying P with a normalized inverse-distance weight column built from the
 * distances in w. Init, StoreWeights and Train do nothing, so this strategy needs no training.
 */
using System;
using System.Linq;
using Matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	internal class SimpleInverseDistanceWeightingInterpolationStrategy : IInterpolationStrategy
	{
		const double alpha = 3.0;

		public void Init(int q)
		{
			return;
		}

		public void StoreWeights(int currentQ, int otherQ, double distance)
		{
			return;
		}

		public void Train(Matrix P, int q)
		{
			return;
		}

		public Matrix Interpolate(Matrix w, Matrix P)
		{
			Matrix weights = ConvertWToWeights(w);

			return P * weights;
		}

		/// <summary>
		/// Takes w as a column of distances, which becomes row 0 after the transpose. If any
		/// distance is zero, each zero-distance point gets weight 1 and every other point gets 0.
		/// Otherwise each weight is 1/d³, normalized to sum to 1. For example, distances 1 and 2
		/// give 1 and 0.125, which normalize to about 0.889 and 0.111.
		/// </summary>
		private Matrix ConvertWToWeights(Matrix w)
		{
			w = w.Transpose(); // MathNet.Numerics 5 returns the transpose; the older Matrix transposed in place

			var weights = w.ToRowArrays()[0];

			if (weights.Any(x => x == 0))
			{
				for (int i = 0; i < weights.Length; i++)
				{
					weights[i] = weights[i] == 0 ? 1 : 0;
				}
			}
			else
			{
				for (int i = 0; i < weights.Length; i++)
				{
					weights[i] = 1.0 / Math.Pow(weights[i], 3);
				}

				double sum = 0;

				for (int i = 0; i < weights.Length; i++)
				{
					sum += weights[i];
				}

				double normalizingFactor = 1 / sum;

				for (int i = 0; i < weights.Length; i++)
				{
					weights[i] *= normalizingFactor;
				}
			}

			var weightColumn = Matrix.Build.Dense(weights.Length, 1);

			for (int i = 0; i < weights.Length; i++)
			{
				weightColumn[i, 0] = weights[i];
			}

			return weightColumn;
		}
	}
}
