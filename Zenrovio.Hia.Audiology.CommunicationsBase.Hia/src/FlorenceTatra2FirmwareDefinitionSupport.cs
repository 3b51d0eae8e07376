/*
 * Takes the inherited Tatra2 content-type table and replaces only entry 60 with the static
 * manifest memory type, keeping all other entries.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
	public class FlorenceTatra2FirmwareDefinitionSupport : Tatra2FirmwareDefinitionSupport
	{
		protected override MemoryTypeID[][] CreateContentTypeMapping()
		{
			MemoryTypeID[][] mapping = base.CreateContentTypeMapping();
			mapping[60] = new MemoryTypeID[]
			{
				MemoryTypeID.MEM_FIRMWARE_TATRA2_STATIC_MANIFEST
			};
			return mapping;
		}
	}
}
