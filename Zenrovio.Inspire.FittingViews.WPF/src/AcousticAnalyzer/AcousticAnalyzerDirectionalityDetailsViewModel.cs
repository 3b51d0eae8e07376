namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.ComponentModel.Composition;

    using Zenrovio.DataTracking;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Shared.Controls.WPF;

    using InspireStringKeys = InspireStringEnums.InspireStringKeys;

    /// <summary>
    /// For acoustic analyzer - shows directionality details - the view model for the Directionality
    /// Details View.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AcousticAnalyzerDirectionalityDetailsViewModel
        : DirectionalityViewModel, IAcousticAnalyzerDetailsViewModel
    {
        private readonly AcousticAnalyzerViewModel _analyzerViewModel;
        private DelegateCommand _showDirectionalityModePopupCommand;
        private bool _showDirectionalityModePopup;
        private DelegateCommand _showDirectionalityPlusPopupCommand;
        private bool _showDirectionalityPlusPopup;
        private DelegateCommand _showNaturalEarPopupCommand;
        private bool _showNaturalEarPopup;

        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticAnalyzerDirectionalityDetailsViewModel"/> class.
        /// </summary>
        /// <param name="context">The Fitting View ViewModel Context.</param>
        /// <param name="hostViewModel">The Acoustic Analyzer Details Host ViewModel.</param>
        [ImportingConstructor]
        public AcousticAnalyzerDirectionalityDetailsViewModel(IFittingViewModelContext context, AcousticAnalyzerDetailsHostViewModel hostViewModel)
            : base(context)
        {
            // Only the analyzer view model is kept from the host; DirectionalityClass is read from
            // it.
            this._analyzerViewModel = hostViewModel.AcousticAnalyzerViewModel;
        }

        /// <summary>
        /// Gets the title of this view model.
        /// </summary>
        public string DetailTitle
        {
            get
            {
                return UITranslator.GetString(InspireStringKeys.DirectionalityTitle);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the GoLive is Visible
        /// for this view model.
        /// </summary>
        public bool IsGoLiveVisible
        {
            get
            {
                // GoLive is never shown for directionality details, whatever IsGoLiveEnabled
                // holds.
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the GoLive command is
        /// enabled for this view model.
        /// </summary>
        public bool IsGoLiveEnabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether all active directionality modes are fixed.
        /// Needed for conditional editor binding.
        /// </summary>
        public bool IsDirectionalityFixed
        {
            get
            {
                // A memory that is null or has no "Directionality" entry is skipped. If no memory
                // remains, All returns true, so the value is true when nothing can be checked. The
                // cast to Dictionary throws if Adjustments is any other type.
                return this.CurrentSide.GetSingleSideIterator()
                    .Select(singleSide => this.GetInstrument(singleSide).CurrentMemory)
                    .Where(memory => memory != null && ((Dictionary<string, IMemoryAdjustment>)memory.Adjustments).ContainsKey("Directionality"))
                    .Select(memory => (DirectionalityMode)((IPositionAdjustment)memory.Adjustments["Directionality"]).Position)
                    .All(directionalityMode => directionalityMode.IsFixed());
            }
        }

        /// <summary>
        /// Gets the Directionality Comfort Class ViewModel for this view.
        /// </summary>
        public DirectionalityComfortClassViewModel DirectionalityClass
        {
            get { return this._analyzerViewModel.DirectionalityClass; }
        }

        /// <summary>
        /// Gets a value indicating whether either side is High Frequency Directionality.
        /// </summary>
        public bool IsEitherSideHighFrequencyDirectionality
        {
            get
            {
                // This checks SupportedSide, not CurrentSide, so a side that is not currently
                // selected can still make this true.
                return new SideHelper(this.SupportedSide).SingleSideIterator.Select(this.GetInstrument)
                    .Any(fi => fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DirectionalityDao));
            }
        }

        #region Directionality mode options

        /// <summary>
        /// Gets the DelegateCommand that provides popup info for directionality mode options.
        /// </summary>
        public DelegateCommand ShowDirectionalityModePopupCommand
        {
            get
            {
                // Created once on first access. The command only opens the popup; it is closed by
                // the bound property being set back to false.
                return this._showDirectionalityModePopupCommand ??
                       (this._showDirectionalityModePopupCommand = new DelegateCommand(o => this.ShowDirectionalityModePopup = true));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the popup with info about Directionality Mode options.
        /// </summary>
        public bool ShowDirectionalityModePopup
        {
            get
            {
                return this._showDirectionalityModePopup;
            }

            set
            {
                this.SetProperty(ref this._showDirectionalityModePopup, value, () => this.ShowDirectionalityModePopup);
            }
        }

        /// <summary>
        /// This indicates if the directionality view supports Adaptive Directionality +.
        /// </summary>
        public bool SupportsAdaptiveDirectionalityPlus
        {
            get
            {
                // For Both, one supporting side is enough; None and any other value give false.
                switch (this.CurrentSide)
                {
                    case Side.Left:
                        return this._LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus);

                    case Side.Right:
                        return this._RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus);

                    case Side.Both:
                        return this._LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus)
                            || this._RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus);

                    case Side.None:
                    default:
                        return false;
                }
            }
        }

        #endregion Directionality mode options

        #region Directionality plus

        /// <summary>
        /// Gets the DelegateCommand that provides popup info for directionality plus options.
        /// </summary>
        public DelegateCommand ShowDirectionalityPlusPopupCommand
        {
            get
            {
                return this._showDirectionalityPlusPopupCommand ??
                       (this._showDirectionalityPlusPopupCommand = new DelegateCommand(_ => this.ShowDirectionalityPlusPopup = true));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the popup with info about Directionality Plus options.
        /// </summary>
        public bool ShowDirectionalityPlusPopup
        {
            get
            {
                return this._showDirectionalityPlusPopup;
            }

            set
            {
                this.SetProperty(ref this._showDirectionalityPlusPopup, value, () => this.ShowDirectionalityPlusPopup);
            }
        }

        /// <summary>
        /// Gets a value indicating the tool tip to show for the Directionality Plus popup info button.
        /// </summary>
        public string DirectionalityPlusToolTip
        {
            get
            {
                // Each side maps its product tier to a decibel value: Platinum 20, Gold 15, Silver
                // and any other tier 10.
                List<string> ductConstants = new List<string>();

                foreach (Side singleSide in new SideHelper(this.CurrentSide).SingleSideIterator)
                {
                    int decibelOperatingChange;

                    switch (this.GetAudiologyInstrument(singleSide).Definition.AudiologyInstrumentConfig.ProductFamily.Tier())
                    {
                        case ProductTier.Platinum:
                            decibelOperatingChange = 20;
                            ductConstants.Add(decibelOperatingChange.ToString(CultureInfo.CurrentCulture));
                            break;

                        case ProductTier.Gold:
                            decibelOperatingChange = 15;
                            ductConstants.Add(decibelOperatingChange.ToString(CultureInfo.CurrentCulture));
                            break;

                        case ProductTier.Silver:
                            decibelOperatingChange = 10;
                            ductConstants.Add(decibelOperatingChange.ToString(CultureInfo.CurrentCulture));
                            break;

                        default:
                            decibelOperatingChange = 10;
                            ductConstants.Add(decibelOperatingChange.ToString(CultureInfo.CurrentCulture));
                            break;
                    }
                }

                // Distinct collapses equal values. Left Platinum with right Gold gives "20/15";
                // both Gold gives "15". The order follows the side iterator.
                string[] validConstants = ductConstants.Distinct().ToArray();

                // The translated title is expected to hold one placeholder for the joined values.
                return string.Format(
                    CultureInfo.CurrentCulture,
                    UITranslator.GetString(InspireStringKeys.DirectionalityPlusTitle),
                    string.Join("/", validConstants));
            }
        }

        #endregion Directionality plus

        #region Natural Ear

        /// <summary>
        /// Gets the DelegateCommand that provides popup info for natural ear options.
        /// </summary>
        public DelegateCommand ShowNaturalEarPopupCommand
        {
            get
            {
                return this._showNaturalEarPopupCommand ??
                       (this._showNaturalEarPopupCommand = new DelegateCommand(o => this.ShowNaturalEarPopup = true));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the popup with info about Natural Ear options.
        /// </summary>
        public bool ShowNaturalEarPopup
        {
            get
            {
                return this._showNaturalEarPopup;
            }

            set
            {
                this.SetProperty(ref this._showNaturalEarPopup, value, () => this.ShowNaturalEarPopup);
            }
        }

        #endregion Natural Ear

        /// <inheritdoc/>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
    
            // The fixed state depends on the adjustments just refreshed, so it is raised after the
            // base refresh.
            RaisePropertyChanged(nameof(this.IsDirectionalityFixed));
        }

        /// <inheritdoc/>
        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);

            // The tooltip depends on the tiers of the sides in CurrentSide, so it must be re-read
            // after a side change.
            this.RaisePropertyChanged(() => this.DirectionalityPlusToolTip);
        }

        /// <summary>
        /// Sets this view model to active
        /// Subscribes to events.
        /// </summary>
        protected override void SetActive()
        {
            // Every memory's directionality adjustment is watched, not only the current one.
            // SetInactive must detach exactly the same handlers, or a handler stays attached or
            // runs twice.
            if (this._LeftFI?.Instrument != null)
            {
                foreach (var directionalityAdjustment in this._LeftFI.Instrument.Memories.Select(t =>
                        t.Adjustments["Directionality"]).Where(adjustment => adjustment != null))
                {
                    ((IPositionAdjustment)directionalityAdjustment).PositionChangeAttempted += this.LeftDirectionalityPositionChanged;
                }
            }

            if (this._RightFI?.Instrument != null)
            {
                foreach (var rightDirectionalityAdjustment in this._RightFI.Instrument.Memories.Select(t =>
                        t.Adjustments["Directionality"]).Where(adjustment => adjustment != null))
                {
                    ((IPositionAdjustment)rightDirectionalityAdjustment).PositionChangeAttempted += this.RightDirectionalityPositionChanged;
                }
            }

            // The base activation runs after the handlers are attached.
            base.SetActive();
        }

        /// <summary>
        /// The is the deactive method for this view model which basically toggles the active flag.
        /// Certain functionality in the base class will implement additional functionality.
        /// </summary>
        protected override void SetInactive()
        {
            // This mirrors SetActive: the same memories and the same handlers are removed.
            if (this._LeftFI?.Instrument != null)
            {
                foreach (var directionalityAdjustment in this._LeftFI.Instrument.Memories.Select(t =>
                        t.Adjustments["Directionality"]).Where(adjustment => adjustment != null))
                {
                    ((IPositionAdjustment)directionalityAdjustment).PositionChangeAttempted -= this.LeftDirectionalityPositionChanged;
                }
            }

            if (this._RightFI?.Instrument != null)
            {
                foreach (var rightDirectionalityAdjustment in this._RightFI.Instrument.Memories.Select(t =>
                        t.Adjustments["Directionality"]).Where(adjustment => adjustment != null))
                {
                    ((IPositionAdjustment)rightDirectionalityAdjustment).PositionChangeAttempted -= this.RightDirectionalityPositionChanged;
                }
            }

            base.SetInactive();
        }

        #region IAcousticAnalyzerDetailsViewModel

        /// <summary>
        /// Gets or sets a value indicating whether this view model is current and thus
        /// should provide empasis or other UI direction to fitter as to how to interact with the view.
        /// </summary>
        bool IAcousticAnalyzerDetailsViewModel.IsActive
        {
            get
            {
                return this.IsActive;
            }

            set
            {
                this.IsActive = value;
            }
        }

        #endregion IAcousticAnalyzerDetailsViewModel

        #region Private Methods

        /// <summary>
        /// The event arguments are ignored; any attempted position change only re-evaluates
        /// IsDirectionalityFixed.
        /// </summary>
        private void LeftDirectionalityPositionChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.IsDirectionalityFixed));
        }

        private void RightDirectionalityPositionChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.IsDirectionalityFixed));
        }

        #endregion Private Methods
    }
}
