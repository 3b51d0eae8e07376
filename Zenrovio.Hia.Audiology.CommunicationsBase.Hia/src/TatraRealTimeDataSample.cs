/*
 * Holds one real-time reading as two 12-element arrays of inputs and outputs, zeroed by default so
 * Average can sum into a fresh sample.
 */
namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public class TatraRealTimeDataSample
    {
        public double[] _inputs = new double[12];
        public double[] _outputs = new double[12];

        public TatraRealTimeDataSample()
        {

        }

        public TatraRealTimeDataSample(double[] inputs, double[] outputs)
        {
            System.Array.Copy(inputs, _inputs, 12);
            System.Array.Copy(outputs, _outputs, 12);
        }
    }
}
