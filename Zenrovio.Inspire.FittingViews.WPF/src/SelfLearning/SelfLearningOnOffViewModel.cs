/*
 * View model for the self-learning on/off switch that adds only a visibility flag to its base
 * adjustment view model. MEF exports it as ISelfLearningOnOffViewModel and creates a new instance
 * for each import.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    [Export(typeof(ISelfLearningOnOffViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelfLearningOnOffViewModel : SelfLearningOnOffAdjustmentViewModel, ISelfLearningOnOffViewModel
    {
        private bool _isVisible;

        [ImportingConstructor]
        public SelfLearningOnOffViewModel(IFittingViewModelContext context): base(context)
        {
            // Starts hidden; SelfLearningViewModel shows it when the all-memories selection is
            // made.
            this.IsVisible = false;
        }

        public bool IsVisible
        {
            get { return this._isVisible; }
            set
            {
                // Change notification is raised only when the value actually changes.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }
    }
}
