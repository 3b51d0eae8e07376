/*
 * Adjusts the base IMC REM tool in three places. Launch commands also accept a pending reply. A
 * timeout error stops the current operation before the base class handles it. An ended status
 * counts as valid only when it is the empty string.
 */
using Himsa.IMC2.DataDefinitions;
using Zenrovio.Inspire.OfficeSystem.Noah4;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
	internal class AvantREMTool : IMCRemTool
	{
		public AvantREMTool(IModule module)
			: base(module)
		{
		}

		public override IMC2RetParam ExecuteCommand(IMCCommandEnum command, int info, ref object data, IMC2RetParam[] allowedResults = null)
		{
			if (command == IMCCommandEnum.LaunchModuleEvent)
			{
				// For launch only, IMC_PENDING is added to the accepted replies, alongside any the
				// caller supplied.
				IMC2RetParam[] additionalParams = new[] { IMC2RetParam.IMC_PENDING };
				if (allowedResults == null)
				{
					allowedResults = additionalParams;
				}
				else
				{
					// Concat keeps the caller's accepted results and appends IMC_PENDING, so none
					// of them is lost.
					allowedResults = allowedResults.Concat(additionalParams).ToArray();
				}
			}

			return base.ExecuteCommand(command, info, ref data, allowedResults);
		}

		protected override void OnError(ErrorInfo error)
		{
			if (error.ErrorType == IMCErrorType.TIMEOUT)
			{
				// Holding the lock makes the state check and Stop a single step, so the operation
				// cannot change state between them.
				lock (LockOperationStateChanges)
				{
					IMCRemOperation operation = CurrentOperation;
					if (operation != null)
					{
						if (operation.State == RemOperationState.Executing || operation.State == RemOperationState.Stopping)
						{
							// Operations that cannot stop are left running, and only the base
							// error handling applies.
							if (operation.CanStop)
							{
								operation.Stop();
							}
						}
					}

					// The base handler still runs for the timeout, after any stop has been
					// requested.
					base.OnError(error);
				}
			}
			else
			{
				base.OnError(error);
			}
		}

		public override bool ValidateEndedStatus(IMCRemOperation operation, string toolStatus)
		{
			// A null status fails this check, because only an exact empty string passes.
			return toolStatus == string.Empty;
		}
	}
}
