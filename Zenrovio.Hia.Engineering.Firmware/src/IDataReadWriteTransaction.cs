/*
 * Carries two integer values plus a read-only tag naming their kind.
 */
namespace Zenrovio.Hia.Engineering.Firmware
{

   public interface IDataReadWriteTransaction
   {
      int PrimaryData { get; set; }
      int SecondaryData { get; set; }
      DataReadWriteType DataReadWriteType { get; }
   }

}
