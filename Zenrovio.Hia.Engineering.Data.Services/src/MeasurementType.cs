/*
 * Names a kind of measurement by ID and name and adds nothing else.
 */
namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class MeasurementType : Item
    {
        public MeasurementType(int ID, string Name) :
            base(ID, Name)
        {
        }
    }
}
