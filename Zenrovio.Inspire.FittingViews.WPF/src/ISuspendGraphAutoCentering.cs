/*
 * Flag that reads or sets whether graph auto-centering is suspended.
 */
namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface ISuspendGraphAutoCentering
    {
        bool IsGraphAutoCenteringSuspended
        {
            get;
            set;
        }
    }
}
