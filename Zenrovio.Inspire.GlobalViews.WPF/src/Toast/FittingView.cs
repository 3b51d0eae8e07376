/*
 * Two view choices; AutoPath is 0 and therefore the default.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public enum FittingView
    {
        AutoPath,
        Welcome
    }
}
