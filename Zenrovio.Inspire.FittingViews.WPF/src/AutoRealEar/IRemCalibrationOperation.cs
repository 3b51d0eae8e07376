/*
 * Calibration variant of the REM operation: SetParameters takes the value MaxSoundLevel exposes,
 * and DataReceived reports sorted data points per side.
 */
using Zenrovio.Hia.Audiology;
namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    public interface IRemCalibrationOperation : IRemOperation
    {
        # region Properties
        int MaxSoundLevel { get; }

        # endregion

        # region Events

        event RemCalibrationDataHandler DataReceived;

        # endregion

        void SetParameters(int maxSoundLevel);
    }
}
