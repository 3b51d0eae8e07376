/*
 * Lists the kinds of acoustic plumbing connector; Unspecified is the default zero value.
 */
namespace Zenrovio.Hia.Engineering
{
    public enum AcousticPlumbingConnector
    {
        Unspecified,
        NoConnector,
        AdultEarhook,
        PediatricEarhook,
        ThinTube,
        Hearing,
        Adapter
    }
}
