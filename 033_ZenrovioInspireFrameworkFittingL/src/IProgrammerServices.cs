namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IProgrammerServices
    {
        string GetCurrentDisplayableProgrammerName(bool useInvariantName = false);
        string GetProgrammerFirmware();
        bool IsProgrammerWireless();
        string CurrentProgrammerHandle { get; }
    }
}
