// The colour of the audiogram that an icon of Zenrovio.Inspire.CounselingTools's SoundIconCheckBox goes with; Green switches the icon to the "Images2" artwork.
namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// The colours of the program's colour schemes. Red is the default.
    /// </summary>
    public enum ColorSchemeColors
    {
        Red,
        Green
    }
}
