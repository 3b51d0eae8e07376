/*
 * A calibration element that accepts a CalibrationVisitor, in the style of the visitor pattern.
 */
using System;

namespace Zenrovio.Inspire.Main.SpeechMapping.CalibrationProcess
{
    /// <summary>
    /// GC only
    /// </summary>
    internal interface ICalibrationDoor
    {
        void Accept(CalibrationVisitor visitor);
    }
}
