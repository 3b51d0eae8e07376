#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments {
    /// <summary>
    /// For Tesla Platform.
    /// </summary>
    public class TeslaMaxOutputAdjustment : TatraMaxOutputAdjustment, IAdjacentChannelConstraintEnforcingAdjustment, IMemorySyncronizeAdjustment {
        private double[] _widebandOCLPlusBaselineValues = null;
        private double[] _widebandOCLPlusPeakModeledValues = null;
        private Boolean _taperCreatedInMusicMemory = false;
        private bool _enabledStatesSetupWithWidebandOclPlusEnabled = false;
        private int _maxOCLPosition;
        private int _maxOCLPlusPosition;
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e) {
            base.ChangeThingsThatAffectOtherAdjustments(e);

            // If we are actually changing the position then update the accoustical constraint
            if (e.OldPosition != e.NewPosition) {
                this.ApplyAdjacentChannelConstraint(e.NewPosition);
            }
        }

        protected override void OnSyncPositionWithParameters(bool trusted) {
            // The taper layout depends on music-memory state, so a change there forces a full
            // rebuild. Otherwise only the enabled flags are refreshed when the wideband boost
            // setting has flipped since they were last set. The base sync runs last, so the
            // position is matched against the current taper.
            if (this._taperCreatedInMusicMemory != IsInMusicMemory()) {
                this.CreateTaper((HIAChannel)this.ParentChannel, this.Taper.Count);
            } else if (this._enabledStatesSetupWithWidebandOclPlusEnabled != IsWidebandOCLPlusEnabled()) {
                this.SetEnabledStates();
            }
            base.OnSyncPositionWithParameters(trusted);
        }

        /// <summary>
        /// Applies the adjacent channel constraint based on this adjustment.
        /// </summary>
        /// <param name="constrainingPosition">The position value that the constraint should be based on.</param>
        public void ApplyAdjacentChannelConstraint(int constrainingPosition) {
            ((HIAInstrument)(this.ParentChannel.ParentMemory.ParentInstrument)).GetAdjacentChannelConstraintEnforcer().EnforceAdjacentChannelConstraint(this.ParentChannel, this.Name, constrainingPosition,
                (a, position) => new List<IChannelAdjustment>());
        }

        /// <summary>
        /// Internal taper creation based on the provided parameters.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="baseTaperLength">The taper length.</param>
        protected override void CreateTaper(HIAChannel channel, int baseTaperLength) {
            if (channel != null) {
                var instrument = (HIAInstrument)(this.ParentChannel.ParentMemory.ParentInstrument);
                // Instruments without the OCLPlus feature, or with the WidebandOCLPlus feature,
                // keep the standard base taper. Only OCLPlus-without-wideband builds the boosted
                // taper below.
                if ((!instrument.Has(AudiologyFeature.WidebandOCLPlus)) ||
                    (instrument.Has(AudiologyFeature.WidebandOCLPlus))) {
                    //If there is not opt plus we just go for it 
                    //If we have the option of either non plus or plus tapers set the default to non opt plus then run with it
                    base.CreateTaper(channel, baseTaperLength);
                }
                else {
                    //If we have opt plus and we do not have  max output with opt plus turned on (auto or always on)
                    //set the taper to a normal taper.
                    double oclPlusOffset = ((EngineeringInstrument)instrument).GetOCLPlusOffset();
                    int[] tempIdx = new int[channel.DSPChannels.Length];
                    int counter = 0;
                    int maxFirstMin = int.MinValue;

                    foreach (var dSPChannel in channel.DSPChannels) {
                        // Normal-range length per DSP channel, in 2 dB steps. For example, catalog
                        // 110, offset 6 and min param 80 give (110-6-80+1)/2 = 12.5, truncated to
                        // 12, plus 1 = 13 positions. The longest channel wins.
                        tempIdx[counter] = (int)(((double)this.m_defaultOCLValuesFromProductCatalog[dSPChannel.ChannelIndex] - oclPlusOffset - this.m_minParamValue + 1) / 2.0) + 1;
                        if (maxFirstMin < tempIdx[counter]) {
                            maxFirstMin = tempIdx[counter];
                        }

                        counter++;
                    }

                    // The normal section can never be longer than the requested taper length.
                    double[] temp = new double[Math.Min(maxFirstMin, baseTaperLength)];

                    for (int i = 0; i < temp.Length; i++) {
                        // The normal section runs 0, -2, -4, ... dB from the catalog value.
                        temp[i] = (double)(i * -2);
                    }

                    this._taperCreatedInMusicMemory = this.IsInMusicMemory();

                    var engInstrument = (EngineeringInstrument)instrument;
                    var baselineCurve = new Curve(engInstrument.Model.ModelData.GetValueSet(ModelDataComponent.ReceiverSaturation));
                    var unconstrainedCurve = engInstrument.Model.ModelData.Contains(ModelDataComponent.KElasticUncConstraintGroup2)
                         ? new Curve(engInstrument.Model.ModelData.GetValueSet(ModelDataComponent.KElasticUncConstraintGroup2))
                         : new Curve(engInstrument.Model.ModelData.GetValueSet(ModelDataComponent.ReceiverSaturation));

                    //Get the maximum current limits by ear level.
                    double[] max_current_limits_by_ear_level = new CurveData().GetOCLPlusCurrentLimits(instrument.Model.GetAudiologyMetadata());

                    this._widebandOCLPlusPeakModeledValues = new double[this.m_defaultOCLValuesFromProductCatalog.Length];
                    int firmwareChannelIndex = 0;
                    foreach (var frequency in instrument.Model.FrequencySetProvider.FirmwareChannelCenterDisplayedFrequencies) {
                        double offsetFromBaseline = unconstrainedCurve.InterpolateToFrequency(frequency) - baselineCurve.InterpolateToFrequency(frequency);

                        // Peak modeled output is the catalog value lowered by the offset, raised
                        // by the modeled gain up to at most the offset, and capped by the
                        // ear-level current limit. For example, 110 - 6 + min(6, 4) = 108, which
                        // stays 108 under a limit of 112.
                        this._widebandOCLPlusPeakModeledValues[firmwareChannelIndex] = Math.Min(max_current_limits_by_ear_level[firmwareChannelIndex], this.m_defaultOCLValuesFromProductCatalog[firmwareChannelIndex] - oclPlusOffset + Math.Min(oclPlusOffset, offsetFromBaseline));
                        firmwareChannelIndex++;
                    }

                    // Boost steps are capped at 6 below and 2 above the peak modeled value, then
                    // narrowed channel by channel.
                    int max_range_down = 6;
                    int max_range_up = 2;
                    //Set the max downward range and check the min of Delta E2 - E1 which is 2dB

                    max_range_down = channel.DSPChannels.Select(cf => cf.ChannelIndex).Aggregate(max_range_down, (m, idx) => Math.Min(m, (int)Math.Ceiling(Math.Abs(_widebandOCLPlusPeakModeledValues[idx] - m_defaultOCLValuesFromProductCatalog[idx]) / 2.0)));

                    foreach (int fwChannelIndex in channel.DSPChannels.Select(cf => cf.ChannelIndex)) {
                        //To find the delta we have to get the absolute difference and then find the largest divide by two and round up and convert to an int.
                        int leftDelta = (int)Math.Ceiling(Math.Abs(_widebandOCLPlusPeakModeledValues[fwChannelIndex] - m_defaultOCLValuesFromProductCatalog[fwChannelIndex]) / 2.0);

                        // The narrowest channel decides the downward range for the whole
                        // adjustment.
                        max_range_down = Math.Min(max_range_down, leftDelta);

                        //Get the Max range for up it is the peak modeled then add the Delta Max Down * 2 to the PK.  Then determine how much more we can go.
                        double peakModeledE2 = _widebandOCLPlusPeakModeledValues[fwChannelIndex] + (max_range_down * 2);

                        // Headroom left above the peak is counted in 2 dB steps and capped at 2.
                        // The cast truncates toward zero, and the result goes negative when the
                        // peak already exceeds the limit.
                        int wbDelta = (int)Math.Min((Math.Min(m_maxParamValue, max_current_limits_by_ear_level[fwChannelIndex]) - peakModeledE2) / 2.0, 2);

                        max_range_up = Math.Min(max_range_up, wbDelta);
                    }

                    this._maxOCLPlusPosition = max_range_up;
                    // The boost section holds the upward steps plus the downward steps. For
                    // example, up 2 and down 1 give MaxOCLPosition 3.
                    this._maxOCLPosition = this._maxOCLPlusPosition + max_range_down;

                    double[] oclPlustemp = new double[_maxOCLPosition];

                    for (int i = 0; i < _maxOCLPosition; i++) {
                        // Boost positions count down to the normal section. With MaxOCLPosition 3
                        // they are +6, +4, +2, so position 3 is the first 0 dB entry of the normal
                        // section.
                        oclPlustemp[i] = (double)((i - _maxOCLPosition) * -2);
                    }

                    //Default is not MaxOutput with WB OCL+
                    bool fireTaperChanged = (this.m_taper != null);

                    // Take trims the combined boost and normal sections back to the requested
                    // length.
                    this.m_taper = new Taper(oclPlustemp.Concat(temp).Take(baseTaperLength));
                    // Enabled states depend on MaxOCLPosition, so they must be set after it and
                    // the new taper exist.
                    this.SetEnabledStates();
                    if (fireTaperChanged) {
                        this.OnTaperChanged(EventArgs.Empty);
                    }
                }
            }
        }

        private Boolean IsInMusicMemory() {
            var instrument = this.ParentChannel.ParentMemory.ParentInstrument;
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsMusicMemory)) {
                MemoryEnvironment memEnv = ((IFittingMdaV1)instrument.FittingMDA).GetMemoryEnvironment(this.ParentChannel.ParentMemory.MemoryIndex);
                return CommonFunctions.IsMusicMECO(memEnv, instrument.Definition.AudiologyInstrumentConfig.ProductFamily);
            }
            return false;
        }

        protected override void SetBaselineValues(double[] defaultOCLValuesFromProductCatalog, double[] defaultFOGOCLValuesFromProductCatalog) {
            base.SetBaselineValues(defaultOCLValuesFromProductCatalog, defaultFOGOCLValuesFromProductCatalog);

            // A clone is taken so the offset subtraction below never alters the catalog array.
            this._widebandOCLPlusBaselineValues = (Double[])defaultOCLValuesFromProductCatalog.Clone();

            //We allow this on the standard max output adjustment.
            var instrument = ((HIAInstrument)(this.ParentChannel.ParentMemory.ParentInstrument));
            // With the wideband feature the baseline stays unshifted.
            if (instrument.Has(AudiologyFeature.WidebandOCLPlus)) {
                return;
            }

            double oclPlusOffset = ((EngineeringInstrument)(instrument)).GetOCLPlusOffset();

            Zenrovio.Hia.Engineering.Firmware.Interfaces.IParamDefinition oclDefinition = instrument.GetParamDefinition(MemoryTypeID.MemoryA, ParamIdentifier.ClipDetectOclPlusOn, 0);
  
            if (oclDefinition != null) {
                for (int i = 0; i < this._widebandOCLPlusBaselineValues.Length; i++) {
                    this._widebandOCLPlusBaselineValues[i] = this._widebandOCLPlusBaselineValues[i] - oclPlusOffset;
                }
            }
        }

        /// <summary>
        /// Returns the upper range of Peak Modeled OCLs by channel.
        /// </summary>
        public override double[] PeakModeledOCLValues {
            get {
                // The catalog values are returned until the boosted taper has computed its own
                // peaks.
                if (this.IsWidebandOCLPlusEnabled() == false || this._widebandOCLPlusPeakModeledValues == null) {
                    return this.m_defaultOCLValuesFromProductCatalog;
                }

                return this._widebandOCLPlusPeakModeledValues;
            }
        }

        /// <summary>
        /// Returns a baseline value for channelIndex. This is the real interpretation
        /// of [Position = 0] for the adjustment and must be overridden in any non-HI2Like adjustment.
        /// </summary>
        /// <param name="channelIndex">Index of channel.</param>
        protected override double GetBaselineValue(int channelIndex) {
            if (this.IsWidebandOCLPlusEnabled() == false) {
                return base.GetBaselineValue(channelIndex);
            }
            return this._widebandOCLPlusBaselineValues[channelIndex];
        }

        protected override bool IsAdjustmentAtMax() {
            // Lower positions mean higher output, so any position at or below the first enabled
            // one counts as max.
            return this.Position <= this.MaxEnabledPosition;
        }

        public override void SetToMax() {
            this.Position = this.MaxEnabledPosition;
        }

        private bool IsWidebandOCLPlusEnabled() {
            if (this.ParentChannel == null) {
                return false;
            }
            var instrument = (HIAInstrument)(this.ParentChannel.ParentMemory.ParentInstrument);
            // The boost counts as on only without the wideband feature, when the clip-detect
            // parameter exists, and when its value is 1.
            return !instrument.Has(AudiologyFeature.WidebandOCLPlus) &&
                instrument.GetParamDefinition(MemoryTypeID.MemoryA, ParamIdentifier.ClipDetectOclPlusOn, 0) != null &&
                instrument.GetParamValue(MemoryTypeID.MemoryA, ParamIdentifier.ClipDetectOclPlusOn) == 1;
        }

        protected override int DetermineNewPositionFromDifferenceOffset(double maxDifference) {
            //Normally the internal taper is 0.5 per unit but this instrument allows up to a 2 per unit taper
            //this means the modeled values returned are double the actual and need to be halved.
            if (this.ParentChannel.ParentMemory.ParentInstrument.Has(AudiologyFeature.WidebandOCLPlus)) {
                // Positions step by 2 dB here, so the difference is halved and rounded away from
                // zero. For example, 5 becomes 2.5, then 3, giving MaxOCLPosition + 3.
                maxDifference /= 2.0;
                maxDifference = Math.Round(value: maxDifference, mode: MidpointRounding.AwayFromZero);
                return this.MaxOCLPosition + Convert.ToInt32(value: maxDifference);
            }

            return base.DetermineNewPositionFromDifferenceOffset(maxDifference);
        }

        protected override double ClipDifference(double channelDifference) {
            //don't apply WBOCL Plus limits to music memory.
            int index = this.IsWidebandOCLPlusEnabled() && !this.IsInMusicMemory() ? 0 : this.MaxOCLPosition;
            if (channelDifference < -Taper[index]) {
                channelDifference = -Taper[index];
            }
            return channelDifference;
        }

        public override int MaxOCLPosition {
            get {
                return this._maxOCLPosition;
            }
        }

        public override int MaxOCLPlusPosition {
            get {
                return this._maxOCLPlusPosition;
            }
        }

        protected override int EnsureValidNewPosition(int attemptedNewPosition) {
            // The position is clamped inside the taper and never above the first enabled (highest
            // output) position.
            if (attemptedNewPosition >= this.m_taper.Count) {
                attemptedNewPosition = this.m_taper.Count - 1;
            }

            int maxEnabled = this.MaxEnabledPosition;
            if (attemptedNewPosition < maxEnabled) {
                attemptedNewPosition = maxEnabled;
            }

            return attemptedNewPosition;
        }

        public override void RefreshForOCLPlusChange() {
            // This runs the override so the taper and enabled states are refreshed before the
            // base sync.
            this.OnSyncPositionWithParameters(false);
        }

        protected override void SetEnabledStates() {
            if (this.Taper != null) {
                bool[] bl = Enumerable.Repeat(true, this.Taper.Count).ToArray();
                _enabledStatesSetupWithWidebandOclPlusEnabled = this.IsWidebandOCLPlusEnabled();
                //the OCL+ positions are only available when WBOCL+ is on and we are not in a music memory
                if (!_enabledStatesSetupWithWidebandOclPlusEnabled || this.IsInMusicMemory()) {
                    // This disables the boost positions 0 to MaxOCLPosition-1.
                    for (int i = this.MaxOCLPosition - 1; i >= 0; i--) {
                        bl[i] = false;
                    }
                }
                this.Taper.EnabledStates = bl;
            }
        }

        /// <summary>
        /// If a memory environment give this memory changes that either enables
        /// or disables music mode, recreate our taper and re-synch our position
        /// with any parameters.
        /// </summary>
        /// <param name="memory">The memory.</param>
        /// <param name="newEnvironment">The new memory environment.</param>
        /// <param name="oldEnvironment">The old memory environment.</param>
        private void ParentMemory_MemoryEnvironmentPartiallyChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment) {
            // The taper is rebuilt only when the memory moves into or out of music mode.
            if (CommonFunctions.IsMusicMECO(newEnvironment, memory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily) !=
                CommonFunctions.IsMusicMECO(oldEnvironment, memory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily)) {
                this.CreateTaper((HIAChannel)this.ParentChannel, this.Taper.Count);
                this.OnSyncPositionWithParameters(trusted: false);
            }
        }

        #region IMemorySyncronizeAdjustment Members

        /// <summary>
        /// Starts listening for memory environment changes when the memories are synchronized.
        /// </summary>
        public void ProcessMemoriesSynchronized() {
            // Every subscription here must be paired with the unsubscribe in
            // DesynchronizeMemories, or handlers run more than once.
            if (this.ParentChannel != null && this.ParentChannel.ParentMemory != null) {
                //Now we need to know when the memory environment is changed so we can reevaluate our stuff.
                this.ParentChannel.ParentMemory.MemoryEnvironmentPartiallyChanged += this.ParentMemory_MemoryEnvironmentPartiallyChanged;
            }
        }

        /// <summary>
        /// Stops listening for memory environment changes when the memories are disconnected.
        /// </summary>
        public void DesynchronizeMemories() {
            if (this.ParentChannel != null && this.ParentChannel.ParentMemory != null) {
                //We no longer need to know when the memory environment is changed.
                this.ParentChannel.ParentMemory.MemoryEnvironmentPartiallyChanged -= this.ParentMemory_MemoryEnvironmentPartiallyChanged;
            }
        }
        #endregion
    }
}
