/*
 * Supplies the fitting comments text to the summary report, read once from the storage service at
 * construction.
 */
using System.ComponentModel.Composition;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingSummary
{
    /// <summary>
    /// NonShared gives each import its own instance, so each report reads the comments current when
    /// it is created.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FittingSummaryReportCommentsViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public FittingSummaryReportCommentsViewModel(IFittingCommentsStorageService fittingCommentsStorageService)
        {
            Comments = fittingCommentsStorageService.FittingComments;
        }

        public string Comments { get; }
    }
}
