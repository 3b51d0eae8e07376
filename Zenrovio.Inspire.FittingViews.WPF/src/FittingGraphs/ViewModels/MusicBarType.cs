/*
 * Internal choice between quick fit and fine-tuning music bars.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ViewModels
{
    internal enum MusicBarType
    {
        QuickFit,
        FineTuning
    }
}
