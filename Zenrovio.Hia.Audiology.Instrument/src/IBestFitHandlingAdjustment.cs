/*
 * Lets an adjustment set itself to its best fit setting for a pediatric group.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IBestFitHandlingAdjustment
    {
        void SetToBestFitSetting(PediatricGroup pediatricGroup);
    }
}
