/*
 * Queues real-time samples and, on each read of Average, returns their per-band mean over 12
 * inputs and 12 outputs. Reading Average also trims the queue: when Count is above
 * SamplesInAverage, the oldest sample is dequeued first.
 */
using System.Collections;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{    
    public class TatraRealTimeDataQueue : Queue
    {
        public TatraRealTimeDataSample Average
        {
            get
            {
                //If we are already at the number of samples we want to average, I need to dequeue, 
                //and then just do the average.
                TatraRealTimeDataSample avg = new TatraRealTimeDataSample();

                // Only one sample is removed per read. Example: with SamplesInAverage 3 and inputs
                // 2, 4, 6 and 8 queued, a read drops 2 and averages 4, 6 and 8 to 6.
                if (Count > _samplesInAverage)
                {
                    Dequeue();
                }

                foreach (TatraRealTimeDataSample value in this)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        avg._inputs[i] += value._inputs[i];
                        avg._outputs[i] += value._outputs[i];
                    }
                }

                for (int i = 0; i < 12; i++)
                {
                    avg._inputs[i] /= this.Count;
                }

                for (int i = 0; i < 12; i++)
                {
                    avg._outputs[i] /= this.Count;
                }

                return avg;
            }
        }
    
        private int _samplesInAverage = -1;
        public int SamplesInAverage
        {
            get { return _samplesInAverage; }
            set { _samplesInAverage = value; }
        }
    }
}
