namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces
{
    /// <summary>
    /// A firmware parameter whose value SoundPoint tracks while the user moves in the space.
    /// </summary>
    public interface ISoundPointParameterView
    {
        int ParamID { get; }

        int ChannelIndex { get; }

        double ParamValue { get; set; }
    }
}
