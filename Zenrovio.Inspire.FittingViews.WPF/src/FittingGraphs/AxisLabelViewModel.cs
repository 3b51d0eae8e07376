using System.ComponentModel.Composition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
	/// <summary>
	/// View Model for X and Y LEFt an RIGHT axis.  
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class AxisLabelViewModel : BinauralFittingViewModel
    {
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="vmContext">View model context</param>
		[ImportingConstructor]
        public AxisLabelViewModel(IFittingViewModelContext vmContext) : base(vmContext)
        {
        }

		/// <summary>
		/// The Ear Side
		/// </summary>
		[Import]
        public Side Side { get; set; }

		/// <summary>
		/// Handle to our instrument
		/// </summary>
        FittingInstrument FittingInstrument { get { return GetInstrument( Side); } }

		/// <summary>
		/// Instrument is active, wire up event and refresh lables
		/// </summary>
        protected override void SetActive()
        {
            // Labels are raised before the handler is attached, so bindings show current values
            // even if no model change ever follows.
            base.SetActive();

            RefreshLabels();
            // The instrument is looked up from Side each time, so Side must be set by import
            // before activation and must not change while active.
            FittingInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;
        }

		/// <summary>
		/// Instrument is inactive, unwire event
		/// </summary>
        protected override void SetInactive()
        {
            // This must resolve to the same instrument that was subscribed, or the handler stays
            // attached and keeps this view model alive.
            FittingInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;
            base.SetInactive();
        }

		/// <summary>
		/// Fitting model changed, update our labels
		/// </summary>
		/// <param name="sender">handle to the sender</param>
		/// <param name="e">event arguments</param>
        void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Only model changes can alter stimulus, coupler or view mode, so other fitting data
            // changes skip the refresh.
            if (e.modelChanged)
            {
                RefreshLabels();
            }
        }

		/// <summary>
		/// Refresh the labels
		/// </summary>
        void RefreshLabels()
        {
            // All four are raised together, though only XAxis and YAxis depend on the instrument
            // and the other two read fixed translations.
            RaisePropertyChanged(() => XAxis);
            RaisePropertyChanged(() => YAxis);
            RaisePropertyChanged(() => XAxisFrequencyTranslation);
            RaisePropertyChanged(() => YAxisAudiometer);
        }

		/// <summary>
		/// The X axis label (either CLinical or KEMAR based)
		/// </summary>
        public string XAxis
        {
            get
            {
                // With no instrument both axis getters return an empty string rather than reading
                // model parameters.
                if (FittingInstrument.Instrument != null)
                {
                    switch (FittingInstrument.ModelAndTargetParameters.InputStimulus)
                    {
                        case InputStimulus.Clinical:
                            return UITranslator.GetString(InspireStringKeys.HAT_MEASUREMENT_CLINICAL_LEVELS);
                        case InputStimulus.IEC711:
                            return UITranslator.GetString(InspireStringKeys.HAT_MEASUREMENT_KEMAR_LEVELS);                       
                        // A stimulus other than Clinical or IEC711 leaves the caption blank.
                        default: return string.Empty;;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

		/// <summary>
		/// The Y axis name
		/// </summary>
		public string YAxis
        {
            get
            {
                if (FittingInstrument.Instrument != null)
                {
                    // The caption depends on the instrument, coupler and view mode together, so a
                    // change to any of them needs a model-change refresh.
                    return CommonFittingDataFunctions.GetYAxisDisplayName(FittingInstrument.Instrument, FittingInstrument.ModelAndTargetParameters.Coupler, FittingInstrument.ModelAndTargetParameters.ViewMode);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

		/// <summary>
		/// Translated frequency X axis.  Hz is the same everywhere it seems, but keep the API in case it changes
		/// </summary>
		public string XAxisFrequencyTranslation
        {
            get
            {
                return UITranslator.GetString(InspireStringKeys.HEARING_AID_CHECK_RESULTS_XAXIS_DESCRIPTION_FREQUENCER_NEW);
            }
        }

		/// <summary>
		/// Translated dB HL Y axis label for audiometers
		/// </summary>
        public string YAxisAudiometer
        {
            get
            {
                return UITranslator.GetString(InspireStringKeys.AUDIOMETER_DBHL_LABEL);
            }
        }
		/// <summary>
		/// Set to true outside of this class if this is for an audiometer device
		/// </summary>
		public bool IsAudiometer { get; set; }
    }
}
