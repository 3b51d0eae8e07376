/*
 * Builds acoustic gain curves for one memory as a dictionary keyed by frequency, where each curve
 * maps input level to gain. The input levels are chosen from the memory type. A manual
 * acoustic-gain model calculation then runs over those levels, and its per-input frequency
 * responses are regrouped into per-frequency curves.
 */
using System.Collections.Generic;
using System.Linq;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class InputGainCurves : Dictionary<int, Curve>, IModelCurves
    {
        private static int MinInputLevel = 0;
        private static int MaxInputLevel = 120;

        public InputGainCurves( IAudiologyInstrument ai, int memoryIndex )
        {
            List<int> breaks = new List<int>();

            // Music memories of this kind get only the three music input levels. Every other
            // memory gets each whole level from 0 to 120 inclusive, which is 121 levels.
            if( ai.GetMemory( memoryIndex ).IsMusicMECOMemory() )
            {
                breaks.AddRange( new[]{ Constants.SOFT_INPUT_LEVEL_MUSIC,
                                        Constants.AVERAGE_INPUT_LEVEL_MUSIC,
                                        Constants.LOUD_INPUT_LEVEL_MUSIC } );
            }
            else
            {
                for( int input = MinInputLevel; input <= MaxInputLevel; input++ )
                {
                    breaks.Add( input );
                }
            }

            ModelCalculation calc = new ModelCalculation( ai.Model,
                                                          AudiologyModelCalculationType.AcousticGain,
                                                          ModelConsumerType.Manual,
                                                          memoryIndex,
                                                          breaks.ToArray() );
            var result = calc.Calculate();
            foreach( var kvc in result )
            {
                int input = kvc.Key;
                var curves = kvc.Value.GetResult();
                foreach( var kvi in (SortedList<int, double>)curves )
                {
                    int frequency = kvi.Key;
                    // A frequency's curve is created from the same break list the first time that
                    // frequency appears, then filled one input level per outer pass. For example,
                    // the gain at frequency 1000 for input 65 lands in this[1000][65].
                    if( ContainsKey( frequency ) == false )
                    {
                        this[frequency] = new Curve( breaks );
                    }
                    double gain            = kvi.Value;
                    base[frequency][input] = gain;
                }
            }
        }
    }
}
