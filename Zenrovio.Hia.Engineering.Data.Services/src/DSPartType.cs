/*
 * Names a part type by ID and name, adding nothing to the item base.
 */
namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class DSPartType : Item
    {
        public DSPartType()
        {
        }

        public DSPartType(int ID, string Name) :
            base(ID, Name)
        {
        }
    }
}
