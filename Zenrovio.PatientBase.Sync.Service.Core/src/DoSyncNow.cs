namespace Zenrovio.PatientBase.Sync.Service
{
    /// <summary>
    /// The work the scheduler runs on each tick.
    /// </summary>
    public delegate void DoSyncNow();
}
