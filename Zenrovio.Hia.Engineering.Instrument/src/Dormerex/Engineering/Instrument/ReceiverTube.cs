/*
 * Declares ReceiverTube, an empty type with only a parameterless constructor.
 */
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Engineering.Instrument
{
    public class ReceiverTube
    {
        
		public ReceiverTube()
        {
        }
        
    } // ReceiverTube


} // Engineering.Instrument
