/*
 * Brings one indicator, chosen by identifier, in line with the current parameters.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{ 
    public interface IIndicatorRefreshFromParams
    {
        void SyncIndicatorWithParams(IndicatorID indicatorID);
    }
}
