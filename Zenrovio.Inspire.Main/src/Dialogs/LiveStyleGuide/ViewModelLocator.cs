namespace Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide
{
    public class ViewModelLocator
    {
        /// <summary>
        /// Static, so every locator instance shares one view model.
        /// </summary>
        private static StyleGuideViewModel _styleGuideViewModel;

        public ViewModelLocator()
        {
            CreateStyleGuideViewModel();
        }

        public StyleGuideViewModel StyleGuideViewModel
        {
            get
            {
                return StyleGuideViewModelStatic;
            }
        }

        public static StyleGuideViewModel StyleGuideViewModelStatic
        {
            get
            {
                if (_styleGuideViewModel == null)
                {
                    CreateStyleGuideViewModel();
                }

                return _styleGuideViewModel;
            }
        }

        /// <summary>
        /// Provides a deterministic way to create the StyleGuide ViewModel.
        /// </summary>
        public static void CreateStyleGuideViewModel()
        {
            // Creates an instance only when none exists; repeated calls keep the same one.
            if (_styleGuideViewModel == null)
            {
                _styleGuideViewModel = new StyleGuideViewModel();
            }
        }

        /// <summary>
        /// Provides a deterministic way to delete the StyleGuide ViewModel.
        /// </summary>
        public static void ClearStyleGuideViewModel()
        {
            // Requires an existing view model. The next access afterwards builds a new one and
            // reloads the skin files from disk.
            _styleGuideViewModel.Cleanup();
            _styleGuideViewModel = null;
        }

        /// <summary>
        /// Cleans up all the resources.
        /// </summary>
        public static void Cleanup()
        {
            ClearStyleGuideViewModel();
        }
    }
}
