/*
 * Exposes a readable and settable list of sound classes.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    public interface ISoundClassProvider
    {
        SoundClassList SoundClasses
        {
            get;
            set;
        }
    }
}
