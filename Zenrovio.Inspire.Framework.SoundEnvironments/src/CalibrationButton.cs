/*
 * Button codes stored as short. With implicit numbering, SpeakerVolume is 1 and ChannelVolume is
 * 2, so no member has the value 3.
 */
namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public enum CalibrationButton : short
    {
        Start = 0,
        SpeakerVolume,
        ChannelVolume,
        Cancel = 4,
        // Names that Zenrovio.Inspire.Main uses.
        Back = 5,
        Forward = 6,
        Help = 7,
        ToggleAction = 8,
    }
}
