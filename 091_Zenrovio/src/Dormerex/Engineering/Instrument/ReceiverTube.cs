using Zenrovio.Dormerex.Engineering;

namespace Zenrovio.Dormerex.Engineering.Instrument
{
    /// <summary>
    /// An empty part type that holds no data.
    /// </summary>
    public class ReceiverTube
    {
        
		public ReceiverTube()
        {
        }
        
    } // ReceiverTube


} // Engineering.Instrument
