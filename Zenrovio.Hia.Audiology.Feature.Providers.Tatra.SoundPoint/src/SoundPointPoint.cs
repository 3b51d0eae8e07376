/*
 * Holds a mutable pair of X and Y coordinates.
 */
namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	internal class SoundPointPoint
	{
		public double X { get; set; }
		public double Y { get; set; }
	}
}
