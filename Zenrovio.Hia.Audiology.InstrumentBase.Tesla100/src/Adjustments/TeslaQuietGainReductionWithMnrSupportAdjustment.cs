using System;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// QUIET Gain Rediction Expansion Ratios are modified by telecoil memory environment state.
    /// </summary>
    public class TeslaQuietGainReductionWithMnrSupportAdjustment : TatraQuietGainReductionAdjustment, IMemorySyncronizeAdjustment
    {
        #region protected Tapers

        protected Taper _mnr_AHL_MaxAttnBelowTk_Ch0;
        protected Taper _mnr_AHL_MaxAttnBelowTk_Ch1;
        protected Taper _mnr_AHL_SlopeBelowTk_Ch0;
        protected Taper _mnr_AHL_SlopeBelowTk_Ch1;

        // LTASS offsets
        protected Taper _LTASSOffsets;

        //Expansion ratio
        protected IndexedValueTaper _expansionRatio;
        protected IndexedValueTaper _telecoilExpansionRatio;


        #endregion

        protected MemoryTypeID _memoryTypeID;

        /// <summary>
        /// This flag keeps track of the current environment of the memory for retrieving values.
        /// </summary>
        protected bool _useTelecoilExpansionRatios;

        /// <summary>
        /// This flag keeps track of the current environment of the memory for retrieving music program values.
        /// </summary>
        protected bool _useMusicParameterValues;

        /// <see cref="IMemorySyncronizeAdjustment.ProcessMemoriesSynchronized"/>
        private bool _memoryChangeEventHandlerInitialized;

        /// <summary>
        /// Gets the parent HIA instrument.
        /// </summary>
        /// <value>
        /// The parent HIA instrument.
        /// </value>
        protected HIAInstrument ParentHiaInstrument
        {
            get
            {
                return this.m_parentInstrument as HIAInstrument;
            }
        }

        protected override ParamIdentifier ExpansionRatioParameter { get { return ParamIdentifier.HIMEcoDevice_ExpansionRatios; } }
        protected override Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic ExpansionThresholdParameter { get { return Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.LTASSQuietExpThresholdDevice; } }

        /// <summary>
        /// Called when the parent instrument is set.  Override to perform relevant actions.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Firmware memory ID and environment tapers are resolved here, so the MNR writes and
            // lookups that use them must come after the parent is set.
            this._memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(this.m_parentMemory.MemoryIndex);

            this.RefreshTapersForMemoryEnvironment(this.m_parentMemory.TargetMemoryEnvironment);
            this._expansionRatio = this.ParentHiaInstrument.TaperLookup.GetAdjustmentIndexedValueTaper("ExpansionRatio");
            this._telecoilExpansionRatio = this.ParentHiaInstrument.TaperLookup.GetAdjustmentIndexedValueTaper("TelecoilExpansionRatio");
            this._LTASSOffsets = this.ParentHiaInstrument.TaperLookup.GetAdjustmentTaper("LTASSOffsets");
        }

        /// <param name="e">The <see cref="Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself(e);
            //For MNR Echo Cancellation compatibitily with QUIET Gain Reduction
            if (this.m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReductionEchoCancellationEnhancement))
            {
                // Each position writes MNR maximum attenuation and slope for both channels 0 and 1
                // from the tapers chosen for the current environment.
                this.ParentHiaInstrument.SetParamValue(this._memoryTypeID, ParamIdentifier.MNR_AHL_MaxAttnBelowTk, 0, this._mnr_AHL_MaxAttnBelowTk_Ch0[e.NewPosition], false);
                this.ParentHiaInstrument.SetParamValue(this._memoryTypeID, ParamIdentifier.MNR_AHL_MaxAttnBelowTk, 1, this._mnr_AHL_MaxAttnBelowTk_Ch1[e.NewPosition], false);
                this.ParentHiaInstrument.SetParamValue(this._memoryTypeID, ParamIdentifier.MNR_AHL_SlopeBelowTk, 0, this._mnr_AHL_SlopeBelowTk_Ch0[e.NewPosition], false);
                this.ParentHiaInstrument.SetParamValue(this._memoryTypeID, ParamIdentifier.MNR_AHL_SlopeBelowTk, 1, this._mnr_AHL_SlopeBelowTk_Ch1[e.NewPosition], false);
            }


        }

        /// <param name="e">The <see cref="Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectOtherAdjustments(e);

            //We need to force this selection state based on the accompanying quiet gain reduction state.
            IMonauralNoiseReductionAdjustment mnrAdjustment = (IMonauralNoiseReductionAdjustment)this.m_parentMemory.Adjustments["MonauralNoiseReduction"];
            mnrAdjustment.SyncNoiseReductionModeWithExternalChanges();
        }

        /// <param name="memory">The memory.</param>
        /// <param name="oldEnvironment">The old environment.</param>
        /// <param name="newEnvironment">The new environment.</param>
        protected virtual void ParentMemoryMemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            bool memoryHasChangedTargetEnvironement = this._useTelecoilExpansionRatios;
            bool memoryHasChangedMusicParameterValues = this._useMusicParameterValues;
            this.ProcessNewParentMemoryEnvironment(newEnvironment);

            // A reapply is needed when either the telecoil flag or the music flag changed; for
            // example, going from a music memory to a standard one clears only the music flag and
            // still triggers it.
            bool isMemoryDifferent = (memoryHasChangedTargetEnvironement != this._useTelecoilExpansionRatios) || (memoryHasChangedMusicParameterValues != this._useMusicParameterValues);

            // [28036] AdjustmentCollection not instantiated when memory switched from Bluetooth to Manufacturer Settings
            var identityVersion1 = memory.ParentInstrument.IdentityMDA as AudiologyIdentityMdaV1;
            bool mustSyncVuem = false;
            if (identityVersion1 == null ||
                identityVersion1.AidState == AidStateEnum.NotConnectedOrInProductID)
            {
                mustSyncVuem = true;
            }

            if (isMemoryDifferent && !mustSyncVuem)
            {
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
            //if we are using telecoil expansion ratios.
            if (CommonAdjustmentFunctions.ShouldUseUniqueMECOGainParametersForTelecoilMemory(base.ParentMemory.ParentInstrument))
            {
                return !this._useTelecoilExpansionRatios ? this._expansionRatio[position] : this._telecoilExpansionRatio[position];
            }

            return this._expansionRatio[position];
        }

        /// <summary>
        /// Processes the new parent memory environment.
        /// Tesla-based implementations reload Expansion Ratio during telecoil switches.
        /// </summary>
        /// <param name="environment">The environment.</param>
        protected override void ProcessNewParentMemoryEnvironment(MemoryEnvironment environment)
        {
            //Set the flag that controls the use of the expansion ratio fields for a specific device.
            this.RefreshTapersForMemoryEnvironment(environment);
        }

        /// <summary>
        /// Gets the L tass offsets by position.
        /// </summary>
        /// <returns></returns>
        protected override double[] GetLTASSOffsetsByPosition()
        {
            // A fresh array is built from the taper on every call.
            return this._LTASSOffsets.ToArray();
        }

        #region IMemorySyncronizeAdjustment Members

        /// <summary>
        /// Processes memories are synchronized.
        /// </summary>
        public void ProcessMemoriesSynchronized()
        {
            if (this.ParentMemory != null && !this._memoryChangeEventHandlerInitialized)
            {
                this.ParentMemory.MemoryEnvironmentChanged += this.ParentMemoryMemoryEnvironmentChanged;
                this._memoryChangeEventHandlerInitialized = true;
            }
        }

        /// <summary>
        /// Processes memories are desyncronized.
        /// </summary>
        public void DesynchronizeMemories()
        {
            if (this.ParentMemory != null && this._memoryChangeEventHandlerInitialized)
            {
                this.ParentMemory.MemoryEnvironmentChanged -= this.ParentMemoryMemoryEnvironmentChanged;
                this._memoryChangeEventHandlerInitialized = false;
            }
        }

        protected virtual void RefreshTapersForMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            string tapersStringExtension = this.GetTaperStringExtensionForMemoryEnvironment(memoryEnvironment);

            // Need equivalent of default string extension to identify taper.
            if (tapersStringExtension == String.Empty)
            {
                if (this.m_parentInstrument.Definition.AudiologyInstrumentConfig.Style.ConvertToProductType() == ProductType.Custom)
                {
                    tapersStringExtension = "_Custom";
                }
            }

            // Taper names are built from base name plus extension, for example
            // "MNR_AHL_SlopeBelowTk_Ch1_telecoil" in a telecoil memory.
            this._mnr_AHL_MaxAttnBelowTk_Ch0 = this.ParentHiaInstrument.TaperLookup.GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch0" + tapersStringExtension);
            this._mnr_AHL_MaxAttnBelowTk_Ch1 = this.ParentHiaInstrument.TaperLookup.GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch1" + tapersStringExtension);
            this._mnr_AHL_SlopeBelowTk_Ch0 = this.ParentHiaInstrument.TaperLookup.GetAdjustmentTaper("MNR_AHL_SlopeBelowTk_Ch0" + tapersStringExtension);
            this._mnr_AHL_SlopeBelowTk_Ch1 = this.ParentHiaInstrument.TaperLookup.GetAdjustmentTaper("MNR_AHL_SlopeBelowTk_Ch1" + tapersStringExtension);
        }

        protected string GetTaperStringExtensionForMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            string tapersStringExtension = String.Empty;
            // Both flags are cleared first, so at most one is true and a standard environment
            // leaves both false.
            this._useTelecoilExpansionRatios = false;
            this._useMusicParameterValues = false;

            // Telecoil is checked before music, so an environment that is both gets the telecoil
            // tapers.
            if (memoryEnvironment.IsCoilOrLoopEnvironment())
            {
                tapersStringExtension = "_telecoil";
                this._useTelecoilExpansionRatios = true;
            }
            else if (memoryEnvironment.IsMusicMECOEnvironment())
            {
                tapersStringExtension = "_music";
                this._useMusicParameterValues = true;
            }

            return tapersStringExtension;
        }
        #endregion
    }
}
