using Zenrovio.Inspire.Framework.Communications;
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IConnectionStatusServices
    {
        event InitialReadCompleteChangedEventHandler InitialReadCompleteChanged;
        event InstrumentConnectionStatusChangedEventHandler InstrumentConnectionStatusChanged;
    }
}
