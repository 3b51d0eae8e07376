/*
 * Calculates tone levels for the indicator named by its identifier.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{ 
    public interface IIndicatorLevel
    {
        void CalculateToneLevels(IndicatorID indicatorId);
    }
}
