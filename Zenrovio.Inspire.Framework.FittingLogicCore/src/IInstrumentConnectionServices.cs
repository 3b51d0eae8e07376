/*
 * Exposes one WritePendingChanged event, typed by the communications layer's handler.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IInstrumentConnectionServices
    {
        event Zenrovio.Inspire.Framework.Communications.WritePendingChangedEventHandler WritePendingChanged;
    }
}
