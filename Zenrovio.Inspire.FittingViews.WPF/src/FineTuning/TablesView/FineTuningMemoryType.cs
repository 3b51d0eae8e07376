/*
 * Splits fine-tuning memories into music and non-music kinds.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public enum FineTuningMemoryType
    {
        NonMusic,
        Music
    }
}
