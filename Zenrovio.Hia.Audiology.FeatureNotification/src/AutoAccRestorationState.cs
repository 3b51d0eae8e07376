/*
 * Lists three restore levels: do not restore, restore partially, restore fully.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public enum AutoAccRestorationState
    {
        DoNotRestoreState,
        RestorePartialState,
        RestoreFullState
    }
}
