using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Controls.General.WPF.Behaviors;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.CounselingTools;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.WaveForm;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.TechnicalToolbox;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Inspire.FittingViews.WPF.Survey;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// A non-graph fitting screen that hosts the survey view and switches its view model on and off
    /// as the screen is entered and left.
    /// </summary>
    public class SurveyDirector : NonGraphFittingScreenDirector 
    {
        /// <summary> The main view. </summary>
        private SurveyView _mainView;

        /// <summary>
        /// Initializes a new instance of the <see cref="SurveyDirector"/> class. 
        /// </summary>
        /// <param name="fittingController">The fitting controller.</param>
        public SurveyDirector(InspireFittingController fittingController): base(fittingController)
        {
        }

        #region FittingScreenDirectorBase

        /// <summary>
        /// Gets the title of the screen.
        /// </summary>
        /// <returns>
        /// The title of the screen.
        /// </returns>
        protected override string GetTitle()
        {
            // An empty title means this screen shows no heading text.
            return string.Empty;
        }

        /// <summary>
        /// Creates the lower content.
        /// </summary>
        /// <returns>The lower content of the screen.</returns>
        protected override FrameworkElement CreateLowerContent()
        {
            // NaN width and height are WPF's Auto size, so the view sizes to its content or the
            // space its container gives it instead of a fixed size.
            _mainView = new SurveyView {Width = Double.NaN, Height = Double.NaN};

            return _mainView;
        }  

        /// <summary>
        /// Gets the current view model.
        /// </summary>
        /// <value>
        /// The current view model as SurveyViewModel.
        /// </value>
        private SurveyViewModel CurrentViewModel
        {
            // The as cast yields null when the base view model is missing or of another type, so
            // callers must check for null before use.
            get { return base.CurrentViewModel as SurveyViewModel; }
        }

        /// <summary>
        /// Creates the view model.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>The SurveyViewModel.</returns>
        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            // The child container is kept in _Container so the view model it exports is resolved
            // from it; its services come from this provider only when it is a
            // DataContextServiceProvider, otherwise the cast yields null.
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            return _Container.GetExportedValue<SurveyViewModel>();
        }

       
        /// <summary>
        /// Activates  the current view model.
        /// </summary>
        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = true;
            }
            
            // DataContext is set even when CurrentViewModel is null, so a screen entered without a
            // SurveyViewModel leaves the view unbound rather than showing data from an earlier
            // view model.
            _mainView.DataContext = CurrentViewModel;
        }

        /// <summary>
        /// Deactivate the current view model.
        /// </summary>
        protected override void DeActivateCurrentViewModel()
        {
            // IsActive is cleared before the base deactivation runs, so the view model sees itself
            // inactive before any shared teardown.
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = false;
            }

            base.DeActivateCurrentViewModel();
        }
        
        /// <summary>
        /// Determines whether feature is available.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <returns>
        /// 	<c>true</c> if the specified feature is available; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            return base.IsFeatureAvailable(feature);
        }

        /// <summary>
        /// Determines whether enabling the current fitting circuits is compatible with the current Fitting Type.
        /// </summary>
        protected override bool AreCircuitsIncompatible()
        {
            // The survey sets no circuits, so it never reports a circuit incompatibility whatever
            // the fitting type.
            return false;
        }

        /// <summary>
        /// Determines whether enabling the current fitting circuits is compatible with the current Fitting Type.
        /// </summary>
        protected override bool BinauralAndCircuitsAreIncompatible()
        {
            // Likewise no binaural incompatibility is ever reported for this screen.
            return false;
        }
        #endregion
    }
}
