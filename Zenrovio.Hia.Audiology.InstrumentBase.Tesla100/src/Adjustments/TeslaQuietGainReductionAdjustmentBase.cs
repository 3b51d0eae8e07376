using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// QUIET Gain Rediction Expansion Ratios are modified by telecoil memory environment state.
    /// </summary>
    public abstract class TeslaQuietGainReductionAdjustmentBase : TatraQuietGainReductionAdjustment,
        IMemorySyncronizeAdjustment
    {
        private double[][] _expansionRatioByPosition;
        private double[][] _telecoilExpansionRatioByPosition;
        private double[] _LTASSOffsets;

        /// <summary>
        /// The memory supports specific M-DSP parameters when using a telecoil-environment.
        /// This flag keeps track of the current environment of the memory for retrieving values.
        /// </summary>
        protected bool _useTelecoilExpansionRatios;

        /// <see cref="IMemorySyncronizeAdjustment.ProcessMemoriesSynchronized"/>
        private bool _memoryChangeEventHandlerInitialized;

        protected override ParamIdentifier ExpansionRatioParameter { get { return ParamIdentifier.HIMEcoDevice_ExpansionRatios; } }
        protected override Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic ExpansionThresholdParameter { get { return Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.LTASSQuietExpThresholdDevice; } }

        protected abstract double[] LTASSOffsets { get; }
        protected abstract double[][] ExpansionRatioByPosition { get; }
        protected abstract double[][] TelecoilExpansionRatioByPosition { get; }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // The offsets are read once when the parent is set and cached for every later lookup.
            _LTASSOffsets = this.LTASSOffsets;
        }

        /// <param name="memory">The memory.</param>
        /// <param name="oldEnvironment">The old environment.</param>
        /// <param name="newEnvironment">The new environment.</param>
        private void ParentMemoryMemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            // The flag from before the update is kept so a real telecoil toggle can be detected
            // after ProcessNewParentMemoryEnvironment.
            bool memoryHasChangedTargetEnvironement = _useTelecoilExpansionRatios;
            this.ProcessNewParentMemoryEnvironment(newEnvironment);

            // [28036] AdjustmentCollection not instantiated when memory switched from Bluetooth to Manufacturer Settings
            var identityVersion1 = memory.ParentInstrument.IdentityMDA as AudiologyIdentityMdaV1;
            bool mustSyncVuem = false;
            // No identity data, or a state of not connected or in product ID, suppresses the
            // reapply, as the adjustment collection may not yet be built.
            if (identityVersion1 == null ||
                identityVersion1.AidState == AidStateEnum.NotConnectedOrInProductID)
            {
                mustSyncVuem = true;
            }
            if (memoryHasChangedTargetEnvironement != _useTelecoilExpansionRatios && !mustSyncVuem)
            {
                // Reapplying the current position writes the expansion ratios for the new
                // environment without moving the position.
                this.OnSetPositionExternally(new AdjustmentPositionChangeAttemptedEventArgs(this.Position, this.Position, this.Position));
            }
        }

        /// <summary>
        /// Gets the ExpansionRatio for all channels.
        /// </summary>
        /// <param name="position">which position of the expansion ratios to get. 0-indexed.</param>
        /// <returns>an integer representing the ExpansionRatio retrieved from firmware</returns>
        protected override double[] GetParameterValuesForExpansionRatioForAllChannelsAtPosition(int position)
        {
            //hold a copy of the taper values for easier access.
            if (this._expansionRatioByPosition == null || this._telecoilExpansionRatioByPosition == null)
            {
                // Both arrays are cached on first use; the position must be a valid index into
                // them.
                this._expansionRatioByPosition = ExpansionRatioByPosition;
                this._telecoilExpansionRatioByPosition = TelecoilExpansionRatioByPosition;
            }

            //if we are using telecoil expansion ratios.
            if (CommonAdjustmentFunctions.ShouldUseUniqueMECOGainParametersForTelecoilMemory(base.ParentMemory.ParentInstrument))
            {
                // The telecoil ratios are chosen only when the instrument supports unique telecoil
                // gain parameters; otherwise the standard set is used even in a telecoil memory.
                return !this._useTelecoilExpansionRatios ? this._expansionRatioByPosition[position] : this._telecoilExpansionRatioByPosition[position];
            }

            return this._expansionRatioByPosition[position];
        }

        /// <summary>
        /// Processes the new parent memory environment.
        /// Tesla-based implementations reload Expansion Ratio during telecoil switches.
        /// </summary>
        protected override void ProcessNewParentMemoryEnvironment(MemoryEnvironment environment)
        {
            //Set the flag that controls the use of the expansion ratio fields for a specific device.
            this._useTelecoilExpansionRatios = environment.IsCoilOrLoopEnvironment();
        }

        /// <summary>
        /// Gets the L tass offsets by position.
        /// </summary>
        /// <returns></returns>
        protected override double[] GetLTASSOffsetsByPosition()
        {
            return _LTASSOffsets;
        }

        public void ProcessMemoriesSynchronized()
        {
            // The guard flag keeps repeated sync calls from attaching the handler twice, which
            // would reapply each environment change twice.
            if (base.ParentMemory != null && !this._memoryChangeEventHandlerInitialized)
            {
                base.ParentMemory.MemoryEnvironmentChanged += this.ParentMemoryMemoryEnvironmentChanged;
                this._memoryChangeEventHandlerInitialized = true;
            }
        }

        public void DesynchronizeMemories()
        {
            if (base.ParentMemory != null && this._memoryChangeEventHandlerInitialized)
            {
                base.ParentMemory.MemoryEnvironmentChanged -= this.ParentMemoryMemoryEnvironmentChanged;
                this._memoryChangeEventHandlerInitialized = false;
            }
        }
    }
}
