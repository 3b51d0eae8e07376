/*
 * Maps a memory's firmware volume-control parameter to a position on an audiology taper and back
 * again. On sync, the raw firmware value is converted through firmwareVolumeControlTaper and
 * matched to the nearest position on this adjustment's taper. On a position change, the taper
 * value is matched to the nearest firmware taper position, and that position is written. The taper
 * and the starting position are picked in OnParentSet from the style given to the constructor.
 * External changes also refresh the frequency-volume-shaping indicators, and max/min recalculation
 * is passed on to the OverallGain multi-adjustment when it exists.
 */
using System.Globalization;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public class HIAVirtualVolumeControlAdjustment : HIAMemoryAdjustmentBase
	{
		#region Constructor

		public HIAVirtualVolumeControlAdjustment()
		{
			SetCommonProperties();
		}

		public HIAVirtualVolumeControlAdjustment(Style style)
		{
			SetCommonProperties();
			initialStyle = style;
		}

		#endregion

		/// <summary>
		/// Offset added to the taper value to form the displayed level; for example, a taper value
		/// of -10 shows as 20 followed by the translated dB SPL unit.
		/// </summary>
		private const int VC_MAX = 30;
		/// <summary>
		/// Only the style constructor sets this, so the parameterless constructor always takes the
		/// default branch of LookUpTaperBasedOnAidType.
		/// </summary>
		private readonly Style initialStyle = Style.Bte;

		public override AdjustmentType AdjustmentType
		{
			get { return AdjustmentType.VirtualVolumeControl; }
		}

		protected override void OnParentSet()
		{
			LookUpTaperBasedOnAidType(initialStyle);
		}

		protected override void OnSyncPositionWithParameters(bool trusted)
		{
			var memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
			var instrument = (HIAInstrument)this.ParentMemory.ParentInstrument;
			
			var oldPosition = base.m_position;
			var oldValue = base.Value;

			var volumeControlData = instrument.GetParamValue(memory, ParamIdentifier.VolumeControl);
            // The raw firmware value serves as an index into firmwareVolumeControlTaper, which
            // turns it into an audiology-scale value, so it must be a valid index there.
            volumeControlData = CommonAdjustmentFunctions.firmwareVolumeControlTaper[(int)(volumeControlData)];
			// The cast to int drops any fractional part before the nearest-position search.
			var currentFirmwatePosition = base.Taper.FindNearestPositionForValue((int)volumeControlData);
			
			// When the position is unchanged, a trusted sync does nothing. An untrusted sync whose
			// stored value differs rewrites the parameter from the taper value of that same
			// position.
			if (oldPosition == currentFirmwatePosition)
			{
				if (!trusted && oldValue != volumeControlData)
				{
					this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, currentFirmwatePosition, currentFirmwatePosition));
				}
				return;
			}

			// Trusted sync moves the position without parameter changes and refreshes the text.
			// Untrusted sync goes through SetPositionInternally. Either way, the model-changed
			// event fires afterward.
			if (trusted)
			{
				this.SetPositionInternallyWithoutParameterChanges(currentFirmwatePosition);
				CalculateAndSetPerformanceString(currentFirmwatePosition);
			}
			else
			{
				this.SetPositionInternally(currentFirmwatePosition);
			}
            ((HIAModelAdapter)this.ParentMemory.ParentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(this.ParentMemory.MemoryIndex);
		}

		protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			ChangeThingsThatAffectMyself(e);
		}

		protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			ChangeThingsThatAffectMyself(e);
			ChangeThingsThatAffectOtherAdjustments(e);
		}

		private void SetCommonProperties()
		{
			m_name = "VirtualVolumeControl";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VIRTUAL_VOLUME_CONTROL_TOOL_TIP);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.VIRTUAL_VOLUME_CONTROL_TOOL_TIP);
		}

		private void LookUpTaperBasedOnAidType(Style eStyle)
		{
			switch (eStyle)
			{
				case Style.ITE:
				case Style.CIC:
				case Style.PowerTechBTE:
				case Style.PowerTechITE:
				{
					// The position is set before the taper is assigned, so OnRecalculateIsMax runs
					// with the new position.
					m_position = 2; // clinic default of 30
					OnRecalculateIsMax();
					m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("VirtualVolumeControl");
					break;
				}
				default:
				{
					// Position 5 is the last index of the six-value custom taper.
					m_position = 5; // BTE Clinical default of off (that's why the custom taper has 6 values)
					OnRecalculateIsMax();
					m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("VirtualVolumeControlCustom");
					break;
				}
			}
		}

		private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			var newAudValue = base.Taper[e.NewPosition];
			// The result is a position in the firmware taper, not a value. It is the inverse of
			// the lookup in OnSyncPositionWithParameters, and that index is what gets written to
			// VolumeControl.
			var newFwValue = CommonAdjustmentFunctions.firmwareVolumeControlTaper.FindNearestPositionForValue(newAudValue);
			var instrument = (HIAInstrument)this.ParentMemory.ParentInstrument;
			var memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

			instrument.SetParamValue(memory, ParamIdentifier.VolumeControl, newFwValue);
			((HIAModelAdapter)this.ParentMemory.ParentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(this.ParentMemory.MemoryIndex);
			this.CalculateAndSetPerformanceString(e.NewPosition);
		}

		private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			// Each of the five indicators is recalculated only if the indicator manager holds it.
			// Each one uses the pediatric group from the fitting MDA.
			if (this.ParentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyVolumeShaping))
			{
				if (this.ParentMemory.ParentInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.FrequencyVolumeShapingHighSlopeMild))
				{
					((IndicatorBase)this.ParentMemory.ParentInstrument.IndicatorMgr.Indicators[IndicatorID.FrequencyVolumeShapingHighSlopeMild]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)this.ParentMemory.ParentInstrument.FittingMDA).PediatricGroup);
				}
				if (this.ParentMemory.ParentInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.FrequencyVolumeShapingHighSlopeMedium))
				{
					((IndicatorBase)this.ParentMemory.ParentInstrument.IndicatorMgr.Indicators[IndicatorID.FrequencyVolumeShapingHighSlopeMedium]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)this.ParentMemory.ParentInstrument.FittingMDA).PediatricGroup);
				}
				if (this.ParentMemory.ParentInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.FrequencyVolumeShapingHighSlopeSevere))
				{
					((IndicatorBase)this.ParentMemory.ParentInstrument.IndicatorMgr.Indicators[IndicatorID.FrequencyVolumeShapingHighSlopeSevere]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)this.ParentMemory.ParentInstrument.FittingMDA).PediatricGroup);
				}
				if (this.ParentMemory.ParentInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.FrequencyVolumeShapingFlat))
				{
					((IndicatorBase)this.ParentMemory.ParentInstrument.IndicatorMgr.Indicators[IndicatorID.FrequencyVolumeShapingFlat]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)this.ParentMemory.ParentInstrument.FittingMDA).PediatricGroup);
				}
				if (this.ParentMemory.ParentInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.FrequencyVolumeShapingArray))
				{
					((IndicatorBase)this.ParentMemory.ParentInstrument.IndicatorMgr.Indicators[IndicatorID.FrequencyVolumeShapingArray]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)this.ParentMemory.ParentInstrument.FittingMDA).PediatricGroup);
				}
			}
		}

		private void CalculateAndSetPerformanceString(int position)
		{
			double calculatedSPL = base.Taper[position] + VC_MAX;
			base.SetPerformanceString(calculatedSPL.ToString(CultureInfo.CurrentCulture) + " " + AudiologyTranslator.GetString(AudiologyStringKeys.DB_SPL));
		}

		/// <summary>
		/// After the base check, the OverallGain multi-adjustment, if it exists, recomputes its own
		/// max flag, because it depends on this adjustment.
		/// </summary>
		protected override void OnRecalculateIsMax()
		{
			base.OnRecalculateIsMax();
			if (ParentMemory.MultiAdjustments["OverallGain"] != null)
			{
				(ParentMemory.MultiAdjustments["OverallGain"] as MultiAdjustmentBase).OnRecalculateIsMax();
			}
		}

		/// <summary>
		/// This mirrors OnRecalculateIsMax for the minimum.
		/// </summary>
		protected override void OnRecalculateIsMin()
		{
			base.OnRecalculateIsMin();
			if (ParentMemory.MultiAdjustments["OverallGain"] != null)
			{
				(ParentMemory.MultiAdjustments["OverallGain"] as MultiAdjustmentBase).OnRecalculateIsMin();
			}
		}
	}
}
