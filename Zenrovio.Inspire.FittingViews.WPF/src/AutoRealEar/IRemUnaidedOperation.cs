/*
 * Unaided variant of the REM operation, with one level parameter set through SetParameters, a
 * settable mute callback and a measurement data event.
 */
using System;
using Zenrovio.Hia.Audiology;
namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    public interface IRemUnaidedOperation : IRemOperation
    {
        # region Properties

        int MaxSoundLevel { get; }

        Action<IRemOperation, bool> MuteHandler { get; set; }

        # endregion

        # region Events

        event RemMeasurementDataHandler DataReceived;

        # endregion

        void SetParameters(int maxSoundLevel);
    }
}
