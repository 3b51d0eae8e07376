using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Data;

using log4net;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
	///<summary>
	/// Provides management of clients configured as Hearing Instrument Applications,
	/// and provides access to low level and high level configuration of these devices.
	/// Encapsulates details of parameter updating of client device.
	/// </summary>
	public abstract partial class HIAInstrument : AudiologyInstrumentBase
	{
		#region Methods

		/// <summary>
		/// Setting To Max Gain (Adjust3.14)
		/// This method is used to start the Adjustment to enables the operator to perform the ANSI test
		/// </summary>
		/// <param name="memoryIndex"></param>
		public override void SetToMaxGain(int memoryIndex)
		{
			// The memory is taken through the interface so the explicit IAudiologyInstrument
			// members are used; an index with no memory is rejected before any adjustment is
			// changed.
			IAudiologyInstrument instrument = this;
			IMemory memory = instrument.GetMemory(memoryIndex);

			if (memory == null)
			{
				throw new Exception(string.Format(CultureInfo.CurrentCulture, "Invalid memory index {0} passed to SetToMaxGain.", memoryIndex));
			}

			IAdjacentChannelConstraintEnforcer acce = this.GetAdjacentChannelConstraintEnforcer();
			// Adjacent-channel constraints are suspended for the whole sequence so each gain can
			// be zeroed on its own without the enforcer pulling neighbouring channels back after
			// every single write.
			using (acce.BeginEnforcementSuppressionScope())
			{
				//-----  NOTE:  Do not update the Apparent Gain (either on the Instrument, or on the Memory)
				//                 for any situation.
				
				TrySetSuppressFiringAdjustmentPositionChangeSequenceFinished(true);

				try
				{
					// Set volume control to max and make no changes to compression and gains
					// The following adjustments are on instrument Level
					IAdjustment phyVC = instrument.Adjustments["PhysicalVolumeControl"];
					// Position 0 is written as the target state for every volume-style adjustment
					// here; only enabled adjustments are touched, and a missing one is skipped
					// rather than treated as an error.
					if (phyVC != null && phyVC.Enabled)
					{
						((IPositionAdjustment)phyVC).Position = 0;
					}

					IAdjustment digVC = instrument.Adjustments["DigitalVolumeControl"];
					if (digVC != null && digVC.Enabled)
					{
						((IPositionAdjustment)digVC).Position = 0;
					}

					IAdjustment capSwitchVC = instrument.Adjustments["CapSwitchVolumeControl"];
					if (capSwitchVC != null && capSwitchVC.Enabled)
					{
						((IPositionAdjustment)capSwitchVC).Position = 0;
					}

					IAdjustment dtmfVC = instrument.Adjustments["DTMFVolumeControl"];
					// The DTMF volume control is set only when the physical, digital and
					// cap-switch controls are all absent from the instrument, so it acts as a
					// fallback control and is left alone whenever any of the other three exists,
					// even a disabled one.
					if (dtmfVC != null && phyVC == null && digVC == null && capSwitchVC == null && dtmfVC.Enabled)
					{
						((IPositionAdjustment)dtmfVC).Position = 0;
					}

					// max true reserve gain for Hydra and Jaguar instruments
					if ((this.Definition.AudiologyInstrumentConfig.ProductFamily.IsHydraProductFamily())
						|| (this.Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily()))
					{
						// Reserve gain is only moved for Hydra and Jaguar product families; other
						// families keep their current reserve gain during the test setup.
						IAdjustment reserveGainAdjustment = instrument.Adjustments["ReserveGain"];
						if (reserveGainAdjustment != null)
						{
							((IPositionAdjustment)reserveGainAdjustment).Position = 0;
						}
					}

					//if the memory is not enabled, no changes to gain adjustments
					if (memory.Enabled)
					{
						//Set Virtual volume control to maximum position
						IAdjustment virVolControl = memory.Adjustments["VirtualVolumeControl"];
						if (virVolControl != null && virVolControl.Enabled)
						{
							((IPositionAdjustment)virVolControl).Position = 0;
						}

						IAdjustment quietGainReductionAdj = memory.Adjustments["QuietGainReduction"];
						if (quietGainReductionAdj != null)
						{
							((IPositionAdjustment)quietGainReductionAdj).Position = 0;
						}

						IAdjustment directionalityAdj = memory.Adjustments["Directionality"];
						if ((directionalityAdj != null) && (directionalityAdj.Enabled))
						{
							((IPositionAdjustment)directionalityAdj).Position = 0;
						}

						IAdjustment autoDirectionalityAdj = memory.Adjustments["AutoDirectionality"];
						if ((autoDirectionalityAdj != null) && (autoDirectionalityAdj.Enabled))
						{
							((IPositionAdjustment)autoDirectionalityAdj).Position = 0;
						}

						// reset max output
						foreach (IChannel channel in memory.Channels)
						{
							// Max output is raised to its maximum rather than set to position 0,
							// because it is a min/max measurable adjustment and not a position
							// adjustment.
							if (channel.Adjustments["MaxOutput"] != null)
							{
								((IMinMaxMeasurableAdjustment)channel.Adjustments["MaxOutput"]).SetToMax();
							}
						}

						//Set band adjustments to 0
						for (int i = 0; i < memory.Bands.Count; i++)
						{
							// Band adjustments are looked up by name as "Band0", "Band1" and so on
							// up to Bands.Count - 1; a name with no adjustment behind it is
							// skipped.
							IAdjustment bandAdjustment = memory.Adjustments[string.Concat("Band", i)];
							if (bandAdjustment != null)
							{
								((IPositionAdjustment)bandAdjustment).Position = 0;
							}
						}

						// Set soft, average, and full on gain to zero.
						for (int i = 0; i < memory.Channels.Count; i++)
						{
							IChannel channel = memory.Channels[i];
							IAdjustment gsb = channel.Adjustments["GSoft"];
							if (gsb != null)
							{
								((IPositionAdjustment)gsb).Position = 0;
							}

							IAdjustment ga = channel.Adjustments["GAverage"];
							if (ga != null)
							{
								((IPositionAdjustment)ga).Position = 0;
							}

							IAdjustment gcb = channel.Adjustments["GLoud"];

							if (gcb != null)
							{
								((IPositionAdjustment)gcb).Position = 0;
							}

							// This block runs whenever GAverage exists and writes GLoud through
							// the same cast, so it relies on GLoud being present in every channel
							// that has GAverage.
							if (ga != null)
							{
								((IPositionAdjustment)ga).Position = 0;
								((IPositionAdjustment)gcb).Position = 0;

								((IPositionAdjustment)ga).Position = 0;
								((IPositionAdjustment)gcb).Position = 0;
							}
						}

						// The fitting system should also set all the static compression channel thresholds to their
						// respective default values.
						SetThresholdsToDefault(memory.MemoryIndex);
					}
				}
				finally
				{
					// Runs in finally so the suppression flag is always cleared, even when an
					// adjustment cast or setter throws; otherwise sequence-finished notifications
					// would stay suppressed for later changes.
					TrySetSuppressFiringAdjustmentPositionChangeSequenceFinished(false);
				}
			}
		}

        #region Generic Config Only Methods

        /// <summary>
        /// Detect if required to write the Interlocked TwoStateOutputMode parameter
        /// </summary>
        public override void UpdateTwoStateOutputMode()
        {
            // Only the Lucky shell code has a two-state output mode to manage; every other shell
            // returns without touching the device.
            ShellCode shellCode = this.Definition.AudiologyInstrumentConfig.ShellCode;
            // Below method applies only to the Lucky ShellCode
            if (shellCode != ShellCode.Lucky)
            {
                return;
            }

            IFittingMdaV1 fittingMDAV1 = (IFittingMdaV1)FittingMDA;
            // The audiogram is requested in dB HL, and only the 500 Hz point of this side's curve
            // is used; with no 500 Hz point nothing is written, so the current mode stays as it
            // is.
            AudiogramCurve audioGram = fittingMDAV1.GetAudiogramCopy(/* dbHLOutput */ true).GetATLCurve(Side); // the two state feature only uses dbhl audiograms
            if (audioGram.ContainsKey(500))
            {
                // Current lucky family incorporates both interlocked outputs (like premiere, jaguar) and
                // non-interlocked outputs (like zeus and hydra), hence enforcing the transition point accordingly
                int globalFrequencyResponse = (int)audioGram[500].Value; 
                // Only the plumbing item whose MdaIndex matches the fitting's current item is
                // checked; if no item matches, the fitting is treated as not thin tube and the
                // higher threshold applies.
                bool hasThinTubeAcousticPlumbing = false; // only applies to 75 tube family, else false
                var currentAcousticItemId = fittingMDAV1.AcousticPlumbingItemId;
                foreach (AcousticPlumbingItem availableItem in Model.AvailableAcousticPlumbingItems)
                {
                    if (availableItem.MdaIndex == currentAcousticItemId)
                    {
                        if (availableItem.IsThinTube == true)
                        {
                            hasThinTubeAcousticPlumbing = true;
                        }

                        break;
                    }
                }

                // Instruments with two state output mode should turn off the mode if the fitting is not meeting
                // the detection threshold condition. Instruments with one state output mode can take default action.
                if (hasThinTubeAcousticPlumbing == true)
                {
                    // With thin tube plumbing, two-state mode is turned on from 25 dB HL at 500
                    // Hz; for example, 30 turns it on and 20 turns it off.
                    if (globalFrequencyResponse >= 25)
                    {
                        SetTwoStateOutputMode(true);
                    }
                    else
                    {
                        // Force off regardless of aid is configured as 1 or 2 state
                        SetTwoStateOutputMode(false);
                    }
                }
                else
                {
                    // Without thin tube plumbing the cut-off is 50 dB HL; for example, 40 turns
                    // the mode off and 55 turns it on. The value is truncated to an int first, so
                    // 49.9 counts as 49.
                    if (globalFrequencyResponse >= 50)
                    {
                        SetTwoStateOutputMode(true);
                    }
                    else
                    {
                        // Force off regardless of aid is configured as 1 or 2 state
                        SetTwoStateOutputMode(false);
                    }
                }
            }
        }

        #endregion

        #region HIAInstrument overrides

        /// <summary>
        /// Derived classes should override if they have to update instrument
        /// state when the audiogram is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void FittingMDAAudiogramChanged(object sender, ACAudiogramChangedEventArgs e)
        {
            // The base handler runs first so that the remote control refresh and the acoustic
            // recommendation both see the state updated for the new audiogram.
            base.FittingMDAAudiogramChanged(sender, e);

            // This notification is used to sync the Remote Control adjustment with the instrument status when its availability
            // depends on the audiogram, for example Hydra/Maverick.
            RefreshRemoteControlAdjustment();

            // Evaluate the recommendations based on the new audiograms
            this.Model.ReevaluateRecommendedAcousticOptionDueToAudiogramChange();
        }

		/// <summary>
		/// Create Self Diagnostics for an instrument
		/// </summary>
		/// <returns>A new instance of SelfDiagnostics objects</returns>
		public override ISelfDiagnostics CreateSelfDiagnostics()
		{
			// The instrument feature flag picks which self-diagnostics class is used; instruments
			// that can clear past self-check records get the Sydney variant.
			return this.Has(AudiologyFeature.ClearPastSelfCheckRecord_Instrument_9_6_0_0) ? new SydneySelfDiagnostics(this) : new HIASelfDiagnostics(this);
		}

		/// <summary>
		///  This Instrument only applies to HIAInstruments, 
		///  which only have a single OMS Volume Control associated with them.
		/// </summary>
		public override float InstrumentReserveGain
		{
			get
			{
				// The total is the sum of the static and dynamic parts; for example, a static part
				// of 4 dB and a dynamic part of 2 dB give 6 dB.
				return InstrumentStaticReserveGain + InstrumentDynamicReserveGain;
			}
		}

		/// <summary>
		/// The reserve gain introduced by the instrument that cannot be avoided by readjusting the volume control.
		/// </summary>
		public override float InstrumentStaticReserveGain
		{
			get
			{
				// for HIA, instruments only have one volume control, referenced by GainAdjustment
				IAdjustment volumeAdjustment = VolumeControlManager.GainAdjustment;
				// Static reserve gain is the first taper entry minus the current value; for
				// example, a taper start of 10 and a value of 6 give 4. With no gain adjustment
				// the result is 0.
				return volumeAdjustment != null ? ((float)volumeAdjustment.Taper[0] - (float)volumeAdjustment.Value) : 0f;
			}
		}

		/// <summary>
		/// The reserve gain introduced by the instrument that can be avoided by readjusting the volume control.
		/// </summary>
		public override float InstrumentDynamicReserveGain
		{
			get
			{
				// If there is no DynamicVolumeControl adjustment, the dynamic part is 0 rather
				// than an error.
				return (float)(((IAdjustment)this.Adjustments["DynamicVolumeControl"])?.Value ?? 0d);
			}
		}

		/// <summary>
		/// Suppress firing of ModelChangedEvent and IAdjustment.PositionChanged events until a corresponding
		/// call to EndModelChangedAndAdjPosChangedEventSuppression() method completes.  Used in those exceptional circumstances when a whole
		/// series of model and adjustment changes can be made, but all notifications to observers may be suppressed until
		/// after the entire change is complete, to improve performance and robustness-against-re-entrancy.
		/// </summary>
		public virtual void BeginModelChangedAndAdjPosChangedEventSuppression(int memoryIndex)
		{
			// Must be paired with the End call; the adapter's change sequence and the
			// position-changed suppression both stay open until it is made.
			HIAModelAdapter hiaModelAdapter = (HIAModelAdapter)this.Model.ModelAdapter;
			hiaModelAdapter.ModelChangeSequenceStarting();
			TrySetSuppressFiringAdjustmentPositionChangeSequenceFinished(true);
		}

		/// <summary>
		/// Resume normal firing of ModelChangedEvent and IAdjustment.PositionChanged events.  See corresponding
		/// BeginModelChangedAndAdjPosChangedEventSuppression() method for discussion.
		/// </summary>
		public virtual void EndModelChangedAndAdjPosChangedEventSuppression(int memoryIndex)
		{
			HIAModelAdapter hiaModelAdapter = (HIAModelAdapter)this.Model.ModelAdapter;

			// Closing the sequence reports only an adjustment value or position change, and no
			// model change.
			hiaModelAdapter.ModelChangeSequenceFinished(
					/* modelChanged */ false,
					/* adjValueOrPosChanged */ true);

			TrySetSuppressFiringAdjustmentPositionChangeSequenceFinished(false);
		}

        /// <summary>
        /// Syncs the self learning adjustments with the associated instrument parameter values.
        /// </summary>
        /// <param name="memoryIndex"></param>
        public virtual void SyncSelfLearningWithInstrument(int memoryIndex)
		{
			if (!Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
			{
				return;
			}

			// Nothing is done when the instrument lacks the feature or when the memory has no
			// self-learning data. A null memory is not checked here and fails on dereference.
			IMemory memory = this.GetMemory(memoryIndex); if (memory.SelfLearning == null) {return;}
			MemoryTypeID memoryType = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);

			double selfLearningVC
				= GetParamValue(memoryType, ParamIdentifier.SelfLearningVC, 0);
			double selfLearnedVCSetting = memory.SelfLearning.SelfLearnedVC;

			// Values are copied from the instrument into the model only when they differ, which
			// avoids change notifications for writes that change nothing.
			if (selfLearningVC != selfLearnedVCSetting)
			{
				memory.SelfLearning.SelfLearnedVC = selfLearningVC;
			}

			double selfLearningApplied
				= GetParamValue(memoryType, ParamIdentifier.SelfLearningApplied, 0);

			// Any non-zero parameter value counts as applied.
			bool selfLearningAppliedValue = selfLearningApplied != 0;
			bool selfLearningAppliedSetting = memory.SelfLearning.SelfLearningApplied;

			if (selfLearningAppliedValue != selfLearningAppliedSetting)
			{
				memory.SelfLearning.SelfLearningApplied = selfLearningAppliedValue;
			}
		}

		/// <summary>
		/// Syncs adjustment's parameter values with the associated instrument parameter values.
		/// </summary>
		public virtual void SyncAdjustmentsWithUntrustedParameters()
		{
			// now that the instrument is written, reflect ALL of them except the groups
			IAudiologyIdentityMdaV1 identityMDA = (IAudiologyIdentityMdaV1)this.IdentityMDA;

			// Only an operational aid whose identity is version 1.3 or later reflects trusted
			// parameters and intended values; any other aid reflects everything.
			if (identityMDA.IsMinimumVersion(1, 3) // self assessed?
				&& identityMDA.AidState == AidStateEnum.Operational
			)
			{
				HIAInstrumentBuilder.ReflectInstrumentAndMemoryAdjustments(this, /* reflectTrustedParameters */ true, /* reflectIntendedValues */ true);
			}
			else
			{
				// then reflect everything
				HIAInstrumentBuilder.ReflectInstrumentAndMemoryAdjustments(this, /* reflectTrustedParameters */ false, /* reflectIntendedValues */ false);
			}
		}

		/// <summary>
		/// Syncs adjustment's parameter values with the associated instrument parameter values.
		/// </summary>
		public virtual void SyncInstrumentAdjustmentsWithUntrustedParameters()
		{
			// now that the instrument is written, reflect ALL of them except the groups
			IAudiologyIdentityMdaV1 identityMDA = (IAudiologyIdentityMdaV1)this.IdentityMDA;

			if (identityMDA.IsMinimumVersion(1, 3) // self assessed?
				&& identityMDA.AidState == AidStateEnum.Operational
			)
			{
				HIAInstrumentBuilder.ReflectInstrumentAdjustments(this, true);
			}
			else
			{
				// then reflect everything
				HIAInstrumentBuilder.ReflectInstrumentAdjustments(this, false);
			}
		}

		/// <summary>
		/// Reread a particular Memory block from the instrument and sync ALL Adjustments.
		/// </summary>
		/// <remarks>
		/// Warning: performance sensitive.
		/// </remarks>
		public void RefreshMemoryFromInstrument(int memoryIndex)
		{
			IMemory memory = this.GetMemory(memoryIndex);
			if (memory == null)
			{
				throw new ArgumentOutOfRangeException(
					"memoryIndex"
					, memoryIndex
					, String.Format(
						CultureInfo.CurrentCulture,
						"This instrument does not contain a Memory for MemoryIndex {0}.",
						memoryIndex
					));
			}

			// Need to load the compression parameters AFTER adaptive expansion is read because of dependency
			// on the value of the adaptive expansion.
			if (((IFittingMdaV1)this.FittingMDA).AdaptiveExpansionApplied == true)
			{
				// This method is processor intensive.
				// First, copy in the compression params from TranslatedParameters only (not DirectAccessParameters)
				m_engineeringInstrument.ParamValues.AdaptiveParameterTranslator.RefreshAfterInstrumentRead(
					CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex));

				// performance only:  (because we know there are no errors here)
				SyncAdjustmentsWithUntrustedParametersPerMemory(memoryIndex);
			}
			else
			{
				// performance only:  (because we know there are no errors here)
				SyncAdjustmentsWithUntrustedParametersPerMemory(memoryIndex);

				// This method is processor intensive.
				// now copy in the rest of the params from TranslatedParameters only (not DirectAccessParameters)
				m_engineeringInstrument.ParamValues.AdaptiveParameterTranslator.RefreshAfterInstrumentRead(
					CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex));
			}

			// We are guaranteed that ClearDataCache() and memory.ClearDataCache()
			// are now called by this point because of ReflectXXX() calls above.
			// However we're  redundantly calling them here anyway to "fail safe".
			ClearDataCache();
			memory.ClearDataCache();
		}

		/// <summary>
		/// Syncs adjustment's parameter values with the associated instrument parameter values for a particular memory.
		/// </summary>
		public virtual void SyncAdjustmentsWithUntrustedParametersPerMemory(int memoryIndex)
		{
			IMemory memory = this.GetMemory(memoryIndex);
			if (memory == null)
			{
				throw new ArgumentOutOfRangeException(
					"memoryIndex"
					, memoryIndex
					, String.Format(
						CultureInfo.CurrentCulture,
						"This instrument does not contain a Memory for MemoryIndex {0}.",
						memoryIndex
					));
			}

			// now that the instrument is written, reflect ALL of them except the groups
			IAudiologyIdentityMdaV1 identityMDA = (IAudiologyIdentityMdaV1)this.IdentityMDA;

			if (identityMDA.IsMinimumVersion(1, 3) // self assessed?
				&& identityMDA.AidState == AidStateEnum.Operational
			)
			{
				HIAInstrumentBuilder.ReflectMemoryAdjustments(memory, /* reflectTrustedParameters */ true);
			}
			else
			{
				// then reflect everything
				HIAInstrumentBuilder.ReflectMemoryAdjustments(memory, /* reflectTrustedParameters */ false);
			}
		}

		/// <summary>
		/// Will allow all instrument adjustments.  Matched with 
		/// EndSuppressionOfPositionChangedNotificationsForChangesFromOtherSide()
		/// </summary>
		/// <remarks>
		/// Guarantees that at most we need only do a single config push after a series of changes
		/// needs to be made in the service mode fit site, such as starting a new hearing aid,
		/// by operating stateful adjustments
		/// and also by copying in the parameters from the instrument so we preserve the memory
		/// and show a diff properly.
		/// </remarks>
		public void BeginSuppressionOfPositionChangedNotificationsForChangesFromOtherSide()
		{
			this.TrySetSuppressFiringAdjustmentPositionChangeSequenceFinished(true);
		}

		/// <summary>
		/// Will end the instrument adjustment suppression (see
		/// <see cref="BeginSuppressionOfPositionChangedNotificationsForChangesFromOtherSide"/> for details).
		/// </summary>
		public void EndSuppressionOfPositionChangedNotificationsForChangesFromOtherSide()
		{
			this.TrySetSuppressFiringAdjustmentPositionChangeSequenceFinished(false);
		}

		/// <summary>
		/// When the data is cleanup without clearing data log, 
		/// the self-check counters will be zero out but not when data log is cleared.
		/// </summary>
		public void ClearSelfCheckCounters()
		{
			// Instruments without this counter feature return without reading or writing anything.
			if (!this.Definition.SupportsAudiologyFeature(AudiologyFeature.CounterPdlPdltimeRcsera))
			{
				return;
			}

			EngineeringInstrument engInst = this.EngineeringInstrument;
			if (engInst != null)
			{
				// Look for overflow conditions starting from bit 24 since those bits will not be non-zero 
				// when getting IFM information.  IFM FW version 4.2.5.8 is the first version that 
				// utilizes the extra space so if we are reading from an instrument that have an older version
				// there is no reason to do this computation.
				uint countE1 = (uint)engInst.GetParamValue(MemoryTypeID.M1_Live_RW_VolatileMemory,
																 ParamIdentifier.PreciseDeviceLife_PDL);
				// The four receiver counters are added in uint arithmetic, so a total above
				// uint.MaxValue wraps around rather than throwing.
				uint sumOfCounters = (uint)engInst.GetParamValue(MemoryTypeID.M1_Live_RW_VolatileMemory,
																			ParamIdentifier.ReceiverUnderpowerCounters)
								   + (uint)engInst.GetParamValue(MemoryTypeID.M1_Live_RW_VolatileMemory,
																			ParamIdentifier.ReceiverOpenCounters)
								   + (uint)engInst.GetParamValue(MemoryTypeID.M1_Live_RW_VolatileMemory,
																			ParamIdentifier.ReceiverOverpowerCounters)
								   + (uint)engInst.GetParamValue(MemoryTypeID.M1_Live_RW_VolatileMemory,
																			ParamIdentifier.ReceiverThermalCounters);

				// Iterate from 1<<24 up to 1<<31 to establish the IFM bit that overflowed.
				for (int overflowBitCounter = 24; overflowBitCounter < 32; overflowBitCounter++)
				{
					// to calca how many overflows occurred, OR the E1 value with the max for the specific bit
					// so if bit 25 had an overflow the E1 value will still read the same since the b25 bit is 
					// already set.  Subtracting the E1 value from the total count will then show a positive difference
					// showing that there was missing data because of the overflow of bit 25.
					uint e1Tests = countE1 | (uint)System.Math.Pow(2, overflowBitCounter);

					// Any difference indicates that there has been an overflow for the current bit being checked.
					uint overflowDifferential = e1Tests - sumOfCounters;

					// Some of the accuracy is lost because PDL can jump by multiple bits at a time but this is the best we
					// can do since the IFM was implemented in a quasi logarithmic way.
					if (overflowDifferential > 0)
					{
						// This mask, when OR'd with the overflow bit, will determine the maximum value we can have 
						// for bit 'overflowBitCounter'.
						uint addMask = (uint)(System.Math.Pow(2, overflowBitCounter) - 1);

						// Add the newly found missed data to the E1 counter.  This will be enough to update the learning 
						// curve to the correct speed based on the IFM counters.
						uint newPdlE1 = overflowDifferential & addMask;
						// Only the first bit, counting up from bit 24, that gives a non-zero
						// differential is acted on; after PDL is rewritten and the four counters
						// are reset to their defaults, the loop stops.
						engInst.SetParamValue(MemoryTypeID.M1_Live_RW_VolatileMemory,
													ParamIdentifier.PreciseDeviceLife_PDL, newPdlE1);

						// Clear all counters
						ParameterWrapper parametersToUpdate = ParameterWrapper.Create(engInst.ParamValues,
							MemoryTypeID.M1_Live_RW_VolatileMemory, ParamIdentifier.ReceiverUnderpowerCounters, 0);
						if (parametersToUpdate != null)
						{
							parametersToUpdate.Value = parametersToUpdate.Default;
						}

						parametersToUpdate = ParameterWrapper.Create(engInst.ParamValues,
							MemoryTypeID.M1_Live_RW_VolatileMemory, ParamIdentifier.ReceiverOpenCounters, 0);
						if (parametersToUpdate != null)
						{
							parametersToUpdate.Value = parametersToUpdate.Default;
						}

						parametersToUpdate = ParameterWrapper.Create(engInst.ParamValues,
							MemoryTypeID.M1_Live_RW_VolatileMemory, ParamIdentifier.ReceiverOverpowerCounters, 0);
						if (parametersToUpdate != null)
						{
							parametersToUpdate.Value = parametersToUpdate.Default;
						}

						parametersToUpdate = ParameterWrapper.Create(engInst.ParamValues,
							MemoryTypeID.M1_Live_RW_VolatileMemory, ParamIdentifier.ReceiverThermalCounters, 0);
						if (parametersToUpdate != null)
						{
							parametersToUpdate.Value = parametersToUpdate.Default;
						}

						break;
					}
				}

			}
		}

		/// <summary>
		/// Member function to clear data log
		/// </summary>
		public void ClearDataLog()
		{
			if (Definition.SupportsAudiologyFeature(AudiologyFeature.ClearPastDataLog_Instrument_9_0_0_0))
			{
				// The order of the clearing steps is kept as written, and the cleared time is
				// stamped in UTC only after all steps finish. The whole operation is skipped on
				// instruments without this feature.
				ClearSelfCheckCounters();
				ClearDataLogDataParams();
				ResetDataLogFlags(null);
				ClearRechargeableBattHasBeenUsedFlag();

				IFittingMda mda = this.FittingMDA;
				IFittingMdaV1 mdaV1 = (IFittingMdaV1)mda;
				mdaV1.DataLogClearedTimeInUTC = DateTime.UtcNow;
			}
		}

        /// <summary>
        /// Clear the self learning parameters
        /// </summary>
        public void ClearSelfLearning()
        {
            if(Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                ClearSelfLearningParams();
            }
        }

        /// <summary>
        /// Member function to clear data log data parameters
        /// </summary>
        public void ClearDataLogDataParams()
		{
			ClearDataLogDataParams(GetDataLogDataBlocks());
		}

		/// <summary>
		/// Method to clear the DataLog Data Parameters
		/// </summary>
		/// <param name="dataLogDataBlocks">Block/Blocks to take the action on; use null to indicate default</param>
		private void ClearDataLogDataParams(IEnumerable<MemoryTypeID> dataLogDataBlocks)
		{
			// The blocks are materialised once so that the catch handler below walks exactly the
			// same block list as the main loop.
			MemoryTypeID[] blocksToProcess = (dataLogDataBlocks ?? GetDataLogDataBlocks()).ToArray();
			try
			{
				foreach (MemoryTypeID memTypeID in blocksToProcess)
				{
					// GetParameterCollection for a memTypeID that doesn't exist causes Indexoutofrange exception, so checking for Null:-
					EngineeringInstrument eng = EngineeringInstrument;

					IParameterCollection mC = eng.FirmwareData.GetParameterCollection(memTypeID);

					// Blocks that do not exist in this firmware return no collection and are
					// skipped, because fetching a missing block's parameters throws instead.
					if (mC != null)
					{
						// The unique ID comes from the data-log parameter at channel 0, or from
						// the M10 u64 ID when that parameter is missing; the serial number comes
						// from channel 1 of the same parameter, or from the M10 BCD serial number.
						IParamDefinition uniqueInBlockToData =
								eng.FirmwareData.GetParamDefinition(memTypeID, ParamIdentifier.DataLog_UniqueInstrumentIDinBlockToData, 0) ??
								eng.FirmwareData.GetParamDefinition(memTypeID, ParamIdentifier.M10_UniqueInstrumentID_u64, 0);

						IParamDefinition serialBCDNumber =
								eng.FirmwareData.GetParamDefinition(memTypeID, ParamIdentifier.DataLog_UniqueInstrumentIDinBlockToData, 1) ??
								eng.FirmwareData.GetParamDefinition(memTypeID, ParamIdentifier.M10_SerialNumberBCD_u64, 0);

						foreach (IParamDefinition setting in mC.ParameterDefinitionList)
						{
							// Preserved identity parameters are skipped; the skip list is rebuilt
							// for each parameter, across every data-log block.
							if (GetDataLogParamsToSkipDuringResetDataLogOperation().Any(paramDef => paramDef.ParameterIdentifier == setting.ParameterIdentifier))
							{
								continue;
							}

							if ((setting.ParameterIdentifier == ParamIdentifier.DataLog_SerialNumberBCD ||
								setting.ParameterIdentifier == ParamIdentifier.SoloInstrumenSymmetryHandshake_DataLog_SerialNumberBCD ||
								setting.ParameterIdentifier == ParamIdentifier.Zwave_DataLog_SerialNumberBCD)
								&& (uniqueInBlockToData != null && serialBCDNumber != null))
							{
								// The serial-number parameters are refilled from the instrument
								// identity: channel 0 gets the unique ID and channel 1 gets the
								// serial number. Any other channel is left unchanged, and so are
								// all channels when either source definition is missing.
								if (setting.Channel == 0)
								{
									double timestampLSW = eng.ParamValues.GetParamValue(memTypeID, uniqueInBlockToData.ParameterIdentifier, (int)uniqueInBlockToData.Channel);
									eng.ParamValues.SetParamValue(memTypeID, setting.ParameterIdentifier, 0, timestampLSW);
									continue;
								}

								if (1 == setting.Channel)
								{
									double timestampMSW = eng.ParamValues.GetParamValue(memTypeID, serialBCDNumber.ParameterIdentifier, (int)serialBCDNumber.Channel);
									eng.ParamValues.SetParamValue(memTypeID, setting.ParameterIdentifier, 1, timestampMSW);
									continue;
								}

								continue;
							}

							if (setting.ParameterIdentifier == ParamIdentifier.M10_DataLog_SerialNumberBCD_u64)
							{
								double timestampMSW = eng.ParamValues.GetParamValue(memTypeID, serialBCDNumber.ParameterIdentifier, (int)serialBCDNumber.Channel);
								eng.ParamValues.SetParamValue(memTypeID, setting.ParameterIdentifier, (int)setting.Channel, timestampMSW);
							}
							else
							{
								eng.ParamValues.SetParamValue(memTypeID, setting.ParameterIdentifier, (int)setting.Channel, setting.Default);
							}
						}
					}
				}
			}
			catch (OutOfBoundsException ex)
			{
				// Has been observed to occur - known cause is when a partial upgrade occurs and 
				// the current assignments in the device and the current fitsite support don't match up.
				m_log.Debug("Encountered OutOfBounds DataLog data so resetting all PDL parameters to default. Ex = " + ex.Message.ToString(CultureInfo.InvariantCulture));

				// a failure in a data log parameter will most likely result in subsequent PDLRC write failures, so we want to make sure we can write all of these PDL params to their defaults
				EngineeringInstrument eng = EngineeringInstrument;
				// On an out-of-bounds value, every parameter in every block is written back to its
				// default, the preserved identity parameters included.
				foreach (MemoryTypeID memTypeID in blocksToProcess)
				{
					IParameterCollection mC = eng.FirmwareData.GetParameterCollection(memTypeID);
					if (mC == null)
					{
						continue;
					}

					foreach (IParamDefinition setting in mC.ParameterDefinitionList)
					{
						eng.ParamValues.SetParamValue(memTypeID, setting.ParameterIdentifier, (int)setting.Channel, setting.Default);
					}
				}
			}
		}

		/// <summary>
		/// Determines the data log data block(s) for the instrument
		/// </summary>
		/// <returns>The enum(s) associated with the block(s)</returns>
		private IEnumerable<MemoryTypeID> GetDataLogDataBlocks()
		{
			// Triax firmware and older firmware both clear only M1_DataLog; Tatra firmware above
			// 1.1 clears several blocks, plus the optional fitting-channel blocks when the device
			// has them.
			if (Definition.AudiologyInstrumentConfig.Firmware == Audiology.Definition.Firmware.Triax)// Add Memory Block to be reset here for the new firmware
			{
				yield return MemoryTypeID.M1_DataLog;
			}
			else if (HIAInstrumentBuilder.IsTatraFirmwareVersionOnInstrumentHigherThan1_1(this))
			{
				yield return MemoryTypeID.DataLog_Block;
				yield return MemoryTypeID.M10_DataLog;
				yield return MemoryTypeID.SoloInstrumenSymmetryHandshake_DataLog;
				yield return MemoryTypeID.Zwave_DataLog;
				yield return MemoryTypeID.DeviceLearning_DataLog;

				EngineeringInstrument engInstrument = EngineeringInstrument;
				// Attempt to see if FC Dedicated 1 block exists i.e. TRITON SP2 Devices
				// Add Memory Block to be reset here for the new firmware
				if (engInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.FittingChannel_Comm1) != null)
				{
					yield return MemoryTypeID.FittingChannel_Comm1;
				}

				// Attempt to see if FC Dedicated 2 block exists i.e. SASY Devices
				// Add Memory Block to be reset here for the new firmware
				if (engInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.FC_Dedicated_2) != null)
				{
					yield return MemoryTypeID.FC_Dedicated_2;
				}
			}
			else
			{
				yield return MemoryTypeID.M1_DataLog;
			}
		}

		/// <summary>
		/// Method to get the collection of IParmDefinition objects representing parameters that should not be reset to default
		/// during the Reset Data Log DataParam operation, preserving
		/// <see cref="ParamIdentifier.DeviceLearning_DataLog_FittingSoftwareMicVersion_u8"/>, <see cref="ParamIdentifier.DataLog_UniqueInstrumentIDinBlockToData"/>,
		/// <see cref="ParamIdentifier.M10_UniqueInstrumentID_u64"/> and <see cref="ParamIdentifier.M10_SerialNumberBCD_u64"/>
		/// </summary>
		/// <returns>IParmDefinition objects representing parameters that should not be reset to default</returns>
		private IEnumerable<IParamDefinition> GetDataLogParamsToSkipDuringResetDataLogOperation()
		{
			return GetDataLogParamsToSkipDuringResetDataLogOperation(false);
		}

		/// <summary>
		/// Method to get the collection of IParmDefinition objects representing parameters that should not be reset to default
		/// during the Restore Factory Settings operation, preserving
		/// the <see cref="ParamIdentifier.DataLog_UniqueInstrumentIDinBlockToData"/>,
		/// <see cref="ParamIdentifier.M10_UniqueInstrumentID_u64"/> and <see cref="ParamIdentifier.M10_SerialNumberBCD_u64"/>,
		/// but not <see cref="ParamIdentifier.DeviceLearning_DataLog_FittingSoftwareMicVersion_u8"/>
		/// </summary>
		/// <returns>IParmDefinition objects representing parameters that should not be reset to default</returns>
		private IEnumerable<IParamDefinition> GetDataLogParamsToSkipDuringResetToFactory()
		{
			return GetDataLogParamsToSkipDuringResetDataLogOperation(true);
		}

		/// <summary>
		/// Method to get the collection of IParmDefinition objects representing parameters that should not be reset to default
		/// during a particular operation of the PDL reset. <see cref="ParamIdentifier.DeviceLearning_DataLog_FittingSoftwareMicVersion_u8"/>
		/// is skipped only when the operation is not part of Restore Factory Settings.
		/// </summary>
		/// <param name="isPartOfRestoreFactorySettings">when true, we are calling this method from the Restore Factory Settings operation</param>
		/// <returns>IParmDefinition objects representing parameters that should not be reset to default</returns>
		private IEnumerable<IParamDefinition> GetDataLogParamsToSkipDuringResetDataLogOperation(bool isPartOfRestoreFactorySettings)
		{
			EngineeringInstrument engInstrument = this.EngineeringInstrument;
			foreach (MemoryTypeID memTypeID in GetDataLogDataBlocks())
			{
				IParameterCollection mC = engInstrument.FirmwareData.GetParameterCollection(memTypeID);
				if (mC == null)
				{
					continue;
				}

				foreach (IParamDefinition setting in mC.ParameterDefinitionList)
				{
					// An identity parameter is yielded for every channel it has, so all of its
					// channels are skipped during the reset.
					if (setting.ParameterIdentifier == ParamIdentifier.DataLog_UniqueInstrumentIDinBlockToData
							|| setting.ParameterIdentifier == ParamIdentifier.M10_UniqueInstrumentID_u64
							|| setting.ParameterIdentifier == ParamIdentifier.M10_SerialNumberBCD_u64)
					{
						yield return setting;
					}

					if (isPartOfRestoreFactorySettings == false
							&& setting.ParameterIdentifier == ParamIdentifier.DeviceLearning_DataLog_FittingSoftwareMicVersion_u8)
					{
						yield return setting;
					}
				}
			}
		}

		/// <summary>
		/// Reset all Data Log flags
		/// </summary>
		public void ResetDataLogFlags(List<MemoryTypeID> memTypeIDs)
		{
			List<MemoryTypeID> BlockWithDlFlags = new List<MemoryTypeID>();
			if (memTypeIDs != null)
			{
				BlockWithDlFlags = memTypeIDs;
			}
			else
			{
				// Platforms 6 and 8 to 11 keep their flags in the DataLog_Event block; every other
				// platform uses DataLog_Flags.
				switch (((HiaFirmwareConfiguration)this.FirmwareConfig).FirmwareConfig.PlatformID)
				{
					case 6:

					case 8:
					case 9:
					case 10:
					case 11:
						BlockWithDlFlags.Add(MemoryTypeID.DataLog_Event);
						break;

					default:
						BlockWithDlFlags.Add(MemoryTypeID.DataLog_Flags);
						break;
				}
			}

			EngineeringInstrument engInstrument = this.EngineeringInstrument;

			foreach (MemoryTypeID memTypeID in BlockWithDlFlags)
			{
				IParameterCollection mC = engInstrument.FirmwareData.GetParameterCollection(memTypeID);
				foreach (IParamDefinition setting in mC.ParameterDefinitionList)
				{
					// The lifetime start time is kept so that clearing the flags does not reset
					// the device's recorded lifetime origin.
					if (setting.ParameterIdentifier != ParamIdentifier.DataLog_LifetimeStartTime)
					{
						engInstrument.ParamValues.SetParamValue(memTypeID, setting.ParameterIdentifier, (int)setting.Channel, setting.Default);
					}
				}
			}
		}
		#endregion
		#endregion
	}
}
