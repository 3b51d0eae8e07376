/*
 * Asks an adjustment whether its compression can still be increased.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface ICompressionRatioSupportingAdjustment
    {
        bool CanCompressFurther();
    }
}
