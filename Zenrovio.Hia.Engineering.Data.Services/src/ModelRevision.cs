/*
 * Names a model revision by ID and name; the parameterless form leaves the ID at -1.
 */
namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class ModelRevision : Item
    {
        public ModelRevision() :
            base()
        {
        }

        public ModelRevision(int ID, string Name) :
            base(ID, Name)
        {
        }

    }
}
