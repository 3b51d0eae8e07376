using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Subclasses supply the attribute values; SetFirmwareData must be called before
    /// GetAttributeValue so that m_FirmwareDefinition is set.
    /// </summary>
    public abstract class FirmwareAttributesBase : IFirmwareAttributes, IFirmwareAttributesInitialization
    {
		/// <summary>
		/// Stores the firmware data.
		/// </summary>
		protected IFirmwareData m_FirmwareDefinition;

		public FirmwareAttributesBase()
		{
		}

		/// <summary>
		/// Only method defined on the interface, acquires the attribute data that will ultimately be stored on
		/// the hardware via other methods defined in this object.  The contained data must be correctly translated
		/// prior to returning.
		/// </summary>
		/// <param name="memType">Defines the memory block being accessed (boot, non-volatile, volatile)</param>
		/// <param name="attributeID">The attribute identifier per the instrument/EIC.</param>
		/// <param name="channel">The channel index not to be confused with the array/list index.</param>
		/// <returns>The attribute value.</returns>
		public abstract double GetAttributeValue(MemoryTypeID memType, AttributeIdentifier attributeID, int channel);


		#region IFirmwareAttributesInitialization Members

		/// <summary>
		/// Sets the firmware data.
		/// </summary>
		/// <param name="firmwareDefinition">The firmware definition.</param>
		public void SetFirmwareData(IFirmwareData firmwareDefinition)
		{
			// Only the reference is stored; later changes made through it are seen by this object.
			m_FirmwareDefinition = firmwareDefinition;
		}

		#endregion
	}
}
