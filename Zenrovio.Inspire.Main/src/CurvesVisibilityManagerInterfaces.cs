// The visibility managers that the graphing data makes for the target and input-stimulus
// curve decorators, which dispose them; TargetCurvesVisibilityManager and ReportTargetCurvesVisibilityManager implement the
// first, InputStimulusCurvesVisibilityManager the second.
using System;

namespace Zenrovio.Inspire.Main
{
    public interface ITargetCurvesVisibilityManager : IDisposable
    {
    }

    public interface IInputStimulusCurvesVisibilityManager : IDisposable
    {
    }
}
