using System;
using System.Globalization;
using System.Linq;

using Audioscan.Common;
using Audioscan.Speechmap;

using Newtonsoft.Json;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.Audioscan
{
	/// <summary>
	/// An Audioscan aided sub operation.
	/// </summary>
	public class AudioscanRemAidedSubOperation : AudioscanRemOperation
	{
		/// <summary>
		/// Lock to synchronize starting and stopping.
		/// </summary>
		private readonly object _lockStop = new object();

		#region Life Cycle...

		/// <summary>
		/// Initializes a new instance of the <see cref="AudioscanRemAidedSubOperation"/> class.
		/// </summary>
		public AudioscanRemAidedSubOperation(AudioscanRemTool tool, InputLevel level, int testNumber)
			: base(tool)
		{
			Level = level;
			TestNumber = testNumber;
		}
		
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
		/// Gets the input level.
		/// </summary>
		public InputLevel Level { get; private set; }

		/// <summary>
		/// Gets the test number.
		/// </summary>
		public int TestNumber { get; private set; }

		/// <summary>
		/// Raised when data is received.
		/// </summary>
		public event RemMeasurementDataHandler DataReceived;

		/// <summary>
		/// Gets or sets the handler to invoke to mute and unmute the hearing instrument.
		/// </summary>
		public Action<IRemOperation, bool> MuteHandler { get; set; }
		#endregion IRemAidedOperation Members & Events...

		#region Overrides...

		/// <summary>
		/// Called when starting.
		/// </summary>
		/// <remarks>NOTE: This is performed on a background thread.</remarks>
		protected override void OnStart()
		{
			var mode = Tool.ModeOnEar;
			// First throws if the tool has no configuration for this test number, stimulus or
			// input level, which ends the operation with an error.
			var test = Tool.SpeechmapConfigurations.testnumbers.First(t => t.key == TestNumber.ToString(CultureInfo.InvariantCulture));
			var stimulus = mode.stimuli.First(s => s.key.Equals(Tool.Stimulus, StringComparison.OrdinalIgnoreCase));
			// The level is matched by substring of the dB value, so the first key that contains
			// the number wins.
			var level = stimulus.levels.First(l => l.key.Contains(Tool.InputLevels[Level].ToString(CultureInfo.InvariantCulture)));

			// adjust sides if they need adjustment for verifit (i.e. verifit doesn't allow measuring two ears together)
			Side[] sides = { Tool.Side };
			// On a Verifit a bilateral request is run as two measurements, left then right.
			if (Tool.Equipment.model.label == "Verifit") {if (Tool.Side == Side.Binaural) { sides = new[] { Side.Left, Side.Right }; } }

			foreach (var side0 in sides)
			{
				// get side from tool
				var side = Tool.ConvertSide(side0);

				// execute command
				var results = ExecuteSynchronousCommand<IMeasurementResults>($"Running measurement. (Side = {side.key}, Test = {test.key}, Stimulus = {stimulus.key}, Level = {level.key})",
					() =>
					{
						lock (_lockStop)
						{
							// Checked under the lock shared with OnStop so a stop that has already
							// cancelled cannot be followed by a new test start.
							if (StopSignal.WaitOne(millisecondsTimeout: 0))
							{
								return false;
							}

							// The device calls back to mute and unmute the instrument during the
							// test through Speechmap_onMute and Speechmap_onUnmute.
							return Tool.Speechmap.setMeasurementTest(mode, side, test, stimulus, level, default(double?), Speechmap_onMute, Speechmap_onUnmute);
						}
					},
					cmd =>
					{
						Tool.Speechmap.onMeasurementResults += cmd.OnComplete;
						// Progress and sound-field handlers are attached only for the duration of
						// the command and detached afterwards, so they never pile up over repeated
						// runs.
						Tool.Speechmap.onBinauralSoundFieldAssist += Speechmap_onBinauralSoundFieldAssist;
						Tool.Speechmap.onMeasurementProgress += Speechmap_onMeasurementProgress;
					},
					cmd =>
					{
						Tool.Speechmap.onMeasurementResults -= cmd.OnComplete;
						Tool.Speechmap.onBinauralSoundFieldAssist -= Speechmap_onBinauralSoundFieldAssist;
						Tool.Speechmap.onMeasurementProgress -= Speechmap_onMeasurementProgress;
					});

				// raise event for measurement result
				if (results.left_ltass != null && results.left_ltass.points.Any())
				{
					// Curves are reported only when points are present; the percentile 30 and 99
					// curves are passed as the lower and upper speech region.
					DataReceived?.Invoke(this, Side.Left, Tool.ConvertPoints(results.left_ltass), Tool.InputLevels[Level], Level, false, Tool.ConvertPoints(results.left_percentile30), Tool.ConvertPoints(results.left_percentile99));
				}

				// raise event for measurement result
				if (results.right_ltass != null && results.right_ltass.points.Any())
				{
					DataReceived?.Invoke(this, Side.Right, Tool.ConvertPoints(results.right_ltass), Tool.InputLevels[Level], Level, false, Tool.ConvertPoints(results.right_percentile30), Tool.ConvertPoints(results.right_percentile99));
				}
			}

			// complete
			SetComplete();
		}

		/// <summary>
		/// Called when a stop is requested.
		/// </summary>
		protected override void OnStop()
		{
			lock (_lockStop)
			{
				try
				{
					// Failures while cancelling are swallowed; the finally block always marks the
					// operation stopped and releases waiters.
					var response = ExecuteSynchronousCommand<bool>("Stopping measurement.",
						() => Tool.Speechmap.cancelTest(),
						cmd => Tool.Speechmap.onCancelTest += cmd.OnComplete,
						cmd => Tool.Speechmap.onCancelTest -= cmd.OnComplete);
				}
				catch (Exception)
				{
				}
				finally
				{
					SetStopped();
					StopSignal.Set();
				}
			}
		}

		/// <summary>
		/// Called when a binaural sound field is initiated and ended. This is done so that the command output is captured at the operation-level logs.
		/// </summary>
		private void Speechmap_onBinauralSoundFieldAssist(object sender, bool e)
		{
			if (e)
			{
				AutoRealEarHelper.LogMessage($"{nameof(AudioscanRemAidedSubOperation)}.{nameof(Speechmap_onBinauralSoundFieldAssist)}: Binaural sound field assist initiated.");
			}
			else
			{
				AutoRealEarHelper.LogMessage($"{nameof(AudioscanRemAidedSubOperation)}.{nameof(Speechmap_onBinauralSoundFieldAssist)}: Binaural sound field assist ended.");
			}
		}

		/// <summary>
		/// Called to unmute the hearing instrument on Verifit.
		/// </summary>
		private void Speechmap_onUnmute(IEqualizer equalizer)
		{
			MuteHandler(this, false);
		}

		/// <summary>
		/// Called to mute the hearing instrument on Verifit.
		/// </summary>
		private void Speechmap_onMute(IEqualizer equalizer)
		{
			MuteHandler(this, true);
		}

		/// <summary>
		/// Streams partial curves while the measurement runs, in the same form as the final
		/// results.
		/// </summary>
		private void Speechmap_onMeasurementProgress(object sender, IMeasurementProgress progress)
		{
			AutoRealEarHelper.LogMessage($"{nameof(AudioscanRemAidedSubOperation)}.{nameof(Speechmap_onMeasurementProgress)}: Progress = {JsonConvert.SerializeObject(progress, Formatting.None)}");
			// raise event for measurement result
			if (progress.left_ltass != null && progress.left_ltass.points.Any())
			{
				DataReceived?.Invoke(this, Side.Left, Tool.ConvertPoints(progress.left_ltass), Tool.InputLevels[Level], Level, false, Tool.ConvertPoints(progress.left_percentile30), Tool.ConvertPoints(progress.left_percentile99));
			}

			// raise event for measurement result
			if (progress.right_ltass != null && progress.right_ltass.points.Any())
			{
				DataReceived?.Invoke(this, Side.Right, Tool.ConvertPoints(progress.right_ltass), Tool.InputLevels[Level], Level, false, Tool.ConvertPoints(progress.right_percentile30), Tool.ConvertPoints(progress.right_percentile99));
			}
		}
		#endregion Overrides...
	}
}
