/*
 * Per-side state machine that logs input samples by sound position into a
 * SpeechMappingCalibrationResult and decides when the side stops gathering. It starts InProgress.
 * A position average that reaches the stop threshold, or an outside Done or Cancelled state,
 * writes the result's log file once and moves the side to Logged; after that every call just
 * returns Logged.
 */
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.SoundEnvironments;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    internal class SpeechMappingCalibrationSideCoordinator
    {
        private int[] _inputLevels;
        /// <summary>
        /// Largest of the input levels, e.g. 75 for 60, 65, 70, 75; used as the second stop bound.
        /// </summary>
        private int _highestInputLevel = int.MinValue;
        
        private GatherState _gatherCompleteState = GatherState.InProgress;

        private Side _side;
        private SpeechMappingCalibrationResult _result;

        public SpeechMappingCalibrationSideCoordinator(Side side, FittingModel model, int[] inputLevels)
        {
            _side = side;
            _result = new SpeechMappingCalibrationResult(side, inputLevels, model);
            _inputLevels = inputLevels;
            foreach (int i in inputLevels)
            {
                if (_highestInputLevel < i)
                    _highestInputLevel = i;
            }
        }

        private int HighestInputLevel
        {
            get { return _highestInputLevel; }
        }

        public GatherState GatherCalibrationData(double inputLevelDBSPL, int targetInputLevel, float position, bool checkForHighestInputValue)
        {
            GatherState state = _gatherCompleteState;
            switch (state)
            {
                
                case GatherState.Logged:
                    return GatherState.Logged;
                 
                case GatherState.Done: // fall through
                case GatherState.Cancelled: // fall through
                    _result.WriteLogFile();
                    SetGatherCompleteState(GatherState.Logged);
                    return GatherState.Logged;
               
                case GatherState.InProgress:
                    LevelData levelDataReference =  _result.Log(position, inputLevelDBSPL, targetInputLevel);
                    
                    
                    // Stops when the running average at this position reaches target + 3 or
                    // highest + 7. For example, a target of 65 stops at 68 dB SPL, well before 75
                    // + 7 = 82.
                    if (levelDataReference.AverageLevel >= (targetInputLevel + 3) || levelDataReference.AverageLevel >= (HighestInputLevel + 7))
                    {

                        _result.WriteLogFile();
                        SetGatherCompleteState(GatherState.Logged);
                        return GatherState.Logged;
                    }
                    else
                        return GatherState.InProgress;

                // Any other state gathers nothing and reports InProgress.
                default:
                    return GatherState.InProgress;
            }
        }

        internal SpeechMappingCalibrationResult CalibrationResult
        {
            get { return _result; }
        }

        public void SetGatherCompleteState(GatherState gatherState)
        {
            // Keeps Logged when the timer later marks the side Done at the end of the positions,
            // so the log file is not written a second time.
            if (_gatherCompleteState == GatherState.Logged && gatherState == GatherState.Done)
            {  // already logged the completion - don't write the same event again
                return;
            }
            _gatherCompleteState = gatherState;
        }
    }
}
