namespace Zenrovio.SpeedPortProgrammerSDK
{

  using System.Globalization;
  using System.Text;

  /// <summary>
  /// The version of the firmware and hardware
  /// </summary>
  public struct Version
  {
    private byte hardwareMsb;
    private byte hardwareLsb;
    private byte firmwareMajor;
    private byte firmwareMinor;
    private byte firmwareBuildMsb;
    private byte firmwareBuildLsb;

    /// <summary>
    /// Property for the MSB of the hardware version
    /// </summary>
    public byte HardwareVersionMsb
    {
      get
      {
        return hardwareMsb;
      }
      set
      {
        hardwareMsb = value;
      }
    }

    /// <summary>
    /// Property for the LSB of the hardware version
    /// </summary>
    public byte HardwareVersionLsb
    {
      get
      {
        return hardwareLsb;
      }
      set
      {
        hardwareLsb = value;
      }
    }

    /// <summary>
    /// Property for the firmware major version
    /// </summary>
    public byte FirmwareVersionMajor
    {
      get
      {
        return firmwareMajor;
      }
      set
      {
        firmwareMajor = value;
      }
    }

    /// <summary>
    /// Property for the firmware minor version
    /// </summary>
    public byte FirmwareVersionMinor
    {
      get
      {
        return firmwareMinor;
      }
      set
      {
        firmwareMinor = value;
      }
    }

    /// <summary>
    /// Property for the fimrware built MSB
    /// </summary>
    public byte FirmwareBuildMsb
    {
      get
      {
        return firmwareBuildMsb;
      }
      set
      {
        firmwareBuildMsb = value;
      }
    }
    /// <summary>
    /// Property for the fimrware built LSB
    /// </summary>
    public byte FirmwareBuildLsb
    {
      get
      {
        return firmwareBuildLsb;
      }
      set
      {
        firmwareBuildLsb = value;
      }
    }
    /// <summary>
    /// Full hardware version in string format ex. 1.2
    /// </summary>
    public string GetHardwareVersion
    {
      get
      {
        StringBuilder strBuild = new StringBuilder();
        // Example: Msb 1 and Lsb 2 give "1.2".
        strBuild.Append(HardwareVersionMsb.ToString(CultureInfo.InvariantCulture) + "." + HardwareVersionLsb.ToString(CultureInfo.InvariantCulture));
        return (strBuild.ToString());
      }
    }
    /// <summary>
    /// Full firmware version string ex. 1.2.01
    /// </summary>
    public string GetFirmwareVersion
    {
      get
      {
        StringBuilder strBuild = new StringBuilder();
        // The build bytes are joined as decimal text with no padding. Example: 1,2,0,1 gives
        // "1.2.01", but 0,11 and 1,1 both give "11".
        strBuild.Append(FirmwareVersionMajor.ToString(CultureInfo.InvariantCulture) + "." +
        FirmwareVersionMinor.ToString(CultureInfo.InvariantCulture) + "." +
        FirmwareBuildMsb.ToString(CultureInfo.InvariantCulture) + FirmwareBuildLsb.ToString(CultureInfo.InvariantCulture));
        return (strBuild.ToString());
      }
    }
    /// <summary>
    /// Compares two version objects
    /// </summary>
    /// <param name="obj">Version to compare with</param>
    /// <returns>True if the versions are the same, false otherwise</returns>
    public override bool Equals(System.Object obj)
    {
      if (obj is Version)
      {
        return this.Equals((Version)obj);
      }
      else
      {
        return false;
      }
    }
    /// <summary>
    /// Compares two version objects
    /// </summary>
    /// <param name="other">Version to compare with</param>
    /// <returns>True if the versions are the same, false otherwise</returns>
    public bool Equals(Version other)
    {
      if (this.HardwareVersionMsb != other.HardwareVersionMsb)
        return false;
      if (this.HardwareVersionLsb != other.HardwareVersionLsb)
        return false;
      if (this.FirmwareVersionMajor != other.FirmwareVersionMajor)
        return false;
      if (this.FirmwareVersionMinor != other.FirmwareVersionMinor)
        return false;
      if (this.FirmwareBuildMsb != other.FirmwareBuildMsb)
        return false;
      if (this.FirmwareBuildLsb != other.FirmwareBuildLsb)
        return false;

      return true;
    }
    /// <summary>
    /// Gets the hash code which is a bitwise XOR between 
    /// HardwareVersionMsb, HardwareVersionLsb, FirmwareVersionMajor,
    /// FirmwareVersionMinor, FirmwareBuildMsb, FirmwareBuildLsb
    /// </summary>
    /// <returns>The hash code value</returns>
    public override int GetHashCode()
    {
      // XOR of all six bytes, so the result is always 0 to 255. Swapped fields collide: versions
      // 1.2 and 2.1 with the same firmware hash alike.
      return this.HardwareVersionMsb ^
        this.HardwareVersionLsb ^
        this.FirmwareVersionMajor ^
        this.FirmwareVersionMinor ^
        this.FirmwareBuildMsb ^
        this.FirmwareBuildLsb;
    }
    /// <summary>
    /// Are these version objects equal
    /// </summary>
    /// <param name="v1">Version 1 to compare</param>
    /// <param name="v2">Version 2 to compare</param>
    /// <returns>True if they are equal, false otherwise</returns>
    public static bool operator ==(Version v1, Version v2)
    {
      // Version is a struct, so neither operand can be null and no null check is needed.
      return v1.Equals(v2);
    }
    /// <summary>
    /// Are these version objects not equal
    /// </summary>
    /// <param name="v1">Version 1 to compare</param>
    /// <param name="v2">Version 2 to compare</param>
    /// <returns>True if they are NOT equal, false otherwise</returns>
    public static bool operator !=(Version v1, Version v2)
    {
      return !v1.Equals(v2);
    }
  }
}
