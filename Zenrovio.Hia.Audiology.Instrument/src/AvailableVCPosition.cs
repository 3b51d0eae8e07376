/*
 * Lists the VC position layouts, with Undefined as the zero default. In each name the total equals
 * decrease plus increase plus one, so 3+3+1 gives SevenPositions.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum AvailableVCPosition
    {
        Undefined,
        SevenPositions_3Decrease3Increase,
        SixPositions_3Decrease2Increase,
        FivePositions_3Decrease1Increase,
        FourPositions_3Decrease0Increase,
        SixPositions_2Decrease3Increase,
        FivePositions_1Decrease3Increase,
        FourPositions_0Decrease3Increase,
        FivePositions_2Decrease2Increase,
        FourPositions_2Decrease1Increase,
        ThreePositions_2Decrease0Increase,
        FourPositions_1Decrease2Increase,
        ThreePositions_0Decrease2Increase,
    }
}
