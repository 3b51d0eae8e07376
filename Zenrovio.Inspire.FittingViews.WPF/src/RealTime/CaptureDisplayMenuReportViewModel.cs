/*
 * Report-side variant of the capture display menu view model, working on one imported Side. It
 * exposes that side's last six captured composites as a view sorted newest first. It also reports
 * whether any captured curves are visible. Both members return empty answers (null or false) while
 * no capture manager is set.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    /// <summary>
    /// NonShared creation means each import gets its own instance, with its own imported Side.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CaptureDisplayMenuReportViewModel : CaptureDisplayMenuViewModel, IReportCapturesViewModel
    {
        [ImportingConstructor]
        public CaptureDisplayMenuReportViewModel(IRealTimeProvider realTimeProvider, IFittingViewModelContext context) : base(realTimeProvider, context)
        { }

        [Import]
        public Side Side { get; set; }

        public ICollectionView LastSixItemsView
        {
            get
            {
                // Returns null while no capture manager is set, so bindings get no items.
                if (RealTimeCaptureManager != null)
                {
                    var collectionView = CollectionViewSource.GetDefaultView(RealTimeCaptureManager.GetLastSixCompositeDataCollection(Side));
                    // Sorting on TimeStamp in descending order puts the newest capture first.
                    collectionView.SortDescriptions.Add(new SortDescription("TimeStamp", ListSortDirection.Descending)); 
                    return collectionView;
                }
                return null;
            }
        }

        /// <summary>
        /// Like LastSixItemsView, this checks RealTimeCaptureManager for null.
        /// </summary>
        public bool HasCaptures { get { return RealTimeCaptureManager != null && RealTimeCaptureManager.AreAnyCapturedCurvesVisible(Side); } } 
    }
}
