/*
 * Declares Microphone, an empty type with only a parameterless constructor.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{	
	public class Microphone
    {


        public Microphone()
        {

        }
    } // Microphone

} // Engineering.Instrument
