/*
 * Speech mapping modes with distinct values 0 to 7. Unknown is 0, the default for an unset field.
 */
namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public enum SpeechMappingMode
    {
        Unknown = 0,
        Standard_Calibration = 1,
        Custom_Calibration = 2,
        Standard_Test = 3,
        Custom_Test = 4,
        // Names that Zenrovio.Inspire.Main uses.
        AIC = 5,
        Bone = 6,
        OL = 7,
    }
}
