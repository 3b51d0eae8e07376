/*
 * Decides for each fitting view whether a remote programming session may start on its own. The ten
 * views listed, such as test mode, receiver change and lock code entry, return false, and any view
 * not listed returns true.
 */
namespace Zenrovio.Inspire.Framework.MVC
{
  public static class FittingViewTypeExtensions
  {
    public static bool AllowsRemoteProgrammingSessionAutoLaunch(this FittingViewType view)
    {
      switch (view)
      {
        // Any view that is not listed falls through to the default branch and allows auto-launch,
        // so a new view that must block it has to be added to this case list.
        case FittingViewType.TestMode:
        case FittingViewType.SoundPoint:
        case FittingViewType.SoundPointTinnitus:
        case FittingViewType.ReceiverChangeInitial:
        case FittingViewType.ReceiverChange:
        case FittingViewType.IndicatorConflictResolution:
        case FittingViewType.HearingAidLockCode:
        case FittingViewType.HearingAidLockCodeEntry:
        case FittingViewType.ReceiverChangeDueToIncompleteReceiverChange:
        case FittingViewType.AcousticOptionsDueToIncompleteReceiverChange:
          return false;
        default:
          return true;
      }

    }
  }

}
