/*
 * Extends the base tinnitus level controller with an attenuation limit that sits alongside step
 * size and reserve output. Provider attenuation options are turned into selectable options whose
 * actions call fixed dB setters. Every setter ends in SetAttenuationLimit, which writes to the
 * provider only when a level-control intent exists or the check is overridden, then raises change
 * notifications. A 2 or 4 dB step-size change keeps the current reserve-output and
 * attenuation-limit positions and rescales their dB values before a binaural sync. The default
 * setup for an E2E pair suppresses per-setting events and synchronizes once at the end.
 */
namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using Zenrovio.Hia.Audiology.Feature.Common;
    using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
    using Zenrovio.Hia.Audiology.InternalProviders;
    using Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces;

    /// <summary>
    /// Shares the provider instance with the base class, seen through a wider interface that adds
    /// the attenuation-limit members.
    /// </summary>
    internal class TeslaTinnitusLevelController : TinnitusLevelController, ITeslaTinnitusLevelController
    {
        /// <summary>
        /// The base TinnitusLevelControlProvider cast with `as`; the constructor dereferences it at
        /// once, so the provider must implement ITeslaUserControlTinnitusProvider.
        /// </summary>
        private ITeslaUserControlTinnitusProvider _tinnitusLevelControlProvider;
        /// <summary>
        /// Created on first read of BindableAttenuationLimit and then reused for the life of the
        /// controller.
        /// </summary>
        private BindableAttenuationLimit _bindableAttenuationLimit;

        public TeslaTinnitusLevelController(
            IAudiologyProviderFactory providerFactory,
            ITinnitusUserControlFeature userControlFeature,
            [Import]ITinnitusUserControlReserveOutputCalculator reserveOutputCalculator)
            : base(providerFactory, userControlFeature, reserveOutputCalculator)
        {
            // Must run after the base constructor, because that constructor supplies
            // TinnitusLevelControlProvider.
            _tinnitusLevelControlProvider = TinnitusLevelControlProvider as ITeslaUserControlTinnitusProvider;
            // Attenuation-limit changes started by the provider are routed back through
            // SetAttenuationLimit. This applies the same intent check, binaural sync event and
            // change notification as a change made through the UI.
            _tinnitusLevelControlProvider.ExternalAttenuationLimitHandler = (newLevel, currentLevel) =>
                SetAttenuationLimit(newLevel, currentLevel);
        }

        /// <inheritdoc/>
        public IEnumerable<AudiologyAdjustmentOption> AttenuationLimitOptions =>
            MapAttenuationLimitOptionsToActions(_tinnitusLevelControlProvider.AttenuationLimitOptions);

        /// <summary>
        /// Lazy iterator: the mapping, and any exception from it, runs only while the result is
        /// enumerated, and it runs again on every enumeration.
        /// </summary>
        private IEnumerable<AudiologyAdjustmentOption> MapAttenuationLimitOptionsToActions(IEnumerable<AudiologyAdjustmentOption> attenuationLimitOptionsFromProvider)
        {
            foreach (var attenuationLimitOption in attenuationLimitOptionsFromProvider)
            {
                Action action;
                // Each supported taper from -2 to -20 in 2 dB steps gets its parameterless setter;
                // for example, a taper of -6 selects SetAttenuationLimitTo6dB.
                switch ((int)attenuationLimitOption.Taper)
                {
                    case -2:
                        // Only the parameterless overload of SetAttenuationLimitTo2dB can convert
                        // to Action, so this binds to that overload and not to the one taking
                        // overrideIntentCheck.
                        action = SetAttenuationLimitTo2dB;
                        break;
                    case -4:
                        action = SetAttenuationLimitTo4dB;
                        break;
                    case -6:
                        action = SetAttenuationLimitTo6dB;
                        break;
                    case -8:
                        action = SetAttenuationLimitTo8dB;
                        break;
                    case -10:
                        action = SetAttenuationLimitTo10dB;
                        break;
                    case -12:
                        action = SetAttenuationLimitTo12dB;
                        break;
                    case -14:
                        action = SetAttenuationLimitTo14dB;
                        break;
                    case -16:
                        action = SetAttenuationLimitTo16dB;
                        break;
                    case -18:
                        action = SetAttenuationLimitTo18dB;
                        break;
                    case -20:
                        action = SetAttenuationLimitTo20dB;
                        break;
                    default:
                        // Any taper without a matching setter stops the whole enumeration, so one
                        // unexpected provider option makes AttenuationLimitOptions and
                        // SelectedAttenuationLimitOption throw.
                        throw new Exception(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                "No function mapping attenuation limit {0} to a feature action is present",
                                attenuationLimitOption.Taper));
                }

                // Builds a new option from the provider option plus the action to run when it is
                // selected.
                yield return new AudiologyAdjustmentOption(attenuationLimitOption)
                {
                    SelectionAction = action
                };
            }
        }

        /// <inheritdoc/>
        public AudiologyAdjustmentOption SelectedAttenuationLimitOption =>
            AttenuationLimitOptions
                .Where(attenuationLimitOption => attenuationLimitOption.Position ==
                    _tinnitusLevelControlProvider.LevelControlAttenuationLimitPosition)
                .FirstOrDefault();

        /// <summary>
        /// Snaps the requested level onto a provider option and sets it without overriding the
        /// intent check. If no intent exists, nothing is written to the provider.
        /// </summary>
        public void SetAttenuationLimitToClosestAllowedLevel(double arbitraryLevel)
        {
            SetAttenuationLimit(
                SnapAttenuationLimitLevelToNearestValueButNotOver(arbitraryLevel));
        }

        /// <summary>
        /// Moves only the provider position. It skips the intent check and the binaural event in
        /// SetAttenuationLimit, so callers that need those must also call SetAttenuationLimit.
        /// </summary>
        public void SetLevelControlAttenuationLimitToPosition(int position)
        {
            // Set the attenuation limit to a valid position.
            _tinnitusLevelControlProvider.SetLevelControlAttenuationLimitToPosition(position);

            // Raise property changed so that UI is notified.
            RaisePropertyChanged(() => this.AttenuationLimitOptions);
        }

        /// <inheritdoc />
        public override void SetLevelControlStepSizeToPosition(int position)
        {
            // The step size must be written before the reserve-output and attenuation-limit
            // internals are updated, because those updates work from the new step size.
            TinnitusLevelControlProvider.SetLevelControlStepSizeToPosition(position);
            RaisePropertyChanged(() => this.StepSizeOptions);

            // Update the provider step size dependancies
            // and then update the UI so that it responds to the change.
            UpdateReserveOutputInternalsWhenStepSizeChanges();
            // Also raises AttenuationLimitOptions, so the UI picks up options recalculated for the
            // new step size.
            UpdateAttenuationLimitInternalsWhenStepSizeChanges();
        }

        /// <summary>
        /// Lazy creation with no locking; it is expected to be read from a single thread.
        /// </summary>
        public IBindableTinnitusAttenuationLimit BindableAttenuationLimit => 
            _bindableAttenuationLimit ?? (_bindableAttenuationLimit = new BindableAttenuationLimit(this));

        /// <summary>
        /// Read straight from the provider on each access, so it is always current and never
        /// cached.
        /// </summary>
        public bool IsLevelControlAttenuationLimitEnabled => _tinnitusLevelControlProvider.IsLevelControlAttenuationLimitEnabled;

        public double LevelControlAttenuationLimitIndB => _tinnitusLevelControlProvider.LevelControlAttenuationLimitIndB;

        /// <summary>
        /// The overload used by ResetTinnitusLevelControlPositions with true, so a reset can apply
        /// -2 dB even when no level-control intent exists.
        /// </summary>
        public void SetAttenuationLimitTo2dB(bool overrideIntentCheck = false) =>
            SetAttenuationLimit(-2, overrideIntentCheck);

        /// <summary>
        /// A call with no argument resolves to this overload, because C# prefers the candidate that
        /// needs no omitted optional parameters.
        /// </summary>
        public void SetAttenuationLimitTo2dB() =>
            SetAttenuationLimit(-2);

        public void SetAttenuationLimitTo4dB() =>
            SetAttenuationLimit(-4);

        public void SetAttenuationLimitTo6dB() =>
            SetAttenuationLimit(-6);

        public void SetAttenuationLimitTo8dB() =>
            SetAttenuationLimit(-8);

        public void SetAttenuationLimitTo10dB() =>
            SetAttenuationLimit(-10);

        public void SetAttenuationLimitTo12dB() =>
            SetAttenuationLimit(-12);

        public void SetAttenuationLimitTo14dB() =>
            SetAttenuationLimit(-14);

        public void SetAttenuationLimitTo16dB() =>
            SetAttenuationLimit(-16);

        public void SetAttenuationLimitTo18dB() =>
            SetAttenuationLimit(-18);

        public void SetAttenuationLimitTo20dB() =>
            SetAttenuationLimit(-20);

        /// <summary>
        /// The provider is written when an intent exists or the caller overrides the check. The
        /// sync event fires only if the level actually changed, binaural events are allowed and
        /// there are subscribers. SelectedAttenuationLimitOption is raised in every case, even when
        /// nothing was written.
        /// </summary>
        protected void SetAttenuationLimit(int newLevel, int currentLevel, bool overrideIntentCheck = false)
        {
            if (LevelControlIntentExists() || overrideIntentCheck)
            {
                _tinnitusLevelControlProvider.SetLevelControlAttenuationLimitToValue(newLevel);
                // For example, moving from -6 to -6 writes the value but raises no sync event,
                // while -6 to -8 does raise one unless _allowBinauralEvent is false.
                if (newLevel != currentLevel && _allowBinauralEvent && AttenuationLimitBinauralSyncRequired != null)
                {
                    AttenuationLimitBinauralSyncRequired.Invoke(this, EventArgs.Empty);
                }
            }

            RaisePropertyChanged(() => this.SelectedAttenuationLimitOption);
        }

        /// <summary>
        /// Raised only from SetAttenuationLimit when a written attenuation limit differs from the
        /// previous one.
        /// </summary>
        public event EventHandler AttenuationLimitBinauralSyncRequired;

        /// <summary>
        /// Selected options are raised before the option lists for reserve output, attenuation
        /// limit and step size.
        /// </summary>
        protected override void Refresh()
        {
            RaisePropertyChanged(() => this.SelectedReserveOutputOption);
            RaisePropertyChanged(() => this.SelectedAttenuationLimitOption);
            RaisePropertyChanged(() => this.SelectedStepSizeOption);

            RaisePropertyChanged(() => this.ReserveOutputOptions);
            RaisePropertyChanged(() => this.AttenuationLimitOptions);
            RaisePropertyChanged(() => this.StepSizeOptions);
        }

        /// <inheritdoc />
        protected override void EnableLevelControls()
        {
            // Enables the attenuation limit along with step size and reserve output, so all three
            // level controls come on together.
            _tinnitusLevelControlProvider.EnableLevelControlStepSizeAndReserveOutput();
            _tinnitusLevelControlProvider.EnableLevelControlAttenuationLimit();
        }

        /// <summary>
        /// Calls the same provider pairs as EnableLevelControls or DisableLevelControls, but never
        /// resets positions when disabling.
        /// </summary>
        protected override void ChangeLevelControlsEnabledState(bool enable)
        {
            if (enable)
            {
                _tinnitusLevelControlProvider.EnableLevelControlStepSizeAndReserveOutput();
                _tinnitusLevelControlProvider.EnableLevelControlAttenuationLimit();
                return;
            }

            _tinnitusLevelControlProvider.DisableLevelControlStepSizeAndReserveOutput();
            _tinnitusLevelControlProvider.DisableLevelControlAttenuationLimit();
        }

        protected override void DisableLevelControls()
        {
            _tinnitusLevelControlProvider.DisableLevelControlStepSizeAndReserveOutput();
            _tinnitusLevelControlProvider.DisableLevelControlAttenuationLimit();

            // After the controls are disabled, positions go back to 0 dB reserve output and -2 dB
            // attenuation limit. Both setters override the intent check so the reset always
            // applies.
            ResetTinnitusLevelControlPositions();
        }

        protected override void ResetTinnitusLevelControlPositions()
        {
            SetReserveOutputTo0dB(true);
            SetAttenuationLimitTo2dB(true);
        }

        protected override void SetLevelControlsToDefaultPosition()
        {
            // On an E2E pair, per-setting binaural events are suppressed during the defaults, and
            // one explicit synchronization is sent afterwards.
            var isE2E = _binauralController != null && _binauralController.IsE2ELevelControlOnEitherSide;
            if (isE2E)
            {
                _allowBinauralEvent = false;
            }

            try
            {
                // The step size is set first, so the reserve-output and attenuation-limit options
                // being snapped to reflect a 2 dB step.
                SetStepSizeTo2dB();

                // Caps the default boost at 6 dB. For example, a band headroom of 4 gives 4, while
                // a headroom of 10 gives 6.
                var maxBandTinnitusBoostDb = Math.Min(6, TinnitusReserveOutputFunctions.GetTinnitusBandMinHeadroom());

                SetReserveOutputToClosestAllowedLevel(maxBandTinnitusBoostDb);

                // Snaps -6 onto the nearest option not below it; without the intent override, this
                // is written only if an intent exists.
                SetAttenuationLimitToClosestAllowedLevel(-6);
            }
            finally
            {
                // Set to true unconditionally, whatever the value was before this method ran.
                _allowBinauralEvent = true;
                if (isE2E)
                {
                    _binauralController.E2EBinauralSynchronize();
                }
            }
        }

        /// <summary>
        /// Does nothing unless a level-control intent exists. Otherwise it rescales the current
        /// reserve-output and attenuation-limit positions for the new step size, then notifies and
        /// syncs binaurally once.
        /// </summary>
        protected override void SetStepSizeAndCascadeChanges(double dbValue)
        {
            if (LevelControlIntentExists())
            {
                // Positions and dB values are captured before any change, so the sync checks later
                // compare against the values in force before this call.
                var currentReserveOutputPosition = _tinnitusLevelControlProvider.LevelControlReserveOuputPosition;
                var currentReserveOutputIndB = (int)_tinnitusLevelControlProvider.LevelControlReserveOuputIndB;
                var currentAttnLimitPosition = _tinnitusLevelControlProvider.LevelControlAttenuationLimitPosition;
                var currentAttnLimitIndB = (int)_tinnitusLevelControlProvider.LevelControlAttenuationLimitIndB;

                // Fallbacks used when the current position matches no case below: 0 dB reserve
                // output and -2 dB attenuation limit, with no position call made.
                var reserveOutputNewIndB = 0;
                var attenuationLimitNewIndB = -2;

                // The value is truncated to int, and only 2 and 4 change anything; any other value
                // still raises the notifications and syncs.
                switch ((int)dbValue)
                {
                    case 2:
                        // For a 2 dB step, the step size is set before positions are restored, the
                        // reverse of the 4 dB branch.
                        _tinnitusLevelControlProvider.SetLevelControlStepSizeToValue(dbValue);
                        UpdateReserveOutputInternalsWhenStepSizeChanges();

                        // Reserve-output positions 1 to 3 are kept and map to 2 dB per step; for
                        // example, position 2 gives 4 dB.
                        switch (currentReserveOutputPosition)
                        {
                            case 1:
                                SetLevelControlReserveOutputToPosition(1);
                                reserveOutputNewIndB = 2;
                                break;
                            case 2:
                                SetLevelControlReserveOutputToPosition(2);
                                reserveOutputNewIndB = 4;
                                break;
                            case 3:
                                SetLevelControlReserveOutputToPosition(3);
                                reserveOutputNewIndB = 6;
                                break;
                        }

                        // Attenuation-limit positions 0 to 4 are kept and map to -2 dB × (position
                        // + 1); for example, position 3 gives -8 dB.
                        switch (currentAttnLimitPosition)
                        {
                            case 0:
                                SetLevelControlAttenuationLimitToPosition(0);
                                attenuationLimitNewIndB = -2;
                                break;

                            case 1:
                                SetLevelControlAttenuationLimitToPosition(1);
                                attenuationLimitNewIndB = -4;
                                break;

                            case 2:
                                SetLevelControlAttenuationLimitToPosition(2);
                                attenuationLimitNewIndB = -6;
                                break;

                            case 3:
                                SetLevelControlAttenuationLimitToPosition(3);
                                attenuationLimitNewIndB = -8;
                                break;

                            case 4:
                                SetLevelControlAttenuationLimitToPosition(4);
                                attenuationLimitNewIndB = -10;
                                break;
                        }

                        // The reserve-output sync is suppressed here, while the attenuation-limit
                        // write below may still raise its own sync event.
                        SetReserveOutput(reserveOutputNewIndB, currentReserveOutputIndB, allowBinauralSync: false);
                        UpdateAttenuationLimitInternalsWhenStepSizeChanges();
                        SetAttenuationLimit(attenuationLimitNewIndB, currentAttnLimitIndB);
                        break;
                    case 4:
                        // The headroom available to the reserve output is the band minimum plus
                        // the boost already applied. For example, a headroom of 3 with 10 dB
                        // applied gives 13.
                        var maxBoostHeadroom = TinnitusReserveOutputFunctions.GetTinnitusBandMinHeadroom() + currentReserveOutputIndB;
                        var newReserveOutputPosition = currentReserveOutputPosition;
                        switch (currentReserveOutputPosition)
                        {
                            case 1:
                                // Position 1 keeps 4 dB only if the headroom allows it, and
                                // otherwise drops to 0 dB.
                                reserveOutputNewIndB = maxBoostHeadroom < 4 ? 0 : 4;
                                break;
                            case 2:
                                reserveOutputNewIndB = maxBoostHeadroom < 8 ? 4 : 8;
                                break;
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                                // Positions 3 to 6 are clamped to 3, the highest 4 dB position.
                                // The dB value is then the largest of 4, 8 or 12 that fits: a
                                // headroom of 13 gives 12, and a headroom of 7 gives 4.
                                newReserveOutputPosition = 3;
                                if (maxBoostHeadroom < 8)
                                {
                                    reserveOutputNewIndB = 4;
                                }
                                else if (maxBoostHeadroom < 12)
                                {
                                    reserveOutputNewIndB = 8;
                                }
                                else
                                {
                                    reserveOutputNewIndB = 12;
                                }

                                break;
                        }

                        SetLevelControlReserveOutputToPosition(newReserveOutputPosition);

                        // Attenuation-limit positions 0 to 3 are kept and map to -4 dB × (position
                        // + 1); positions 4 to 9 clamp to 4 at -20 dB.
                        switch (currentAttnLimitPosition)
                        {
                            case 0:
                                SetLevelControlAttenuationLimitToPosition(0);
                                attenuationLimitNewIndB = -4;
                                break;

                            case 1:
                                SetLevelControlAttenuationLimitToPosition(1);
                                attenuationLimitNewIndB = -8;
                                break;

                            case 2:
                                SetLevelControlAttenuationLimitToPosition(2);
                                attenuationLimitNewIndB = -12;
                                break;

                            case 3:
                                SetLevelControlAttenuationLimitToPosition(3);
                                attenuationLimitNewIndB = -16;
                                break;

                            case 4:
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                            case 9:
                                SetLevelControlAttenuationLimitToPosition(4);
                                attenuationLimitNewIndB = -20;
                                break;
                        }

                        // Here the positions are set before the step size changes; only after that
                        // are the internals recalculated and the new dB values written.
                        TinnitusLevelControlProvider.SetLevelControlStepSizeToValue(dbValue);
                        UpdateReserveOutputInternalsWhenStepSizeChanges();
                        SetReserveOutput(reserveOutputNewIndB, currentReserveOutputIndB, allowBinauralSync: false);
                        UpdateAttenuationLimitInternalsWhenStepSizeChanges();
                        SetAttenuationLimit(attenuationLimitNewIndB, currentAttnLimitIndB);
                        break;
                }

                RaisePropertyChanged(() => this.SelectedStepSizeOption);
                RaisePropertyChanged(() => this.SelectedReserveOutputOption);
                RaisePropertyChanged(() => this.SelectedAttenuationLimitOption);

                // A single binaural sync follows all the changes, in addition to any
                // attenuation-limit event raised on the way.
                CheckAndSyncBinuarally();
            }
        }

        /// <summary>
        /// Uses the provider's current level, cast to int, as the comparison value, so the sync
        /// event fires only on a real change.
        /// </summary>
        private void SetAttenuationLimit(int attenuationLevel, bool overrideIntentCheck = false)
        {
            SetAttenuationLimit(attenuationLevel, (int)_tinnitusLevelControlProvider.LevelControlAttenuationLimitIndB, overrideIntentCheck);
            RaisePropertyChanged(() => this.SelectedAttenuationLimitOption);
        }

        /// <summary>
        /// Returns the most negative option that is not below the request, or -2 if none is. For
        /// example, a request of -7 with options -2 to -20 gives -6, a request of 0 gives -2, and
        /// -25 gives -20.
        /// </summary>
        private int SnapAttenuationLimitLevelToNearestValueButNotOver(double requestedAttenuationLimit)
        {
            // Convert.ToInt32 on a double rounds to the nearest integer, with ties going to the
            // even value, so -6.5 becomes -6.
            int requestedAttenuationLimitAsInt = Convert.ToInt32(requestedAttenuationLimit);
            int highestValidValue = -2;

            foreach (var attenuationLevelOption in _tinnitusLevelControlProvider.AttenuationLimitOptions)
            {
                int valueAsInt = Convert.ToInt32(attenuationLevelOption.Taper);
                // Keeps a running minimum over the eligible values, so the result does not depend
                // on the order of the options.
                if (valueAsInt < highestValidValue && valueAsInt >= requestedAttenuationLimitAsInt)
                {
                    highestValidValue = valueAsInt;
                }
            }

            return highestValidValue;
        }

        /// <summary>
        /// Recalculates the provider's attenuation-limit internals, then raises
        /// AttenuationLimitOptions so bound lists re-enumerate.
        /// </summary>
        private void UpdateAttenuationLimitInternalsWhenStepSizeChanges()
        {
            _tinnitusLevelControlProvider.UpdateAttenuationLimitInternalsWhenStepSizeChanges();
            RaisePropertyChanged(() => this.AttenuationLimitOptions);
        }
    }
}
