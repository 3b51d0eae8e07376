/*
 * Declares PartBase, an empty IPart implementation with a parameterless constructor.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    public class PartBase: IPart
    {

        public PartBase()
        {

        }
    }// Part

} // Engineering.Instrument
