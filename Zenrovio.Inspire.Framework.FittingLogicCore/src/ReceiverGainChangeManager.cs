/*
 * Builds and tears down a FeatureCommandExecutor that applies a receiver gain change across both
 * instruments. For each side it picks either a monaural change proxy or a retain-settings proxy,
 * then combines the two in a BinauralFeatureCommandProxy and subscribes to completion. When a side
 * completes, that side's pending acoustic plumbing change matrix is cleared. Each executor created
 * must be passed back to DisposeReceiverGainChangeCommandExecutor to detach the handler. The
 * proxies are handed this manager, which exposes GetPendingChangeMatrix and HandleException
 * internally.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommands;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class ReceiverGainChangeManager : IDisposable
    {
        private readonly FittingDataManager _FittingDataManager;
        public IBeginInvoke BeginInvoker { get; }

        // This class has the responsibility of handling the creation of a  
        // combined-left-and-right FeatureCommandExecutor object.
        public ReceiverGainChangeManager(FittingDataManager fittingDataManager, IBeginInvoke beginInvoker)
        {
            _FittingDataManager = fittingDataManager;
            BeginInvoker = beginInvoker;
        }

        public FeatureCommandExecutor CreateReceiverGainChangeCommandExecutor(Side recvrChgInProgressSide, Side sideToUpdate)
        {
            FittingInstrument leftInstrument = _FittingDataManager.GetInstrument(Side.Left);
            FittingInstrument rightInstrument = _FittingDataManager.GetInstrument(Side.Right);

            // Sides included in recvrChgInProgressSide get a change proxy, and the other side gets
            // a retain-settings proxy. For example, Side.Left yields a change proxy on the left
            // and a retain proxy on the right.
            IFeatureCommandProxy leftCommandProxy =
                recvrChgInProgressSide.IsSideIncluded(Side.Left) ?
                    (IFeatureCommandProxy)new MonauralReceiverGainChangeCommandProxy(Side.Left, this) :
                    (IFeatureCommandProxy)new ReceiverGainChangeRetainSettingsProxy(Side.Left, this);

            IFeatureCommandProxy rightCommandProxy =
                recvrChgInProgressSide.IsSideIncluded(Side.Right) ?
                    (IFeatureCommandProxy)new MonauralReceiverGainChangeCommandProxy(Side.Right, this) :
                    (IFeatureCommandProxy)new ReceiverGainChangeRetainSettingsProxy(Side.Right, this);

            BinauralFeatureCommandProxy binauralCommandProxy =
                new BinauralFeatureCommandProxy(leftCommandProxy, rightCommandProxy)
                {
                    // Start processing with the right (LeftNextCommand == to null) if user is fitting both sides
                    // and if this is a CROS device.
                    IsBinauralStartedWithRightSide = !sideToUpdate.IsSideIncluded(Side.Both) || (rightInstrument.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly)
                };

            FeatureCommandExecutor fce = new FeatureCommandExecutor(
                leftInstrument,
                rightInstrument,
                binauralCommandProxy,
                _FittingDataManager.CommServices);

            fce.AllowFeatureOnTemporarilyDisconnected = true;

            fce.FeatureCommandCompleted += ReceiverGainChangeCommandManager_FeatureCommandCompleted; ;

            return fce;
        }

        /// <summary>
        /// Expects an executor from CreateReceiverGainChangeCommandExecutor. Unsubscribing before
        /// Dispose stops completion callbacks into this manager.
        /// </summary>
        public void DisposeReceiverGainChangeCommandExecutor(FeatureCommandExecutor fce)
        {
            fce.FeatureCommandCompleted -= ReceiverGainChangeCommandManager_FeatureCommandCompleted;
            fce.Dispose();
        }

        internal Matrix GetPendingChangeMatrix(Side side)
        {
            AcousticPlumbingSideManager apsm = _FittingDataManager.GetInstrument(side).AcousticPlumbingSideManager;

            // Returns null when the side has no acoustic plumbing manager.
            return apsm?.PendingChangeMatrix;
        }

        private void ReceiverGainChangeCommandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            // Each side is checked on its own. Only a side with completion info reporting
            // Completed has its pending matrix cleared, so a failed or absent side keeps its
            // pending change.
            foreach (Side singleSideIterator in SideHelper.BinauralSingleSideIterator)
            {
                FeatureCommandCompletionInfo completionInfo = e.GetCompletedInfo(singleSideIterator);

                if (completionInfo != null && completionInfo.CompletedStatus == FeatureCommandCompletedStatus.Completed)
                {
                    AcousticPlumbingSideManager apsm = _FittingDataManager.GetInstrument(singleSideIterator).AcousticPlumbingSideManager;
                    if (apsm != null)
                    {
                        apsm.ClearPendingChangeMatrix();
                    }
                }
            }
        }

        #region Dispose
        public void Dispose()
        {
            // Nothing currently needs to be disposed.
        }
        #endregion

        internal void HandleException(Exception ex, Side side)
        {
            // Routes the exception to the error services obtained from that side's communication
            // services.
            _FittingDataManager.GetInstrument(side).SideCommServices.GetInterface<ISideErrorAndExceptionServices>().HandleException(ex);
        }
    }
}
