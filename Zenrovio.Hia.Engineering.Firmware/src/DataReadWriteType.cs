/*
 * Tags which kind of value an IDataReadWriteTransaction carries.
 */
namespace Zenrovio.Hia.Engineering.Firmware
{
   public enum DataReadWriteType
   {
      HAVolumeControl,
      MemoryEnable
   }
}
