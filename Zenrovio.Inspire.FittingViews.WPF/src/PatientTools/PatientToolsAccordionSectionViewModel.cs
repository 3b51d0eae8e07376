using System;
using System.Globalization;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools
{
    /// <summary>
    /// Inherits from <see cref="AccordionSectionViewModel"/> and holds Labels/Type of View that is
    /// shown on the Patient Tools laternial tab.
    /// </summary>
    public class PatientToolsAccordionSectionViewModel : AccordionSectionViewModel
    {
        /// <summary>
        /// Default Ctr.
        /// </summary>
        public PatientToolsAccordionSectionViewModel(string label, string automationId, PatientToolsViewModel viewModel,
            FittingViewSubType fittingViewSubType)
            : base(false, automationId)
        {
            Label = label;
            ViewModel = viewModel;
            FittingViewSubType = fittingViewSubType;

            // Set IsSelected and IsExpanded using the view manager.
            var isSelected = viewModel.CurrentSubView == fittingViewSubType;
            IsSelected = isSelected;
            IsExpanded = isSelected;
        }

        /// <summary>
        /// Exposes the localized header labels.
        /// </summary>
        public string Label { get; private set; }

        public bool IsSelfCheck
        {
            get { return FittingViewSubType == FittingViewSubType.PatientToolsSelfCheck; }
        }

        public bool IsRemoteProgramming
        {
            get { return FittingViewSubType == FittingViewSubType.PatientToolsCloudProgramming; }
        }

        public bool IsAutoFallAlert
        {
            get { return FittingViewSubType == FittingViewSubType.PatientToolsFallManagement; }
        }

        public FittingViewSubType FittingViewSubType { get; private set; }

        /// <summary>
        /// Reference to the <see cref="PatientToolsViewModel"/> the header is attached to.
        /// </summary>
        public PatientToolsViewModel ViewModel { get; private set; }

        /// <summary>
        /// This method is inherited from IAccordionSectionViewModel.
        /// It is fired when this AccordionSectionViewModel is selected, allowing us
        /// to set the appropriate modes to the PatientToolsViewModel for this selected
        /// header.
        /// </summary>
        protected override bool OnSelected()
        {
            ViewModel.ChangeToSubView(FittingViewSubType);

            // Only allow the side selector to change if on Self Check.
            ViewModel.SetAllowSideChange(IsSelfCheck);

            // Remote programming and fall alert work binaurally; other sections restore the side
            // that was stored before forcing.
            if (ShouldForceBinauralSideSelection())
            {
                ViewModel.ForceSelectedSideToBinaural();
            }
            else
            {
                ViewModel.RestoreSelectedSideFromForcedBinaural();
            }

            // Track page visited for non-WPF sections of Patient Tools
            if(IsAutoFallAlert)
                Zenrovio.DataTracking.TrackData.ScreenVisited(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", ViewModel.GetType().Name, "AutoFallAlert"));

            return true;
        }

        private bool ShouldForceBinauralSideSelection()
        {
            switch(FittingViewSubType)
            {
                case FittingViewSubType.PatientToolsCloudProgramming:
                case FittingViewSubType.PatientToolsFallManagement:
                    return true;
            }
            return false;
        }
    }
}
