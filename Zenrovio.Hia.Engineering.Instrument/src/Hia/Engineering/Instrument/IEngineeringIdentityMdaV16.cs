/*
 * Adds manufacturer ID, shell code, engineering instrument ID and hardware configuration fields to
 * the engineering identity data area contract.
 */
using System.Reflection;
using Zenrovio.Hia;

namespace Zenrovio.Hia.Engineering.Instrument
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public interface IEngineeringIdentityMdaV16 : IEngineeringIdentityMda, IManufacturerDataArea
    {
        int ManufacturerId { get; set; }


        ShellCode ShellCode { get; set; }

        int EngineeringInstrumentID { get; set; }


        int HardwareConfiguration { get; set; }
    }
}
