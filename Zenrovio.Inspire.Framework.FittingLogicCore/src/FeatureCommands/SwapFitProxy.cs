/*
 * Runs the swap-fit wizard's write step for one side, applying a receiver matrix and acoustic
 * settings taken from SwapFitWizardData. BeginFeatureImpl chooses which SettingsData to write,
 * normally the requested side's own but the opposite side's when that side's session instrument is
 * a RIC CROS device. It then starts the agent's swap-fit with this proxy as progress observer, and
 * EndFeatureImpl maps the outcome to a completion status. Progress callbacks are passed on as
 * percentages with an empty message.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;
using Zenrovio.Inspire.Framework.FittingLogicCore.Managers;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommands
{
	internal class SwapFitProxy : AsynchronousFeatureCommandProxy, IProgressObserver
	{
		public SwapFitProxy(Side side,
			SwapFitManager swapFitManager) : base(int.MaxValue)
		{
			_Side = side;
			_SwapFitManager = swapFitManager;
		}

		public override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
		{
			// Ready once the instrument is ready, without waiting for reading to fully finish.
			return readCompleteState.IsInstrumentReady;
		}

		public override bool IsInstrumentValidForFeature(FittingInstrument fi)
		{
			// Every instrument is accepted; no feature-support check is made here.
			return true;
		}

		protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
		{
		    IAsyncResult result = null;
		    // A parameter that is not SwapFitWizardData leaves result null.
		    var data = FeatureParameter as SwapFitWizardData;
		    if (data != null)
		    {
		        SettingsData settings = null;

                //As of this typing, only CROS/BiCROS imports across models are supported.
		        if (@side == Side.Right &&
		            data.Left != null &&
		            data.RightSessionInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.RICCROS)
		        {
		            settings = data.Left;
		        }
		        else if (side == Side.Left && 
                    data.Right != null &&
                    data.LeftSessionInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.RICCROS)
		        {
		            settings = data.Right;
		        }
		        else
		        {
		            // Otherwise each side is written with its own settings.
		            settings = (@side == Side.Right ? data.Right : data.Left);
		        }

                var cachedObject = nameof(SwapFitProxy);
				// The instrument written is always the requested side's session instrument, even
				// when the settings come from the other side. The voice-language position is taken
				// from the left fitting instrument, or from the right one when the left is null.
				result = featureCommandServices.FeatureCommandAgent.BeginSwapFit(
					                    null,
					                    cachedObject,
					                    false,
					                    @side == Side.Right ? data.RightSessionInstrument : @data.LeftSessionInstrument,
                                        //change the matrix level back to the information found in the models.
										settings.ReceiverMatrix,
										settings.Vent,
										settings.AcousticPlumbingItemId,
										settings.Earpiece,
										settings.Earbud,
					                    settings.Connector,
					                    settings.TubeSize,
					                    settings.RicReceiverType,
					                    this,
                                        CommonFittingDataFunctions.GetUserPreferenceVoiceLanguagePosition(data.LeftFittingInstrument ?? data.RightFittingInstrument));
		    }
			
			return result;
		}

		protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
		{
			var completionResults = new FeatureCommandCompletionResults();
			var complInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed);
			try
			{
				// Any exception from EndSwapFit is recorded, and the command is reported as
				// Failed.
				featureCommandServices.FeatureCommandAgent.EndSwapFit(_AsyncResult);
				complInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.SuccessfullyCompleted);
			}
			catch (Exception exception)
			{
				completionResults.AddException(exception);
				complInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed);
			}
			completionResults.CompletedEventArgs = new FeatureCommandCompletedEventArgs(complInfo);
			return completionResults;
		}

		protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
		{
		}

		public override string GetUnexpectedErrorMessage()
        {
            // Null: no specific message is supplied for unexpected errors.
            return null;
		}

		public override void CancelPendingCommandsOnFailed(bool flag)
		{
			_CancelPendingCommandsOnFailed = flag;
		}

		public override bool IsCancelPendingCommandsOnFailed()
		{
			return _CancelPendingCommandsOnFailed;
		}

		public void UpdateProgress(int percentComplete, int progressID)
		{
			// progressID is ignored; only the percentage is passed on, with an empty message,
			// raised on the calling thread.
			FireProgressEvent(string.Empty, percentComplete, _Side);
		}

        private bool _CancelPendingCommandsOnFailed;
		private readonly Side _Side;
        private readonly SwapFitManager _SwapFitManager;
	}
}
