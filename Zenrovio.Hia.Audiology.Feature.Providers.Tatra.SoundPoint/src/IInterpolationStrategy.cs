/*
 * Declares an interpolation scheme that is initialized with a count, given pairwise distance
 * weights, trained on parameter matrix P, then evaluated.
 */
using Matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint;

public interface IInterpolationStrategy
{
	void Init(int q);

	Matrix Interpolate(Matrix w, Matrix P);

	void StoreWeights(int currentQ, int otherQ, double distance);

	void Train(Matrix P, int q);
}
