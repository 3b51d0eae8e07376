using System;
using System.Globalization;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	/// <summary>
	/// Selects speech or flat compression threshold spectrum for a memory. Positions 0 to 2 are the
	/// speech levels (soft, average, loud) and position 3 is flat. The fitting MDA stores only 0
	/// for speech or 1 for flat.
	/// </summary>
	public class HIAThresholdSpectrumType : HIAThresholdFrequencyAdjustmentBase
	{
		#region Enums

		private enum ThresholdSpectrumMdaPosition
		{
			Speech = 0,
			Flat,
		}

		#endregion

		#region Constant Fields

		private const int AVERAGE_PRESCRIBED = 15;
		/// <summary>
		/// Loud is two average steps above soft. With soft at 0 and average at 15, loud is 30 added
		/// to the augmented threshold.
		/// </summary>
		private const int LOUD_PRESCRIBED = AVERAGE_PRESCRIBED + AVERAGE_PRESCRIBED;
		private const int SOFT_PRESCRIBED = 0;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor - set the common properties
		/// </summary>
		public HIAThresholdSpectrumType()
		{
			m_name = "ThresholdSpectrumType";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.THRESHOLD_SPECTRUM_TYPE_ADJUSTMENT);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.THRESHOLD_SPECTRUM_TYPE_ADJUSTMENT_UNDO);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Channel range - range of Hia channels this adjustment can apply to.
		/// </summary>
		public override int[] ChannelRange
		{
			// 3, 4, 5, 6, 8, 10, 12 channel devices all return a single adjustment here.
			get { return new[] { 0, 1, 2, 3, 4, 5, 6, 7 }; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Determines if the MDA allows the "FLAT" parameter
		/// </summary>
		/// <returns>Returns true if the MDA value is flat else false</returns>
		protected override bool SpectrumTypeAllowsThisToBeChangedRightNow()
		{
			// this method assumes memory and model indexes are correct by design.
			if (((IPositionAdjustment)ParentMemory.Adjustments["ThresholdSpectrumType"]).Position >= 0 &&
				((IPositionAdjustment)ParentMemory.Adjustments["ThresholdSpectrumType"]).Position <= 2)
			{
				// Positions 0 to 2 are the speech levels, so the threshold parameters are written.
				// Position 3 (flat) leaves them to the flat adjustments.
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Perform any adjustment-specific setup needed to make this adjustment
		/// work properly when the class is instaniated.
		/// </summary>
		protected override void OnParentSet()
		{
			// look in the HIATaperCollection and find the taper named "ThresholdSpectrumType"
			m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);	
		}

		/// <summary>
		/// Overridden in subclasses to provide the computed value for a given position
		/// </summary>
		protected override double OnGetCompressionThreshold(int channelIndex, int dspChannelIndexForThisHiaChannel, int position)
		{
			// Compression threshold is based on a combination of the innate compression threshold (what the
			// device this adjustment is configured for would normally give for a "normal" threshold curve)
			// and the prscription.  Normally the device calculations proceed as follows (in all cases you
			// need the hearing level (EnviroAidDb) for the low frequency side of the channel--where it 
			// crosses the tuning curve):
			//
			//	1) normal device compression threshold taper has a value
			//  2) if we are "speech prescribing", add the group average adjustment
			//  3) Next the input target table is read to get the prescription from the fitting software.
			//  4) If forced prscribing is happening, add to the result the prescription from fitting
			//     minus a hardcoded prescription value as defined in the audiology instrument config
			//
			// So we want the same behavior without the forced prescribing.

			var channel = (ParentMemory.Channels[channelIndex]) as HIAChannel;
			// Each speech level is a fixed offset from the augmented threshold, independent of the
			// taper values.
			var augmentedCompressionThreshold = CommonFunctions.LookupAugmentedCompressionThreshold(channel.DSPChannels[dspChannelIndexForThisHiaChannel].LowFrequency, 
                channel.DSPChannels[dspChannelIndexForThisHiaChannel].HighFrequency, ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig);
			
			// we want the offset translIation for the result (so we return zero for "soft" instead of the actual taper value).
			switch (position)
			{
				case (int)ThresholdSpectrumPosition.SpeechLoud:
				{
					return augmentedCompressionThreshold + LOUD_PRESCRIBED;
				}
				case (int)ThresholdSpectrumPosition.SpeechAverage:
				{
					return augmentedCompressionThreshold + AVERAGE_PRESCRIBED;
				}
				case (int)ThresholdSpectrumPosition.SpeechSoft:
				{
					return augmentedCompressionThreshold + SOFT_PRESCRIBED; // the same a zero, but it makes it more intelligible when one thinks about what these values actually mean fitting-wise.
				}
				default:
				{
					// Any position without a speech level, including flat, is rejected, so callers
					// must exclude position 3.
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Invalid position {0} for {1} adjustment", position, Name));
				}
			}
		}

		/// <summary>
		/// Synces up Position with paramters
		/// </summary>
		/// <param name="trusted">trusted flag</param>
		protected override void OnSyncPositionWithParameters(bool trusted)
		{
			var fittingMda = ParentMemory.ParentInstrument.FittingMDA;

			var instrumentFittingMdaV1 = (FittingMdaBase)fittingMda;

			var oldPosition = Position;
			var oldValue = Value;

			//this always returns either 0 or 1
			var thresholdSpectrumType = instrumentFittingMdaV1.GetMemoryThresholdSpectrumType(ParentMemory.MemoryIndex);

			//mda contains the AD layer value we want to see - not the fitting value, hence the presence of the code here because we call our own method instead of a base method
			if (thresholdSpectrumType < 0)
			{
				// An out-of-range MDA value is clamped. Setting oldValue to Int32.MinValue forces
				// it to differ from the new value, so a non-trusted sync rewrites the position and
				// the MDA gets a valid value again.
				thresholdSpectrumType = (int)ThresholdSpectrumMdaPosition.Speech;
                oldValue = Int32.MinValue;
			}
			else if (thresholdSpectrumType > (int)ThresholdSpectrumMdaPosition.Flat)
			{
				thresholdSpectrumType = (int)ThresholdSpectrumMdaPosition.Flat;
                oldValue = Int32.MinValue;
            }

			var positionForSpeech = (int)HIAThresholdSpectrumType.ThresholdSpectrumMdaPosition.Speech;
			// Position 3 is the flat entry. It must match the checks on position 3 in
			// ChangeThingsThatAffectMyself and ChangeThingsThatAffectOtherAdjustments.
			var positionForFlat = 3;

			if (thresholdSpectrumType == (int)ThresholdSpectrumMdaPosition.Speech)
			{
				// Need to map from the firmware number to the specific audiologyValue.
				// Doing this dance until Audiology and Firmware agree upon what this 
				// number means.
				const int channel = 0; // there should be no channel based data in this adjustment

				// get current threshold frequency from instument (hidden inside paramter state)
				var instrument = (HIAInstrument)ParentMemory.ParentInstrument;
				var firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
				var attenuationLevel = instrument.GetParamValue(firmwareMemory, 
                    Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.CompressionThreshold, ChannelRange[channel]);

				// Get audiology taperization for compression thresholds
				int taperCount;

				// A four-entry taper ends with the flat position, which has no compression
				// threshold and would throw in OnGetCompressionThreshold, so only the speech
				// positions are matched.
				if (Taper.Count == 4)
				{
					taperCount = Taper.Count - 1;
				}
				else
				{
					taperCount = Taper.Count;
				}

				var optavaCompressThresholdTaper = new double[taperCount];

				for (var i = 0; i < taperCount; i++)
				{
					optavaCompressThresholdTaper[i] = OnGetCompressionThreshold(ChannelRange[channel], dspChannelIndexForThisHiaChannel: 0, position: i);
				}
				var currentOptavaCompressThresholdTaper = new Taper(optavaCompressThresholdTaper);

				// find the optava compresssion threshold that matches with the DSP attenutatin
				var optavaCompressThresholdPosition = currentOptavaCompressThresholdTaper.FindNearestPositionForValue(attenuationLevel);

				positionForSpeech = optavaCompressThresholdPosition;
			}

			// The flat adjustments are enabled or disabled here, without any parameter writes, so
			// that a sync alone leaves them editable only under flat.
			if (thresholdSpectrumType == (int)ThresholdSpectrumMdaPosition.Flat)
			{
				// Flat taper tweak to combine adjustment to be one value
				((HIAThresholdFrequencyFlatAdjustmentBase)ParentMemory.Adjustments["ThresholdLowFrequencyFlat"]).SetEnabledInternal(true);
				((HIAThresholdFrequencyFlatAdjustmentBase)ParentMemory.Adjustments["ThresholdHighFrequencyFlat"]).SetEnabledInternal(true);

			}
			else
			{
				((HIAThresholdFrequencyFlatAdjustmentBase)ParentMemory.Adjustments["ThresholdLowFrequencyFlat"]).SetEnabledInternal(false);
				((HIAThresholdFrequencyFlatAdjustmentBase)ParentMemory.Adjustments["ThresholdHighFrequencyFlat"]).SetEnabledInternal(false);
			}

			var positionForMda = thresholdSpectrumType == (int)ThresholdSpectrumMdaPosition.Speech
				? positionForSpeech
			    : positionForFlat;


			// This is the value compared with oldValue below. After a clamp it always differs from
			// Int32.MinValue.
			var newValue = Taper[positionForMda];

			if (oldPosition == positionForMda)
			{
				if (!trusted && oldValue != newValue)
				{
					OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, positionForMda, positionForMda));
				}
				return;
			}

			if (trusted)
			{
				SetPositionInternallyWithoutParameterChanges(positionForMda);
				CalculateAndSetPerformanceString(positionForMda);
				return;
			}

			SetPositionInternally(positionForMda);

		}

		/// <summary>
		/// Implements how we sync the adjustment to the UI when it changes.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			ChangeThingsThatAffectMyself(e);
		}

		/// <summary>
		/// Implement how to respond to the event where the adjustment is changed by
		/// something external to itself.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			this.ChangeThingsThatAffectMyself(e);
			
			// The position is stored after the MDA and parameters are written, but before the
			// other adjustments are updated, because those read the new state.
			this.m_position = e.NewPosition;

			// after this thing is finished, fall through to the base case, which does a little bit of extra processing.	
			this.ChangeThingsThatAffectOtherAdjustments(e);
		}

		/// <summary>
		/// perform operations needed at the appropriate point to make the change to the underlying instrument based
		/// on the new adjustment value.
		/// </summary>
		/// <param name="e"></param>
		protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
		{
            var instrumentFittingMda = ParentMemory.ParentInstrument.FittingMDA;
			var instrumentFittingMdaV1 = (FittingMdaBase)instrumentFittingMda;

			// The MDA keeps only flat (1) or speech (0), so all three speech positions collapse to
			// 0 here.
			instrumentFittingMdaV1.SetMemoryThresholdSpectrumType(ParentMemory.MemoryIndex, e.NewPosition == 3 ? 1 : 0);

			// See how to behave for the case where speech prescribing is turned on--because in that case, the
			// user cannot change the spectrum of the line until [s]he turns off speech prescribing.
			if (this.SpectrumTypeAllowsThisToBeChangedRightNow())
			{
				// Always call the base case, which changes the param value when the position changes.
				base.ChangeThingsThatAffectMyself(e);
			}
			else // speech prescribing case
			{
				this.CalculateAndSetPerformanceString(e.NewPosition);
			}
		}

		/// <summary>
		/// Implements how we will sync up other my adjustments in the collection
		/// when we change.
		/// </summary>
		/// <param name="e">PositionChagneAttemptedEventArgs</param>
		protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			var enableAdj = new HIAThresholdFrequencyFlatAdjustmentBase[]
				{
					(HIAThresholdFrequencyFlatAdjustmentBase)ParentMemory.Adjustments["ThresholdLowFrequencyFlat"],
					(HIAThresholdFrequencyFlatAdjustmentBase)ParentMemory.Adjustments["ThresholdHighFrequencyFlat"]
				};
			// Choosing flat resets both flat adjustments to their defaults before enabling them,
			// so their firmware is rewritten under the flat spectrum.
			if (e.NewPosition == 3) //indicates the flat option
			{
				foreach (var adjustment in enableAdj)
				{
					SetThresholdFrequency(adjustment);
				}
				SetEnabledAdjustment(enableAdj, true);
			}
			else
			{
                // For speech, the base update runs first, and only then are the flat adjustments
                // disabled.
                base.ChangeThingsThatAffectOtherAdjustments(e);
				SetEnabledAdjustment(enableAdj, false);
			}
		}

		private static void SetEnabledAdjustment(IAdjustment[] adjustments, bool isEnabled)
		{
			foreach (var item in adjustments)
			{
				var adjustment = item as HIAThresholdFrequencyAdjustmentBase;
				adjustment.SetEnabledInternal(isEnabled);
			}
		}

		private static void SetThresholdFrequency(HIAThresholdFrequencyFlatAdjustmentBase adjustment)
		{
			if (adjustment == null)
			{
				throw new System.NullReferenceException("Null reference to an adjustment in SetThresholdLowFrequency.");
			}

			// Assigning an unchanged position would probably not rewrite the firmware, so the
			// firmware is recalculated explicitly in that case.
			if (adjustment.Position == adjustment.GetDefaultPosition())
			{
				adjustment.ReCalculateFirmware();
			}
			else
			{
				adjustment.Position = adjustment.GetDefaultPosition();
			}
		}

		/// <summary>
		/// Calculates and sets the performance string
		/// </summary>
		/// <param name="position">Position</param>
		protected override void CalculateAndSetPerformanceString(int position)
		{
			// The performance text list is built once, on first use, and then reused. The position
			// must be within the list.
			if (!m_performanceListFilled)
			{
				// Look up taper from taper collection
				m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
					Name, Taper);
				m_performanceListFilled = true;
			}

			SetPerformanceString(m_performanceStringList[position]);
        }
        #endregion
    }
}
