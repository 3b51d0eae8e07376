using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.TaperLookup;
using Zenrovio.Hia.Audiology.Feature.Providers.Tesla.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.Feature.Providers.Tesla.TinnitusUserControl.TaperLookup;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.FeatureNotification;
using System;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Instrument;

namespace Audiology.Feature.Providers.Koala
{
    /// <summary>
    /// The Koala Tinnitus User Control feature provider
    /// </summary>
    /// <seealso cref="TinnitusUserControlFeatureProviderBase{TeslaInstrument}" />
    /// <seealso cref="IAudiologyInstrumentProvider{TeslaInstrument}" />
    /// <seealso cref="ITeslaUserControlTinnitusProvider" />
    [Export(typeof(IAudiologyInstrumentProvider<TeslaInstrument>))]
    internal class KoalaTinnitusUserControlFeatureProvider : TinnitusUserControlFeatureProviderBase<TeslaInstrument>, IAudiologyInstrumentProvider<TeslaInstrument>, ITeslaUserControlTinnitusProvider
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so every member below shares this
        /// one locked adjustment.
        /// </summary>
        private LockedAdjustment<TinnitusLevelControlAttenuationLimit> _tinnitusLevelControlAttenuationLimit;

        /// <summary>
        /// Gets the tinnitus level control attenuation limit adjustment.
        /// </summary>
        /// <value>
        /// The tinnitus level control attenuation limit adjustment.
        /// </value>
        private LockedAdjustment<TinnitusLevelControlAttenuationLimit> TinnitusLevelControlAttenuationLimit
        {
            get { return _tinnitusLevelControlAttenuationLimit; }
        }
        
         /// <summary>
         /// Initializes a new instance of the <see cref="KoalaTinnitusUserControlFeatureProvider"/> class.
         /// </summary>
         /// <param name="instrument">The instrument which is used by this feature provider.</param>
         /// <param name="syncInstrumentAdjustmentNotificationCenter">The sync instrument adjustment notification center, which a feature really doesn't need in this
         /// constructor, but it needs to be created somewhere.</param>
         /// <param name="featureSupportToken">The feature support token which proves this audiology product family supports this feature.</param>
        [ImportingConstructor]
        public KoalaTinnitusUserControlFeatureProvider(TeslaInstrument instrument,
            IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification> syncInstrumentAdjustmentNotificationCenter, 
            TinnitusFeatureSupportToken featureSupportToken)
            : base(instrument, syncInstrumentAdjustmentNotificationCenter)
        {
            // Relies on _tinnitusLevelControlStepSize already existing, since the attenuation
            // limit taper is built from the step size; the base constructor must therefore create
            // it before this line runs. Position changes are routed through
            // SetAttenuationLimitByAttenuationLimitPositions.
            _tinnitusLevelControlAttenuationLimit = AddInstrumentAdjustment(CreateTinnitusLevelControlAttenuationLimit(_tinnitusLevelControlStepSize.RawAdjustment),
                SetAttenuationLimitByAttenuationLimitPositions);
        }

        /// <summary>
        /// Creates the tinnitus level control step size adjustment taper lookup.
        /// </summary>
        /// <returns>
        /// The new Tinnitus Step Size Taper Lookup
        /// </returns>
        protected override TinnitusLevelControlStepSizeAdjustmentTaperLookup<TeslaInstrument> CreateTinnitusLevelControlStepSizeAdjustmentTaperLookup(TeslaInstrument instrument)
        {
            return new TeslaTinnitusLevelControlStepSizeAdjustmentTaperLookup<TeslaInstrument>(instrument);
        }

        /// <summary>
        /// Creates the tinnitus level control step size adjustment.
        /// </summary>
        /// <param name="taperLookup">The taper lookup.</param>
        /// <returns>
        /// The Tinntus Step Size Adjustment
        /// </returns>
        protected override TinnitusLevelControlStepSize CreateTinnitusLevelControlStepSize(TinnitusLevelControlStepSizeAdjustmentTaperLookup<TeslaInstrument> taperLookup)
        {
            return new TeslaTinnitusLevelControlStepSize(taperLookup);
        }

        /// <summary>
        /// Creates the tinnitus level control reserve output.
        /// </summary>
        /// <param name="stepSize">The step size.</param>
        /// <returns>
        /// Returns a newly constructed TinnitusLevelControlReserveOutput instance
        /// </returns>
        protected override TinnitusLevelControlReserveOutput CreateTinnitusLevelControlReserveOutput(TinnitusLevelControlStepSize stepSize)
        {
            return new TeslaTinnitusLevelControlReserveOutput(stepSize);
        }

