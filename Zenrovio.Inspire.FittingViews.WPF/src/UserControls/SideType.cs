/*
 * Classifies sides as Mixed, Single or None.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.UserControls
{
    public enum SideType
    {
        Mixed,
        Single,
        None
    }
}
