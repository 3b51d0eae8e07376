/*
 * Sends command 0x001B with the login handle and three bytes: a boot EEPROM code, a secondary
 * EEPROM code and the DAC address. The reply is not read.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{
  internal class SetEEPROMI2CAddressesCommand
  {

    private const string m_myClassName = "SetEEPROMI2CAddressesCommand";
    private enum Constants { CommandID = 0x001B };
    private static string ClassName
    {
      get
      {
        return m_myClassName;
      }
    }

    public SetEEPROMI2CAddressesCommand()
    {

    }

    public void PerformSetEEPROMI2CAddresses(Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer, byte bootEepromAddress, byte secondaryEepromAddress, byte dacAddress)
    {
      Logging.Logger.Instance.Log(ClassName, "SetEEPROMI2CAddresses", "ENTER");
      // The boot value is mapped rather than sent as given: 0x35 becomes 0x02, and any other input
      // becomes 0x00.
      if (bootEepromAddress == 0x35)
      {
        bootEepromAddress = 0x02;
      }
      else
      {
        bootEepromAddress = 0x00;
      }
      // The same mapping applies to the secondary value, with 0x32 as the match; dacAddress is
      // passed through unchanged.
      if (secondaryEepromAddress == 0x32)
      {
        secondaryEepromAddress = 0x02;
      }
      else
      {
        secondaryEepromAddress = 0x00;
      }

      byte[] byteEEPROMI2CAddresses = new byte[3] { bootEepromAddress, secondaryEepromAddress, dacAddress };
      CommandRequestInfo.PerformCommand(programmer, (ushort)Constants.CommandID, programmer.GetLoginHandle(), byteEEPROMI2CAddresses);
      Logging.Logger.Instance.Log(ClassName, "SetEEPROMI2CAddresses", "Performed aSet EEPROM I2C Addresses  command");
      Logging.Logger.Instance.Log(ClassName, "SetEEPROMI2CAddresses", "EXIT");
    }
  }
}
