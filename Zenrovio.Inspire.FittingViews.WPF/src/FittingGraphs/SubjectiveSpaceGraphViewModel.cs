using System.ComponentModel.Composition;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Graph holding two overlays, the current bookmark curves and the original curves, both wired
    /// to this graph.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SubjectiveSpaceGraphViewModel : FittingGraphViewModel
    {
        /// <summary>
        /// Constructor for SubjectiveSpaceGraphViewModel
        /// </summary>
        /// <param name="vmContext">The FittingViewModelContext</param>
        [ImportingConstructor]
        public SubjectiveSpaceGraphViewModel(IFittingViewModelContext vmContext) : base(vmContext)
        {
        }
        
        // Here we can set the initial data for the associated ResponseCurveViewModel,
        // by requesting the data from SubjectiveSpaceCurveProvider. In this case, displaying the gain
        // curves associated with the currently bookmarked fitting
        [Import]
        public SubjectiveSpaceBookmarkResponseCurveViewModel CurrentBookmarkCurves { get; set; }
        
        [Import]
        public SubjectiveSpaceOriginalResponseCurveViewModel OriginalCurves { get; set; }

        /// <summary>
        /// Called by MEF immediately after all Imports are populated
        /// </summary>
        public override void OnImportsSatisfied()
        {
            // Both curve view models are imported by now, so they can be given this graph as their
            // owner here and not in the constructor.
            base.OnImportsSatisfied();
            this.CurrentBookmarkCurves.FittingGraphViewModel = this;
            this.OriginalCurves.FittingGraphViewModel = this;
        }
    }
}
