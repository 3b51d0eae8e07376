using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.Audioscan
{
	/// <summary>
	/// Audioscan calibration operation.
	/// </summary>
	/// <remarks>
	/// NOTE: Audioscan does not support vent, 1cc, MAX calibrations.
	/// </remarks>
	public class AudioscanRemCalibrationOperation : AudioscanRemOperation, IRemCalibrationOperation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AudioscanRemCalibrationOperation"/> class.
		/// </summary>
		public AudioscanRemCalibrationOperation(AudioscanRemTool _tool)
			: base(_tool)
		{ }

		/// <summary>
		/// Gets the operation.
		/// </summary>
		public override RemOperationType Operation { get { return RemOperationType.Calibration; } }

		/// <summary>
		/// Gets whether this operation can be stopped.
		/// </summary>
		public override bool CanStop { get { return true; } }

		/// <summary>
		/// Gets the max sound level use for the measurement.
		/// </summary>
		public int MaxSoundLevel { get; private set; }

		/// <summary>
		/// Raised when data is received.
		/// </summary>
		public event RemCalibrationDataHandler DataReceived
		{
			// Audioscan supplies no calibration data, so subscriptions are accepted and discarded.
			add { }
			remove { }
		}

		/// <summary>
		/// External set parameters to pass in for calibration. This must be invoked before execution.
		/// </summary>
		public void SetParameters(int maxSoundLevel)
		{
			MaxSoundLevel = maxSoundLevel;
		}

		/// <summary>
		/// Called when starting.
		/// </summary>
		protected override void OnStart()
		{
			// Refreshes SidesCalibrated on the tool before it is read below.
			Tool.CheckCalibration();

			// check if the side is calibrated ... Audioscan doesn't calibrate whatsoever but supplies default calibrations - unity gain (0L 0M 0H)
			SideHelper calibratedSideHelper = new SideHelper(Tool.SidesCalibrated);
			// Completes only when the tool side is among the calibrated sides; otherwise it
			// reports that calibration is not available.
			if (calibratedSideHelper.IsSideIncluded(this.Tool.Side))
			{
				SetComplete();
			}
			else
			{
				SetError(new RemToolError(RemToolErrorType.General, Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.CALIBRATION_NOT_AVAILABLE), null, null));
			}
		}
	}
}
