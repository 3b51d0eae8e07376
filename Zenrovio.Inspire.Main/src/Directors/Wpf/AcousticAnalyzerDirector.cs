/*
 * Drives the acoustic analyzer fitting screen and chooses between a sound manager variant and the
 * plain acoustic analyzer variant. The choice is made once in the constructor from the
 * instruments' features. It fixes the title, the view built in CreateLowerContent and the view
 * model resolved in CreateViewModel. Activation sets the view model active and makes it the view's
 * data context. Deactivation clears the active flag before the base handles the rest.
 */
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Director for the acoustic analyzer screen.
    /// </summary>
    public class AcousticAnalyzerDirector: NonGraphFittingScreenDirector
    {
        /// <summary>
        /// Set once in the constructor; every later branch in this class reads it.
        /// </summary>
        bool _supportsSoundManager = false;
        UserControl _mainView;
        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticAnalyzerDirector" /> class.
        /// </summary>
        /// <param name="fittingController">The fitting controller.</param>
        public AcousticAnalyzerDirector(InspireFittingController fittingController)
            : base(fittingController)
        {
            // Support on either side is enough; a side with no instrument counts as unsupported
            // through the null-conditional and ?? false.
            if ((fittingController.LeftInstrument.Instrument?.Definition.SupportsAudiologyFeature(AudiologyFeature.SoundManagerAudibility) ?? false)
                || (fittingController.RightInstrument.Instrument?.Definition.SupportsAudiologyFeature(AudiologyFeature.SoundManagerAudibility) ?? false))
            {
                _supportsSoundManager = true;
            }
        }
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <returns></returns>
        protected override string GetTitle()
        {
            if (_supportsSoundManager)
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LANGStrId1644366);
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LANGStrId1643104);
        }

        /// <summary>
        /// Creates the sub panel.
        /// </summary>
        /// <returns></returns>
        protected override FrameworkElement CreateLowerContent()
        {
            if (_supportsSoundManager)
            {
                // NaN width and height leave the element sized by its WPF layout rather than at a
                // fixed size.
                _mainView = new SoundManagerView() { Width = Double.NaN, Height = Double.NaN };
            }
            else
            {
                _mainView = new AcousticAnalyzerView() { Width = Double.NaN, Height = Double.NaN };
            }

            return _mainView;
        }

        /// <summary>
        /// Gets the typed current view model.
        /// </summary>
        /// <value>The typed current view model.</value>
        private AdjustmentFittingViewModel CurrentAdjustmentFittingViewModel
        {
            get
            {
                // Null when the current view model is not an AdjustmentFittingViewModel.
                return CurrentViewModel as AdjustmentFittingViewModel;
            }
        }

        /// <summary>
        /// Creates the composition container.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns></returns>
        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {

            // The service provider is passed on only if it is a DataContextServiceProvider; for
            // any other type, the 'as' cast passes null.
            var container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            // Registered before resolving so the view model, resolved from this same container,
            // can import the value under that contract name.
            container.ComposeExportedValue("AllowCustomMemoriesInAcousticAnalyzer", true);
            _Container = container;
            if (_supportsSoundManager)
            {
                return container.GetExportedValue<SoundManagerViewModel>();
            }
            else
            {
                return container.GetExportedValue<AcousticAnalyzerViewModel>();
            }
        }

        /// <summary>
        /// Performs the activate.
        /// </summary>
        protected override void ActivateCurrentViewModel()
        {
            if (CurrentAdjustmentFittingViewModel != null)
            {
                CurrentAdjustmentFittingViewModel.IsActive = true;

            }
            // Assigned even when the cast yields null, which clears the view's data context;
            // CreateLowerContent must have run first so that _mainView is set.
            _mainView.DataContext = CurrentAdjustmentFittingViewModel;
        }

        /// <summary>
        /// Performs the deactivate.
        /// </summary>
        protected override void DeActivateCurrentViewModel()
        {
            if (CurrentAdjustmentFittingViewModel != null)
            {
                CurrentAdjustmentFittingViewModel.IsActive = false;
            }
            base.DeActivateCurrentViewModel();
        }

        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            // Conditional sound sample saving is always offered on this screen; every other
            // feature is decided by the base.
            if (feature.Equals(FittingFeatures.ConditionalSaveSoundSample))
                return true;
            return base.IsFeatureAvailable(feature);
        }
    }   
}
