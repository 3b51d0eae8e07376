/*
 * Declares the interface for running real-ear measurement on a left and right instrument together,
 * with its progress stages and a flags result. Callers subscribe to ProgressEvent to follow the
 * REMProgressID stages, and can call CancelOperation to stop a run.
 */
#region using section
using System;

using Zenrovio.Hia.Engineering.Firmware;
#endregion

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// Both ears passing gives LeftPassed | RightPassed = 3; 0 means neither passed.
    /// </summary>
    [Flags]
    public enum REMResult
    {
        LeftPassed = 1 << 0,
        RightPassed = 1 << 1,
    }

    /// <summary>
    /// Implicit values 0 to 8 in declaration order, from Idle to UpdatingInstrument.
    /// </summary>
    public enum REMProgressID
    {
        Idle,
        CapturingState,
        InitializingMeasurement,
        PerformingREM,
        ReadingData,
        CalculatingSpectrum,
        TestingSpectrum,
        CalculatingRECD,
        UpdatingInstrument
    }

    public delegate void REMProgressEventHandler(object sender, REMProgressEventArgs e);

    public interface IREMOrchestrator
    {
        void Run( InstrumentCommDef leftInstrument, InstrumentCommDef rightInstrument);

        /// <summary>
        /// The three enable flags pair in order with the three levels: soft, average, loud.
        /// </summary>
        void Run(InstrumentCommDef leftInstrument,
                 InstrumentCommDef rightInstrument,
                 bool softLevelEnable,
                 bool averageLevelEnable,
                 bool loudLevelEnable,
                 double softLevel,
                 double averageLevel,
                 double loudLevel);
        void CancelOperation();
        event REMProgressEventHandler ProgressEvent;
    }
}
