/*
 * Hosts the quick-fit screen. The view model is composed from a child container in which the
 * director exports itself as the visual cues service, and the main graph is decorated while the
 * screen is shown. The director is also the IWarningViewModel for the subjective-space warning
 * dialog. When the launch button view model raises CancelSpaceLaunchPrompt, a modal dialog opens
 * with this director. It reads the title, message and button texts from the director and writes
 * the Cancel flag back through it. The texts depend on birth-date validity and audiogram
 * asymmetry.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.QuickFit;
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace;
using Zenrovio.Inspire.Main.Dialogs;
using System;
using System.ComponentModel.Composition;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors
{
    public class WpfQuickFitPanelDirector : FittingMainDirector,IWarningViewModel
    {
        private QuickFitView _MainPanel;
        private System.ComponentModel.Composition.Hosting.CompositionContainer _Container;
        private IDecorator _AdjustmentDecorator;
        /// <summary>
        /// Holds the most recently opened warning dialog.
        /// </summary>
        private SubjectiveSpaceWarningDialog dlg;

        public WpfQuickFitPanelDirector(InspireFittingController controller) : base(controller) { }

        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringKeys.QuickFit_WpfLauncher_Title);
        }

        /// <summary>
        /// ClearValue removes locally set Width and Height so the panel's size comes from its style
        /// or the hosting layout.
        /// </summary>
        protected override System.Windows.FrameworkElement CreateLowerContent()
        {
            _MainPanel = new QuickFitView();
            _MainPanel.ClearValue(System.Windows.FrameworkElement.WidthProperty);
            _MainPanel.ClearValue(System.Windows.FrameworkElement.HeightProperty);
            return _MainPanel;
        }

        /// <summary>
        /// Disposes a disposable data context, detaches it and drops the panel, then disposes the
        /// container before the base runs.
        /// </summary>
        public override void Dispose()
        {
            if (_MainPanel != null)
            {
                if (_MainPanel.DataContext is IDisposable)
                {
                    ((IDisposable)_MainPanel.DataContext).Dispose();
                }
                _MainPanel.DataContext = null;
                _MainPanel = null;
            }
            if (_Container != null)
            {
                _Container.Dispose();
            }
            base.Dispose();
        }

        public override void Show()
        {
            if (_AdjustmentDecorator == null)
            {
                // The decorator is created once and reused; Hide checks it for null, so Hide is
                // harmless before any Show.
                _AdjustmentDecorator = _MainGraphDecorator.CreateWpfQuickFitPanelAdjustmentDecorator(this.VisualCuesMediatorManager);
            }

            this._AdjustmentDecorator.Decorate();
           
                base.Show();
           
        }
       
        
        public override void Hide() 
        { 
            base.Hide();

            if (_AdjustmentDecorator != null)
            {
                this._AdjustmentDecorator.UnDecorate();
            }
        }

        private QuickFitViewModel CurrentViewModel
        {
            get
            {
                return base.CurrentViewModel as QuickFitViewModel;
            }
        }
        protected override object CreateViewModel(System.IServiceProvider serviceProvider)
        {
           
           
                // A new child container is stored on each call, and this director is exported into
                // it so the view model's IVisualCuesMediatorService import resolves to it.
                _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);

                System.ComponentModel.Composition.AttributedModelServices.ComposeExportedValue<IVisualCuesMediatorService>(_Container, this);
                return _Container.GetExportedValue<QuickFitViewModel>();
            
          
        }
        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = true;
               
               
                // Subscribed on each activation and removed on each deactivation.
                CurrentViewModel.SubjectiveSpaceLaunchButtonViewModel.CancelSpaceLaunchPrompt += new EventHandler(SubjectiveSpaceLaunchButtonViewModel_CancelSpaceLaunchPrompt);
            }
            _MainPanel.DataContext = CurrentViewModel;
            base.ActivateCurrentViewModel();
        }
        protected override void DeActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = false;
                CurrentViewModel.SubjectiveSpaceLaunchButtonViewModel.CancelSpaceLaunchPrompt -= SubjectiveSpaceLaunchButtonViewModel_CancelSpaceLaunchPrompt;
            }
        }
        /// <summary>
        /// ShowDialog blocks until the dialog closes; the dialog gets this director as its
        /// IWarningViewModel.
        /// </summary>
        void SubjectiveSpaceLaunchButtonViewModel_CancelSpaceLaunchPrompt(object sender, EventArgs e)
        {
            dlg = new SubjectiveSpaceWarningDialog(this);
            dlg.ShowDialog();
        }
        /// <summary>
        /// set whether the launch button is clicked or Cancel button is clicked
        /// </summary>
        public bool Cancel
        {
            // Reads and writes the launch button view model's flag, so the dialog's choice is seen
            // there; it needs a current QuickFitViewModel.
            get
            {
                return CurrentViewModel.SubjectiveSpaceLaunchButtonViewModel.CancelSpaceLaunch;
            }
            set
            {
                CurrentViewModel.SubjectiveSpaceLaunchButtonViewModel.CancelSpaceLaunch = value;
            }
        }
        /// <summary>
        /// string to display which alerts the user for both asymmetry and invalid birthdate cases.
        /// </summary>
        public string TitleMessage
        {
            get
            {
                // The combined text wins when the birth date is invalid and the audiogram is
                // asymmetric and not OK. Otherwise birth date, then asymmetry, then empty. E.g.
                // valid birth date, IsAudiogramOK false and asymmetric gives the asymmetry title.
                CompressionSubjectiveSpaceLaunchButtonViewModel currentViewModel = CurrentViewModel.SubjectiveSpaceLaunchButtonViewModel;
                if (!BirthDateManager.IsValidForSubjectiveSpace() && !currentViewModel.IsAudiogramOK && currentViewModel.IsAudiogramAsymmetric)
                    return UITranslator.GetString("SoundSpace_AsymmetryAndBirthdateWarningMessage");
                else if (!BirthDateManager.IsValidForSubjectiveSpace())
                {
                    return UITranslator.GetString("SoundSpace_BirthDateWarningMessage");
                }
                else if (!currentViewModel.IsAudiogramOK && currentViewModel.IsAudiogramAsymmetric)
                    return UITranslator.GetString("SoundSpace_AsymmetryWarningMessage");
                else
                    return String.Empty;

            }
        }
        /// <summary>
        /// string to display which alerts the user for both asymmetry and invalid birthdate cases.
        /// </summary>
        public string MainMessage
        {
            get
            {
                // Uses the same order of checks as TitleMessage, so the two texts always describe
                // the same case.
                CompressionSubjectiveSpaceLaunchButtonViewModel currentViewModel = CurrentViewModel.SubjectiveSpaceLaunchButtonViewModel;
                if (!BirthDateManager.IsValidForSubjectiveSpace() && !currentViewModel.IsAudiogramOK && currentViewModel.IsAudiogramAsymmetric)
                    return UITranslator.GetString("SoundSpace_AsymmetryAndBirthdateMainMessage");
                else if (!BirthDateManager.IsValidForSubjectiveSpace())
                {
                    return UITranslator.GetString("SoundSpace_Warning_BirthDateMainMessage");
                }
                else if (!currentViewModel.IsAudiogramOK && currentViewModel.IsAudiogramAsymmetric)
                    return UITranslator.GetString("SoundSpace_AsymmetryMainMessage");
                else
                    return String.Empty;
            }
        }

        public string OKButtonText
        {
            // The caption is translated again on every read.
            get { return  UITranslator.GetString("SoundSpace_Warning_OKTitle"); }
        }
        public string CancelButtonText
        {
            get { return UITranslator.GetString("SoundSpace_Warning_CancelTitle"); }
        }
        protected override bool AreMemoriesIncompatible()
        {
                // Memories count as incompatible exactly when a binaural and dedicated music
                // conflict exists.
                return BinauralAndDedicatedMusicConflictExists();
        }
    }
}
