/*
 * Attempts to clear the data log, taking an enable flag and returning a bool.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IFittingInstrumentClearDataLogServices
    {
        bool AttemptClearDataLog(bool enableDataLog);
    }
}