        /// <summary>
        /// Gets a value indicating whether this feature provider Functions Like a DigitalRotaryTinnitus Controler.
        /// </summary>
        /// <value>
        /// <c>true</c> if [functions like digital rotary tinnitus]; otherwise, <c>false</c>.
        /// </value>
        public override bool FunctionsLikeDigitalRotaryTinnitus
        {
            // The cast uses "as", so if FittingMDA is not an IFittingMdaV6 this getter throws a
            // NullReferenceException instead of returning false.
            get { return (Instrument.FittingMDA as IFittingMdaV6).FunctionsLikeDigitalRotaryTinnitus; }
        }

        /// <summary>
        /// Gets a value indicating whether this feature provider should use tesla tinnitus user control feature.
        /// </summary>
        /// <value>
        /// <c>true</c> if [should use tesla tinnitus user control feature]; otherwise, <c>false</c>.
        /// </value>
        public override bool ShouldUseTeslaTinnitusUserControlFeature
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this feature provider level control attenuation limit is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this feature provider level control attenuation limit is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsLevelControlAttenuationLimitEnabled
        {
            get { return TinnitusLevelControlAttenuationLimit.Enabled; }
        }

        /// <summary>
        /// Gets the level control attenuation limit in d b.
        /// </summary>
        /// <value>
        /// The level control attenuation limit in db.
        /// </value>
        public double LevelControlAttenuationLimitIndB
        {
            // The current position indexes the taper; the taper follows the step size, so the same
            // position can map to a different dB value after a step size change.
            get { return (TinnitusLevelControlAttenuationLimit.RawAdjustment.Taper)[TinnitusLevelControlAttenuationLimit.Position]; }
        }

        /// <summary>
        /// Sets the level control attenuation limit to the provided value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetLevelControlAttenuationLimitToValue(double value)
        {
            // Values that are not in the taper snap to the nearest position, so the stored limit
            // can differ from the value requested; IsAttenuationLimitNewValueValid checks for an
            // exact match.
            var index = TinnitusLevelControlAttenuationLimit.RawAdjustment.Taper.FindNearestPositionForValue(value);

            SetLevelControlAttenuationLimitToPosition(index);
        }

        /// <summary>
        /// Gets level control attenuation limit position.
        /// </summary>
        /// <value>
        /// The level control attenuation limit position.
        /// </value>
        public int LevelControlAttenuationLimitPosition
        {
            get
            {
                return TinnitusLevelControlAttenuationLimit.Position;
            }
        }
        
        /// <summary>
        /// Sets level control attenuation limit to disabled.
        /// </summary>
        public void SetLevelControlAttenuationLimitToDisabled()
        {
            TinnitusLevelControlAttenuationLimit.RawAdjustment.PublicSetEnabledWhichCallsInternalSetEnabled(false);
        }

        /// <summary>
        /// Sets level control attenuation limit to position.
        /// </summary>
        /// <param name="newPosition">The new position.</param>
        public void SetLevelControlAttenuationLimitToPosition(int newPosition)
        {
            // The taper is rebuilt from the current step size first, so the new position is
            // checked against the up-to-date taper and not a stale one.
            UpdateAttenuationLimitInternalsWhenStepSizeChanges();
            TinnitusLevelControlAttenuationLimit.SetPositionWithLock(newPosition);
        }

        /// <summary>
        /// Determines if the attenuation limit new value is valid
        /// </summary>
        /// <param name="value">attenuation limit taper value to check if is valid.</param>
        /// <returns>Whether the value is in the attenutation limit taper</returns>
        public bool IsAttenuationLimitNewValueValid(double value)
        {
            return TinnitusLevelControlAttenuationLimit.RawAdjustment.Taper.Contains(value);
        }

        /// <summary>
        /// Updates the attenuation limit internals when a step size change occurs.
        /// </summary>
        public void UpdateAttenuationLimitInternalsWhenStepSizeChanges()
        {
            TinnitusLevelControlAttenuationLimit.RawAdjustment.UpdateTaper();
        }

        /// <summary>
        /// Gets or sets the external attenuation limit handler.
        /// </summary>
        /// <value>
        /// The external attenuation limit handler.
        /// </value>
        public Action<int, int> ExternalAttenuationLimitHandler { get; set; }

