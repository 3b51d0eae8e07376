// Stand-in for the NAL-NL2 prescription library wrapper, which no registry serves: the library's setting values, with only the members the callers name.
namespace Zenrovio.Hia.Audiology.NL2Wrapper
{
    /// <summary>
    /// The compression speed of SetCompSpeed (fast is 1, as the callers pass it as a number).
    /// </summary>
    public enum CompSpeedNl2
    {
        Fast = 1
    }

    /// <summary>
    /// Adult or child for SetAdultChild (adult is 0, as the callers pass it as a number).
    /// </summary>
    public enum AdultChildNl2
    {
        Adult = 0
    }
}
