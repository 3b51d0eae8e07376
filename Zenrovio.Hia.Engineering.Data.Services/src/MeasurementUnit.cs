/*
 * Names a measurement unit by ID and name and adds nothing else.
 */
namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class MeasurementUnit : Item
    {
        public MeasurementUnit(int ID, string Name) :
            base(ID, Name)
        {
        }
    }
}
