/*
 * Event payload sent by the calibration coordinator. It always carries a side, plus either a final
 * calibration result or a progress snapshot, depending on which constructor built it; the other
 * stays null, so listeners can tell a completion event from a progress update by which property is
 * set.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    internal class CalibrationStatus : EventArgs
    {
        private Side _side;
        private SpeechMappingCalibrationResult _result;
        private SpeechMappingCalibrationProgressResult _progressResult;

        /// <summary>
        /// Chains to the side-only constructor first, which nulls both payloads, so ProgressResult
        /// stays null here.
        /// </summary>
        public CalibrationStatus(Side side, SpeechMappingCalibrationResult result) : this(side)
        {
            _result = result;
        }

        public CalibrationStatus(Side side)
        {
            _side = side;
            _result = null;
            _progressResult = null;
        }

        public CalibrationStatus(Side side, SpeechMappingCalibrationProgressResult progressResult) : this(side)
        {
            _progressResult = progressResult; 
        }

        public Side Side
        {
            get { return _side; }
        }

        public SpeechMappingCalibrationResult Result
        {
            get { return _result; }
        }

        public SpeechMappingCalibrationProgressResult ProgressResult
        {
            get { return _progressResult; }
            
        }
    }
}
