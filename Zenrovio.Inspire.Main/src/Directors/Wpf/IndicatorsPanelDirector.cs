/*
 * Directs the indicators screen and acts as an IGenerateToneSequenceProvider. Tone requests are
 * forwarded to the GenerateToneSequenceManager of the fitting data manager. Sound availability
 * starts from the sound card check and drops to false when the FMOD event system reports a null
 * driver. The value is pushed to the view model when it changes and again on every activation.
 * AddServices creates the child container and registers this director in it and in the service
 * provider. CreateViewModel first applies the voice language preference, then resolves the view
 * model from that container, so AddServices must have run first. Dispose disposes the view model
 * if it is disposable and unsubscribes from FMOD.
 */
#region Module namespace references

using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.SoundEnvironments.FMOD;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Indicators;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.Main.MediaPlayer;

#endregion Module namespace references

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Indicators screen director
    /// </summary>
    [InheritedExport(typeof(IGenerateToneSequenceProvider))]
    class IndicatorsPanelDirector : NonGraphFittingScreenDirector, IGenerateToneSequenceProvider
    {
        #region Members

        IndicatorsView _MainPanel;

        #endregion

        #region CTOR

        /// <summary>
        /// Initializes a new instance of the IndicatorsPanelDirector class.
        /// </summary>
        /// <param name="controller">Inspire fitting controller</param>
        public IndicatorsPanelDirector(InspireFittingController controller)
            : base(controller)
        {
            // Initial availability comes from the sound card. After construction, this class only
            // ever lowers it to false.
            _soundAvailaible = VolumeController.IsSoundCardValid;

            try
            {
                // If subscribing throws, the error is logged and a speaker warning is shown.
                // Availability then keeps the sound card value.
                SoundEnvironmentManagerBase.Instance.FMODEventSystem_UsingNullDriver += new EventHandler(Instance_FMODEventSystem_UsingNullDriver);
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Error("Unable to initialize FMOD driver.  Likely caused by a speaker configuration.  See bug 135265", ex);
                SimpleCustomWpfMessageBox.Show(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.SPEAKERWARNING_NEW),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.SPEAKERWARNING_INFO));
            }
        }

        void Instance_FMODEventSystem_UsingNullDriver(object sender, EventArgs e)
        {
            _soundAvailaible = false;
            // With no view model yet, the flag is applied later by ActivateCurrentViewModel.
            if (CurrentViewModel != null)
                CurrentViewModel.SetSoundAvailiable(_soundAvailaible);
        }

        #endregion

        #region SimulationHearings Methods

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <returns>Indicators header.</returns>
        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.INDICATORS);
        }

        /// <summary>
        /// Creates the Lower Table content.
        /// </summary>
        /// <returns>Lower Table content</returns>
        protected override FrameworkElement CreateLowerContent()
        {
            // NaN width and height mean automatic sizing in WPF, so the view fills its host.
            _MainPanel = new IndicatorsView()
            {
                Width = double.NaN,
                Height = double.NaN
            };

            return _MainPanel;
        }

        public override void Dispose()
        {
            if (_MainPanel != null)
            {
                // The view model is disposed only when it implements IDisposable, then it is
                // detached.
                if (_MainPanel.DataContext is IDisposable)
                    ((IDisposable)_MainPanel.DataContext).Dispose();

                _MainPanel.DataContext = null;
                _MainPanel = null;
            }
            // A new delegate for the same method and target compares equal, so this removes the
            // handler added in the constructor.
            SoundEnvironmentManagerBase.Instance.FMODEventSystem_UsingNullDriver -= new EventHandler(Instance_FMODEventSystem_UsingNullDriver);
            base.Dispose();
        }

        protected override void AddServices(DataContextServiceProvider serviceProvider)
        {
            // The child container is built with the service provider. It holds this director as
            // IGenerateToneSequenceProvider so the view model resolved from it can import it.
            _Container = _Controller.CreateFittingChildContainer(serviceProvider);
            _Container.ComposeExportedValue<IGenerateToneSequenceProvider>(this);

            base.AddServices(serviceProvider);

            serviceProvider.AddService<IGenerateToneSequenceProvider>(this);
            serviceProvider.AddService<ICommunicationsServiceProvider>(State.FittingDataManager.CommServices);
        }

        /// <summary>
        /// Null when the base view model is not an IndicatorsViewModel.
        /// </summary>
        IndicatorsViewModel CurrentViewModel { get { return base.CurrentViewModel as IndicatorsViewModel; } }

        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            // The voice language adjustment is set before the view model is resolved.
            SetVoiceLanguageForSimulation();
            return _Container.GetExportedValue<IndicatorsViewModel>();
        }

        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
                CurrentViewModel.IsActive = true;

            // Assigned even when CurrentViewModel is null, which clears the view's data context.
            _MainPanel.DataContext = CurrentViewModel;

            if (CurrentViewModel != null)
                CurrentViewModel.SetSoundAvailiable(_soundAvailaible);

            base.ActivateCurrentViewModel();
        }

        protected override void DeActivateCurrentViewModel()
        {
            // Only IsActive is cleared. The DataContext stays on the panel until Dispose.
            if (CurrentViewModel != null)
                CurrentViewModel.IsActive = false;
        }

        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            // Only the data logging form of real ear measurement is turned off here. Every other
            // feature is decided by the base.
            if (feature == FittingFeatures.RealEarMeasurement_DataLogging)
                return false;

            return base.IsFeatureAvailable(feature);
        }

        #endregion

        #region IGenerateToneSequenceProvider Members

        public IFeatureCommandExecutor ToneSequenceGenerator
        {
            get { return GenerateToneSequenceManager.ToneSequenceGenerator; }
        }

        public void SetToneSequence(Side side, ToneSequence toneSequence)
        {
            GenerateToneSequenceManager.SetToneSequence(side, toneSequence);
        }


        #endregion

        #region Member Accessor


        /// <summary>
        /// Looked up through State on every access, not cached.
        /// </summary>
        GenerateToneSequenceManager GenerateToneSequenceManager { get { return State.FittingDataManager.GenerateToneSequenceManager; } }


        #endregion

        #region Helper Methods

        private void SetVoiceLanguageForSimulation()
        {
            // The left instrument is used unless its Instrument is null; in that case the right
            // instrument is used.
            FittingInstrument fittingInstrument = (_Controller.LeftInstrument.Instrument == null) ? _Controller.RightInstrument : _Controller.LeftInstrument;

            if (fittingInstrument.Source == FittingInstrumentSource.ModelProgrammable)
            {
                // Applies only to model-programmable instruments that have a "VoiceLanguage"
                // adjustment. The direct cast requires that adjustment to implement
                // IPositionAdjustment.
                IAdjustment voiceLanguageAdjustment = fittingInstrument.GetAdjustment("VoiceLanguage");

                if (voiceLanguageAdjustment != null)
                {
                    int NewVoiceLanguagePosition = CommonFittingDataFunctions.GetUserPreferenceVoiceLanguagePosition(fittingInstrument.Instrument);
                    ((IPositionAdjustment)voiceLanguageAdjustment).Position = NewVoiceLanguagePosition;
                }
            }
        }

        /// <summary>
        /// Shared between the FMOD handler and ActivateCurrentViewModel.
        /// </summary>
        bool _soundAvailaible;
        #endregion
    }
}
