/*
 * Converts a block image type from the communications enum to the engineering enum with the same
 * member name, handling only Code, Bootloader and ApolloBootloader. Any other value stops the
 * conversion with an AudiologyException.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
	public class FirmwareBlockImageTypeMapper
	{
		public static Engineering.Firmware.FirmwareBlockImageType Convert(Audiology.Communications.FirmwareBlockImageType src)
		{
			Engineering.Firmware.FirmwareBlockImageType result;
			// The nested inequality checks fall through to the exception only when the value
			// matches none of the three supported members.
			if (src != Audiology.Communications.FirmwareBlockImageType.Code)
			{
				if (src != Audiology.Communications.FirmwareBlockImageType.Bootloader)
				{
					if (src != Audiology.Communications.FirmwareBlockImageType.ApolloBootloader)
					{
						// The message carries both the value and its enum type, so an unmapped
						// member added later shows up by name.
						throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Unexpected value {0} for type {1}", new object[]
						{
							src,
							src.GetType()
						}));
					}
					result = Engineering.Firmware.FirmwareBlockImageType.ApolloBootloader;
				}
				else
				{
					result = Engineering.Firmware.FirmwareBlockImageType.Bootloader;
				}
			}
			else
			{
				result = Engineering.Firmware.FirmwareBlockImageType.Code;
			}
			return result;
		}

		/// <summary>
		/// The private constructor leaves the static Convert as the only entry point.
		/// </summary>
		private FirmwareBlockImageTypeMapper()
		{
		}
	}
}
