using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	/// <summary>
	/// The low-frequency flat threshold covers the lower HIA channels. It is the counterpart of
	/// HIAThresholdHighFrequencyFlat, and the two ranges are split per shell.
	/// </summary>
	public class HIAThresholdLowFrequencyFlat : HIAThresholdFrequencyFlatAdjustmentBase
	{
		#region Constructor

		/// <summary>
		/// Constructor - set the common properties
		/// </summary>
		public HIAThresholdLowFrequencyFlat()
		{
			m_name = "ThresholdLowFrequencyFlat";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.THRESHOLD_LOW_FREQUENCY_FLAT_ADJUSTMENT);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.THRESHOLD_LOW_FREQUENCY_FLAT_ADJUSTMENT); 
		}

		#endregion

		#region Properties

		/// <summary>
		/// Channel range - range of Hia channels this adjustment can apply to.
		/// </summary>
		public override int[] ChannelRange
		{
			get
			{
				if (ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.ZRIC13RW ||
					ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.ZERIC13RW)
				{
					// This pairs with the high-frequency range 2 to 7 on these shells. On other
					// shells, channel 2 belongs to the low range instead.
					return new[] { 0,1 }; // K1 has 8 ch
				}
				else
				{
					return new[] { 0, 1, 2 };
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
			// look in the HIATaperCollection and find the taper named "ThresholdLowFrequencyFlat"
			m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
		}

		public override double GetDefaultTaperValue()
		{
			return Taper[GetDefaultPosition()];
		}

		/// <summary>
		/// The default depends on whether the instrument is fixed directional, so the zero-offset
		/// point of OnGetCompressionThreshold moves with it.
		/// </summary>
		public override int GetDefaultPosition()
		{
            // 3CH Directional is initialization case. Device defaults to directional in force DSP defaults.
            if (ParentMemory.ParentInstrument.IsFixedDirectional)                 
            {
                return 3;
            }
            return 6;
        }

		#endregion
	}
}
