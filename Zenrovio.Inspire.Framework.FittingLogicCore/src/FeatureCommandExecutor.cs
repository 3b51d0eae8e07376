/*
 * Drives one feature command for a left and right instrument pair through an IFeatureCommandProxy.
 * Begin raises the initiated events and attaches to the proxy's events. It then narrows the
 * requested side to the sides that can communicate, have no reads pending and are accepted by the
 * proxy, and calls BeginFeature. When the proxy raises FeatureCommandCompleted, End collects
 * results through EndFeature and routes each exception, either to a side's error services or to
 * logging and UnexpectedExceptionEaten. OnFeatureCommandCompleted then detaches, clears InProgress
 * and raises this executor's FeatureCommandCompleted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Instrument;
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class FeatureCommandExecutor : MemoryReadSequenceBase, IFeatureCommandExecutor
    {
        /// <summary>
        /// Work that ExecuteFeatureCommand runs against an instrument's feature command services.
        /// </summary>
        public delegate void FeatureCommand(IBinauralFeatureCommandServices featureCommandServices);

        private readonly FittingInstrument _LeftInstrument;
        private readonly FittingInstrument _RightInstrument;
        private readonly IFeatureCommandProxy _FeatureCommandProxy;

        /// <summary>
        /// True from FeatureCommandInitiated until completion is raised; Cancel does nothing while
        /// it is false.
        /// </summary>
        private bool _InProgress;

        /// <summary>
        /// Backing stores for the events below, filled through WeakMulticastDelegate Add and Remove
        /// in their accessors.
        /// </summary>
        private WeakMulticastDelegate<EventHandler<FeatureCommandCompletedEventArgs>> _FeatureCommandCompleted;
        private WeakMulticastDelegate<FeatureCommandProgressEventHandler> _FeatureCommandProgress;
        private WeakMulticastDelegate<UnexpectedExceptionEatenEventHandler> _UnexpectedExceptionEaten;
        /// <summary>
        /// When on, a side in live-disconnected mode may still run feature commands.
        /// </summary>
        private bool _AllowFeatureOnTemporarilyDisconnected;
        /// <summary>
        /// Whatever the proxy returned from BeginFeature, handed back to CancelFeature and
        /// EndFeature; it can be null, as with BinauralFeatureCommandProxy.
        /// </summary>
        private IBinauralFeatureCommandServices _CurrentFeatureCommandServices;

        internal FeatureCommandExecutor(FittingInstrument leftInstrument,
                                        FittingInstrument rightInstrument,
                                        IFeatureCommandProxy featureCommandProxy,
                                        ICommunicationsServiceProvider commServices)
            : base(commServices)
        {
            _LeftInstrument = leftInstrument;
            _RightInstrument = rightInstrument;
            _FeatureCommandProxy = featureCommandProxy;
        }

        public void SetFeatureParameter(object featureParameter)
        {
            _FeatureCommandProxy.FeatureParameter = featureParameter;
        }

        public event EventHandler<SideEventArgs> PreFeatureCommandInitiated;
        public event EventHandler<SideEventArgs> FeatureCommandInitiated;

        /// <summary>
        /// Marks the command in progress and attaches to the proxy's events before Begin checks the
        /// side or calls BeginFeature, so a completion raised during BeginFeature still reaches
        /// End. Begin's failure paths call OnFeatureCommandCompleted directly, which detaches them
        /// again.
        /// </summary>
        protected virtual void OnFeatureCommandInitiated(SideEventArgs args)
        {
            _InProgress = true;
            if (FeatureCommandInitiated != null)
            {
                FeatureCommandInitiated(this, args);
            }
            _FeatureCommandProxy.ProgressEvent += FeatureCommandProxy_ProgressEvent;
            _FeatureCommandProxy.FeatureCommandCompleted += FeatureCommandProxy_FeatureCommandCompleted;
        }

        [WeakEvent("_FeatureCommandCompleted")]
        public event EventHandler<FeatureCommandCompletedEventArgs> FeatureCommandCompleted
        {
            add
            {
                WeakMulticastDelegate<EventHandler<FeatureCommandCompletedEventArgs>>.Add(ref _FeatureCommandCompleted, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler<FeatureCommandCompletedEventArgs>>.Remove(ref _FeatureCommandCompleted, value);
            }
        }

        /// <summary>
        /// Detaches and clears InProgress before raising the event, so handlers see the executor
        /// idle.
        /// </summary>
        protected virtual void OnFeatureCommandCompleted(FeatureCommandCompletedEventArgs eventArgs)
        {
            _FeatureCommandProxy.ProgressEvent -= FeatureCommandProxy_ProgressEvent;
            _FeatureCommandProxy.FeatureCommandCompleted -= FeatureCommandProxy_FeatureCommandCompleted;
            _InProgress = false;
            if (_FeatureCommandCompleted != null)
            {
                _FeatureCommandCompleted.Invoke(this, eventArgs);
            }
        }

        [WeakEvent("_FeatureCommandProgress")]
        public event FeatureCommandProgressEventHandler FeatureCommandProgress
        {
            add
            {
                WeakMulticastDelegate<FeatureCommandProgressEventHandler>.Add(ref _FeatureCommandProgress, value);
            }
            remove
            {
                WeakMulticastDelegate<FeatureCommandProgressEventHandler>.Remove(ref _FeatureCommandProgress, value);
            }
        }

        /// <summary>
        /// This Event is fired when the FeatureCommandExecutor is unable to process or handle an Exception,
        /// i.e. one that is not a CommunicationsException.
        /// It is up to the consumer (i.e. UI) to process the exception.
        /// </summary>
        [WeakEvent("_UnexpectedExceptionEaten")]
        public event UnexpectedExceptionEatenEventHandler UnexpectedExceptionEaten
        {
            add
            {
                WeakMulticastDelegate<UnexpectedExceptionEatenEventHandler>.Add(ref _UnexpectedExceptionEaten, value);
            }
            remove
            {
                WeakMulticastDelegate<UnexpectedExceptionEatenEventHandler>.Remove(ref _UnexpectedExceptionEaten, value);
            }
        }

        /// <summary>
        /// Example: Binaural with only the left side usable gives Left, and with neither usable
        /// gives None. A single side is returned unchanged when usable, else None.
        /// </summary>
        public Side DetermineValidSideForFeature(Side side)
        {
            if (side == Side.Binaural)
            {
                bool isRightValid = IsSideValidForFeature(Zenrovio.Hia.Audiology.Side.Right);
                bool isLeftValid = IsSideValidForFeature(Zenrovio.Hia.Audiology.Side.Left);
                if (isRightValid && isLeftValid)
                    return Side.Binaural;
                if (isRightValid)
                    return Side.Right;
                if (isLeftValid)
                    return Side.Left;
                return Side.None;
            }
            else
            {
                if (!IsSideValidForFeature(side))
                    return Side.None;
                return side;
            }
        }

        public bool IsCommandAvailable(Side side)
        {
            return DetermineValidSideForFeature(side) != Side.None;
        }

        /// <summary>
        /// Usable means the side may communicate now and the proxy accepts its instrument.
        /// </summary>
        private bool IsSideValidForFeature(Side side)
        {
            return CanAttemptFeatureCommands(side) &&
                   _FeatureCommandProxy.IsInstrumentValidForFeature(GetFittingInstrument(side));
        }

        public bool IsWaitingOnReads(Side side)
        {
            // Uses the read-pending state kept by MemoryReadSequenceBase.
            return GetFeatureCommandReadPendingState(side) == ReadPendingState.ReadsPending;
        }

        internal bool AllowFeatureOnTemporarilyDisconnected
        {
            get
            {
                return _AllowFeatureOnTemporarilyDisconnected;
            }
            set
            {
                _AllowFeatureOnTemporarilyDisconnected = value;
            }
        }

        private bool CanAttemptFeatureCommands(Side side)
        {
            // Binaural, None and any other value are rejected here, so binaural requests must be
            // checked per side, as DetermineValidSideForFeature does.
            if (side != Side.Left && side != Side.Right)
                return false;

            // Example: connected but in live-disconnected mode gives false unless
            // _AllowFeatureOnTemporarilyDisconnected is on. In that mode with the flag on, the
            // result is true even when not connected, provided no reads are pending.
            bool isConnected = GetFittingInstrument(side).CanCommunicateWithLiveInstrument;
            bool isTemporarliyDisconnected = GetFittingInstrument(side).SideCommServices.GetInterface<ISideConnectionStatusServices>().IsInLiveDisconnectedMode;
            bool readsAreCompleted = !IsWaitingOnReads(side);

            // A side must be connected and not in live-disconnected mode (unless that mode is allowed), and have no reads pending.
            return ((isConnected && !isTemporarliyDisconnected) || (isTemporarliyDisconnected && _AllowFeatureOnTemporarilyDisconnected)) && readsAreCompleted;
        }

        /// <summary>
        /// Runs a command directly against one instrument, outside this executor's events. Nothing
        /// runs when the instrument has no usable services, and any exception goes to that side's
        /// error services instead of propagating.
        /// </summary>
        public static void ExecuteFeatureCommand(FeatureCommand featureCommand, FittingInstrument fi)
        {
            try
            {
                IBinauralFeatureCommandServices featureServices = fi.GetUsableFeatureCommandServices();
                if (featureServices != null)
                {
                    featureCommand(featureServices);
                }
            }
            catch (Exception ex)
            {
                // A CommunicationsException still holding the default Side value is given this
                // instrument's side before it is handled.
                if (ex is CommunicationsException && ((CommunicationsException)ex).Side == default(Side))
                {
                    ((CommunicationsException)ex).Side = fi.Side;
                }

                fi.SideCommServices.GetInterface<ISideErrorAndExceptionServices>().HandleException(ex);
            }
        }

        /// <summary>
        /// The events are raised with the side as asked, before it is checked. If no side is
        /// usable, failed results for the requested side complete the command at once.
        /// </summary>
        public void Begin(Side side)
        {
            if (PreFeatureCommandInitiated != null)
            {
                PreFeatureCommandInitiated(this, new SideEventArgs(side));
            }
            // Fire FeatureCommand initiated event
            OnFeatureCommandInitiated(new SideEventArgs(side));
            Side validSide = DetermineValidSideForFeature(side);
            if (validSide == Side.None)
            {
                OnFeatureCommandCompleted(_FeatureCommandProxy.GetFailedCompletionResults(side).CompletedEventArgs);
                return;
            }
            try
            {
                GenericPair<FittingInstrument> fittingInstruments = new GenericPair<FittingInstrument>(GetFittingInstrument(Side.Left),
                                                                                                       GetFittingInstrument(Side.Right));
                // For a binaural request only the usable sides run, though both instruments are
                // passed.
                _CurrentFeatureCommandServices = _FeatureCommandProxy.BeginFeature(fittingInstruments, validSide);
            }
            catch (Exception ex)
            {
                // A failure to begin is reported through HandleException and completes the command
                // with failed results for the narrowed side; it is not rethrown.
                HandleException(ex);
                OnFeatureCommandCompleted(_FeatureCommandProxy.GetFailedCompletionResults(validSide).CompletedEventArgs);
            }
        }

        public void Cancel()
        {
            // Cancel only reaches the proxy while a command runs; completion still comes through
            // the proxy's FeatureCommandCompleted event.
            if (!_InProgress)
                return;
            try
            {
                _FeatureCommandProxy.CancelFeature(_CurrentFeatureCommandServices);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public bool InProgress
        {
            get
            {
                return _InProgress;
            }
        }

        #region Event handlers

        /// <summary>
        /// Relays proxy progress with this executor as sender.
        /// </summary>
        private void FeatureCommandProxy_ProgressEvent(object sender, FeatureCommandProgressArgs e)
        {
            if (_FeatureCommandProgress != null)
            {
                _FeatureCommandProgress.Invoke(this, e);
            }
        }

        private void FeatureCommandProxy_FeatureCommandCompleted(object sender, TimedOutEventArgs e)
        {
            // Tell the command that it should bail out if its timed out.
            if (e.timedOut)
            {
                Cancel();
            }
            // End runs whether or not the command timed out, so a timed-out command is cancelled
            // and then ended in the same call.
            End();
        }

        #endregion Event handlers

        /// <summary>
        /// Exceptions gathered by the proxy are handled one by one before completion is raised, so
        /// UnexpectedExceptionEaten handlers run before FeatureCommandCompleted handlers. The
        /// services reference is cleared before this.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void End()
        {
            FeatureCommandCompletionResults results = _FeatureCommandProxy.EndFeature(_CurrentFeatureCommandServices);
            _CurrentFeatureCommandServices = null;
            foreach (Exception ex in results.GetExceptions())
            {
                HandleException(ex);
            }
            OnFeatureCommandCompleted(results.CompletedEventArgs);
        }

        /// <summary>
        /// A CommunicationsException goes to the error services of the instrument named by its
        /// Side, where any side other than Left maps to the right instrument. A
        /// RealEarMeasurementException and every other exception are logged at Info level with the
        /// proxy's error message and raised as UnexpectedExceptionEaten.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void HandleException(Exception ex)
        {
            if (!(ex is RealEarMeasurementException) && ex is CommunicationsException)
            {
                GetFittingInstrument(((CommunicationsException)ex).Side).SideCommServices.GetInterface<ISideErrorAndExceptionServices>().HandleException(ex);
            }
            else
            {
                string errorMessage = _FeatureCommandProxy.GetUnexpectedErrorMessage();
                BasicLogManager.GetLogger(GetType()).Info(errorMessage, ex);
                if (_UnexpectedExceptionEaten != null)
                {
                    _UnexpectedExceptionEaten.Invoke(this, new UnexpectedExceptionEatenEventArgs(ex, errorMessage));
                }
            }
        }

        public override void Dispose()
        {
            // The proxy is disposed before the base class.
            _FeatureCommandProxy.Dispose();
            base.Dispose();
        }

        protected override FittingInstrument GetFittingInstrument(Side side)
        {
            // Any side other than Left, including Binaural and None, yields the right instrument.
            return side == Side.Left ? _LeftInstrument : _RightInstrument;
        }

        protected override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            // Readiness for this command is decided by the proxy.
            return _FeatureCommandProxy.IsFeatureCommandReady(readCompleteState);
        }
    }
}
