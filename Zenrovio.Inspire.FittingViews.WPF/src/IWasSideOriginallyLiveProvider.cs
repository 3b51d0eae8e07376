/*
 * Answers per side whether that side was originally live.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface IWasSideOriginallyLiveProvider
    {
        bool WasSideOriginallyLive( Side side );        
    }
}
