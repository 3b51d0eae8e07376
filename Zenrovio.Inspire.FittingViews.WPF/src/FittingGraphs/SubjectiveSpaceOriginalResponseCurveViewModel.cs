using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.ComponentModel.Composition;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Binds the original gain curves (as defined by SubjectiveSpaceCurveProvider) to the FittingGraph,
    /// tracking 3 separate curves:
    /// 1) Soft 
    /// 2) Average 
    /// 3) Loud
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SubjectiveSpaceOriginalResponseCurveViewModel : ResponseCurveViewModel
    {
        [Import]
        public ISubjectiveSpaceCurveProvider CurveProvider;

        /// <summary>
        /// Constructor for SubjectiveSpaceOriginalResponseCurveViewModel
        /// </summary>
        /// <param name="vmContext">The FittingViewModelContext</param>
        [ImportingConstructor]
        public SubjectiveSpaceOriginalResponseCurveViewModel(IFittingViewModelContext vmContext) : base(vmContext)
        {
        }

        /// <summary>
        /// Called by the FittingViewModel when the view is active
        /// </summary>
        protected override void SetActive()
        {
            // The base is activated before subscribing so handlers only fire once the base is
            // ready.
            base.SetActive();
            //Sets the correct curves whenever a new bookmark is selected
            this.CurveProvider.BookmarkChanged += this.CurveProviderBookmarkChanged;
        }

        /// <summary>
        /// Called by the FittingViewModel when the view is not active
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();
            this.CurveProvider.BookmarkChanged -= this.CurveProviderBookmarkChanged;
        }

        #region Overridden Methods

        protected override IResponseCurves GetCurves()
        {
            // Always the original curves, independent of which bookmark is selected.
            return CurveProvider.GetOriginalCurves(Side);
        }
        #endregion

        #region Event handlers

        public void CurveProviderBookmarkChanged(object sender, EventArgs e)
        {
            // The original curves are refreshed on bookmark change as well, keeping both overlays
            // redrawn together.
            RefreshPoints(false);
        }
        #endregion
    }
}
