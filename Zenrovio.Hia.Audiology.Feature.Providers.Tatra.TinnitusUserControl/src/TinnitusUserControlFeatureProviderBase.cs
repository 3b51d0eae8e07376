/*
 * Exposes a tinnitus level control made of two linked instrument adjustments, a step size and a
 * reserve output, together with the gesture adjustments that the instrument's user control manager
 * reports. The constructor registers both adjustments on the instrument and wraps each in a
 * LockedAdjustment. Each wrapper has a callback that forwards attempted position changes to an
 * externally assigned handler, and the constructor then subscribes to sync notifications. On each
 * sync the step size is synced first, then the reserve output taper is refreshed, then the reserve
 * output is synced, and finally post-sync listeners are notified. Reserve output dB values are
 * derived from the step size position, so the step size has to be settled before any reserve
 * output work. Position changes made from this class go through SetPositionWithLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.TaperLookup;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl
{
    public abstract partial class TinnitusUserControlFeatureProviderBase<I> : IUserControlTinnitusProvider, IFeatureNotification<ISyncInstrumentAdjustmentsNotification>, ITinnitusUserControlReserveOutputFunctions 
        where I : TatraInstrument

    {
        /// <summary>
        /// Memory type ID under which SetT2KeyMappingsForTinnitus writes its two parameters. It is
        /// kept as an int and cast to MemoryTypeID at each call.
        /// </summary>
        private const int TinnitusMemoryType = 503;

        /// <summary>
        /// Protected so derived providers can reach it, and also exposed through the
        /// TinnitusLevelControlStepSize property. It is null if Instrument was null when it was
        /// added.
        /// </summary>
        protected LockedAdjustment<TinnitusLevelControlStepSize> _tinnitusLevelControlStepSize;

        /// <summary>
        /// Built in the constructor around the step size's raw adjustment, so it is only valid once
        /// the step size wrapper exists.
        /// </summary>
        private LockedAdjustment<TinnitusLevelControlReserveOutput> _tinnitusLevelControlReserveOutput;

        protected I Instrument { get; set; }

        /// <summary>
        /// Event-style signature used by the private AddInstrumentAdjustment overload. It is hooked
        /// to the wrapper's PositionChangeAttempted through Invoke.
        /// </summary>
        private delegate void PositionChangeAttemptToFittingEvent(Object o, AdjustmentPositionChangeAttemptedEventArgs e);

        /// <summary>
        /// Order matters here. The gesture list must exist before the loop fills it, and the step
        /// size must be wrapped before the reserve output, which is created from the step size's
        /// RawAdjustment. Subscribing last means this center cannot deliver Signal before both
        /// wrappers are set.
        /// </summary>
        protected TinnitusUserControlFeatureProviderBase(I instrument, IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification> syncInstrumentAdjustmentNotificationCenter)
        {
            gestureAdjustments = new List<LockedAdjustment<IGestureAdjustment>>();

            Instrument = instrument;

            // Created through a virtual factory so a derived provider can supply its own lookup.
            TinnitusLevelControlStepSizeAdjustmentTaperLookup<I> tinnitusLevelControlStepSizeAdjustmentTaperLookup = CreateTinnitusLevelControlStepSizeAdjustmentTaperLookup(instrument);

            // Each gesture adjustment is wrapped with two callbacks: HandleExternalGestureChanged,
            // and a lambda that raises GestureAdjustmentPositionSet.
            foreach (IGestureAdjustment gestureAdjustment in instrument.UserControlManager.GestureAdjustments)
            {
                gestureAdjustments.Add(AddInstrumentAdjustmentHandlers(gestureAdjustment, HandleExternalGestureChanged, 
                                                                       (s, a) => OnGestureAdjustmentPositionSet()));
            }

            // Binds to the Func overload. HandleExternalTinnitusStepSizeChanged returns false,
            // which cancels the step, when no ExternalStepSizeHandler is set.
            _tinnitusLevelControlStepSize = AddInstrumentAdjustment(CreateTinnitusLevelControlStepSize(tinnitusLevelControlStepSizeAdjustmentTaperLookup),
                                                                    HandleExternalTinnitusStepSizeChanged);

            // SetReserveOutputByReserveOutputPositions converts the attempted and old positions to
            // dB before calling ExternalReserveOutputHandler.
            _tinnitusLevelControlReserveOutput = AddInstrumentAdjustment(CreateTinnitusLevelControlReserveOutput(_tinnitusLevelControlStepSize.RawAdjustment),
                                                                         SetReserveOutputByReserveOutputPositions);
            
            // Relays the manager's link-change event as this provider's own event.
            instrument.UserControlManager.SidesLinkedForE2ETinnitusControlChanged += (s, a) => OnSidesLinkedForE2ETinnitusControlChanged();

            syncInstrumentAdjustmentNotificationCenter.SubscribeToNotification(this);
        }

        protected virtual TinnitusLevelControlStepSizeAdjustmentTaperLookup<I> CreateTinnitusLevelControlStepSizeAdjustmentTaperLookup(I instrument)
        {
            return new TinnitusLevelControlStepSizeAdjustmentTaperLookup<I>(instrument);
        }

        /// <summary>
        /// Overridable so a derived provider can substitute the step size adjustment.
        /// AddInstrumentAdjustment then registers the result on the instrument.
        /// </summary>
        protected virtual TinnitusLevelControlStepSize CreateTinnitusLevelControlStepSize(TinnitusLevelControlStepSizeAdjustmentTaperLookup<I> taperLookup)
        {
            return new TinnitusLevelControlStepSize(taperLookup);
        }

        /// <summary>
        /// The reserve output receives the step size adjustment it is built around, and a derived
        /// provider can override this to build a different one.
        /// </summary>
        protected virtual TinnitusLevelControlReserveOutput CreateTinnitusLevelControlReserveOutput(TinnitusLevelControlStepSize stepSize)
        {
            return new TinnitusLevelControlReserveOutput(stepSize);
        }

        public event EventHandler<InstrumentSideEventArgs> SidesLinkedForE2ETinnitusControlChanged;
        /// <summary>
        /// The args carry Instrument.Side so listeners can tell which instrument raised the change.
        /// </summary>
        void OnSidesLinkedForE2ETinnitusControlChanged()
        {
            if (SidesLinkedForE2ETinnitusControlChanged != null)
            {
                var e = new InstrumentSideEventArgs(Instrument.Side);
                SidesLinkedForE2ETinnitusControlChanged(this, e);
            }
        }

        public event EventHandler GestureAdjustmentPositionChanged;
        /// <summary>
        /// Raised with null args, so handlers must not read the EventArgs.
        /// </summary>
        protected void OnGestureChanged()
        {
            if (GestureAdjustmentPositionChanged != null)
            {
                GestureAdjustmentPositionChanged(this, null);
            }
        }

        public event EventHandler GestureAdjustmentPositionSet;
        void OnGestureAdjustmentPositionSet()
        {
            if (GestureAdjustmentPositionSet != null)
            {
                GestureAdjustmentPositionSet(this, null);
            }
        }

        /// <summary>
        /// Virtual so derived providers can react differently. In the base, the attempt args are
        /// not passed on to listeners.
        /// </summary>
        protected virtual void HandleExternalGestureChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            OnGestureChanged();
        }

        /// <summary>
        /// Registers the adjustment with the instrument, then wraps it with a callback that takes
        /// the attempted and old positions; a false result cancels the set. Returns null when
        /// Instrument is null, so callers must expect that.
        /// </summary>
        protected LockedAdjustment<T> AddInstrumentAdjustment<T>(T instrumentAdjustment, Func<int, int, bool> externalAdjustmentChangedHandler) where T : HIAInstrumentAdjustmentBase
        {
            if (Instrument != null)
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(instrumentAdjustment, Instrument);

                {
                    return new LockedAdjustment<T>(instrumentAdjustment, externalAdjustmentChangedHandler);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Variant for event-style handlers. The any-change handler goes on the raw adjustment's
        /// PositionChangeAttempted and the external one on the wrapper's, and either may be null
        /// and is then skipped. Returns null without registering anything when Instrument or the
        /// adjustment is null.
        /// </summary>
        private LockedAdjustment<T> AddInstrumentAdjustment<T>(T instrumentAdjustment,
                                                               PositionChangeAttemptToFittingEvent externalPositionChangedEventHandler,
                                                               AdjustmentPositionChangeAttemptedEventHandler anyPositionChangedEventHandler = null) where T : HIAInstrumentAdjustmentBase
        {
            if (Instrument != null && instrumentAdjustment != null)
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(instrumentAdjustment, Instrument);

                {
                    var lockedAdjustment = new LockedAdjustment<T>(instrumentAdjustment);

                    if (anyPositionChangedEventHandler != null)
                    {
                        lockedAdjustment.RawAdjustment.PositionChangeAttempted += anyPositionChangedEventHandler;
                    }

                    if (externalPositionChangedEventHandler != null)
                    {
                        lockedAdjustment.PositionChangeAttempted += externalPositionChangedEventHandler.Invoke;
                    }

                    return lockedAdjustment;
                }
            }

            return null;
        }

        protected LockedAdjustment<TinnitusLevelControlStepSize> TinnitusLevelControlStepSize
        {
            get
            {
                return _tinnitusLevelControlStepSize;
            }
        }

        protected LockedAdjustment<TinnitusLevelControlReserveOutput> TinnitusLevelControlReserveOutput
        {
            get
            {
                return _tinnitusLevelControlReserveOutput;
            }
        }

        /// <summary>
        /// Reads the manager's flag on every access, so nothing is cached.
        /// </summary>
        public bool IsUserControlSetToAnyTinnitus
        {
            get
            {
                {
                    return Instrument.UserControlManager.IsOnDeviceTinnitusLevelControlEnabled;
                }
            }
        }

        /// <summary>
        /// This flag and the similar virtual flags below return false in the base, and a derived
        /// provider can override them.
        /// </summary>
        public virtual bool IsUserControlSetToTinnitusShortMuteLong
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsUserControlSetToVCShortMemLong
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsUserControlSetToBalanceControlShortMemoryLong
        {
            get
            {
                return false;
            }
        }

        public bool IsUserControlAvailableViaPhone
        {
            get
            {
                // The lookup is cast with as, so an entry that is not an IExternalUserControl
                // yields false instead of throwing.
                IExternalUserControl truLinkAdjustment = Instrument.Adjustments["TruLinkEnabled"] as IExternalUserControl;

                return truLinkAdjustment != null && truLinkAdjustment.IsTinnitusLevelControlEnabled;
            }
        }

        public bool IsUserControlAvailableViaDTMF
        {
            get
            {
                // Same pattern as the phone check, using a different adjustment key.
                IExternalUserControl dTMFUserControlAdjustment = Instrument.Adjustments["DTMFVolumeControlEnabled"] as IExternalUserControl;

                return dTMFUserControlAdjustment != null && dTMFUserControlAdjustment.IsTinnitusLevelControlEnabled;
            }
        }

        public virtual bool FunctionsLikeDigitalRotaryTinnitus
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Filled in the constructor from the user control manager's gesture adjustments.
        /// </summary>
        private readonly List<LockedAdjustment<IGestureAdjustment>> gestureAdjustments;

        public bool InMiddleOfUserControlSynchOperation()
        {
            // True if any gesture adjustment reports a sync in progress; false when there are
            // none.
            return gestureAdjustments.Any(a => a.RawAdjustment.InMiddleOfSynchOperation);
        }

        public virtual void Signal(ISyncInstrumentAdjustmentsNotification notification)
        {
            // The step size is synced first and the reserve output taper is refreshed before the
            // reserve output syncs, so the reserve position is synced against a taper updated
            // after the new step size. The notification's Trusted flag is passed to both syncs.
            TinnitusLevelControlStepSize.LockedSyncPositionWithParameters(notification.Trusted);

            UpdateReserveOutputInternalsWhenStepSizeChanges();

            TinnitusLevelControlReserveOutput.LockedSyncPositionWithParameters(notification.Trusted);

            ReEvaluateBusinessLogicPostSync();
        }

        public event EventHandler RunPostSyncBusinessLogic;
        /// <summary>
        /// Raised with null args after both adjustments have been synced.
        /// </summary>
        protected void ReEvaluateBusinessLogicPostSync()
        {
            if (RunPostSyncBusinessLogic != null)
            {
                RunPostSyncBusinessLogic(this, null);
            }
        }

        public virtual bool ShouldUseTeslaTinnitusUserControlFeature
        {
            get
            {
                return false;
            }
        }
        
        #region ITinnitusUserControlReserveOutputFunctions
        public bool IsLevelControlReserveOutputEnabled
        {
            get
            {
                return TinnitusLevelControlReserveOutput.Enabled;
            }
        }

        public double LevelControlReserveOuputIndB
        {
            get
            {
                // The dB value is read from the taper at the current position. With the lookup's
                // list 0, 2, 4, 6, position 2 gives 4.
                return TinnitusLevelControlReserveOutput.RawAdjustment.Taper[TinnitusLevelControlReserveOutput.Position];
            }
        }

        public void SetLevelControlReserveOutputToValue(double value)
        {
            // Snaps the value to a taper position and then goes through the position path. A value
            // between taper entries therefore lands on a nearby position rather than being
            // rejected.
            int nearestPositionForValue = TinnitusLevelControlReserveOutput.RawAdjustment.Taper.FindNearestPositionForValue(value);

            SetLevelControlReserveOutputToPosition(nearestPositionForValue);
        }

        public int LevelControlReserveOuputPosition
        {
            get
            {
                return TinnitusLevelControlReserveOutput.Position;
            }
        }

        public void SetLevelControlReserveOutputToDisabled()
        {
            // Disables only the reserve output and leaves the step size as it is.
            TinnitusLevelControlReserveOutput.RawAdjustment.PublicSetEnabledWhichCallsInternalSetEnabled(false);
        }

        public void SetLevelControlReserveOutputToPosition(int newPosition)
        {
            // Refreshes the reserve output taper first, so the new position is applied after any
            // step size change has been taken into account.
            UpdateReserveOutputInternalsWhenStepSizeChanges();

            TinnitusLevelControlReserveOutput.SetPositionWithLock(newPosition);
        }

        public bool IsReserveOutputNewValueValid(double value)
        {
            // True only when the value is an entry in the current taper.
            // SetLevelControlReserveOutputToValue snaps to a position instead.
            return TinnitusLevelControlReserveOutput.RawAdjustment.Taper.Contains(value);
        }

        public void UpdateReserveOutputInternalsWhenStepSizeChanges()
        {
            TinnitusLevelControlReserveOutput.RawAdjustment.UpdateTaper();
        }

        /// <summary>
        /// Receives the new and old reserve output in dB rather than positions, unlike
        /// ExternalStepSizeHandler.
        /// </summary>
        public Action<int, int> ExternalReserveOutputHandler { get; set; }

        private int StepSizeIndB()
        {
            // Derived from the step size position, not from its taper. Position 0 gives 2 and
            // position 1 gives 4, the same values the step size lookup lists.
            return (LevelControlStepSizePosition + 1) * 2;
        }

        private int GetReserveOutputForPosition(int position)
        {
            // One reserve position is one step. For example, at step size position 1 (4 dB),
            // position 3 gives 12.
            return StepSizeIndB() * position;
        }

        // return false to cancel set
        public bool SetReserveOutputByReserveOutputPositions(int attemptedNewPosition, int oldPosition)
        {
            // Without a handler the set is cancelled. For example, at step size position 0, moving
            // from position 1 to 3 calls the handler with 6 and 2.
            if (ExternalReserveOutputHandler == null)
            {
                return false;
            }

            ExternalReserveOutputHandler(GetReserveOutputForPosition(attemptedNewPosition),
                                         GetReserveOutputForPosition(oldPosition));

            return true;
        }

        public IEnumerable<AudiologyAdjustmentOption> ReserveOutputOptions
        {
            get
            {
                // The getter is lazy, so each enumeration walks the taper as it is at that time.
                // Because ++i sits in the first initializer, Position and Taper, which are set
                // after it, use the incremented index; moving ++i to a later initializer would
                // shift them.
                int i = -1;

                foreach (double taperVal in TinnitusLevelControlReserveOutput.RawAdjustment.Taper)
                {
                    yield return new AudiologyAdjustmentOption
                                 {
                                     DisplayString = TinnitusLevelControlReserveOutput.PerformanceStringList[++i],
                                     Position = i,
                                     Taper = TinnitusLevelControlReserveOutput.RawAdjustment.Taper[i]
                                 };
                }
            }
        }
        
        public void EnableLevelControlStepSizeAndReserveOutput()
        {
            SetLevelControlStepSizeAndReserveOutputEnableState(true);
        }

        public void DisableLevelControlStepSizeAndReserveOutput()
        {
            SetLevelControlStepSizeAndReserveOutputEnableState(false);
        }

        private void SetLevelControlStepSizeAndReserveOutputEnableState(bool enable)
        {
            // The step size and reserve output are switched together, step size first.
            if (enable)
            {
                TinnitusLevelControlStepSize.RawAdjustment.Enable(true);
                TinnitusLevelControlReserveOutput.RawAdjustment.Enable(true);
            }
            else
            {
                TinnitusLevelControlStepSize.RawAdjustment.Enable(false);
                TinnitusLevelControlReserveOutput.RawAdjustment.Enable(false);
            }
        }

        public void SetLevelControlStepSizeAndReserveOutputToDefaultPosition()
        {
            // Step size position 0 is 2 dB in the step size lookup. Reserve position 3 is the last
            // of the four entries the reserve output lookup lists.
            TinnitusLevelControlStepSize.SetPositionWithLock(0);
            TinnitusLevelControlReserveOutput.SetPositionWithLock(3);
        }

        public int NumberOfStepsUpFromUseOutput
        {
            get
            {
                // Computed by the step size adjustment from both current positions and recomputed
                // on each access. NumberOfStepsDownFromUseOutput makes the same call and reads the
                // other field.
                return TinnitusLevelControlStepSize.RawAdjustment.GetStepUpAndDownForStepSizeAndReserveOutput(TinnitusLevelControlStepSize.Position, TinnitusLevelControlReserveOutput.Position).NumberOfStepsUpFromUseOutput;
            }
        }

        public int NumberOfStepsDownFromUseOutput
        {
            get
            {
                return TinnitusLevelControlStepSize.RawAdjustment.GetStepUpAndDownForStepSizeAndReserveOutput(TinnitusLevelControlStepSize.Position, TinnitusLevelControlReserveOutput.Position).NumberOfStepsDownFromUseOutput;
            }
        }

        public void SetT2KeyMappingsForTinnitus(bool dtmfEnabled)
        {
            // Writes the same two parameters in either branch; only the values depend on
            // dtmfEnabled.
            if (dtmfEnabled)
            {
                //DTMF2LUp
                Instrument.SetParamValue((MemoryTypeID)TinnitusMemoryType,
                                         (ParamIdentifier)0x22E0, 2);
                //DTMF2LDown
                Instrument.SetParamValue((MemoryTypeID)TinnitusMemoryType,
                                         (ParamIdentifier)0x22E1, 0);
            }
            else
            {
                //DTMF2LUp
                Instrument.SetParamValue((MemoryTypeID)TinnitusMemoryType,
                                         (ParamIdentifier)0x22E0, 15);
                //DTMF2LDown
                Instrument.SetParamValue((MemoryTypeID)TinnitusMemoryType,
                                         (ParamIdentifier)0x22E1, 15);
            }
        }

        #endregion

        #region TinnitusLevelControlStepSize - (HandleExternalTinnitusStepSizeChanged)
        //Tinnitus user control
        public void SetLevelControlStepSizeToDisabled()
        {
            // Disables only the step size, unlike DisableLevelControlStepSizeAndReserveOutput,
            // which also disables the reserve output.
            TinnitusLevelControlStepSize.RawAdjustment.Enable(false);
        }

        public bool IsLevelControlStepSizeEnabled
        {
            get
            {
                {
                    return TinnitusLevelControlStepSize.Enabled;
                }
            }
        }

        public double LevelControlStepSizeIndB
        {
            get
            {
                {
                    // Read from the taper, while the private StepSizeIndB computes it from the
                    // position. Both give 2 or 4 for the step size lookup's taper.
                    return TinnitusLevelControlStepSize.RawAdjustment.Taper[TinnitusLevelControlStepSize.Position];
                }
            }
        }

        public int LevelControlStepSizePosition
        {
            get
            {
                return TinnitusLevelControlStepSize.Position;
            }
        }

        public void SetLevelControlStepSizeToValue(double value)
        {
            // Snaps to the nearest taper position. The reserve output taper is not refreshed here;
            // Signal and SetLevelControlReserveOutputToPosition do that.
            int nearestPositionForValue = TinnitusLevelControlStepSize.RawAdjustment.Taper.FindNearestPositionForValue(value);

            SetLevelControlStepSizeToPosition(nearestPositionForValue);
        }

        public void SetLevelControlStepSizeToPosition(int newPosition)
        {
            TinnitusLevelControlStepSize.SetPositionWithLock(newPosition);
        }

        bool HandleExternalTinnitusStepSizeChanged(int attemptedNewPosition, int oldPosition)
        {
            // Registered as the step size wrapper's callback in the constructor. It passes
            // positions unchanged and cancels the step when no handler is set.
            if (ExternalStepSizeHandler == null)
            {
                return false;
            }

            ExternalStepSizeHandler(attemptedNewPosition, oldPosition);

            return true;
        }

        public Action<int, int> ExternalStepSizeHandler { get; set; }

        // return false to cancel step
        public bool SeStepSizeByStepSizePositions(int attemptedNewPosition, int oldPosition)
        {
            // Behaves the same as HandleExternalTinnitusStepSizeChanged, but is public.
            if (ExternalStepSizeHandler == null)
            {
                return false;
            }

            ExternalStepSizeHandler(attemptedNewPosition, oldPosition);

            return true;
        }

        public IEnumerable<AudiologyAdjustmentOption> StepSizeOptions
        {
            get
            {
                // Same index pattern as ReserveOutputOptions: ++i is in the first initializer, so
                // Taper and Position see the incremented index.
                int i = -1;

                foreach (double taperVal in TinnitusLevelControlStepSize.RawAdjustment.Taper)
                {
                    yield return new AudiologyAdjustmentOption
                                 {
                                     DisplayString = TinnitusLevelControlStepSize.PerformanceStringList[++i],
                                     Taper = TinnitusLevelControlStepSize.RawAdjustment.Taper[i],
                                     Position = i
                                 };
                }
            }
        }
        #endregion

        public IEnumerable<double> GetAllReserveOutputTaperValues()
        {
            // Lazily yields the reserve taper values as they are when enumerated.
            foreach (double taperValue in TinnitusLevelControlReserveOutput.RawAdjustment.Taper)
            {
                yield return taperValue;
            }
        }

        public bool SetDesiredReserveOutput(int reserveOutputLevel)
        {
            // Nothing is set, and false is returned, when the level already equals the
            // instrument's reserve gain.
            if (reserveOutputLevel == Instrument.InstrumentReserveGain)
            {
                return false;
            }

            // One reserve position per step size in dB. For example, with 2 dB steps 4 gives
            // position 2, and an odd level truncates, so 5 also gives position 2.
            int position = reserveOutputLevel / StepSizeIndB();

            TinnitusLevelControlReserveOutput.SetPositionWithLock(position);

            return true;
        }

        public int GetCurrentReserveOutputValue()
        {
            // The cast truncates any fraction of the taper value. For example, a value of 4.0
            // returns 4.
            return (int)TinnitusLevelControlReserveOutput.RawAdjustment.Taper[TinnitusLevelControlReserveOutput.Position];
        }
    }

    /// <summary>
    /// Holds the step-up and step-down counts. The NumberOfSteps properties above read fields of
    /// these names from the step size adjustment's result.
    /// </summary>
    public struct StepsUpAndDownBasedOnStepSizeAndReserveOutput
    {
        public int NumberOfStepsUpFromUseOutput;

        public int NumberOfStepsDownFromUseOutput;

        public StepsUpAndDownBasedOnStepSizeAndReserveOutput(int stepsUp, int stepsDown)
        {
            NumberOfStepsUpFromUseOutput = stepsUp;
            NumberOfStepsDownFromUseOutput = stepsDown;
        }

        public override bool Equals(object obj)
        {
            // Equal only to a boxed value of this exact type with both counts the same. Null or
            // any other type gives false.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            return ((StepsUpAndDownBasedOnStepSizeAndReserveOutput)obj).NumberOfStepsUpFromUseOutput == NumberOfStepsUpFromUseOutput &&
                ((StepsUpAndDownBasedOnStepSizeAndReserveOutput)obj).NumberOfStepsDownFromUseOutput == NumberOfStepsDownFromUseOutput;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