        /// <summary>
        /// Sets the attenuation limit by attenuation limit positions.
        /// </summary>
        /// <param name="attemptedNewPosition">The attempted new position.</param>
        /// <param name="oldPosition">The old position.</param>
        public bool SetAttenuationLimitByAttenuationLimitPositions(int attemptedNewPosition, int oldPosition)
        {
            // Insert external value handler
            if(ExternalAttenuationLimitHandler == null)
            {
                // With no external handler set, false is returned and the position change gets no
                // extra handling.
                return false;
            }

            // Each position is turned into dB before the handler runs, with the attempted new
            // position first and the old position second; returning true tells the adjustment that
            // an external handler took the change.
            ExternalAttenuationLimitHandler(GetAttenuationLimitForPosition(attemptedNewPosition), GetAttenuationLimitForPosition(oldPosition));
            return true;
        }

        /// <summary>
        /// Gets the attenuation limit options.
        /// </summary>
        /// <value>
        /// The attenuation limit options.
        /// </value>
        public IEnumerable<AudiologyAdjustmentOption> AttenuationLimitOptions 
        { 
            get 
            {
                // Starts at -1 because the pre-increment in the indexer makes the first option use
                // index 0; Position and Taper then read the same count value.
                int count = -1;

                foreach (var l in TinnitusLevelControlAttenuationLimit.RawAdjustment.Taper)
                {
                    // The taper and PerformanceStringList are indexed together, so the string list
                    // must have at least as many entries as the taper or this throws partway
                    // through enumeration.
                    yield return new AudiologyAdjustmentOption()
                    {
                        DisplayString = 
                            TinnitusLevelControlAttenuationLimit.PerformanceStringList[++count],
                        Position = count,
                        Taper = TinnitusLevelControlAttenuationLimit.RawAdjustment.Taper[count]
                    };
                }
            }
        }


        /// <summary>
        /// Enables the level control attenuation limit feature.
        /// </summary>
        public void EnableLevelControlAttenuationLimit()
        {
            TinnitusLevelControlAttenuationLimit.RawAdjustment.PublicSetEnabledWhichCallsInternalSetEnabled(true);
        }

        /// <summary>
        /// Disables the level control attenuation limit feature.
        /// </summary>
        public void DisableLevelControlAttenuationLimit()
        {
            TinnitusLevelControlAttenuationLimit.RawAdjustment.PublicSetEnabledWhichCallsInternalSetEnabled(false);
        }

        /// <summary>
        /// Forces a locked synchronization of notified feature providers with instrument updates by sending this method.
        /// </summary>
        public override void Signal(ISyncInstrumentAdjustmentsNotification notification)
        {
            // The order matters: the step size syncs first, then each taper that depends on it is
            // rebuilt before its own position syncs, so reserve output and attenuation limit
            // positions are matched against tapers for the new step size.
            TinnitusLevelControlStepSize.LockedSyncPositionWithParameters(notification.Trusted);
            UpdateReserveOutputInternalsWhenStepSizeChanges();
            TinnitusLevelControlReserveOutput.LockedSyncPositionWithParameters(notification.Trusted);
            UpdateAttenuationLimitInternalsWhenStepSizeChanges();
            TinnitusLevelControlAttenuationLimit.LockedSyncPositionWithParameters(notification.Trusted);

            // Runs only after all three adjustments have synced, so the business logic sees one
            // consistent set of positions.
            ReEvaluateBusinessLogicPostSync();
        }

        /// <summary>
        /// Creates the tinnitus level control attenuation limit.
        /// </summary>
        /// <param name="stepSize">The step size.</param>
        /// <returns>The newly constructed attenuation limit for tinnitus.</returns>
        protected virtual TinnitusLevelControlAttenuationLimit CreateTinnitusLevelControlAttenuationLimit(TinnitusLevelControlStepSize stepSize)
        {
            // Virtual so a derived provider can supply a different attenuation limit type; the
            // constructor calls it, so an override runs before the derived constructor's body.
            return new TinnitusLevelControlAttenuationLimit(stepSize);
        }

        /// <summary>
        /// Gets the attenuation limit for position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>The attenuation limit</returns>
        private int GetAttenuationLimitForPosition(int position)
        {
            // Position 0 is one step below zero, and each further position adds one more step.
            // With a 4 dB step, position 2 gives 4 * -(2 + 1) = -12 dB.
            return StepSizeIndB() * -(position + 1);
        }

        /// <summary>
        /// Steps the size in d b.
        /// </summary>
        /// <returns>
        /// The step size in d b
        /// </returns>
        private int StepSizeIndB()
        {
            // Step size positions map to even dB values: position 0 is 2 dB, 1 is 4 dB, 2 is 6 dB.
            return (LevelControlStepSizePosition + 1) * 2;
        }
    }
}
