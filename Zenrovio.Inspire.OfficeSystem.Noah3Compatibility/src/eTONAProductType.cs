/*
 * Product kinds: left or right ear instrument, stock, or remote.
 */
namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    public enum eTONAProductType
    {
        Left_Ear_Instrument,

        Right_Ear_Instrument,

        Stock,
        Remote
    }
}
