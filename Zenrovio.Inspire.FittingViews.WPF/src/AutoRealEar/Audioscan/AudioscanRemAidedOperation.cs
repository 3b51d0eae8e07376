using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

using Audioscan.Common;
using Audioscan.FittingSystem;
using Audioscan.Speechmap;

using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.Audioscan
{
	/// <summary>
	/// Audioscan aided operation.
	/// </summary>
	public class AudioscanRemAidedOperation : AudioscanRemOperation, IRemAidedOperation
	{
		/// <summary>
		/// Signal to handle the completion of the measurement operation.
		/// </summary>
		private readonly ManualResetEvent MeasurementCompleteSignal = new ManualResetEvent(initialState: false);

		/// <summary>
		/// The measurement sub-operations.
		/// </summary>
		private List<AudioscanRemAidedSubOperation> MeasurementOperations = new List<AudioscanRemAidedSubOperation>();

		/// <summary>
		/// The verification measurement sub-operations.
		/// </summary>
		private List<AudioscanRemAidedSubOperation> ValidationMeasurementOperations = new List<AudioscanRemAidedSubOperation>();

		/// <summary>
		/// Lock to synchronize starting and stopping.
		/// </summary>
		private readonly object _lockStop = new object();

		#region Life Cycle...

		/// <summary>
		/// Initializes a new instance of the <see cref="AudioscanRemAidedOperation"/> class.
		/// </summary>
		public AudioscanRemAidedOperation(AudioscanRemTool _tool)
			: base(_tool)
		{ }

		#endregion Life Cycle...

		#region IRemAidedOperation Members & Events...

		/// <summary>
		/// Gets the operation.
		/// </summary>
		public override RemOperationType Operation { get { return RemOperationType.AidedMeasurement; } }

		/// <summary>
		/// Gets whether this operation can be stopped.
		/// </summary>
		public override bool CanStop { get { return true; } }

		/// <summary>
		/// Gets the max sound level use for the measurement.
		/// </summary>
		public int MaxSoundLevel { get; private set; }

		/// <summary>
		/// Gets whether to measure soft.
		/// </summary>
		public bool MeasureSoft { get; private set; }

		/// <summary>
		/// Gets whether to measure loud.
		/// </summary>
		public bool MeasureLoud { get; private set; }

		/// <summary>
		/// Raised when data is received.
		/// </summary>
		public event RemMeasurementDataHandler DataReceived;

		/// <summary>
		/// Raised when an aided measurement is complete.
		/// </summary>
		public event RemAidedMeasurementCompleteHandler MeasurementComplete;

		/// <summary>
		/// Gets or sets the handler to determine whether all measurements are measured within tolerance and therefore do not need to be repeated.
		/// </summary>
		public Func<IRemOperation, bool> AreWithinToleranceHandler { get; set; }

		/// <summary>
		/// Gets or sets the handler to invoke to mute and unmute the hearing instrument.
		/// </summary>
		public Action<IRemOperation, bool> MuteHandler { get; set; }

		/// <summary>
		/// External set parameters to pass in for measurement. This must be invoked before execution.
		/// </summary>
		public void SetParameters(int maxSoundLevel, bool measureSoft, bool measureLoud)
		{
			MaxSoundLevel = maxSoundLevel;
			MeasureSoft = measureSoft;
			MeasureLoud = measureLoud;
		}
		#endregion IRemAidedOperation Members & Events...

		#region Internal Methods...

		/// <summary>
		/// Adds a measurement operation to be performed.
		/// </summary>
		private void AddMeasurement(InputLevel level, int testNumber, bool validation = false)
		{
			// determine measurement
			var measurement = new AudioscanRemAidedSubOperation(Tool, level, testNumber) { MuteHandler = MuteHandler };
			measurement.DataReceived += MeasurementOp_DataReceived;
			measurement.StatusUpdated += MeasurementOp_StatusUpdated;
			measurement.StateUpdated += MeasurementOp_StateUpdated;

			// add to correct list
			(validation ? ValidationMeasurementOperations : MeasurementOperations).Add(measurement);
		}

		/// <summary>
		/// Called when a sub-operation has retrieved data.
		/// </summary>
		private void MeasurementOp_DataReceived(IRemOperation sender, Side side, SortedList<int, double> dataPoints, int inputLevel, InputLevel level = InputLevel.Average, bool isVerificationMeasurement = false, SortedList<int, double> speechRegionLower = null, SortedList<int, double> speechRegionUpper = null)
		{
			// Validation is decided by membership in ValidationMeasurementOperations, so the flag
			// the sub-operation passes is ignored here.
			var operation = sender as AudioscanRemAidedSubOperation;
			DataReceived?.Invoke(this, side, dataPoints, inputLevel, level, ValidationMeasurementOperations.Contains(operation), speechRegionLower, speechRegionUpper);
		}

		/// <summary>
		/// Called when a sub-operation has updated its status.
		/// </summary>
		private void MeasurementOp_StatusUpdated(IRemOperation operation)
		{
			SetStatus(operation.Status);
		}

		/// <summary>
		/// Called when a sub-operation has updated its state.
		/// </summary>
		private void MeasurementOp_StateUpdated(IRemOperation operation)
		{
			// Any state at or beyond Complete (error, stopped) releases RunMeasurement; it then
			// inspects the sub-operation state itself.
			if (operation.State >= RemOperationState.Complete)
			{
				MeasurementCompleteSignal.Set();
				return;
			}
		}

		/// <summary>
		/// Runs a measurement operation.
		/// </summary>
		private bool RunMeasurement(AudioscanRemAidedSubOperation measurement, bool validation = false)
		{
			// reset measurement signal and set op status
			MeasurementCompleteSignal.Reset();
			// The completion signal is reset before the sub-operation is started, so a Set from an
			// earlier run cannot end this wait early.
			measurement.Reset();

			// start operation
			lock (_lockStop)
			{
				// Checking the stop signal under the same lock as OnStop means a stop either
				// prevents this start or finds the started sub-operation executing and stops it.
				if (StopSignal.WaitOne(millisecondsTimeout: 0))
				{
					SetStopped();
					return false;
				}

				var level = Tool.InputLevels[measurement.Level].ToString(CultureInfo.InvariantCulture);
				var message = UITranslator.GetString(validation ? InspireStringEnums.InspireStringKeys.MEASURING_AT_INPUT_VERIFICATION : InspireStringEnums.InspireStringKeys.MEASURING_AT_INPUT);
				SetStatus(string.Format(CultureInfo.InvariantCulture, message, level));

				if (validation)
				{
					AutoRealEarHelper.LogMessage($"{nameof(AudioscanRemAidedOperation)}.{nameof(RunMeasurement)}: Starting the validation measurement run at {level} dB SPL (Loud).");
				}
				else
				{
					AutoRealEarHelper.LogMessage($"{nameof(AudioscanRemAidedOperation)}.{nameof(RunMeasurement)}: Starting the measurement run at {level} dB SPL (Loud).");
				}

				// start measurement
				measurement.Start();
			}

			// wait for measurement to complete
			MeasurementCompleteSignal.WaitOne();

			// if the op didn't complete, raise event and complete
			if (measurement.State != RemOperationState.Complete)
			{
				// The hearing instrument is muted before reporting failure so it is not left
				// unmuted after an error or stop.
				MuteHandler(this, true);

				// determine error
				if (measurement.State == RemOperationState.Error)
				{
					SetError(measurement.Error);
				}
				else if (measurement.State == RemOperationState.Stopped)
				{
					SetStopped();
				}
				return false;
			}

			// raise complete event
			MeasurementComplete?.Invoke(this, Tool.Side, measurement.Level, validation);

			return true;
		}
		#endregion Internal Methods...

		#region Overrides...

		/// <summary>
		/// Called when reset.
		/// </summary>
		protected override void OnReset()
		{
			MeasurementCompleteSignal.Reset();
			// New lists are created so sub-operations from an earlier run, still subscribed to
			// this instance, are no longer run or matched.
			MeasurementOperations = new List<AudioscanRemAidedSubOperation>();
			ValidationMeasurementOperations = new List<AudioscanRemAidedSubOperation>();

			base.OnReset();
		}

		/// <summary>
		/// Called when starting.
		/// </summary>
		/// <remarks>NOTE: This is performed on a background thread.</remarks>
		protected override void OnStart()
		{
			// check for mute handler
			if (MuteHandler == null)
			{
				// Sub-operations call MuteHandler without a null check, so it must be present
				// before any measurement starts.
				throw new Exception($"{nameof(MuteHandler)} must be set before execution.");
			}

			// set the max sound level if it's supported
			if (Tool.SupportsMaxSoundLevel)
			{
				// get max level
				var maxlevel = MaxSoundLevel == -1
					? Tool.MaxSoundLevels.FirstOrDefault(l => l.key == "150")
					: Tool.MaxSoundLevels.FirstOrDefault(l => l.key == this.MaxSoundLevel.ToString(CultureInfo.InvariantCulture));

				// if the max level isn't supported, find the closest level
				if (maxlevel == null)
				{
					// Picks the supported level closest to MaxSoundLevel; on a tie the later entry
					// wins. For example, with levels 130 and 140 and a request of 135, 140 is
					// chosen. Throws if the tool lists no levels.
					maxlevel = Tool.MaxSoundLevels.Aggregate((x, y) => Math.Abs(int.Parse(x.key, CultureInfo.InvariantCulture) - MaxSoundLevel) < Math.Abs(int.Parse(y.key, CultureInfo.InvariantCulture) - MaxSoundLevel) ? x : y);

					AutoRealEarHelper.LogMessage($"{nameof(AudioscanRemAidedOperation)}.{nameof(OnStart)}: Max sound level {MaxSoundLevel} not supported; falling back to closest supported level = {maxlevel.key}");
				}

				// set it on the box
				ExecuteSynchronousCommand<bool>($"Setting max sound level = {maxlevel.key}",
					() => Tool.FittingSystem.SetConfiguration(maxlevel),
					cmd => Tool.FittingSystem.onSetConfiguration += cmd.OnComplete,
					cmd => Tool.FittingSystem.onSetConfiguration -= cmd.OnComplete);
			}

			// determine the test number to use
			var testNumber = 1;

			// build measurements
			if (MeasureSoft)
			{
				// Test numbers follow the levels measured: with soft enabled, soft is test 1 and
				// average test 2; without it, average is test 1.
				AddMeasurement(InputLevel.Soft, testNumber: testNumber, validation: false);
				AddMeasurement(InputLevel.Soft, testNumber: testNumber, validation: true);
				testNumber++;
			}

			AddMeasurement(InputLevel.Average, testNumber: testNumber, validation: false);
			AddMeasurement(InputLevel.Average, testNumber: testNumber, validation: true);
			testNumber++;

			if (MeasureLoud)
			{
				AddMeasurement(InputLevel.Loud, testNumber: testNumber, validation: false);
				AddMeasurement(InputLevel.Loud, testNumber: testNumber, validation: true);
				testNumber++;
			}

			// measure until done or tolerance isn't needed
			bool keepGoing = true;
			// The ordinary measurements repeat until the tolerance handler accepts them; with no
			// handler they run once. Validations run only once, after this loop.
			while (keepGoing)
			{
				// execute all measurements
				foreach (var m in MeasurementOperations)
				{
					// run it
					if (!RunMeasurement(m))
					{
						MuteHandler(this, true);
						return;
					}
				}

				// mute
				MuteHandler(this, true);

				// otherwise, if we have a tolerance handler, determine whether measured points are within a tolerance
				keepGoing = AreWithinToleranceHandler != null && !AreWithinToleranceHandler(this);
			}

			// execute all verifications
			foreach (var m in ValidationMeasurementOperations)
			{
				// run it
				if (!RunMeasurement(m, validation: true))
				{
					MuteHandler(this, true);
					return;
				}
			}

			// mute
			MuteHandler(this, true);

			// finalize the test if it was successful
			SetComplete();
		}

		/// <summary>
		/// Called when a stop is requested.
		/// </summary>
		protected override void OnStop()
		{
			lock (_lockStop)
			{
				// find the operation that's currently executing and stop it.
				var op = MeasurementOperations.FirstOrDefault(o => o.State == RemOperationState.Executing) ?? ValidationMeasurementOperations.FirstOrDefault(o => o.State == RemOperationState.Executing);
				op?.Stop();

				// if none is executing, set this operation as stopped
				if (op == null)
				{
					// When no sub-operation is executing, the stop lands between runs; setting
					// StopSignal below makes the next RunMeasurement stop before starting.
					SetStopped();
				}

				// signal we are completing the stop
				StopSignal.Set();
			}
		}

		#endregion Overrides...
	}
}
