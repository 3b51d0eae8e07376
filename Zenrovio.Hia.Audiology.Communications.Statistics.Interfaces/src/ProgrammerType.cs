/*
 * Lists programmer hardware kinds as explicit int values, with zero meaning an unknown programmer.
 */
namespace Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces
{
    public enum ProgrammerType : int
    {
        Unknown = 0,
        SHARC = 1,
        SpeedPort = 2,
        HiPro = 3,
        NOAHlink = 4,
        CompactFlash = 5,
        BLEProgrammer = 6,
        Sharc2Programmer = 7
    }
}
