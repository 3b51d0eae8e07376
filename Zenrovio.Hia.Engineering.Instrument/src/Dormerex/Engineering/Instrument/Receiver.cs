/*
 * Declares Receiver, an empty type with only a parameterless constructor.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    public class Receiver
    {
    
		public Receiver()
        {
        }


        
    } // Receiver

} // Engineering.Instrument
