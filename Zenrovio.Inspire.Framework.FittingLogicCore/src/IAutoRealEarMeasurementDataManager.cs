/*
 * Declares no members, so implementing it adds no code.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IAutoRealEarMeasurementDataManager
    {
    }
}
