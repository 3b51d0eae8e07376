using System;
using System.Threading;
using Himsa.IMC2.DataDefinitions;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
	/// <summary>
	/// IMC unaided operation.
	/// </summary>
	internal class IMCRemUnaidedOperation : IMCRemOperation, IRemUnaidedOperation
	{
		/// <summary>
		/// Signal to handle the execution of insitu command.
		/// </summary>
		private readonly ManualResetEvent InSituSignal = new ManualResetEvent(initialState: false);

		/// <summary>
		/// Initializes a new instance of the <see cref="IMCRemUnaidedOperation"/> class.
		/// </summary>
		public IMCRemUnaidedOperation(IMCRemTool imcTool)
			: base(imcTool)
		{ }

		/// <summary>
		/// Gets the operation.
		/// </summary>
		public override RemOperationType Operation { get { return RemOperationType.UnaidedMeasurement; } }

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
		public event RemMeasurementDataHandler DataReceived;

		/// <summary>
		/// Gets or sets the handler to invoke to mute and unmute the hearing instrument.
		/// </summary>
		public Action<IRemOperation, bool> MuteHandler { get; set; }

		/// <summary>
		/// External set parameters to pass in for measurement. This must be invoked before execution.
		/// </summary>
		public void SetParameters(int maxSoundLevel)
		{
			MaxSoundLevel = maxSoundLevel;
		}

		/// <summary>
		/// Called when reset.
		/// </summary>
		protected override void OnReset()
		{
			base.OnReset();

			// The signal must be cleared on reset, or a completion left over from the previous run
			// would release the next one at once.
			InSituSignal.Reset();
		}

		/// <summary>
		/// Called when starting.
		/// </summary>
		protected override void OnIMCStart()
		{
			// set parameters
			IMCTool.SetMaxSoundLevel(MaxSoundLevel);

			// The measurement runs at the average input level only, and data is reported against
			// that same level in OnData.
			IMCTool.SetMeasurementConditions(TMeasurementIdentification.IM_REAL_EAR,
				IMCTool.InputLevels[Hia.Audiology.InputLevel.Average],
				TSignalType.IM_SIGNAL_SIGNAL_2, 5);

			object commandData = null;
			// Completion is not awaited here; OnData sets InSituSignal when the device reports the
			// in-situ run complete.
			IMCTool.ExecuteCommand(IMCCommandEnum.IM_START_IN_SITU, 0, ref commandData);
		}

		/// <summary>
		/// Called when a stop is requested.
		/// </summary>
		protected override void OnStop()
		{
			object commandData = null;
			IMCTool.ExecuteCommand(IMCCommandEnum.IM_STOP_IN_SITU, 1, ref commandData);
		}

		/// <summary>
		/// Raised when hardware sends back data.
		/// </summary>
		public override void OnData(DataReady data)
		{
			// An error ends the operation and releases InSituSignal so that nothing waiting on it
			// stays blocked.
			if (data.Status == DataReadyType.IM_DATA_READY_ERROR)
			{
				string error = data.StatusText;
				End(error, new WaitHandle[] { InSituSignal });
				return;
			}

			if (data.Status == DataReadyType.IM_DATA_READY_SUCCESS)
			{
				// A success status without data is ignored, so progress-only callbacks raise no
				// event.
				if (data.Data != null)
				{
					// get the data
					var points = GetDataPoints(data, true);

					// raise event and complete
					DataReceived?.Invoke(this, IMCTool.ConvertSide(data.Side), points, IMCTool.InputLevels[InputLevel.Average]);
				}
				return;
			}

			// Statuses other than error, success and in-situ complete fall through without any
			// action.
			if (data.Status == DataReadyType.IM_DATA_READY_IN_SITU_COMPLETE)
			{
				InSituSignal.Set();
				return;
			}
		}
	}
}
