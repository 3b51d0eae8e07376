/*
 * Supplies the sentinel -1 used wherever an ID is still unassigned.
 */
namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class Constants
    {
        public const int ID_UNDEFINED = -1;

        public Constants()
        {
        }
    }
}
