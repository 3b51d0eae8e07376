/*
 * Lets a caller switch an implementer's DRVC-like behavior on or off.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IUserControlFunctionLikeDRVC
    {
        void FunctionLikeDRVC(bool enable);
    }
}
