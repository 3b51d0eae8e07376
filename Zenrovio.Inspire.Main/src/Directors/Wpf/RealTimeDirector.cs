/*
 * Runs the zSpeech Mapping screen as a fitting main director. It supplies a RealTimePanel as the
 * lower content, creates the panel's view model from a child composition container and binds it on
 * activation. While shown, and only if the media player is neither playing, paused nor open, it
 * switches the player's selection to the ISTS calibration file in the SoundView category. On Hide
 * it restores the earlier selection if SoundView is still selected. With the legacy graph
 * decorator it also raises and lowers a shared incompatible-window count around Show and Hide.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.FittingViews;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Main.Dialogs;
using System.Windows;
using Zenrovio.Inspire.Main.MediaPlayer;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.RealTime;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public class RealTimeDirector : FittingMainDirector
    {
        private RealTimePanel _MainPanel;
        private System.ComponentModel.Composition.Hosting.CompositionContainer _Container;
        /// <summary>
        /// Set on every Show and true only if Show took over the player selection; Hide reads it to
        /// decide whether to restore.
        /// </summary>
        private bool _IsControllingAudioFiles;
        /// <summary>
        /// Selection saved by Show so that Hide can put it back.
        /// </summary>
        private Category _AudioCategoryBeforeShow;
        private AudioFile _AudioFileBeforeShow;

        //********************************************************************/
        protected override string GetTitle()
        {
            // Returned as a literal, not looked up through UITranslator.
            return "zSpeech Mapping";
        }


        //********************************************************************/
        public RealTimeDirector(InspireFittingController controller)
            : base(controller)
        {
        }

        //********************************************************************/
        protected override System.Windows.FrameworkElement CreateLowerContent()
        {
            _MainPanel = new RealTimePanel();

            return _MainPanel;
        }


        //********************************************************************/
        public override void Show()
        {
            // Show increments and Hide decrements the singleton count under the same decorator
            // check, so the two must stay paired.
            if( _MainGraphDecorator is LegacyMainGraphDecorator)
            {
                Zenrovio.Shared.Controls.WPF.CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
            }


            base.Show();
            // Decided after base.Show. For example, if the player is paused, IsPlayingOrPaused is
            // true and the flag is false, so the current selection is left alone now and again on
            // Hide.
            _IsControllingAudioFiles = !MediaPlayerManager.Instance.IsPlayingOrPaused && !MediaPlayerManager.Instance.IsMediaPlayerShowing;
            if (_IsControllingAudioFiles)
            {
                _AudioCategoryBeforeShow = MediaPlayerManager.Instance.SelectedCategory;
                _AudioFileBeforeShow = MediaPlayerManager.Instance.SelectedAudioFile;

                // The category is switched before the file, and Hide restores them in the opposite
                // order.
                MediaPlayerManager.Instance.SelectedCategory = SoundViewCategory;
                MediaPlayerManager.Instance.SelectedAudioFile = CalibrationFile;
            }
        }

        //********************************************************************/
        public override void Hide()
        {
            if (_MainGraphDecorator is LegacyMainGraphDecorator)
            {
                Zenrovio.Shared.Controls.WPF.CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
            }

            base.Hide();
            // If the user moved to another category while the screen was shown, this check fails
            // and the user's choice is kept rather than replaced with the saved selection.
            if (_IsControllingAudioFiles && MediaPlayerManager.Instance.SelectedCategory == SoundViewCategory)
            {
                MediaPlayerManager.Instance.SelectedAudioFile = _AudioFileBeforeShow;
                MediaPlayerManager.Instance.SelectedCategory = _AudioCategoryBeforeShow;
            }
        }


        //********************************************************************/
        public override void Dispose()
        {
            // The panel's DataContext is the view model assigned in ActivateCurrentViewModel. It
            // is disposed if it is disposable, and the panel reference is dropped before the
            // container is disposed.
            if (_MainPanel != null)
            {
                if (_MainPanel.DataContext is IDisposable)
                    ((IDisposable)_MainPanel.DataContext).Dispose();

                _MainPanel.DataContext = null;
                _MainPanel = null;
            }

            if (_Container != null)
                _Container.Dispose();


            base.Dispose();
        }


        //********************************************************************/
        // Gets the current view model
        private RealTimePanelViewModel CurrentViewModel
        {
            get { return base.CurrentViewModel as RealTimePanelViewModel; }
        }

        //********************************************************************/
        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            // The as-cast yields null if serviceProvider is of another type. The container is kept
            // in a field so that Dispose can release it.
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            var result = _Container.GetExportedValue<RealTimePanelViewModel>();
            // Sound card validity is copied once, when the view model is created; nothing here
            // updates it afterwards.
            result.IsSoundCardValid = VolumeController.IsSoundCardValid;
            return result;
        }

        //********************************************************************/
        protected override void ActivateCurrentViewModel()
        {
            //Flag the view model that it is active
            if (CurrentViewModel != null)
                CurrentViewModel.IsActive = true;

            //Assign the viewmodel to the view
            _MainPanel.DataContext = CurrentViewModel;

            //Perform the shared view model activation tasks
            base.ActivateCurrentViewModel();
        }

        //********************************************************************/
        protected override void DeActivateCurrentViewModel()
        {
            //Flag the view model that it is not active
            if (CurrentViewModel != null)
                CurrentViewModel.IsActive = false;
        }

        /// <summary>
        /// Looked up by key on every access rather than cached, and CalibrationFile resolves
        /// through it, so both reflect whatever Categories holds at the time.
        /// </summary>
        private static Category SoundViewCategory
        {
            get
            {
                return MediaPlayerManager.Instance.Categories["SoundView"];
            }
        }

        private static AudioFile CalibrationFile
        {
            get
            {
                return 
                    SoundViewCategory.AudioFiles["ISTSCalibration"];
            }
        }
    }
}
