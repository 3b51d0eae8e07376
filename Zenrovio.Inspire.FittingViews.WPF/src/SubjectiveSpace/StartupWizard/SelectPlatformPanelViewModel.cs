namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Shared.Controls.WPF;

    /// <summary>
    /// ViewModel to support switching it from platform (ipad/pc) selection
    /// </summary>
    public class SelectPlatformPanelViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// State manager. Directly referenced by code in the code behind of the select platform panel
        /// </summary>
        private ISubjectiveSpaceWizardManager _stateMgr;

        /// <summary>
        /// Binding navigation for SelectPlatformPanel
        /// </summary>
        /// <param name="stateMgr">State Manager which holds all the data and animates the panels</param>
        public SelectPlatformPanelViewModel(ISubjectiveSpaceWizardManager stateMgr)
        {
            _stateMgr = stateMgr;
        }

        /// <summary>
        /// Gets a property declaring if multiple sound point options are supported
        /// </summary>
        public bool InstrumentsSupportMultipleSoundPointOptions
        {
            get
            {
                GenericPair<FittingInstrument> instruments = _stateMgr.GetInstruments();
                // Only the sides reported as valid are checked, one side at a time.
                foreach (Side curSide in _stateMgr.GetValidSide().GetSingleSideIterator())
                {
                    var instrument = instruments.GetValue(curSide).Instrument;
                    // One instrument that supports both tinnitus and amplification sound point is
                    // enough to return true; otherwise the result is false.
                    if (
                        instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SoundPointTinnitus) &&
                        instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SoundPoint))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether we're working with Tinnitus or Amplification right now
        /// </summary>
        public bool IsForTinnitus
        {
            get
            {
                return _stateMgr.IsTinnitusSoundPoint;
            }

            set
            {
                // The tinnitus flag is stored only in the state manager; this view model keeps no
                // copy of its own.
                _stateMgr.IsTinnitusSoundPoint = value;
                this.RaisePropertyChanged(() => this.IsForTinnitus);
                // IsForAmplification is the inverse of the same flag, so both properties are
                // raised together to keep the bindings consistent.
                this.RaisePropertyChanged(() => this.IsForAmplification);
            }
        }

        /// <summary>
        /// Gets a value indicating whether we are doing amplification
        /// </summary>
        public bool IsForAmplification
        {
            get
            {
                return !_stateMgr.IsTinnitusSoundPoint;
            }
        }

        /// <summary>
        /// Gets the command to switch between Hearing Amplification and Tinnitus Tuning
        /// </summary>
        public DelegateCommand SelectAmpOrTinCommand
        {
            get
            {
                return new DelegateCommand((o) =>
                    {
                        // The parameter must be the string "a" or "t"; a non-string parameter
                        // makes the cast throw, and any other string throws below.
                        if ((string)o == "a")
                        {
                            IsForTinnitus = false;
                        }
                        else if ((string)o == "t")
                        {
                            IsForTinnitus = true;
                        }
                        else
                        {
                            throw new System.Exception();
                        }
                    }, (o) => true);
            }
        }

        /// <summary>
        /// Gets the command to handle when an option is clicked
        /// </summary>
        public DelegateCommand PlatformCommand
        {
            get
            {
                return new DelegateCommand((o) =>
                {
                    // The parameter "i" means tablet and goes on to the remote search; "p" means
                    // PC and goes straight to memory selection.
                    if ((string)o == "i")
                    {
                        _stateMgr.TransitionToState<SearchingForiPadState>();
                    }
                    else if ((string)o == "p")
                    {
                        // The PC path skips the remote search and remote selection entirely.
                        _stateMgr.TransitionToState<SelectMemoryState>();
                    }
                    else
                    {
                        throw new System.Exception();
                    }
                }, (o) => true);
            }
        }

        /// <summary>
        /// Gets the command for the cancel button
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get
            {
                return new DelegateCommand((o) =>
                {
                    // Cancel closes the whole wizard dialog from any state.
                    _stateMgr.CloseSoundPointWizardDialog();
                }, (o) => true);
            }
        }
    }

} // end namespace
