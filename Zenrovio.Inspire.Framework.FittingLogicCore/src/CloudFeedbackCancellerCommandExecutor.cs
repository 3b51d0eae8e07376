/*
 * Runs feedback cancellation initialization on a remote server (InspireCloudServer) and applies
 * the returned results to the local left and right fitting instruments. Begin raises the
 * pre-initiated and initiated events, sets InProgress, posts a translated progress message,
 * subscribes to FeedbackCancellerCompleted and then asks the server to start. When the completion
 * arrives, the handler detaches itself. For each local side that has a result, it writes the MSG
 * curves if no remote exception was reported, sets the FBCi flag parameters and runs the post-FBC
 * actions of each memory. It then applies mid-frequency management and the optional gain
 * auto-adjust, clears InProgress, tells the server post-processing is done and raises
 * FeatureCommandCompleted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization.FeedbackCanceller;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class CloudFeedbackCancellerCommandExecutor : IFeatureCommandExecutor
    {
        /// <summary>
        /// Left and right instruments, looked up per single side with GetValue; an entry may be
        /// null, which HasTrueAdaptiveCancellation guards against.
        /// </summary>
        private readonly GenericPair<FittingInstrument> _instruments;

        /// <summary>
        /// True from Begin until the completion handler finishes; the completion handler is the
        /// only place it returns to false.
        /// </summary>
        public bool InProgress { get; private set; }

        public event EventHandler<SideEventArgs> PreFeatureCommandInitiated;
        public event EventHandler<SideEventArgs> FeatureCommandInitiated;
        public event EventHandler<FeatureCommandCompletedEventArgs> FeatureCommandCompleted;
        public event FeatureCommandProgressEventHandler FeatureCommandProgress;
        /// <summary>
        /// Raised for exceptions reported by the remote side, delivered asynchronously by
        /// OnUnhandledException.
        /// </summary>
        public event UnexpectedExceptionEatenEventHandler UnexpectedExceptionEaten;

        public CloudFeedbackCancellerCommandExecutor(FittingInstrument leftInstrument, FittingInstrument rightInstrument)
        {
            _instruments = new GenericPair<FittingInstrument>(leftInstrument, rightInstrument);
        }

        public void Begin(Side side)
        {
            Logger.LogInfoEntry($"Beginning Remote Feedback Cancellation Initialization for {side}");

            OnPreFeatureCommandInitiated(side);
            // Set after PreFeatureCommandInitiated handlers run, so they still see false, and
            // before FeatureCommandInitiated handlers, which see true.
            InProgress = true;
            OnFeatureCommandInitiated(side);
            FireFBCStartedMessage(side);

            // Subscribing before the request means a completion raised synchronously inside the
            // request call is still handled.
            InspireCloudServer.FeedbackCancellerCompleted += InspireCloudServer_FeedbackCancellerCompleted;
            // Both shares Binaural's value, so its name is spelled out: the request reads "Binaural".
            InspireCloudServer.OnInitializeFeedbackCanceller(side == Side.Binaural ? nameof(Side.Binaural) : side.ToString());
        }

        public void Cancel()
        {
        }

        public Side DetermineValidSideForFeature(Side side)
        {
            // Keeps the single sides of the requested side whose instrument exists and has true
            // adaptive cancellation, then combines them with AddSide starting from None. For
            // example, a Binaural request where only the left instrument has the feature yields
            // Left; if neither has it, the result is None.
            return side.GetSingleSideIterator().Where(HasTrueAdaptiveCancellation).Aggregate(Side.None, (validSide, s) => validSide.AddSide(s));
        }

        public bool IsCommandAvailable(Side side)
        {
            return DetermineValidSideForFeature(side) != Side.None;
        }

        public void SetFeatureParameter(object featureParameter)
        {
        }

        private void InspireCloudServer_FeedbackCancellerCompleted(object sender, RemoteFeedbackCancellerCompleteEventArgs e)
        {
            // The handler detaches first, so each Begin processes a single completion
            // notification; another Begin must subscribe again.
            InspireCloudServer.FeedbackCancellerCompleted -= InspireCloudServer_FeedbackCancellerCompleted;

            // Results are indexed by side; a side with no result entry is skipped entirely,
            // including its flag parameters.
            foreach (var side in Side.Local.GetSingleSideIterator().Where(s => e[s] != null))
            {
                Logger.LogInfoEntry($"Processing Remote FeedbackCancellerCompleted notification for {side}.");

                SingleFeedbackCancellationResultEntity curFBCiResult = e[side];
                bool successful = curFBCiResult.Successful;
                FittingInstrument curFittingInstrument = _instruments.GetValue(side);
                IAudiologyInstrument curInstrument = curFittingInstrument.Instrument;
                // Explicit casts through HIAInstrument; an instrument of another type throws
                // InvalidCastException here.
                EngineeringInstrument engineeringInstrument = (EngineeringInstrument) (HIAInstrument) curInstrument;
                IEnumerable<IMemory> memories = curInstrument.GetAllMemories();

                // Curves are only written when the remote side reported no exception; otherwise
                // the success flag is forced to false, whatever Successful said.
                if (curFBCiResult.ExceptionDuringCancellationAttempt == null)
                {
                    SetMsgCurvesPostFBC(curInstrument.Model, engineeringInstrument.FirmwareData.MSGData, curFBCiResult.MsgCurves, memories);
                }
                else
                {
                    successful = false;
                    Exception ex =
                        new Exception(
                            $"Exception thrown during FBCI in thrive: {curFBCiResult.ExceptionDuringCancellationAttempt.ExceptionType}: {curFBCiResult.ExceptionDuringCancellationAttempt.Message}");
                    Logger.LogWarningEntry("Remote exception during FBCI in Thrive.", ex);
                    // Reporting does not stop processing: the flag parameters and memory actions
                    // below still run for this side.
                    OnUnhandledException(ex);
                }
                
                // Runs on both branches, so the FBCi bit is set even after a remote exception;
                // only the success bit differs.
                SetParametersPostFBC(engineeringInstrument, successful);

                // OfType drops memories whose "FeedbackCancellation" adjustment is null or of
                // another type.
                memories.Select(memory => memory.Adjustments["FeedbackCancellation"])
                    .OfType<HIAFeedbackCancellationAdjustment>()
                    .ForEach(adjustment =>
                    {
                        adjustment.PerformPostFBCInitializationActions();
                    });
            }

            // Runs once, after every side with a result has been processed.
            AutoAdjustGainIfNecessary(e);

            InProgress = false;
            InspireCloudServer.OnFeedbackCancellerPostProcessingCompleted();
            // The completion status is always SuccessfullyCompleted; per-side failure is recorded
            // only in FBCiSuccessBit.
            OnFeatureCommandCompleted();
        }

        #region Helpers

        private void SetParametersPostFBC(EngineeringInstrument engineeringInstrument, bool successful)
        {
            Logger.LogDebugEntry($"Setting local parameters after Remote FBCi procedure reported success was {successful}");
            
            engineeringInstrument.SetParamValue(MemoryTypeID.Adjustment, ParamIdentifier.FBCiBit, 1);
            // Convert.ToInt32 maps true to 1 and false to 0.
            engineeringInstrument.SetParamValue(MemoryTypeID.Adjustment, ParamIdentifier.FBCiSuccessBit, Convert.ToInt32(successful));
        }

        private void SetMsgCurvesPostFBC(Model model, MSGDataManager msgData, MsgCurvesEntity msgCurves, IEnumerable<IMemory> memories)
        {
            Logger.LogDebugEntry("Setting MSG curves after Remote FBCi.");
            
            // The model's MSG frequency grid is stored as doubles before the six curves that are
            // defined over it.
            msgData.SetDigitalFrequency(model.MSGFrequencies.Select(f => (double)f).ToArray());

            msgData.SetOnOmniDigitalMSGCurve(msgCurves.FbcOnOmniCurve);
            msgData.SetOffOmniDigitalMSGCurve(msgCurves.FbcOffOmniCurve);
            msgData.SetOnDirectionalDigitalMSGCurve(msgCurves.FbcOnDirectionalCurve);
            msgData.SetOffDirectionalDigitalMSGCurve(msgCurves.FbcOffDirectionalCurve);
            msgData.SetOnHFDirectionalDigitalMSGCurve(msgCurves.FbcOnHfDirectionalCurve);
            msgData.SetOffHFDirectionalDigitalMSGCurve(msgCurves.FbcOffHfDirectionalCurve);

            // A model-changed event is fired for every memory so that dependents of the new curves
            // update, before the curves are saved.
            memories.ForEach(memory =>
                {
                    model.ModelAdapter.ManuallyFireModelChangedEvent(memory.MemoryIndex);
                });

            model.SaveMSGCurves();
        }

        private void AutoAdjustGainIfNecessary(RemoteFeedbackCancellerCompleteEventArgs e)
        {
            // Mid-frequency management runs regardless of the user preference; only moving the
            // feedback bands is gated by it.
            OptimizeMidFrequencyManagement(e);
            bool autoGainAdjustPreferenceIsOn = new GeneralTabUserPreferencesFacade().ApplyAutoGainAdjust;
            if (!autoGainAdjustPreferenceIsOn)
            {
                return;
            }
            foreach (Side side in Side.Local.GetSingleSideIterator().Where(s => e[s] != null))
            {
                FittingInstrument instrument = _instruments.GetValue(side);
                // Only product families for which IsParisOrNewer is true get the band adjustment.
                if (instrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer())
                {
                    Logger.LogInfoEntry($"Processing Remote FeedbackCancellerCompleted Auto Adjust notification for {side}.");
                    MaxStableGainDataProvider maxStableGainDataProvider = instrument.MaxStableGainDataProvider;
                    // The provider works on its CurrentMemoryIndex, so the index is saved and
                    // restored afterwards. For example, with current index 2 and memories 0 and 3
                    // at risk, it visits 0, then 3, then returns to 2.
                    int currentMemoryIndex = maxStableGainDataProvider.CurrentMemoryIndex;
                    foreach (IMemory memory in instrument.GetAllMemoriesWithPotentialFeedback())
                    {
                        maxStableGainDataProvider.CurrentMemoryIndex = memory.MemoryIndex;
                        maxStableGainDataProvider.MoveFeedbackBandsBelowMSG();
                    }
                    maxStableGainDataProvider.CurrentMemoryIndex = currentMemoryIndex;
                }
            }
        }

        private void OptimizeMidFrequencyManagement(RemoteFeedbackCancellerCompleteEventArgs e)
        {
            foreach (Side side in Side.Local.GetSingleSideIterator().Where(s => e[s] != null))
            {
                bool hasMemoriesWithMidFrequencyManagementOptimization = false;
                FittingInstrument instrument = _instruments.GetValue(side);
                foreach (IMemory memory in instrument.Instrument.GetAllMemories())
                {
                    // There is no break, so ReduceFeedbackUsingFBCMidFrequencyManagement is called
                    // on every memory even after one returns true.
                    if (memory.ReduceFeedbackUsingFBCMidFrequencyManagement())
                    {
                        hasMemoriesWithMidFrequencyManagementOptimization = true;
                    }
                }

                if (hasMemoriesWithMidFrequencyManagementOptimization)
                {
                    MaxStableGainDataProvider maxStableGainDataProvider = instrument.MaxStableGainDataProvider;
                    int currentMemoryIndex = maxStableGainDataProvider.CurrentMemoryIndex;
                    // The last memory index is the upper end. The current index steps up by one
                    // when below it and down by one otherwise, apparently to make the provider
                    // recompute.
                    int lastMemoryIndex = instrument.Instrument.GetAllMemories().Count() - 1;
                    // For example, with four memories the last index is 3: current 1 becomes 2,
                    // and current 3 becomes 2. The index is not restored afterwards.
                    maxStableGainDataProvider.CurrentMemoryIndex += currentMemoryIndex < lastMemoryIndex
                                                         ? 1
                                                         : -1;
                }
            }
        }

        private void FireFBCStartedMessage(Side side)
        {
            // The "Both" text is used for every side; it fills format slots 0 and 1, and the
            // button text fills slot 2.
            string sideDisplay = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Both);
            // Binaural and any side other than Left or Right keep this default button key.
            InspireStringEnums.InspireStringKeys sideKey = InspireStringEnums.InspireStringKeys.EButton;
            switch (side)
            {
                case Side.Right:
                    sideKey = InspireStringEnums.InspireStringKeys.RButton;
                    break;
                case Side.Left:
                    sideKey = InspireStringEnums.InspireStringKeys.LButton;
                    break;
            }
            string button = UITranslator.GetString(sideKey);
            string progressMsg = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FBCConnectStarted);
            // Invariant culture keeps the formatting of the placeholders independent of the
            // current UI culture.
            string displayedMessage = string.Format(CultureInfo.InvariantCulture, progressMsg, sideDisplay, sideDisplay, button);
            OnFeatureCommandProgress(displayedMessage);
        }

        private void OnPreFeatureCommandInitiated(Side side)
        {
            PreFeatureCommandInitiated?.Invoke(this, new SideEventArgs(side));
        }

        private void OnFeatureCommandInitiated(Side side)
        {
            FeatureCommandInitiated?.Invoke(this, new SideEventArgs(side));
        }

        private void OnFeatureCommandCompleted()
        {
            FeatureCommandCompleted?.Invoke(this, new FeatureCommandCompletedEventArgs(new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.SuccessfullyCompleted)));
        }

        private void OnFeatureCommandProgress(string description)
        {
            FeatureCommandProgress?.Invoke(this, new FeatureCommandProgressArgs(description));
        }

        private void OnUnhandledException(Exception ex)
        {
            // Raised asynchronously through BeginInvoke so reporting does not block processing of
            // the next side. Each attached handler is started on its own.
            UnexpectedExceptionEatenEventHandler handlers = UnexpectedExceptionEaten;
            // With no subscribers it returns without building event arguments.
            if (handlers == null)
            {
                return;
            }
            var args = new UnexpectedExceptionEatenEventArgs(ex, "Exception in remote Feedback Cancellation process.");
            foreach (UnexpectedExceptionEatenEventHandler handler in handlers.GetInvocationList())
            {
                handler.BeginInvoke(null,
                                    args,
                                    null,
                                    null);
            }
        }

        #endregion

        private bool HasTrueAdaptiveCancellation(Side s)
        {
            FittingInstrument fittingInstrument = _instruments.GetValue(s);
            // A missing instrument on the side counts as lacking the feature, so that side is left
            // out of the valid side.
            return fittingInstrument != null && fittingInstrument.Instrument.Has(AudiologyFeature.F_True_Adaptive_Cancellation);
        }
    }
}
