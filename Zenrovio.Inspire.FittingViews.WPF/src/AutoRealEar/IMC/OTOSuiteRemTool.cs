/*
 * Adapts the base IMC REM tool. It allows two minutes for launch and limits input levels to a
 * fixed set. Each operation type must end with its own status text. ERROR data is turned into a
 * pop-up error instead of being passed on as data.
 */
using Himsa.IMC2.DataDefinitions;
using Zenrovio.Inspire.OfficeSystem.Noah4;
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
	internal class OTOSuiteRemTool : IMCRemTool
	{
		public OTOSuiteRemTool(IModule module)
			: base(module)
		{
		}

		/// <summary>
		/// 120000 ms is 2 minutes.
		/// </summary>
		protected override int LaunchTimeoutInMilliseconds => 120000;

		/// <summary>
		/// Nine levels from 50 to 90 in steps of 5. RemTool.InitializeParameters requires the
		/// average level to be one of these and snaps the soft and loud levels to the nearest one,
		/// so soft 48 becomes 50 and loud 93 becomes 90.
		/// </summary>
		public override IEnumerable<int> SupportedInputLevels => new int[] { 50, 55, 60, 65, 70, 75, 80, 85, 90 };

		public override bool ValidateEndedStatus(IMCRemOperation operation, string toolStatus)
		{
			// Launch must end with "Ready" and calibration with "Success"; every other operation
			// type must end with a null status.
			if (operation.Operation == RemOperationType.Launch)
			{
				return toolStatus == "Ready";
			}
			else if (operation.Operation == RemOperationType.Calibration)
			{
				return toolStatus == "Success";
			}

			return toolStatus == null;
		}

		protected override void OnData(DataReady data)
		{
			if (data.Status == DataReadyType.ERROR)
			{
				// Sends ERROR data down the error path as POP_MSG with the tool's text;
				// base.OnData is not called for it.
				OnError(new ErrorInfo() { ErrorType = IMCErrorType.POP_MSG, StatusText = data.StatusText });
			}
			else
			{
				base.OnData(data);
			}
		}
	}
}
