/*
 * Extends the REM operation contract for aided measurement: SetParameters takes the same three
 * values that the read-only properties expose, two events report data and completion, and settable
 * callbacks supply tolerance and mute handling.
 */
using System;
using Zenrovio.Hia.Audiology;
namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    public interface IRemAidedOperation : IRemOperation
    {
        # region Properties

        int MaxSoundLevel { get; }

        bool MeasureSoft { get; }

        bool MeasureLoud { get; }

        Func<IRemOperation, bool> AreWithinToleranceHandler { get; set; }

        Action<IRemOperation, bool> MuteHandler { get; set; }

        # endregion

        # region Events

        event RemMeasurementDataHandler DataReceived;

        event RemAidedMeasurementCompleteHandler MeasurementComplete;

        # endregion

        void SetParameters(int maxSoundLevel, bool measureSoft, bool measureLoud);
    }
}
