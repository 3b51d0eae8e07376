/*
 * Plays a tone at a given frequency and level.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public interface IAudiometerManager
    {
        void PlayTone(int frequency, double level);
    }
}
