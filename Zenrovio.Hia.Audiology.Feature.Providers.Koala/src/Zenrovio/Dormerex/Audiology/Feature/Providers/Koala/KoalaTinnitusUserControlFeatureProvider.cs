/*
 * Provides the tinnitus user-control feature for a TeslaInstrument, building on
 * TinnitusUserControlFeatureProviderBase and overriding its factories to supply Tesla step-size,
 * taper-lookup and reserve-output objects. On top of these it adds an attenuation-limit
 * adjustment, built from the step-size adjustment and wrapped in a LockedAdjustment. Members read,
 * set, enable, disable and list the positions of that limit. Position pairs are turned into dB
 * using the current step size and passed to ExternalAttenuationLimitHandler when one is set. A
 * sync notification updates the step size, the reserve output and the attenuation limit in that
 * order.
 */
using Zenrovio.Dormerex.Audiology.Feature.Adjustment.Common;
using Zenrovio.Dormerex.Audiology.Feature.Providers.Tatra.TinnitusUserControl;
using Zenrovio.Dormerex.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;
using Zenrovio.Dormerex.Audiology.Feature.Providers.Tatra.TinnitusUserControl.TaperLookup;
using Zenrovio.Dormerex.Audiology.Feature.Providers.Tesla.TinnitusUserControl.Adjustments;
using Zenrovio.Dormerex.Audiology.Feature.Providers.Tesla.TinnitusUserControl.TaperLookup;
using Zenrovio.Dormerex.Audiology.FeatureNotification;
using Zenrovio.Dormerex.Audiology.Instrument;
using Zenrovio.Dormerex.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Dormerex.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Dormerex.Audiology.InternalProviders;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Zenrovio.Dormerex.Audiology.Feature.Providers.Koala
{
    [Export(typeof(IAudiologyInstrumentProvider<TeslaInstrument>))]
    internal class KoalaTinnitusUserControlFeatureProvider
        : TinnitusUserControlFeatureProviderBase<TeslaInstrument>,
            IAudiologyInstrumentProvider<TeslaInstrument>,
            ITeslaUserControlTinnitusProvider
    {
        #region Constructors

        [ImportingConstructor]
        public KoalaTinnitusUserControlFeatureProvider(
            TeslaInstrument instrument,
            IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification>
                syncInstrumentAdjustmentNotificationCenter,
            TinnitusFeatureSupportToken featureSupportToken)
            : base(instrument, syncInstrumentAdjustmentNotificationCenter)
        {
            // attenuation control limit settings
            _tinnitusLevelControlAttenuationLimit =
                AddInstrumentAdjustment(
                    CreateTinnitusLevelControlAttenuationLimit(_tinnitusLevelControlStepSize.RawAdjustment),
                    SetAttenuationLimitByAttenuationLimitPositions);
        }

		#endregion

        #region Koala Tesla Common
		/// <summary>
		/// Tinnitus Generator Stage 1 Control
		/// </summary>
        protected override TinnitusLevelControlStepSizeAdjustmentTaperLookup<TeslaInstrument>
            CreateTinnitusLevelControlStepSizeAdjustmentTaperLookup(
                TeslaInstrument instrument)
        {
            return new TeslaTinnitusLevelControlStepSizeAdjustmentTaperLookup<TeslaInstrument>(instrument);
        }

        protected override TinnitusLevelControlStepSize CreateTinnitusLevelControlStepSize(
            TinnitusLevelControlStepSizeAdjustmentTaperLookup<TeslaInstrument> taperLookup)
        {
            return new TeslaTinnitusLevelControlStepSize(taperLookup);
        }
        #endregion

        #region Tesla/Koala Providers

        /// <summary>
        /// Tinnitus Generator Stage 2 Control
        /// </summary>
        protected override TinnitusLevelControlReserveOutput
            CreateTinnitusLevelControlReserveOutput(TinnitusLevelControlStepSize stepSize)
        {
            return new TeslaTinnitusLevelControlReserveOutput(stepSize);
        }

        public override bool FunctionsLikeDigitalRotaryTinnitus
        {
            get
            {
                // Needs Instrument to be an AudiologyInstrumentBase, or the direct cast throws. It
                // also needs FittingMDA to implement IFittingMdaV6; otherwise the as-cast yields
                // null and reading the flag throws.
                return (((AudiologyInstrumentBase) Instrument).FittingMDA as IFittingMdaV6).FunctionsLikeDigitalRotaryTinnitus;
            }
        }

        public override bool ShouldUseTeslaTinnitusUserControlFeature
        {
            get { return true; }
        }
        #endregion

        #region Level Control Attenuation Limit Options

        /// <summary>
        /// Assigned once in the constructor; every attenuation-limit member below goes through it.
        /// </summary>
        private LockedAdjustment<TinnitusLevelControlAttenuationLimit>
            _tinnitusLevelControlAttenuationLimit;

        private LockedAdjustment<TinnitusLevelControlAttenuationLimit>
            TinnitusLevelControlAttenuationLimit
        {
            get { return _tinnitusLevelControlAttenuationLimit; }
        }

        /// <summary>
        /// Indicates that the Tinnitus Level Control Attenuation Limit feature is enabled.
        /// </summary>
        public bool IsLevelControlAttenuationLimitEnabled
        {
            get { return TinnitusLevelControlAttenuationLimit.Enabled; }
        }

        public double LevelControlAttenuationLimitIndB
        {
            get
            {
                // Reads the taper entry at the current position, so position 2 returns Taper[2].
                return TinnitusLevelControlAttenuationLimit.RawAdjustment.Taper
                    [TinnitusLevelControlAttenuationLimit.Position];
            }
        }

        /// <summary>
        /// Sets the attenuation limit display value.
        /// </summary>
        public void SetLevelControlAttenuationLimitToValue(double value)
        {
            // Snaps any dB value to the closest taper position and applies it through the position
            // setter, so the stored limit is always one of the taper's entries.
            var position = TinnitusLevelControlAttenuationLimit.RawAdjustment.Taper
                .FindNearestPositionForValue(value);
            SetLevelControlAttenuationLimitToPosition(position);
        }

        /// <summary>
        /// The current position of the attenuation limit.
        /// </summary>
        public int LevelControlAttenuationLimitPosition
        {
            get { return TinnitusLevelControlAttenuationLimit.Position; }
        }

        /// <summary>
        /// Disables the Tinnitus Level Control Attenuation Limit Feature.
        /// </summary>
        public void SetLevelControlAttenuationLimitToDisabled()
        {
            TinnitusLevelControlAttenuationLimit.RawAdjustment.PublicSetEnabledWhichCallsInternalSetEnabled(false);
        }

        /// <summary>
        /// Sets the attenuation limit display value.
        /// </summary>
        public void SetLevelControlAttenuationLimitToPosition(int newPosition)
        {
            // Refreshes the taper before the position is set, so the new position is applied
            // against a taper that matches the current step size.
            UpdateAttenuationLimitInternalsWhenStepSizeChanges();
            TinnitusLevelControlAttenuationLimit.SetPositionWithLock(newPosition);
        }

        public bool IsAttenuationLimitNewValueValid(double value)
        {
            // This is an exact membership test on doubles. A value lying between two entries
            // counts as invalid, even though SetLevelControlAttenuationLimitToValue would snap it
            // to the nearest one.
            return TinnitusLevelControlAttenuationLimit.RawAdjustment.Taper.Contains(value);
        }

        public void UpdateAttenuationLimitInternalsWhenStepSizeChanges()
        {
            TinnitusLevelControlAttenuationLimit.RawAdjustment.UpdateTaper();
        }

        /// <summary>
        /// Receives the attempted limit first and the old limit second, both as integer dB from
        /// GetAttenuationLimitForPosition rather than taper values.
        /// </summary>
        public Action<int, int> ExternalAttenuationLimitHandler { get; set; }

        public bool SetAttenuationLimitByAttenuationLimitPositions(int attemptedNewPosition, int oldPosition)
        {
            // With no handler attached it reports false and converts nothing.
            if (ExternalAttenuationLimitHandler == null)
            {
                return false;
            }
            ExternalAttenuationLimitHandler(
                GetAttenuationLimitForPosition(attemptedNewPosition),
                GetAttenuationLimitForPosition(oldPosition));
            return true;
        }

        /// <summary>
        /// Built lazily with yield, so each enumeration reads the taper and display strings as they
        /// stand at that moment.
        /// </summary>
        public IEnumerable<Feature.Common.AudiologyAdjustmentOption> AttenuationLimitOptions
        {
            get
            {
                // Starts at -1 and is pre-incremented when the display string is read.
                // Object-initializer assignments run in order, so Position and Taper then see the
                // current index. PerformanceStringList must have at least as many entries as the
                // taper.
                int count = -1;
                foreach (
                    double valueInDb in TinnitusLevelControlAttenuationLimit.RawAdjustment.Taper)
                {
                    yield return new Feature.Common.AudiologyAdjustmentOption
                    {
                        DisplayString = TinnitusLevelControlAttenuationLimit.PerformanceStringList[++count],
                        Position = count,
                        Taper = TinnitusLevelControlAttenuationLimit.RawAdjustment.Taper[count]
                    };
                }
            }
        }

        /// <summary>
        /// Enables the Tinnitus Level Control Attenuation Limit Feature.
        /// </summary>
        public void EnableLevelControlAttenuationLimit()
        {
            TinnitusLevelControlAttenuationLimit.RawAdjustment.PublicSetEnabledWhichCallsInternalSetEnabled(true);
        }

        /// <summary>
        /// Disables the Tinnitus Level Control Attenuation Limit Feature.
        /// </summary>
        public void DisableLevelControlAttenuationLimit()
        {
            TinnitusLevelControlAttenuationLimit.RawAdjustment.PublicSetEnabledWhichCallsInternalSetEnabled(false);
        }

        /// <summary>
        /// The step size syncs first because the reserve output and the attenuation limit are built
        /// from it. Each of those two has its taper refreshed before its position syncs, and
        /// business logic is re-evaluated only after all three.
        /// </summary>
        public override void Signal(ISyncInstrumentAdjustmentsNotification notification)
        {
            TinnitusLevelControlStepSize.LockedSyncPositionWithParameters(notification.Trusted);

            UpdateReserveOutputInternalsWhenStepSizeChanges();
            TinnitusLevelControlReserveOutput.LockedSyncPositionWithParameters(notification.Trusted);

            UpdateAttenuationLimitInternalsWhenStepSizeChanges();
            TinnitusLevelControlAttenuationLimit.LockedSyncPositionWithParameters(notification.Trusted);

            ReEvaluateBusinessLogicPostSync();
        }

		#endregion

        #region Methods

        /// <summary>
        /// Virtual, so a derived provider can supply a different limit type. Because it is called
        /// from the constructor, an override runs before the derived constructor body.
        /// </summary>
        protected virtual TinnitusLevelControlAttenuationLimit CreateTinnitusLevelControlAttenuationLimit(TinnitusLevelControlStepSize stepSize)
        {
            return new TinnitusLevelControlAttenuationLimit(stepSize);
        }

        private int GetAttenuationLimitForPosition(int position)
        {
            // Position p maps to -(p+1) steps. With step-size position 1, the step is 4 dB, so
            // position 0 gives -4 and position 2 gives -12.
            return StepSizeIndB() * (-(position + 1));
        }

        private int StepSizeIndB()
        {
            // Each step-size position adds 2 dB: position 0 gives 2, position 1 gives 4 and
            // position 2 gives 6.
            return (LevelControlStepSizePosition + 1) * 2;
        }
        #endregion
    }
}
