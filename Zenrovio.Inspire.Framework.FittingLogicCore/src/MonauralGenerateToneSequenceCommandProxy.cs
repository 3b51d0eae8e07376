/*
 * Runs tone sequence generation as an asynchronous feature command. BeginFeatureImpl asks the
 * GenerateToneSequenceManager for the tone sequence for the side and starts generation on the
 * feature command agent. EndFeatureImpl completes that call and reports a single success or
 * failure status. The command waits until reading has fully finished and accepts every instrument.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	internal class MonauralGenerateToneSequenceCommandProxy : AsynchronousFeatureCommandProxy
	{
		#region Variables

		bool _CancelPendingCommandsOnFailed;
		readonly Side _Side;
		readonly GenerateToneSequenceManager _GenerateToneSequenceManager;
		
		#endregion Variables

		#region Constructors

		public MonauralGenerateToneSequenceCommandProxy(Side side, GenerateToneSequenceManager generateToneSequenceManager)
			: base(Int32.MaxValue)
		{
			_Side = side;
			_GenerateToneSequenceManager = generateToneSequenceManager;
		}
		
		#endregion

		#region Base Overrides

		//MonauralGenerateToneSequenceCommandProxy:IsFeatureCommandReady  INSPIRE FW
		public override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
		{
			// Ready only after reading has completely finished.
			return readCompleteState.IsReadCompletelyFinished;
		}

		//MonauralGenerateToneSequenceCommandProxy:IsInstrumentValidForFeature  INSPIRE FW
		public override bool IsInstrumentValidForFeature(FittingInstrument fi)
		{
			// No instrument capability check is made; every instrument is accepted.
			return true;
		}

		protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
		{
			return featureCommandServices.FeatureCommandAgent.BeginGenerateToneSequence(_GenerateToneSequenceManager.GetToneSequence(side), null, null);
		}

		protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
		{
			try
			{
				featureCommandServices.FeatureCommandAgent.EndGenerateToneSequence(_AsyncResult);
				// Success carries an empty message and no exceptions.
				return new FeatureCommandCompletionResults(new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.SuccessfullyCompleted, string.Empty), new Exception[0]);
			}
			catch (CommunicationsException)
			{
				// Communications failures are reported as failed without attaching the exception,
				// unlike the general case below.
				return new FeatureCommandCompletionResults(new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed), new Exception[0]);
			}
			catch (Exception ex)
			{
				// Any other exception is reported as failed, and the exception is attached to the
				// results.
				return new FeatureCommandCompletionResults(new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed), new Exception[] { ex });
			}
		}

		protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override string GetUnexpectedErrorMessage()
		{
			return "!!!Tone generation failed to complete.  Please try again or call Inspire OS support.";
		}

		public override void CancelPendingCommandsOnFailed(bool flag)
		{
			_CancelPendingCommandsOnFailed = flag;
		}

		public override bool IsCancelPendingCommandsOnFailed()
		{
			return _CancelPendingCommandsOnFailed;
		}

		#endregion Base Overrides
	}
}
