/*
 * View model that lets the user pick between a tinnitus mode and an amplification mode for
 * SoundPoint, based on which audiology features the left and right instrument definitions support.
 * The chosen mode is kept in two opposite flags, copied into the static
 * SubjectiveSpacePanelDirector.IsTinnitus, and announced through SoundPointTypeChanged. While the
 * view model is active, it listens to the fitting model's memory changes so bindings on
 * IsCloudFittingOrCustomMemory refresh. Its commands set static director state and then navigate
 * the app controller to a fitting view.
 */
using System;
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace ;
using Zenrovio.Shared.Controls.WPF;
using System.ComponentModel.Composition;

namespace Zenrovio.Inspire.Main.SoundPoint
{
    public class SoundPointViewModel : ViewModelBase
    {
        #region Fields

        #endregion

        #region Data/Context


        #region commands
        /// <summary>
        /// The feature getters tolerate a null controller, but SetActive and SetInactive
        /// dereference it, so those require a controller to have been passed in.
        /// </summary>
        private InspireFittingController _controller;
        public System.Windows.Input.ICommand PCCommand { get; private set; }
        public System.Windows.Input.ICommand iPadCommand { get; private set; }
        public System.Windows.Input.ICommand SelectAmpCommand { get; private set; }
        public System.Windows.Input.ICommand SelectTinCommand { get; private set; }
        public System.Windows.Input.ICommand NavigateToTinnitusCommand { get; private set; }
        /// <summary>
        /// Both setters keep these two flags opposite to each other.
        /// </summary>
        private bool _isForTinnitus;
        private bool _isForAmplification;
        #endregion

        #region properties

        /// <summary>
        /// True when at least one side's instrument definition supports both SubjectiveSpace and
        /// OptionsTinnitus. A side with no instrument wrapper or no Instrument counts as
        /// unsupported. Example: if the left side supports only OptionsTinnitus and the right
        /// supports both, the first check fails and the second returns true.
        /// </summary>
        public bool InstrumentsSupportMultipleSoundPointOptions
        {

            get
            {
                if (_controller != null &&
                    _controller.LeftInstrument != null && _controller.LeftInstrument.Instrument != null &&
                    _controller.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SubjectiveSpace) &&
                    _controller.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OptionsTinnitus))
                {
                    return true;
                }

