/*
 * Internal, so code outside this assembly cannot name these request kinds.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    internal enum RealTimeRequestType
    {
        Fitting,
        DemoRoom,
        SoundCalibration
    }
}
