using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Definition
{
  /// <summary>
  /// Implementations are also IComparable, so firmware configurations can be ordered.
  /// </summary>
  public interface IFirmwareConfiguration : System.IComparable, IFirmwareFeatureSupport
  {
    /// <summary>
    /// Is this firmware compatible with the firmware being passed in?  This method tests if the given firmware can be treated as the firmware found in the otherFirmwareConfig.  
    /// NOTE: "compatible" means that otherFirmwareConfig is in a NEWER version than this firmware.
    /// </summary>
    bool IsCompatibleWith(IFirmwareConfiguration otherFirmwareConfig);

    /// <summary>
    /// Tests if this firmware is compatible with the firmware being passed in for fitting purposes.  This method tests if the two firmware can be merged for fitting purposes.
    /// NOTE: "compatible" means that the firmware can be merged (i.e. IS IN the same version as other).
    /// </summary>
    bool IsCompatibleForFittingTogether(IFirmwareConfiguration otherFirmwareConfig);

    /// <summary>
    /// Overload to get the version after firmware upgrade, too.
    /// </summary>
    /// <param name="OkAfterUpgrade">Even if this firmware is incompatible, a firmware upgrade may change them?</param>
    bool IsCompatibleForFittingTogether(IFirmwareConfiguration otherFirmwareConfig, out bool OkAfterUpgrade);

    /// <summary>
    /// Checks if the Roxo/Tatra/Etc PlatformIDs equal.  Used to test if software can be shared at all before fitting by constructing a SoundDesign
    /// </summary>
    bool PlatformEqual(IFirmwareConfiguration otherFirmwareConfig);

    /// <summary>
    /// Returns the actual string that represents the firmware.  This part is stored and done by the enum classes.
    /// </summary>
    string Serialize();

    /// <summary>
    /// Returns 'true' if the firmware exists and is non-null, and the internal firmware ID is a value greater than 2.  I.e. is 'enlightened' or 'signaled'.
    /// </summary>
    bool IsDenverOrDuluthFirmware();

    /// <summary>
    /// This is the internal firmware ID that IsDenverOrDuluthFirmware compares against 2.
    /// </summary>
    int FirmwareID { get; }

    /// <summary>
    /// PlatformEqual compares this value.
    /// </summary>
    int PlatformID { get; }

    bool IsSaSSI { get; }

    bool IsRSL { get; }

      

      FirmwareConfig FirmwareConfig { get; }





  }
}