                if (_controller != null &&
                _controller.RightInstrument != null && _controller.RightInstrument.Instrument != null &&
                    _controller.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SubjectiveSpace) &&
                    _controller.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OptionsTinnitus))
                {
                    return true;
                }

                return false;

                
            }
        }
        /// <summary>
        /// Requires only OptionsTinnitus on either side, unlike
        /// InstrumentsSupportMultipleSoundPointOptions, which also needs SubjectiveSpace.
        /// </summary>
        public bool EitherSideSupportsSoundPoint
        {

            get
            {
                if (_controller != null &&
                    ((_controller.LeftInstrument != null && _controller.LeftInstrument.Instrument != null &&
                    _controller.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OptionsTinnitus))
                    || (_controller.RightInstrument != null && _controller.RightInstrument.Instrument != null &&
                    _controller.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OptionsTinnitus))))
                {
                    return true;
                }

                return false;


            }
        }
        /// <summary>
        /// SetActive and SetInactive must alternate, so the handler is attached once while active
        /// and removed on deactivation.
        /// </summary>
        protected override void SetActive()
        {
            _controller.FittingModel.MemoryChanged += FittingModel_MemoryChanged;
            base.SetActive();
        }

        protected override void SetInactive()
        {
            _controller.FittingModel.MemoryChanged -= FittingModel_MemoryChanged;
            base.SetInactive();
        }

        /// <summary>
        /// Reads false when there is no controller.
        /// </summary>
        public bool IsCloudFitting { get { return _controller?.Model.IsCloudFitting ?? false; } }

        /// <summary>
        /// Filled by MEF composition when a container composes this object.
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }
        /// <summary>
        /// When a controller exists, both LeftInstrument and RightInstrument must be non-null. A
        /// side with no current memory counts as not custom.
        /// </summary>
        public bool IsCloudFittingOrCustomMemory
        {
            get
            {
                bool leftIsCustomMemory = false, rightIsCustomMemory = false;
                if (_controller != null)
                {
                    leftIsCustomMemory = _controller.LeftInstrument.CurrentMemory?.IsCustomMemory ?? false;
                    rightIsCustomMemory = _controller.RightInstrument.CurrentMemory?.IsCustomMemory ?? false;
                }
                return IsCloudFitting || leftIsCustomMemory || rightIsCustomMemory;
            }
        }

        /// <summary>
        /// The memory index and side are ignored, so any memory change on either side re-raises the
        /// combined property.
        /// </summary>
        private void FittingModel_MemoryChanged(int memoryIndex, Side side)
        {
            RaisePropertyChanged(() => IsCloudFittingOrCustomMemory);
        }

        /// <summary>
        /// Raised with null event args at the end of either mode setter.
        /// </summary>
        public event EventHandler SoundPointTypeChanged;

        /// <summary>
        /// When neither side supports OptionsTinnitus, the getter is forced to true whatever the
        /// stored flag says.
        /// </summary>
        public bool IsForTinnitus
        {
            get
            {
                if (!EitherSideSupportsSoundPoint)
                {
                    return true;
                }
                else
                {
                    return _isForTinnitus;
                }
            }
            // The order is: store the value, flip the opposite flag, push the value to the static
            // director, raise both properties so bindings for both radio-style choices refresh,
            // then fire the event.
            set
            {
                _isForTinnitus = value;
                _isForAmplification = !_isForTinnitus;
                SubjectiveSpacePanelDirector.IsTinnitus = value;
                RaisePropertyChanged(() => IsForTinnitus);
                RaisePropertyChanged(() => IsForAmplification);
                if(SoundPointTypeChanged !=null)
                {
                    SoundPointTypeChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Forced to false when SoundPoint is unsupported, matching the forced true from
        /// IsForTinnitus.
        /// </summary>
        public bool IsForAmplification
        {
            get
            {
                if (!EitherSideSupportsSoundPoint)
                {
                    return false;
                }
                else
                {
                    return _isForAmplification;
                }
            }
            // Mirrors the IsForTinnitus setter; the director receives the inverse, because its
            // flag means tinnitus.
            set
            {
                _isForAmplification = value;
                _isForTinnitus = !_isForAmplification;
                SubjectiveSpacePanelDirector.IsTinnitus = !value;
                RaisePropertyChanged(() => IsForTinnitus);
                RaisePropertyChanged(() => IsForAmplification);
                if (SoundPointTypeChanged != null)
                {
                    SoundPointTypeChanged(this, null);
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// After the commands are created, the initial mode is set from feature support. Supported
        /// means amplification mode. Unsupported stores tinnitus in the fields, which agrees with
        /// the forced getters. The setter also writes the static director flag during construction.
        /// </summary>
        public SoundPointViewModel(InspireFittingController controller)
            : base(null)
        {
            this._controller = controller;
            
            this.PCCommand = new DelegateCommand(this.ExecutePC);
            this.iPadCommand = new DelegateCommand(this.ExecuteiPad);
            this.SelectAmpCommand = new DelegateCommand(this.ExecuteSelectAmp);
            this.SelectTinCommand = new DelegateCommand(this.ExecuteSelectTin);
            this.NavigateToTinnitusCommand = new DelegateCommand(this.ExecuteNavigateToTinnutus);
            IsForAmplification = EitherSideSupportsSoundPoint;
        }

       

        private void ExecuteSelectAmp(object parameter)
        {
            this.IsForAmplification = true;
        }

        private void ExecuteSelectTin(object parameter)
        {
            this.IsForTinnitus = true;
           
        }
        /// <summary>
        /// Records the click before navigating to the OptionsTinnitus fitting view.
        /// </summary>
        private void ExecuteNavigateToTinnutus(object parameter)
        {
            TrackData.TrackGoToTinnitusClicked();
            AppController.Instance.NavigateToFitting(FittingViewType.OptionsTinnitus);
        }
        /// <summary>
        /// Sets the director's static state to "p" before navigating to the SubjectiveSpace view;
        /// ExecuteiPad does the same with "i".
        /// </summary>
        private void ExecutePC(object parameter)
        {
            SubjectiveSpacePanelDirector.state = "p";
            AppController.Instance.NavigateToFitting(FittingViewType.SubjectiveSpace);
        }
        private void ExecuteiPad(object parameter)
        {
            SubjectiveSpacePanelDirector.state = "i";
            AppController.Instance.NavigateToFitting(FittingViewType.SubjectiveSpace);
        }

        private SubjectiveSpaceLaunchButtonViewModel _WarningsVM;

        /// <summary>
        /// Raises a change on every assignment, even when the same instance is assigned again.
        /// </summary>
        public SubjectiveSpaceLaunchButtonViewModel WarningsVM
        {
            get { return _WarningsVM; }
            set
            {
                _WarningsVM = value;
                RaisePropertyChanged(() => WarningsVM);
            }
        }
    }
}
