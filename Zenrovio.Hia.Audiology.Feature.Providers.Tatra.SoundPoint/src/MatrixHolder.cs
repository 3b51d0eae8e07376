/*
 * Holds the three MatrixConstructionData values W, T and b given at construction; the private
 * setters keep them fixed from outside the class.
 */
namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	internal class MatrixHolder : IRetrievedMatrices
	{
		public MatrixHolder(MatrixConstructionData w, MatrixConstructionData t, MatrixConstructionData b)
		{
			W = w; T = t; this.b = b;
		}
		public MatrixConstructionData W { get; private set; }
		public MatrixConstructionData T { get; private set; }
		public MatrixConstructionData b { get; private set; }
	}
}
