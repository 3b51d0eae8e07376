/*
 * Toggles one memory's ATR setting, where position 1 means enabled. Enabling is refused for the
 * memory at index 0, or when UserAdjusment0's ATREnable parameter names another memory. Either
 * refusal restores the old position and throws. Enabling turns the memory's telephone switch
 * parameters on, while disabling turns them off only if autocoil is not also enabled. Beep tone
 * parameters follow the new state. The displayed performance string is taken from a list built
 * once from the taper lookup.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Globalization;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public class HIAATREnabledAdjustment : HIAMemoryAdjustmentBase
	{
		public HIAATREnabledAdjustment()
		{
			m_name = "ATREnabled";
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AUDIOLOGY_INSTRUMENT_ADJUSTMENT_ATR_ENABLED_V1); 
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AUDIOLOGY_INSTRUMENT_ADJUSTMENT_ATR_ENABLED_V1);
        }

        #region Instrument Adjustment overrides...
        public override AdjustmentType AdjustmentType
		{
			get { return AdjustmentType.Normal; }
		}

        protected override void OnParentSet()
        {
            // Looks up the taper by m_name from the parent's TaperLookup, which requires the
            // parent to be an HIAInstrument.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
        #endregion

        #region HIA Instrument Adjustment overrides...
        protected override void OnSyncPositionWithParameters(bool trusted)
		{
			CalculateAndSetPerformanceString(m_position);
		}

		protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			ChangeThingsThatAffectMyself(e);
		}

		protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			ChangeThingsThatAffectMyself(e);

			// Assigned only after ChangeThingsThatAffectMyself returns, so a refusal, which
			// throws, leaves m_position unchanged.
			m_position = e.NewPosition;

			ChangeThingsThatAffectOtherAdjustments(e);
		}
        #endregion

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
			// Only position 1 counts as enabling, and every other position takes the disable path.
			if (e.NewPosition == 1)
			{
				int memoryIndex = ParentMemory.MemoryIndex;
				if (memoryIndex == 0)
				{
					// Reset before throwing so the caller's event args show the position as
					// unchanged.
					e.NewPosition = e.OldPosition;
					throw new AudiologyException("Cannot enable ATR for the first memory.");
				}

				// Holds the index of the memory that has ATR. A stored 0 counts as no holder,
				// because memory 0 can never enable ATR. For example, a stored 2 blocks memory 3,
				// while memory 2 may enable again.
				double atrEnabledMemoryIndex = instrument.GetParamValue(MemoryTypeID.UserAdjusment0, ParamIdentifier.ATREnable);
				if (atrEnabledMemoryIndex != 0 && atrEnabledMemoryIndex != memoryIndex)
				{
					e.NewPosition = e.OldPosition;
					throw new AudiologyException(String.Format(CultureInfo.InvariantCulture, "You cannot enable ATR for memory index {0} because memory index {1} currently has ATR enabled and there can only be one at a time.", memoryIndex.ToString(CultureInfo.InvariantCulture), atrEnabledMemoryIndex.ToString("0", CultureInfo.InvariantCulture)));
				}

				((HIAMemory)ParentMemory).TurnTelephoneSwitchParametersOnOrOff(true);
			}
			else
			{
                // The telephone switch parameters stay on while AutocoilEnabled is present and
                // nonzero.
                HIAAutocoilEnabledAdjustment autocoilEnabledAdjustment = (HIAAutocoilEnabledAdjustment)ParentMemory.Adjustments["AutocoilEnabled"];
                
                if (autocoilEnabledAdjustment == null || autocoilEnabledAdjustment.Position == 0)
				{
					((HIAMemory)ParentMemory).TurnTelephoneSwitchParametersOnOrOff(false);
				}
			}
            ((HIAMemory)ParentMemory).TurnTelephoneBeepToneParametersOnOrOff(e.NewPosition == 1);

			// Uses e.NewPosition, which matches the position that is about to be kept.
			CalculateAndSetPerformanceString(e.NewPosition);
		}

		private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
		{
		}

		private void CalculateAndSetPerformanceString(int position)
		{
			//Just calculate the performance string once the first time, then cash it
			if (!this.m_performanceListFilled)
			{
				// Built on the first call and reused afterward, so the list must hold an entry for
				// every taper position.
				m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
				m_performanceListFilled = true;
			}

			SetPerformanceString(m_performanceStringList[position]);
		}
	}
}
