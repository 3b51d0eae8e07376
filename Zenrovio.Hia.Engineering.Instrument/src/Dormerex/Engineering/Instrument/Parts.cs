using System.Collections;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// This class represents a collection of Parts
    /// </summary>
    public class Parts : CollectionBase
    {
        
        public Parts()
        {
        }


    } // End Parts

} // Engineering.Instrument
