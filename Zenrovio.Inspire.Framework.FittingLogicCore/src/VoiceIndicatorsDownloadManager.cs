/*
 * Watches each side's VoiceLanguage adjustment and raises VoiceLanguageOutOfSyncWithEEPROM when a
 * live aid's position differs from the EEPROM value reported by ISideVoiceIndicatorsServices.
 * Attempted position changes, instrument swaps and same-instrument reconnections all call
 * CheckVoiceLanguagesSynced, which posts one check through IBeginInvoke and drops further requests
 * until that check has run. Two dictionaries keyed by side hold the adjustment each handler is
 * bound to and the last position seen before a change attempt; Initialize fills them, and
 * ResetVoiceLanguageAdjustment reads them. Downloads run through a lazily built
 * FeatureCommandExecutor, and a failed download rolls instrument state back.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class VoiceIndicatorsDownloadManager
    {
        #region General members / methods
        private readonly FittingDataManager fittingDataManager;
        private readonly IBeginInvoke beginInvoker;

        /// <summary>
        /// Dispose removes these four subscriptions from whatever GetInstrument and the fitting
        /// data manager return at that time.
        /// </summary>
        internal VoiceIndicatorsDownloadManager(FittingDataManager fittingDataManager, IBeginInvoke beginInvoker)
        {
            this.fittingDataManager = fittingDataManager;
            this.beginInvoker = beginInvoker;
            fittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
            fittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
            fittingDataManager.LeftInstrumentChanged += fittingDataManager_InstrumentChanged;
            fittingDataManager.RightInstrumentChanged += fittingDataManager_InstrumentChanged;
        }

        internal void Initialize()
        {
            // Binding must come first, because only sides with a bound adjustment get their last
            // position set from the current position.
            RebindToAdjustmentPositionChangedAttempted();
            foreach (Side side in boundVoiceLanguageAdjustments.Keys)
            {
                var overAdjust = boundVoiceLanguageAdjustments[side];
                lastVoiceLanguageAdjustmentPosition[side] = overAdjust.Position;
            }
        }

        #endregion

        FeatureCommandExecutor _voiceIndicatorsCommandManager;
        /// <summary>
        /// Kept beside the executor so that a download failure can cancel pending commands through
        /// it; it is assigned only when VoiceIndicatorsCommandManager is first read.
        /// </summary>
        BinauralFeatureCommandProxy _proxy;

        public FeatureCommandExecutor VoiceIndicatorsCommandManager
        {
            get
            {
                if (_voiceIndicatorsCommandManager == null)
                {
                    // Each side's proxy receives that side's ISideVoiceIndicatorsServices, looked
                    // up once here.
                    _proxy = new BinauralFeatureCommandProxy(
                                        new MonauralVoiceLanguageDownloadProxy(Side.Left, this, fittingDataManager.GetInstrument(Side.Left).SideCommServices.GetInterface<ISideVoiceIndicatorsServices>()),
                                        new MonauralVoiceLanguageDownloadProxy(Side.Right, this, fittingDataManager.GetInstrument(Side.Right).SideCommServices.GetInterface<ISideVoiceIndicatorsServices>()));
                    _voiceIndicatorsCommandManager = new FeatureCommandExecutor(fittingDataManager.GetInstrument(Side.Left), fittingDataManager.GetInstrument(Side.Right), _proxy, fittingDataManager.CommServices);
                }
                return _voiceIndicatorsCommandManager;
            }
        }

        /// <summary>
        /// True from the moment a check is queued until the queued work finishes; requests in that
        /// window are dropped rather than queued.
        /// </summary>
        public bool CurrentlyCheckingSync { get; private set; }
        private Dictionary<Side, IAdjustment> boundVoiceLanguageAdjustments = new Dictionary<Side, IAdjustment>();
        /// <summary>
        /// Position before the latest attempted change, or the current position when a side is
        /// first bound or its adjustment object changes.
        /// </summary>
        private Dictionary<Side, int> lastVoiceLanguageAdjustmentPosition = new Dictionary<Side, int>();

        /// <summary>
        /// The check is only queued here, and the old position is recorded at once, so a later
        /// ResetVoiceLanguageAdjustment can return to the position from before the change. Each
        /// side has its own handler so the right key is written.
        /// </summary>
        private void adjustment_PositionChangeAttemptedLeftSide(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CheckVoiceLanguagesSynced();
            lastVoiceLanguageAdjustmentPosition[Side.Left] = e.OldPosition;
        }

        private void adjustment_PositionChangeAttemptedRightSide(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CheckVoiceLanguagesSynced();
            lastVoiceLanguageAdjustmentPosition[Side.Right] = e.OldPosition;
        }

        void fittingDataManager_InstrumentChanged(object sender, EventArgs e)
        {
            // The snapshot is taken before rebinding, because rebinding clears
            // boundVoiceLanguageAdjustments.
            var previousAdjustments = new Dictionary<Side, IAdjustment>(boundVoiceLanguageAdjustments);
            RebindToAdjustmentPositionChangedAttempted();
            foreach (Side side in boundVoiceLanguageAdjustments.Keys)
            {
                IAdjustment previousAdjust;
                // A side keeps its recorded last position only if it is still bound to the same
                // adjustment object; new or replaced adjustments start from their current
                // position. Example: a new right instrument at position 3 gives a last position of
                // 3.
                if (!previousAdjustments.TryGetValue(side, out previousAdjust) || previousAdjust != boundVoiceLanguageAdjustments[side])
                {
                    lastVoiceLanguageAdjustmentPosition[side] = boundVoiceLanguageAdjustments[side].Position;
                }
            }
            CheckVoiceLanguagesSynced();
        }

        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            CheckVoiceLanguagesSynced();
        }

        private enum AdjustmentPosition { NONE = 0 };

        private void RebindToAdjustmentPositionChangedAttempted()
        {
            // Unbinding first stops an adjustment that is bound again from holding the same
            // handler twice.
            UnbindFromAdjustmentPositionChangeAttempted();
            BindToAdjustmentPositionChangeAttempted();
        }

        private void BindToAdjustmentPositionChangeAttempted()
        {
            // A side whose instrument or VoiceLanguage adjustment is missing gets no dictionary
            // entry, so later loops over the keys skip it.
            foreach (Side side in new Side[] { Side.Right, Side.Left })
            {
                var currentAdjust = GetVoiceLanguageAdjustment(side);
                if (currentAdjust != null)
                {
                    boundVoiceLanguageAdjustments[side] = currentAdjust;
                    // Left and right use separate handlers so that each handler knows which side's
                    // last position to record.
                    if (side == Side.Left)
                    {
                        currentAdjust.PositionChangeAttempted += adjustment_PositionChangeAttemptedLeftSide;
                    }
                    else
                    {
                        currentAdjust.PositionChangeAttempted += adjustment_PositionChangeAttemptedRightSide;
                    }
                }
            }
        }

        private void UnbindFromAdjustmentPositionChangeAttempted()
        {
            foreach (Side side in boundVoiceLanguageAdjustments.Keys)
            {
                var overAdjust = boundVoiceLanguageAdjustments[side];
                if (side == Side.Left)
                {
                    overAdjust.PositionChangeAttempted -= adjustment_PositionChangeAttemptedLeftSide;
                }
                else
                {
                    overAdjust.PositionChangeAttempted -= adjustment_PositionChangeAttemptedRightSide;
                }
            }
            // Cleared after the loop so the dictionary matches the subscriptions;
            // lastVoiceLanguageAdjustmentPosition keeps its entries.
            boundVoiceLanguageAdjustments.Clear();
        }

        public bool IsAutoPathActive { get; set; } = false;

        private void CheckVoiceLanguagesSynced()
        {
            if (CurrentlyCheckingSync) { return; }
            CurrentlyCheckingSync = true;
            // The flag is reset only inside the posted work, so requests that arrive before it
            // runs add no second check.
            beginInvoker.BeginInvoke(() =>
            {
                var outOfSyncRight = VoiceLanguagesOutOfSync(Side.Right);
                var outOfSyncLeft = VoiceLanguagesOutOfSync(Side.Left);
                // When both sides are out of sync, one Binaural event is raised, carrying the
                // right side's performance string.
                if (outOfSyncLeft && outOfSyncRight)
                {
                    var performanceString = GetVoiceLanguageAdjustment(Side.Right).PerformanceString;
                    OnVoiceLanguageOutOfSyncWithEEPROM(new VoiceLanguageDownloadEventArgs(Side.Binaural, performanceString));
                }
                else if (outOfSyncLeft)
                {
                    var performanceString = GetVoiceLanguageAdjustment(Side.Left).PerformanceString;
                    OnVoiceLanguageOutOfSyncWithEEPROM(new VoiceLanguageDownloadEventArgs(Side.Left, performanceString));
                }
                else if (outOfSyncRight)
                {
                    var performanceString = GetVoiceLanguageAdjustment(Side.Right).PerformanceString;
                    OnVoiceLanguageOutOfSyncWithEEPROM(new VoiceLanguageDownloadEventArgs(Side.Right, performanceString));
                }

                CurrentlyCheckingSync = false;
            });
        }

        private bool VoiceLanguagesOutOfSync(Side side)
        {
            // Returns false without reading the adjustment when the side cannot talk to a live
            // aid, so offline or loaded sides never report a mismatch.
            if (!fittingDataManager.GetInstrument(side).CanCommunicateWithLiveInstrument)
            {
                return false;
            }

            var voiceLanguage = GetVoiceLanguageAdjustment(side);
            if (voiceLanguage == null) { return false; }

            // A position of zero is never reported as out of sync.
            if (voiceLanguage.Position == 0)
            {
                return false;
            }

            if (!GetFittingInstrument(side).CanCommunicateWithLiveInstrument)
            {
                return false;
            }

            // Example: an adjustment at 2 with EEPROM reporting 5 gives true; both at 5 gives
            // false.
            return voiceLanguage.Position != fittingDataManager.GetInstrument(side).SideCommServices.GetInterface<ISideVoiceIndicatorsServices>().VoiceLanguageInEEPROM;
        }

        private FittingInstrument GetFittingInstrument(Side side)
        {
            return fittingDataManager.GetInstrument(side);
        }

        internal IAdjustment GetVoiceLanguageAdjustment(Side side)
        {
            FittingInstrument fi = GetFittingInstrument(side);
            // A missing FittingInstrument or instrument gives null; the indexer's result for the
            // name is returned as is.
            if (fi == null)
            {
                return null;
            }

            return GetVoiceLanguageAdjustment(fi);
        }

        internal static IAdjustment GetVoiceLanguageAdjustment(FittingInstrument fi)
        {
            IAudiologyInstrument instrument = fi.Instrument;
            if (instrument == null)
            {
                return null;
            }

            return instrument.Adjustments["VoiceLanguage"];
        }

        internal void UpdateInstrumentStateFromVoiceLanguageDownloadFailure(Side side)
        {
            FittingInstrument fi = GetFittingInstrument(side);
            HIAInstrument instrument = fi?.Instrument as HIAInstrument;

            // The message call is made even when the instrument is missing or is not an
            // HIAInstrument; the adjustment rollback below runs only for an HIAInstrument with
            // ADAPTIVE_LEVELS_FM_RATIO.
            CommonFittingDataFunctions.ShowVoiceIndicatorDownloadErrorMessage(instrument);

            // call the new invalidate function to reflect all features based on their vl range
            if (instrument != null && instrument.Has(AudiologyFeature.ADAPTIVE_LEVELS_FM_RATIO))
            {
                HIAInstrumentBuilder.ReflectInstrumentAndMemoryAdjustments(instrument, true, false);

                // force the gesture function to halted mode
                if ((instrument != null) && instrument.Has(AudiologyFeature.TWIST_AND_CONDITIONING))
                {
                    if (instrument.Adjustments["GestureExtendedPress"] != null)
                    {
                        instrument.Adjustments["GestureExtendedPress"].Taper.EnabledStates[30] = false;
                    }
                }
            }

            // Pending commands are cancelled before both sides' VoiceLanguage adjustments are set
            // to their maximum; a side whose adjustment is missing or not an
            // IMinMaxMeasurableAdjustment is skipped.
            _proxy.CancelPendingCommandsOnFailed(true);

            var leftMaxAd = GetVoiceLanguageAdjustment(Side.Left) as IMinMaxMeasurableAdjustment;
            var rightMaxAd = GetVoiceLanguageAdjustment(Side.Right) as IMinMaxMeasurableAdjustment;

            leftMaxAd?.SetToMax();
            rightMaxAd?.SetToMax();
        }

        public void ResetVoiceLanguageAdjustment(Side side)
        {
            // Binaural resets right and then left inside one undo transaction that uses the right
            // adjustment's undo text; the finally block closes the transaction even if a side
            // reset throws.
            if (side == Side.Binaural)
            {
                IUpDownAdjustment selectedDownload = GetVoiceLanguageAdjustment(Side.Right) as IUpDownAdjustment;
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(selectedDownload.UndoText, Side.Binaural);
                try
                {
                    ResetVoiceLanguageAdjustment(Side.Right);
                    ResetVoiceLanguageAdjustment(Side.Left);
                }
                finally
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                }
            }
            else
            {
                // With a non-zero last position the side is set to the EEPROM value; with zero it
                // is set to the last position, which is zero. Example: last position 4 and EEPROM
                // 2 gives 2.
                if (lastVoiceLanguageAdjustmentPosition[side] != 0)
                {
                    boundVoiceLanguageAdjustments[side].Position = fittingDataManager.GetInstrument(side).SideCommServices.GetInterface<ISideVoiceIndicatorsServices>().VoiceLanguageInEEPROM;
                }
                else
                {
                    boundVoiceLanguageAdjustments[side].Position = lastVoiceLanguageAdjustmentPosition[side];
                }
            }
        }

        public event EventHandler<VoiceLanguageDownloadEventArgs> VoiceLanguageOutOfSyncWithEEPROM;
        private void OnVoiceLanguageOutOfSyncWithEEPROM(VoiceLanguageDownloadEventArgs args)
        {
            if (VoiceLanguageOutOfSyncWithEEPROM != null)
            {
                VoiceLanguageOutOfSyncWithEEPROM(this, args);
            }
        }

        /// <summary>
        /// Undoes the adjustment bindings and the four instrument subscriptions made in the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            UnbindFromAdjustmentPositionChangeAttempted();
            fittingDataManager.LeftInstrumentChanged -= fittingDataManager_InstrumentChanged;
            fittingDataManager.RightInstrumentChanged -= fittingDataManager_InstrumentChanged;
            fittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
            fittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
        }

        /// <summary>
        /// IsInFitting is the only mutable field and is true by default in the two-argument
        /// constructor; SelectedLanguage carries the adjustment's performance string when raised by
        /// the sync check.
        /// </summary>
        public class VoiceLanguageDownloadEventArgs : EventArgs
        {
            public readonly Side Side;
            public readonly string SelectedLanguage;
            public bool IsInFitting;

            public VoiceLanguageDownloadEventArgs(Side side, string selectedLanguage)
            {
                Side = side;
                SelectedLanguage = selectedLanguage;
                this.IsInFitting = true;
            }

            public VoiceLanguageDownloadEventArgs(Side side, string selectedLanguage, bool isInFitting)
            {
                Side = side;
                SelectedLanguage = selectedLanguage;
                this.IsInFitting = isInFitting;
            }
        }
    }
}
