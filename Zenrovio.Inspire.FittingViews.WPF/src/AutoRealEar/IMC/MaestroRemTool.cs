/*
 * Filters errors during launch. MODULE_BUSY and ABORTED errors that arrive while the launch
 * operation is executing or stopping are logged and dropped. All other errors go to the base
 * handler.
 */
using Himsa.IMC2.DataDefinitions;
using Zenrovio.Inspire.OfficeSystem.Noah4;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
	internal class MaestroRemTool : IMCRemTool
	{
		public MaestroRemTool(IModule module)
			: base(module)
		{
		}

		protected override void OnError(ErrorInfo error)
		{
			// Applies only while the launch operation is the current one; errors during other
			// operations always reach the base class.
			if (CurrentOperation == LaunchOperation)
			{
				if (LaunchOperation.State == RemOperationState.Executing || LaunchOperation.State == RemOperationState.Stopping)
				{
					if (error.ErrorType == IMCErrorType.MODULE_BUSY || error.ErrorType == IMCErrorType.ABORTED)
					{
						AutoRealEarHelper.LogMessage($"{nameof(MaestroRemTool)}.{nameof(OnError)}: Ignoring error - " + error.ErrorType + " (" + error.StatusText + ")");
						// Returning here skips base.OnError, so the ignored error never reaches
						// the operation or its listeners.
						return;
					}
				}
			}

			base.OnError(error);
		}
	}
}
