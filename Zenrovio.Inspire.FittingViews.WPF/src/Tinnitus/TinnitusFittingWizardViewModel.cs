// The tinnitus fitting wizard's view model, for Zenrovio.Inspire.FittingViews.WPF's information popup and Zenrovio.Inspire.Main's wizard director.
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus
{
    /// <summary>
    /// Data context of the tinnitus fitting wizard view, whose information popup is open while
    /// ShowInformationPopup is true.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TinnitusFittingWizardViewModel : BinauralFittingViewModel
    {
        private bool _showInformationPopup;

        [ImportingConstructor]
        public TinnitusFittingWizardViewModel(IFittingViewModelContext context)
            : base(context)
        {
        }

        public bool ShowInformationPopup
        {
            get { return _showInformationPopup; }
            set { SetProperty(ref _showInformationPopup, value, () => ShowInformationPopup); }
        }

        /// <summary>
        /// Asks the wizard's owner to close it; WasCanceled tells a cancel (the wizard's changes are rolled back)
        /// from an apply.
        /// </summary>
        public class CloseRequestedEventArgs : EventArgs
        {
            public CloseRequestedEventArgs(bool wasCanceled)
            {
                WasCanceled = wasCanceled;
            }

            public bool WasCanceled { get; private set; }
        }

        public event EventHandler<CloseRequestedEventArgs> CloseRequested;

        public ICommand ApplyCommand
        {
            get { return new DelegateCommand(o => CloseRequested?.Invoke(this, new CloseRequestedEventArgs(false))); }
        }

        public ICommand CancelCommand
        {
            get { return new DelegateCommand(o => CloseRequested?.Invoke(this, new CloseRequestedEventArgs(true))); }
        }

        public FittingGraphViewModel RightFittingGraphViewModel { get; set; }

        public FittingGraphViewModel LeftFittingGraphViewModel { get; set; }

        public bool IsRightSupported { get; set; }

        public bool IsLeftSupported { get; set; }

        /// <summary>
        /// Mutes or unmutes the hearing aids of the supported sides.
        /// </summary>
        public bool IsHearingAidMicMuted
        {
            get { return Instruments.Any(fi => fi.MuteSideManager.InstrumentMuted); }
            set
            {
                foreach (FittingInstrument fi in Instruments)
                {
                    fi.MuteSideManager.SetMuteState(value);
                }
                RaisePropertyChanged(() => IsHearingAidMicMuted);
            }
        }

        /// <summary>
        /// Recomputes every memory's stimulus shape options from the measured levels.
        /// </summary>
        public void RefreshStimulusShapeOptions()
        {
            foreach (FittingInstrument fi in Instruments.Where(fi => fi.Instrument != null))
            {
                ITinnitusFeature feature = fi.Instrument.GetFeature<ITinnitusFeature>();
                foreach (var memory in fi.Instrument.GetAllMemories())
                {
                    feature.UpdateStimulusShapeOptions(memory.MemoryIndex);
                }
            }
        }

        /// <summary>
        /// Writes the measured detection and masking levels of every band to the instruments.
        /// </summary>
        public void SetFinalMDLsAndMMLs()
        {
            foreach (FittingInstrument fi in Instruments.Where(fi => fi.Instrument != null))
            {
                ITinnitusFeature feature = fi.Instrument.GetFeature<ITinnitusFeature>();
                int band = 0;
                foreach (double level in feature.GetMinimumDetectionLevels().ToList())
                {
                    feature.SetActualMinimumDetectionLevel(band++, level);
                }
                band = 0;
                foreach (double level in feature.GetMinimumMaskingLevels().ToList())
                {
                    feature.SetActualMinimumMaskingLevel(band++, level);
                }
            }
        }

        /// <summary>
        /// Shapes the current memory's stimulus to the measured levels on each side that allows a custom shape.
        /// </summary>
        public void TrySetCustomShape()
        {
            foreach (FittingInstrument fi in Instruments.Where(fi => fi.Instrument != null))
            {
                ITinnitusFeature feature = fi.Instrument.GetFeature<ITinnitusFeature>();
                if (feature.CanSetCustomShapedStimulus)
                {
                    feature.ForceBandAdjustmentsToCustomShapedLevels(fi.CurrentMemoryIndex);
                }
            }
        }
    }
}
