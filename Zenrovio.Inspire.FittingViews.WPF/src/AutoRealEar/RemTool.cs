/*
 * Provides the base for REM tools. InitializeParameters stores the side and instruments, fixes the
 * soft, average and loud input levels, and keeps the formula and stimulus only if the tool
 * supports them. InitializeOperations asks the subclass once to create its launch, calibration,
 * unaided and aided operations, then subscribes to their state changes. A critical error from the
 * tool or from any subscribed operation disconnects the tool on a background task. Connection
 * status changes are serialized by a lock and reported through an event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
	public abstract class RemTool
	{
		/// <summary>
		/// Backing store for InputLevels; the read-only wrapper shows later changes made here.
		/// </summary>
		protected Dictionary<InputLevel, int> _inputLevels;
		/// <summary>
		/// Backing store for Targets, filled by subclasses per input level and side. Each
		/// SortedList keeps entries in key order, and the inner dictionaries stay writable through
		/// the wrapper.
		/// </summary>
		protected Dictionary<InputLevel, Dictionary<Side, SortedList<int, double>>> _targets;
		private object _lockConnectionStatus = new object();

		public abstract string Id { get; }

		public abstract string DisplayName { get; }

		public abstract string ModelName { get; }

		public abstract bool IsSimulated { get; }

		public abstract RemToolCalibrationCapability CalibrationCapability { get; }

		/// <summary>
		/// Set from outside this class and not reset by InitializeParameters.
		/// </summary>
		public Side SidesCalibrated { get; set; }

		public virtual bool SupportsUnaidedMeasurement => true;

		public bool HasInitializationProblem { get; protected set; }

		public string InitializationProblem { get; protected set; }

		public virtual bool SupportsMaxSoundLevel { get; set; } = true;

		public virtual string DisplayDetails => null;

		public FittingInstrument LeftInstrument { get; private set; }

		public FittingInstrument RightInstrument { get; private set; }

		public Side Side { get; private set; }

		public virtual IEnumerable<int> SupportedInputLevels => null;

		public ReadOnlyDictionary<InputLevel, int> InputLevels { get; private set; }

		public virtual IEnumerable<KeyValuePair<string, string>> SupportedFittingFormulas => null;

		public string FittingFormula { get; set; }

		public virtual IEnumerable<KeyValuePair<string, string>> SupportedStimuli => null;

		public string Stimulus { get; set; }

		public RemToolConnectionStatus ConnectionStatus { get; private set; }

		public event RemToolEventHandler ConnectionStatusChanged;

		public event RemToolErrorHandler ToolError;

		public IRemOperation LaunchOperation { get; protected set; }

		public IRemCalibrationOperation CalibrationOperation { get; protected set; }

		public IRemUnaidedOperation UnaidedOperation { get; protected set; }

		public IRemAidedOperation AidedOperation { get; protected set; }

		/// <summary>
		/// False when there is no left instrument; otherwise taken from its acoustic option.
		/// </summary>
		public bool IsLeftOpenVenting => LeftInstrument != null && LeftInstrument.AcousticOptionSideManager.InstrumentAcousticOption.IsOpen;

		public bool IsRightOpenVenting => RightInstrument != null && RightInstrument.AcousticOptionSideManager.InstrumentAcousticOption.IsOpen;

		public ReadOnlyDictionary<InputLevel, Dictionary<Side, SortedList<int, double>>> Targets { get; private set; }

		protected RemTool()
		{
		}

		public virtual void InitializeParameters(Side side, FittingInstrument leftInstrument, FittingInstrument rightInstrument, int softInputLevel, int mediumInputLevel, int loudInputLevel, string fittingFormula = null, string stimulus = null)
		{
			Side = side;
			LeftInstrument = leftInstrument;
			RightInstrument = rightInstrument;

			// Each call replaces both dictionaries and their wrappers, so references to the old
			// InputLevels or Targets keep the old data.
			_inputLevels = new Dictionary<InputLevel, int>();
			InputLevels = new ReadOnlyDictionary<InputLevel, int>(_inputLevels);

			_targets = new Dictionary<InputLevel, Dictionary<Side, SortedList<int, double>>>();
			Targets = new ReadOnlyDictionary<InputLevel, Dictionary<Side, SortedList<int, double>>>(_targets);

			// Without a supported list, the three levels are stored exactly as passed.
			if (SupportedInputLevels == null)
			{
				_inputLevels[InputLevel.Soft] = softInputLevel;
				_inputLevels[InputLevel.Average] = mediumInputLevel;
				_inputLevels[InputLevel.Loud] = loudInputLevel;
			}
			else
			{
				// The average level must match a supported value exactly. If it does not, the
				// method throws after the dictionaries were replaced, leaving them empty, and the
				// problem flags are not reset.
				if (!SupportedInputLevels.Any(l => l == mediumInputLevel))
				{
					throw new Exception("Tool does not support average input level = " + mediumInputLevel);
				}

				List<int> supportedInputLevels = new List<int>(SupportedInputLevels);
				// Picks the supported value nearest the requested one; on a tie Aggregate keeps
				// the later item, so with levels {50, 60} a soft level of 55 becomes 60.
				_inputLevels[InputLevel.Soft] = supportedInputLevels.Aggregate((x, y) => Math.Abs(x - softInputLevel) < Math.Abs(y - softInputLevel) ? x : y);
				_inputLevels[InputLevel.Average] = mediumInputLevel;
				_inputLevels[InputLevel.Loud] = supportedInputLevels.Aggregate((x, y) => Math.Abs(x - loudInputLevel) < Math.Abs(y - loudInputLevel) ? x : y);
			}

			// Reset first so a formula from an earlier call does not survive an unsupported or
			// blank request.
			FittingFormula = null;
			// Keys are matched case-insensitively, but the caller's spelling is the one stored.
			if (SupportedFittingFormulas != null && !string.IsNullOrWhiteSpace(fittingFormula) && SupportedFittingFormulas.Any(s => s.Key.Equals(fittingFormula, StringComparison.OrdinalIgnoreCase)))
			{
				FittingFormula = fittingFormula;
			}

			Stimulus = null;
			if (SupportedStimuli != null && !string.IsNullOrWhiteSpace(stimulus) && SupportedStimuli.Any(s => s.Key.Equals(stimulus, StringComparison.OrdinalIgnoreCase)))
			{
				Stimulus = stimulus;
			}

			// Reached only when no exception was thrown, so a successful call clears any earlier
			// problem.
			HasInitializationProblem = false;
			InitializationProblem = null;
		}

		public void InitializeOperations()
		{
			// Runs only while all four operations are null, so repeated calls create and subscribe
			// nothing twice.
			if (LaunchOperation == null && CalibrationOperation == null && UnaidedOperation == null && AidedOperation == null)
			{
				// The subclass must set the launch, calibration and aided operations, and the
				// unaided one when SupportsUnaidedMeasurement is true; the subscriptions below
				// dereference them.
				OnInitializeOperations();

				LaunchOperation.StateUpdated += Operation_StateUpdated;
				CalibrationOperation.StateUpdated += Operation_StateUpdated;
				// The unaided operation is subscribed only when supported and may otherwise stay
				// null.
				if (SupportsUnaidedMeasurement)
				{
					UnaidedOperation.StateUpdated += Operation_StateUpdated;
				}
				AidedOperation.StateUpdated += Operation_StateUpdated;
			}
		}

		public virtual void Disconnect()
		{
			UpdateConnectionStatus(RemToolConnectionStatus.Disconnected);
		}

		/// <summary>
		/// The event is raised only on a real change, while the lock is held.
		/// </summary>
		protected void UpdateConnectionStatus(RemToolConnectionStatus status)
		{
			lock (_lockConnectionStatus)
			{
				if (ConnectionStatus != status)
				{
					ConnectionStatus = status;
					ConnectionStatusChanged?.Invoke(this);
				}
			}
		}

		protected void RaiseError(RemToolError error)
		{
			AutoRealEarHelper.LogMessage("RemTool.RaiseError: Raising tool error: " + error.Type + " (" + error.Error + ")");

			// Every error is logged, but only critical ones raise ToolError and disconnect; other
			// types stop at the log.
			Task.Factory.StartNew(() =>
			{
				if (error.Type == RemToolErrorType.Critical)
				{
					ToolError?.Invoke(this, error);
					AutoRealEarHelper.LogMessage("RemTool.RaiseError: Disconnecting tool on critical tool error");
					Disconnect();
				}
			});
		}

		protected abstract void OnInitializeOperations();

		private void Operation_StateUpdated(IRemOperation sender)
		{
			// Runs on a task, outside the operation's lock under which this handler is called;
			// State is read when the task runs, not when the event fired.
			Task.Factory.StartNew(() =>
			{
				if (sender.State == RemOperationState.Error && sender.Error.Type == RemToolErrorType.Critical)
				{
					AutoRealEarHelper.LogMessage("RemTool.Operation_StateUpdated: Disconnecting tool on critical operation error");
					Disconnect();
				}
			});
		}
	}
}
