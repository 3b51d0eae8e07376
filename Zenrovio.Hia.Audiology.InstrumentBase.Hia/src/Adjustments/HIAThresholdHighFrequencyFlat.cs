using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	/// <summary>
	/// The high-frequency flat threshold covers the upper HIA channels, and its default position is
	/// fixed.
	/// </summary>
	public class HIAThresholdHighFrequencyFlat : HIAThresholdFrequencyFlatAdjustmentBase
	{
		#region Constructor

		/// <summary>
		/// Constructor - set the common properties
		/// </summary>
		public HIAThresholdHighFrequencyFlat()
		{
			m_name = "ThresholdHighFrequencyFlat";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.THRESHOLD_HIGH_FREQUENCY_FLAT_ADJUSTMENT);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.THRESHOLD_HIGH_FREQUENCY_FLAT_ADJUSTMENT);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Channel range - range of Hia channels this adjustment can apply to.
		/// </summary>
		public override int[] ChannelRange
		{
			// HIA range is shell dependent.
			get
			{
				// On the two listed shells the range starts one channel lower, at 2, so low and
				// high together still cover channels 0 to 7 without overlap.
				if (ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.ZRIC13RW ||
					ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.ZERIC13RW)
				{
					return new[] { 2, 3, 4, 5, 6, 7 }; // K1 has 8 ch
				}
				else
				{
					return new[] { 3, 4, 5, 6, 7 };
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Perform any adjustment-specific setup needed to make this adjustment
		/// work properly when the class is instaniated.
		/// </summary>
		protected override void OnParentSet()
		{
			// look in the HIATaperCollection and find the taper named "ThresholdHighFrequencyFlat"
			m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
		}

		public override double GetDefaultTaperValue()
		{
			// This must be the value at GetDefaultPosition, so that OnGetCompressionThreshold adds
			// no offset at the default position.
			return Taper[GetDefaultPosition()];
		}

		public override int GetDefaultPosition()
		{
			// The taper must have more than 8 entries, or the default lookup goes out of range.
			return 8;
		}

		#endregion
	}
}
