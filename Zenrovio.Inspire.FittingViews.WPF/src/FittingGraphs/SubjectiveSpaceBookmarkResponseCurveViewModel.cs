using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.ComponentModel.Composition;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Binds the gain curves from the current bookmark (as defined by SubjectiveSpaceCurveProvider) 
    /// to the FittingGraph, tracking 3 separate curves:
    /// 1) Soft 
    /// 2) Average 
    /// 3) Loud
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SubjectiveSpaceBookmarkResponseCurveViewModel: ResponseCurveViewModel
    {
        /// <summary>
        /// Set by the home button to show the original curves in place of the bookmark; any later
        /// bookmark change clears it.
        /// </summary>
        private bool _temporarilyDisplayOriginalCurves;
        
        [Import]
        public ISubjectiveSpaceCurveProvider CurveProvider;

        /// <summary>
        /// Constructor for SubjectiveSpaceBookmarkResponseCurveViewModel
        /// </summary>
        /// <param name="vmContext">The FittingViewModelContext</param>
        [ImportingConstructor]
        public SubjectiveSpaceBookmarkResponseCurveViewModel(IFittingViewModelContext vmContext): base(vmContext)
        {
        }

        public override void OnImportsSatisfied()
        {
            base.OnImportsSatisfied();

            // Set after the base imports are satisfied, which is assumed to create Soft, Average
            // and Loud.
            this.Soft.IsWholeCurveHighlighted = true;
            this.Average.IsWholeCurveHighlighted = true;
            this.Loud.IsWholeCurveHighlighted = true;
        }

        /// <summary>
        /// Called by the FittingViewModel when the view is active
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            this.CurveProvider.BookmarkChanged += this.CurveProviderBookmarkChanged;
            this.CurveProvider.HomeButtonClicked += OnHomeButtonClicked;
        }

        /// <summary>
        /// Called by the FittingViewModel when the view is not active
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();
            this.CurveProvider.BookmarkChanged -= this.CurveProviderBookmarkChanged;
            this.CurveProvider.HomeButtonClicked -= OnHomeButtonClicked;
        }
        
        #region Overridden Methods

        protected override IResponseCurves GetCurves()
        {
            // The flag decides which set GetCurves returns, so handlers must set it before calling
            // RefreshPoints.
            return _temporarilyDisplayOriginalCurves
                ? CurveProvider.GetOriginalCurves( Side )
                : CurveProvider.GetCurrentBookmarkCurves( Side );
        }

        #endregion

        #region Event handlers

        public void CurveProviderBookmarkChanged(object sender, EventArgs e)
        {
            // A new bookmark always cancels the temporary display of the original curves.
            _temporarilyDisplayOriginalCurves = false;
            RefreshPoints(false);
        }

        public void OnHomeButtonClicked(object sender, EventArgs e)
        {
            _temporarilyDisplayOriginalCurves = true;
            RefreshPoints(false);
        }
        #endregion
    }
}
