/*
 * Values 1 to 3 have OCL not engaged and 4 to 6 have it engaged. Each group runs expansion,
 * middle, compression, so subtracting 3 maps engaged to not engaged.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    public enum HearingAidState
    {
        NotInitialized               = 0,
        MECInExpansionOCLNotEngaged  = 1,
        MECInMiddleOCLNotEngaged     = 2,
        MECInCompressionOCLNotEngaged         = 3,                
        MECInExpansionOCLEngaged     = 4,
        MECInMiddleOCLEngaged        = 5,
        MECInCompressionOCLEngaged = 6,
    }
}
