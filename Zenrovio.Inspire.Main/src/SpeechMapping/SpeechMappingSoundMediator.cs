/*
 * Coordinates speech-mapping playback between the sound environment, the fitted instruments and a
 * calibration process. InitializeSpeechMappingSounds must run first: it activates the
 * speech-mapping environment, picks the speaker position and builds the calibration coordinator
 * that the play, stop and cancel methods use. A test sound switches the chosen side to fast time
 * constants and plays from one speaker. A calibration run also flushes pending writes, mutes the
 * instruments and turns off adaptive features, and StopCalibrationSound undoes those steps. Two
 * flags record which sound is active, and failures inside playback are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.SoundEnvironments;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    class SpeechMappingSoundMediator
	{
		/// <summary>
		/// Mute state of each instrument as it was before calibration muted it, keyed by side;
		/// filled in PlayCalibrationSound, then written back and cleared in StopCalibrationSound.
		/// </summary>
		private Dictionary<Side, bool> _SavedMuteStates = new Dictionary<Side, bool>();

		private SideHelper AdaptiveFeatureDisabledSide = new SideHelper();

		/// <summary>
		/// Passed unchanged to the calibration process each time one is built.
		/// </summary>
		private int _averageInputLevelFromPreferences;

		private FittingModel _model;

		private RealTimeManager _realTimeManager;

		/// <summary>
		/// Set when a calibration run starts and cleared only by StopCalibrationSound; while it is
		/// set, a second PlayCalibrationSound returns at once.
		/// </summary>
		private bool _isPlayingCalibrationSound = false;
		private bool _isPlayingTestSound = false;

		private SpeakerPosition _speakerPosition;

		private CalibrationProcess.CalibrationProcess _calibrationCoordinator;
		/// <summary>
		/// Only the controller's model is kept; the controller itself is not stored.
		/// </summary>
		public SpeechMappingSoundMediator(RealTimeManager realTimeManager, InspireFittingController controller, int averageInputLevelFromPreferences)
		{
			_realTimeManager = realTimeManager;
			_model = controller.Model;
			_averageInputLevelFromPreferences = averageInputLevelFromPreferences;
		}

		public SpeakerPosition SpeakerPosition
		{
			get { return _speakerPosition; }
		}

		/// <summary>
		/// Read through the model on each use, so it follows whatever service provider the fitting
		/// data manager holds at that moment.
		/// </summary>
		private ICommunicationsServiceProvider CommServices
		{
			get { return _model.FittingDataManager.CommServices; }
		}

		public void UninitializeSpeechMappingSounds()
		{
			SoundEnvironmentManager.Instance.DisposeAllSoundEnvironmentsExceptMediaPlayer();
		}

		public CalibrationProcess.CalibrationProcess CalibrationCoordinator
		{
			get { return _calibrationCoordinator; }
		}

		public void InitializeSpeechMappingSounds()
		{
			SoundEnvironmentManager.Instance.SetActiveSoundEnvironment(SoundEnvironment.SpeechMapping, false);
			int speaker = SoundEnvironmentManager.Instance.SpeechMappingSoundEnvironment.SoundEnvironmentSpeakerSetup;
			// A speaker setup of 2 selects StereoLeft and 4 selects FrontLeft; any other value,
			// such as 1 or 5, falls back to Center.
			if (speaker == 2)
			{
				_speakerPosition = SpeakerPosition.StereoLeft;
			}
			else if (speaker == 4)
			{
				_speakerPosition = SpeakerPosition.FrontLeft;
			}
			else
			{
				_speakerPosition = SpeakerPosition.Center;
			}
			
			// Built after the speaker position is known because the position is passed into the
			// coordinator; calling this method again replaces the coordinator.
			_calibrationCoordinator = new CalibrationProcess.CalibrationProcess(_realTimeManager, _model, _averageInputLevelFromPreferences, _speakerPosition);
		}

		public bool IsPlayingSound
		{
			get { return _isPlayingCalibrationSound || _isPlayingTestSound; }
		}

		public void PlayTestSound(Side side)
		{
			try
			{
				// Each new playback empties the set of cancelled sides, so cancels from an earlier
				// run no longer accumulate into this one.
				_cancelledSide = new SideHelper();

				_isPlayingTestSound = true;
				CommServices.GetInterface<ITimeConstantsServices>().SetAidToFastTimeConstants(side);

				FittingInstrument instrument = _model.FittingDataManager.GetInstrument(side);

				string sound;
				AudiologyInstrumentConfig config = instrument.Instrument.Definition.AudiologyInstrumentConfig;
				// Only Snug and Standard instruments get a sound, chosen by whether a center
				// speaker exists; any other product type throws into the catch below, is logged,
				// and leaves _isPlayingTestSound set until StopTestSound.
				switch(config.ProductType) 
				{
					case ProductType.Snug:
					case ProductType.Standard:
						sound = SoundEnvironmentManager.FMODEventSystem.HasCenterSpeaker ? "TestCenter" : "TestRight";
						break;
					default:
						throw new Exception("Unhandled Instrument ProductType determination for custom / standard");
				}

				SoundEnvironmentManager.Instance.SpeechMappingSoundEnvironment.PlaySoundFromSingleSpeaker(
								sound,
								_speakerPosition);


				_calibrationCoordinator.SetTestPlaybackSoundDistance(side);
			}
			catch (Exception ex)
			{
				BasicLogManager.GetLogger(GetType()).Error("Eating exception during test sound playback, probably due to a 'sync write' of time constants and adjustment information");
				BasicLogManager.GetLogger(GetType()).Error(ex.Message);
				BasicLogManager.GetLogger(GetType()).Error(ex.StackTrace);		
			}
		}

		public void PlayCalibrationSound(Side side)
		{
			SideHelper sideHelper = new SideHelper(side);

			try
			{
				// A run already in progress wins: the call returns without touching mutes or
				// restarting the coordinator.
				if (_isPlayingCalibrationSound)
				{
					return;
				}

				_cancelledSide = new SideHelper();

				_isPlayingCalibrationSound = true;

				// For each side, pending updates are written synchronously and the old mute state
				// is recorded before muting, so StopCalibrationSound can put it back.
				_SavedMuteStates.Clear();
				foreach (Side sideIter in sideHelper.SingleSideIterator.Reverse())
				{
					CommServices.GetSideInterface<ISideConnectionServices>(sideIter).WritePendingUpdatesSynchronouslyForActiveSide();
					MuteSideManager muteSideManager = _model.FittingDataManager.GetInstrument(sideIter).MuteSideManager;
					_SavedMuteStates.Add(sideIter, muteSideManager.InstrumentMuted);
					muteSideManager.SetMuteState(true);
				}
				// Adaptive features and time constants are changed for the whole side selection,
				// which may be Both, not per single side.
				_model.TurnOffAllCurrentMemoryAdaptiveFeaturesForAllInstruments(sideHelper.Side);
				CommServices.GetInterface<ITimeConstantsServices>().SetAidToFastTimeConstants(sideHelper.Side);
				_calibrationCoordinator.StartProcess(sideHelper);
			}
			catch (Exception ex)
			{
				// The coordinator is null only if InitializeSpeechMappingSounds was never called;
				// the flag set above stays true, so StopCalibrationSound can still undo mutes
				// already applied.
				if (_calibrationCoordinator != null)
				{
					_calibrationCoordinator.Cancel(sideHelper.Side);
				}
				BasicLogManager.GetLogger(GetType()).Error("Eating exception during speech calibration, probably due to a 'sync write' of time constants and adjustment information");
				BasicLogManager.GetLogger(GetType()).Error(ex.Message);
				BasicLogManager.GetLogger(GetType()).Error(ex.StackTrace);		
			}
		}

		public void StopTestSound(Side side)
		{
			try
			{
				// Runs whether or not a test sound is playing, so Cancel can call it
				// unconditionally.
				CommServices.GetInterface<ITimeConstantsServices>().RestoreAidToOriginalTimeConstants(side);
			}
			catch (Exception ex)
			{
				BasicLogManager.GetLogger(GetType()).Error("Eating exception during time constant restoration, probably due to disconnect of an aid");
				BasicLogManager.GetLogger(GetType()).Error(ex.Message);
				BasicLogManager.GetLogger(GetType()).Error(ex.StackTrace);		
			}
			
			_isPlayingTestSound = false;
			SoundEnvironmentManager.Instance.SpeechMappingSoundEnvironment.Stop();
		}
		

		public void StopCalibrationSound(Side side)
		{

			// Returns early when no calibration run is active, which makes repeated stops
			// harmless.
			if (!_isPlayingCalibrationSound)
			{
				return;
			}
			_isPlayingCalibrationSound = false;
			// Adaptive features and time constants are restored before the sound and the process
			// stop, and the saved mute states come last.
			_model.RestoreAdaptiveFeatureAdjustmentsForAllCachedSides();
			try
			{
				CommServices.GetInterface<ITimeConstantsServices>().RestoreAidToOriginalTimeConstants(side);
			}
			catch (Exception ex)
			{
				BasicLogManager.GetLogger(GetType()).Error("Eating exception during time constant restoration, probably due to disconnect of an aid");
				BasicLogManager.GetLogger(GetType()).Error(ex.Message);
				BasicLogManager.GetLogger(GetType()).Error(ex.StackTrace);		
			}
			SoundEnvironmentManager.Instance.SpeechMappingSoundEnvironment.Stop();
			_calibrationCoordinator.StopProcess();

			// Keys and Values of the same unchanged dictionary enumerate in matching order, so
			// index i pairs each side with its own saved state.
			for (int index = 0; index < _SavedMuteStates.Count; index++)
			{
				_model.FittingDataManager.GetInstrument(_SavedMuteStates.Keys.ToList()[index]).MuteSideManager.SetMuteState(_SavedMuteStates.Values.ToList()[index]);
			}
			_SavedMuteStates.Clear();
		}

		/// <summary>
		/// Sides cancelled since the last Play call; each PlayTestSound or PlayCalibrationSound
		/// resets it to an empty helper.
		/// </summary>
		private SideHelper _cancelledSide;

		public void Cancel(Side side)
		{
			// Only Right, Left or Both are accepted; any other Side value throws before anything
			// is cancelled.
			if (side != Side.Right && side != Side.Left && side != Side.Both)
            {
				throw new System.Exception(string.Format(CultureInfo.InvariantCulture, "SpeechMappingSoundMediator -- Unable to cancel -- invalid side: {0}", side));
            }
			if (_cancelledSide == null) _cancelledSide = new SideHelper(side);

			// Sides accumulate across calls until the next Play call, and the coordinator is
			// cancelled for each side the helper's iterator yields, not just the one passed in.
			_cancelledSide.Add(side);
			foreach (var sideIter in _cancelledSide.SingleSideIterator.Reverse())
            {
				_calibrationCoordinator.Cancel(sideIter);
			}

			// Both stops run after the coordinator is cancelled; StopCalibrationSound does nothing
			// if no calibration run is active.
			StopTestSound(side);
			StopCalibrationSound(side);
		}
	}
}
