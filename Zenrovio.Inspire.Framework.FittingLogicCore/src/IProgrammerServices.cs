/*
 * Describes the current programmer by its displayable name (invariant on request), firmware,
 * wireless and remote checks, handle and HIPRO connection.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IProgrammerServices
    {
        string GetCurrentDisplayableProgrammerName(bool useInvariantName = false);
        string GetProgrammerFirmware();
        bool IsProgrammerWireless();
        bool IsProgrammerRemote();
        string CurrentProgrammerHandle { get; }
        bool IsHIPROProgrammerConnected { get; }
    }
}
