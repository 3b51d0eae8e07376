namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Why a cursor is shown. CursorWaitManager and ApplicationCursorManager count set and
    /// restore calls per value, so each caller restores the value it set; several values share
    /// one mouse cursor (see ApplicationCursorManager.GetCursor).
    /// </summary>
    public enum CursorType
    {
        Default,
        Arrow,
        AppStarting,
        AppLoading,
        AppWorkingInBackground,
        Blocked,
        BlockingProcess,
        Busy,
        Caution,
        General,
        AppWait,
        HourGlass,
        Hourglass,
        LOADINGAPPLICATION,
        Progress_Wait,
        Wait,
        WaitCursor,
        Waiting,
        Working,
        WorkInProgress
    }
}
