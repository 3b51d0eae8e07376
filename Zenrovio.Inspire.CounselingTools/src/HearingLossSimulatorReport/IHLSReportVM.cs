/*
 * Read-only data the report view model provides: per-ear captions, the current ear side and a
 * normal-audiogram flag.
 */
namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulatorReport
{
    public interface IHLSReportVM
    {
        string ArticulationIndexTextRight { get; }

        string ArticulationIndexTextLeft { get; }

        Hia.Audiology.Side CurrentSide { get; }

        string AudiogramTextLeft { get; }

        string AudiogramTextRight { get; }

        bool NormalAudiogramChecked { get; }
    }
}
