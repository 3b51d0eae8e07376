/*
 * Adapts the base IMC REM tool. It allows 30 seconds for launch and accepts a pending reply to the
 * launch command. Before results reach the base class, any measurement point still marked not done
 * is marked cancelled.
 */
using Himsa.IMC2.DataDefinitions;
using Zenrovio.Inspire.OfficeSystem.Noah4;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
	internal class MedRxStudioTool : IMCRemTool
	{
		public MedRxStudioTool(IModule module)
			: base(module)
		{
		}

		/// <summary>
		/// 30000 ms is 30 seconds.
		/// </summary>
		protected override int LaunchTimeoutInMilliseconds => 30000;

		public override IMC2RetParam ExecuteCommand(IMCCommandEnum command, int info, ref object data, IMC2RetParam[] allowedResults = null)
		{
			if (command == IMCCommandEnum.LaunchModuleEvent)
			{
				// Same rule as the launch handling in other tools: IMC_PENDING is appended to the
				// caller's accepted results, or used alone when the caller passes none.
				IMC2RetParam[] additionalParams = new[] { IMC2RetParam.IMC_PENDING };
				if (allowedResults == null)
				{
					allowedResults = additionalParams;
				}
				else
				{
					allowedResults = allowedResults.Concat(additionalParams).ToArray();
				}
			}

			return base.ExecuteCommand(command, info, ref data, allowedResults);
		}

		protected override void OnData(DataReady data)
		{
			if (data.Status == DataReadyType.RESULTS)
			{
				if (data.Data != null)
				{
					// Only RESULTS data with a non-null point list is changed; ERROR and other
					// statuses pass through untouched.
					foreach (MeasurementPoint point in data.Data.Where(d => d.Status == TPointStatus.ST_NOTDONE))
					{
						// Upgrade NotDone to Cancelled.
						point.Status = TPointStatus.ST_CANCEL;
					}
				}
			}

			// Runs for every data status, after any point statuses have been rewritten.
			base.OnData(data);
		}
	}
}
