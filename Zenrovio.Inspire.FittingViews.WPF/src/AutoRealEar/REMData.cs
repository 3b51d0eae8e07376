using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    /// <summary>
    /// Measurement handler for REM aided operation.
    /// </summary>
    public delegate void RemAidedMeasurementCompleteHandler(IRemOperation operation, Side side, InputLevel level, bool isVerificationMeasurement = false);

    /// <summary>
    /// Data handler for the REM calibrate operation.
    /// </summary>
    public delegate void RemCalibrationDataHandler(IRemCalibrationOperation operation, Side side, SortedList<int, double> dataPoints);

    /// <summary>
    /// Measurement handler for the REM measurement operation.
    /// </summary>
    public delegate void RemMeasurementDataHandler(IRemOperation operation, Side side, SortedList<int, double> dataPoints, int inputLevel, InputLevel level = InputLevel.Average, bool isVerificationMeasurement = false, SortedList<int, double> speechRegionLower = null, SortedList<int, double> speechRegionUpper = null);

    /// <summary>
    /// Handler for the REM operation events.
    /// </summary>
    public delegate void RemOperationEventHandler(IRemOperation operation);
}
