/*
 * Turns a remote-microphone feature on or off by mirroring a two-position adjustment into a bit of
 * the instrument's fitting MDA, and carries the change over to the per-memory microphone streaming
 * and auto-streaming adjustments. A user change runs both ChangeThingsThatAffectMyself and
 * ChangeThingsThatAffectOtherAdjustments. An internal change only writes the bit and refreshes the
 * performance string. OnSyncPositionWithParameters works the other way: it reads the bit back and
 * moves the position to match it. The performance string list is built from the instrument's taper
 * lookup on first use and reused for every later position.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIARemoteMicEnabledAdjustment : HIAInstrumentAdjustmentBase, ICrosBiCrosAdjustment
    {
        public HIARemoteMicEnabledAdjustment()
        {
            // The name is also the key used to look up the taper in OnParentSet.
            m_name = "RemoteMicEnabled";
            m_undoTextType = UndoTextType.OnOff_WithColon;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.APP_AdjustPanelRemoteMicEnabled);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.APP_ExclaimRemoteMic);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.IncludeInExportUpdateHysteresis; }
        }

        protected override void OnParentSet()
        {
            // The taper is loaded before the performance string is computed, because
            // CalculateAndSetPerformanceString passes Taper to FillPerformanceStringList.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            CalculateAndSetPerformanceString(m_position);
        }

        /// <summary>
        ///     Calculate and set performance string.
        /// </summary>
        /// <param name="position"> Position. </param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            // The list is filled once per instance and then cached, so later calls do not rebuild
            // it. The position indexes straight into the list, so it must lie within the list's
            // range.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Trigger when adjustment is changed internally. For example when program is started.
        /// </summary>
        /// <param name="e">Event Arguments.</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Triggered when setting Position property from HI.
        /// </summary>
        /// <param name="e">Event Arguments.</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // This adjustment's own bit is written first, and then the dependent adjustments are
            // changed. Only user-driven changes reach the other adjustments.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // The current value is captured before any change so it can be compared with the value
            // read back.
            double adjustmentValue = Value;
            double newValue = double.MinValue;
            bool isFittingMDASupported = ((HIAInstrument)ParentInstrument).Definition.SupportsAudiologyFeature(AudiologyFeature.FittingMDA_875);
            // On instruments without the FittingMDA_875 feature the bit counts as false, so the
            // target value is 0. Otherwise a true bit converts to 1 and a false bit to 0.
            newValue = Convert.ToDouble(isFittingMDASupported ? FittingMDABitValue : false, CultureInfo.InvariantCulture);
            // Example: a true bit gives newValue 1, and the taper position nearest 1 becomes
            // newPosition.
            int oldPosition = Position, newPosition = Taper.FindNearestPositionForValue(newValue);

            if (oldPosition == newPosition)
            {
                // The position already matches. An untrusted sync still rewrites through
                // OnSetPositionInternally when the stored value differs from the value read, so
                // the bit ends up agreeing with the position.
                if (!trusted)
                    if (adjustmentValue != newValue)
                    {
                        AdjustmentPositionChangeAttemptedEventArgs newEventArgs = new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition);
                        OnSetPositionInternally(newEventArgs);
                    }
            }
            else
            {
                // A trusted sync adopts the position it read without writing parameters back, so
                // the performance string has to be refreshed here by hand.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                    SetPositionInternally(newPosition);
            }
        }

        /// <summary>
        /// Change any thing that directly effects this adjustment
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Convert.ToBoolean turns position 0 into false and any nonzero position into true.
            FittingMDABitValue = Convert.ToBoolean(e.NewPosition, CultureInfo.InvariantCulture);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Change all others
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs</param>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Position 1 is the on state, and every other position takes the off branch.
            if (e.NewPosition == 1)
            {
                // Turning on calls SetAudioStreamingMicEnabledToDefault with true in every memory
                // except those whose environment is MobilePhone_1. Memories whose microphone
                // streamer is already enabled are skipped.
                foreach (IMemory mem in ParentInstrument.GetAllMemories())
                {
                    if (mem.MemoryEnvironment == MemoryEnvironment.MobilePhone_1)
                        continue;
                    else
                    {
                        HIAAudioStreamingMicrophoneEnabledPerMemory micStreamer = mem.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"] as HIAAudioStreamingMicrophoneEnabledPerMemory;

                        if (!micStreamer.Enabled)
                            CommonAdjustmentFunctions.SetAudioStreamingMicEnabledToDefault(mem, true);
                    }
                }
                SyncAutoStreamerEnabled((HIAInstrument)ParentInstrument, true);
            }
            else
            {
                // Turning off touches per-memory streaming only when none of the cell phone, mini
                // mobile or lightning adapter adjustments is at position 1. Auto streaming is
                // synced off either way.
                if (!AreOtherPerMemoryMicrophoneStreamersEnabled())
                {
                    HIAAudioStreamingEnabled audioStreamingEnabled = ParentInstrument.Adjustments["AudioStreamingEnabled"] as HIAAudioStreamingEnabled;

                    // Only enabled memories are visited here, whereas the on branch visits every
                    // memory returned by GetAllMemories.
                    foreach (IMemory mem in ParentInstrument.GetAllMemories().Where(mem => mem.Enabled))
                    {
                        HIAAudioStreamingMicrophoneEnabledPerMemory micStreamer = mem.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"] as HIAAudioStreamingMicrophoneEnabledPerMemory;

                        // With audio streaming at position 1, telephone-type environments always
                        // drop microphone streaming, and other environments drop it only when
                        // their AudioStreamingOverrideEnabled is at position 1. With audio
                        // streaming at any other position, every enabled memory whose streamer is
                        // enabled drops it.
                        if (audioStreamingEnabled.Position == 1)
                        {
                            EnvironmentItem environment = mem.GetEnvironmentList().First(o => o.MemoryEnvironment == mem.MemoryEnvironment);

                            if (CommonAdjustmentFunctions.IsAnyTypeOfTelephone(environment.MemoryEnvironment))
                            {
                                if (micStreamer.Enabled)
                                    CommonAdjustmentFunctions.SetAudioStreamingMicEnabledToDefault(mem, false);
                            }
                            else
                            {
                                IPositionAdjustment audioStreamingOverrideEnabled = mem.Adjustments["AudioStreamingOverrideEnabled"] as IPositionAdjustment;

                                if (audioStreamingOverrideEnabled.Position == 1 && micStreamer.Enabled)
                                    CommonAdjustmentFunctions.SetAudioStreamingMicEnabledToDefault(mem, false);
                            }
                        }
                        else
                        {
                            if (micStreamer.Enabled)
                                CommonAdjustmentFunctions.SetAudioStreamingMicEnabledToDefault(mem, false);
                        }
                    }
                }
                SyncAutoStreamerEnabled((HIAInstrument)ParentInstrument, false);
            }
        }

        /// <summary>
        /// Determine if any other Per-Memory Remote Microphone HIs are enabled
        /// </summary>
        /// <returns>true if any other per-memory remote microphone HIs are enabled; false otherwise</returns>
        protected virtual bool AreOtherPerMemoryMicrophoneStreamersEnabled()
        {
            // A null lookup result counts as off, so an instrument lacking any of these three
            // adjustments is handled like one where that adjustment is at a position other than 1.
            IInstrumentAdjustment cellPhoneEntertainmentDeviceEnabled = ParentInstrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"];
            IInstrumentAdjustment miniMobileEnabled = ParentInstrument.Adjustments["MiniMobileEnabled"];
            IInstrumentAdjustment lightningAdapterEnabled = ParentInstrument.Adjustments["LightningAdapterEnabled"];
            return (cellPhoneEntertainmentDeviceEnabled != null && ((IPositionAdjustment)cellPhoneEntertainmentDeviceEnabled).Position == 1) ||
                   (miniMobileEnabled != null && ((IPositionAdjustment)miniMobileEnabled).Position == 1) ||
                   (lightningAdapterEnabled != null && ((IPositionAdjustment)lightningAdapterEnabled).Position == 1);
        }

        /// <summary>
        /// Syncs the Auto Streaming Enabled adjustment with the Remote Mic HI state
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument instance</param>
        /// <param name="turnOn">true if we should enable Auto Streaming, false if we should disable</param>
        protected virtual void SyncAutoStreamerEnabled(HIAInstrument hiaInstrument, bool turnOn)
        {
            // The as-cast yields null when the adjustment is absent or of another type, and then
            // nothing is synced.
            HIAAutoStreamingEnabledAdjustment autoStreamingEnabled = hiaInstrument.Adjustments["AutoStreamingEnabled"] as HIAAutoStreamingEnabledAdjustment;

            if (autoStreamingEnabled != null)
                autoStreamingEnabled.SyncAutoStreamerEnabled(hiaInstrument, HIAAutoStreamingEnabledAdjustment.AudioStreamers.RemoteMic, turnOn);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // A new array is returned on each call, listing the hearing-aid-only and BiCROS device
            // types.
            get { return new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.Bicros }; }
        }

        protected IFittingMdaV2 GetFittingMDA()
        {
            // The as-cast yields null when the instrument's fitting MDA does not implement
            // IFittingMdaV2.
            return ParentInstrument.FittingMDA as IFittingMdaV2;
        }

        /// <summary>
        /// Fitting MDA Remote Microphone Enabled Bit.
        /// </summary>
        protected virtual bool FittingMDABitValue
        {
            // Reads and writes go straight to the instrument's fitting MDA each time; nothing is
            // cached here.
            get { return GetFittingMDA().RemoteMicEnabled; }
            set { GetFittingMDA().RemoteMicEnabled = value; }
        }
    }
}
