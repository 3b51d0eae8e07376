/*
 * Lets callers read and change the current side for data logging.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public interface ISideSwitchingSupport
    {
        Side CurrentSide
        {
            get;
            set;
        }
    }
}
