/*
 * Extends the inherited programming service's branding handling. It reports its own branding
 * content type, and after the base branding read it also reads the identification block into the
 * engineering instrument's firmware data.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class IstanbulProgrammingService : InnsbruckProgrammingService
	{
		public IstanbulProgrammingService(HIAProgrammingService programmingService, InstrumentProgrammer instrumentProgrammer) : base(programmingService, instrumentProgrammer)
		{
		}

		protected override InstrumentContentTypes BrandingContentType
		{
			get
			{
				return InstrumentContentTypes.IstanbulTatra2Branding;
			}
		}

		protected override void ReadBrandingParameters(HiaAudiologyInstrumentHandle hiaInstrumentHandle, TatraProgrammingService.BrandCapabilities capabilities, EngineeringInstrument engineeringInstrument)
		{
			// The base read runs first. The extra read then uses the service's ChecksumOnRead
			// setting and assumes the stored programmer is a FirmwareProgrammer.
			base.ReadBrandingParameters(hiaInstrumentHandle, capabilities, engineeringInstrument);
			((FirmwareProgrammer)this._instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.IDENTIFICATION_BLOCK, this._ProgrammingService.ChecksumOnRead);
		}
	}
}
