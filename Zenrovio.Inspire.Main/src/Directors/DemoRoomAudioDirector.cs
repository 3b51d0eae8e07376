/*
 * Declares a director type with only an empty parameterless constructor.
 */
namespace Zenrovio.Inspire.Main.Directors
{
    public class DemoRoomAudioDirector
    {
        public DemoRoomAudioDirector()
        { 
        
        }
    }
}
