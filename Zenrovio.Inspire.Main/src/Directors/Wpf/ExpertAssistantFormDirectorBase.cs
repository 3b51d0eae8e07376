using Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// An abstract class that aids in the creation of the
    /// ExpertAssistantAdvancedFormDirector and the
    /// ExpertAssistantStandardFormDirector.
    /// This class shares common functionality between the two.
    /// </summary>
    internal abstract class ExpertAssistantFormDirectorBase : FittingMainDirector
    {
        /// <summary>
        /// The bottom-of-dialog content.
        /// </summary>
        protected UserControl _view;

        /// <summary>
        /// Sets up the ExpertAssistantFormDirectorBase.
        /// </summary>
        public ExpertAssistantFormDirectorBase(InspireFittingController controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Called when the director need to set up child controls.
        /// </summary>
        protected override void ActivateCurrentViewModel()
        {
            // Only expert-assistant view models have an IsActive flag to set; any view model,
            // whatever its type, is still set as the view's data context.
            if (CurrentViewModel is ExpertAssistantViewModel)
            {
                (CurrentViewModel as ExpertAssistantViewModel).IsActive = true;
            }

            // This requires CreateLowerContent to have run first, because _view is null until
            // then.
            this._view.DataContext = CurrentViewModel;
        }

        /// <summary>
        /// Called when the director needs to dispose child controls.
        /// </summary>
        protected override void DeActivateCurrentViewModel()
        {
            if (CurrentViewModel is ExpertAssistantViewModel)
            {
                (CurrentViewModel as ExpertAssistantViewModel).IsActive = false;
            }
        }

        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.T195_ExpertAssistant);
        }

        /// <summary>
        /// Memories count as incompatible exactly when a binaural and dedicated music conflict
        /// exists.
        /// </summary>
        protected override bool AreMemoriesIncompatible()
        {
            return BinauralAndDedicatedMusicConflictExists();
        }
    }
}
