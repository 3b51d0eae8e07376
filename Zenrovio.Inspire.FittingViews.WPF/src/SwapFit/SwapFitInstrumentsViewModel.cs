/*
 * Builds the swap-fit step's two lists of instrument summaries. One list holds the connected
 * instruments and the other holds those stored in the session, limited to the side or sides being
 * swap-fitted. The constructor and every side change run the same rebuild: clear both lists,
 * refill connected then session, then recompute the header wording from the result. Each list
 * merges a matching left/right pair into a single binaural entry. The power-off flags are computed
 * on read, and their change notifications are raised only between SetActive and SetInactive, which
 * attach and detach the collection-change handlers.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using Zenrovio.Inspire.Controls.General.WPF.ViewModels;
using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    /// <summary>
    /// MEF creates a new instance for every import, so each wizard gets its own lists and side
    /// selection.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SwapFitInstrumentsViewModel : BinauralFittingViewModel
    {
        /// <summary>
        /// Kept so ShowAllSides can restore the wizard's full side after ShowOnlySide has narrowed
        /// it.
        /// </summary>
        private SwapFitWizardData _WizardData;
        /// <summary>
        /// Side currently shown; every rebuild reads it to decide which sides get entries.
        /// </summary>
        private Side _SwapFitSide;

        IAudiologyInstrument _RightSessionInstrument;
        IAudiologyInstrument _LeftSessionInstrument;
        private string _SessionInstrumentsHeader;
        private string _ConnectedInstrumentsHeader;

        [ImportingConstructor]
        public SwapFitInstrumentsViewModel(SwapFitWizardData wizardData, IFittingViewModelContext context) : base(context)
        {
            _WizardData = wizardData;
            _SwapFitSide = wizardData.SwapFitSide;
            _RightSessionInstrument = wizardData.RightSessionInstrument;
            _LeftSessionInstrument = wizardData.LeftSessionInstrument;
            
            // Both lists are created once and later only cleared and refilled, so the same
            // collection instances stay bound for the object's lifetime.
            ConnectedInstruments = new ObservableCollection<InstrumentInfoViewModel>();
            SessionInstruments = new ObservableCollection<InstrumentInfoViewModel>();
            
            // The change handlers are not attached yet, so this initial fill raises no power-off
            // notifications.
            AddConnectedInstruments();
            AddSessionInstruments();
            
            // Headers must come after the fill because their wording depends on what the lists
            // hold.
            SetInstrumentHeaderText();
        }

        /// <summary>
        /// Both headers take plural or singular wording from whether the connected list represents
        /// more than one instrument; for example, one Binaural entry counts as two, so both read
        /// plural.
        /// </summary>
        private void SetInstrumentHeaderText()
        {
            ConnectedInstrumentsHeader = IsThereMoreThanOneInstrumentRepresentedByCollection(ConnectedInstruments)?
                UITranslator.GetString(InspireStringKeys.SwapFitStep_ConnectedInstruments) :
                UITranslator.GetString(InspireStringKeys.SwapFitStep_ConnectedInstrument);

            SessionInstrumentsHeader = IsThereMoreThanOneInstrumentRepresentedByCollection(ConnectedInstruments)?
                UITranslator.GetString(InspireStringKeys.SwapFitStep_SessionInstruments) :
                UITranslator.GetString(InspireStringKeys.SwapFitStep_SessionInstrument);
        }

		#region Public Methods
		/// <summary>
		/// Restores the side chosen when the wizard data was built and rebuilds both lists from it.
		/// </summary>
		public void ShowAllSides()
		{
			_SwapFitSide = _WizardData.SwapFitSide;
			ResetViewModelState();
		}

		/// <summary>
		/// Narrows both lists to what the given side includes until ShowAllSides is called.
		/// </summary>
		public void ShowOnlySide(Side side)
        {
            _SwapFitSide = side;
            ResetViewModelState();
        }
		#endregion

		#region Public Properties
		public ObservableCollection<InstrumentInfoViewModel> SessionInstruments { get; private set; }
        public ObservableCollection<InstrumentInfoViewModel> ConnectedInstruments { get; private set; }
        
        public string SessionInstrumentsHeader 
        {
	        get => _SessionInstrumentsHeader;
	        private set
	        {
		        _SessionInstrumentsHeader = value;
		        RaisePropertyChanged(()=> SessionInstrumentsHeader);
	        }
        }

        public string ConnectedInstrumentsHeader
        {
	        get => _ConnectedInstrumentsHeader;
	        private set
	        {
		        _ConnectedInstrumentsHeader = value;
		        RaisePropertyChanged(()=> ConnectedInstrumentsHeader);
	        }
        }
        
        /// <summary>
        /// Computed on every read; bindings learn of a change only through
        /// Instruments_CollectionChanged while the view model is active.
        /// </summary>
        public bool EitherConnectedInstrumentSupportsPowerOff => ConnectedInstruments.Any(instrument => instrument.SupportsPowerOffUserControlFunction);
        public bool EitherSessionInstrumentSupportsPowerOff => SessionInstruments.Any(instrument => instrument.SupportsPowerOffUserControlFunction);

        /// <summary>
        /// True only when some connected entry supports power-off and no session entry does; an
        /// empty session list counts as none supporting it.
        /// </summary>
        public bool ConnectedInstrumentsSupportPowerOffButSessionInstrumentsDoNot =>
            EitherConnectedInstrumentSupportsPowerOff && !EitherSessionInstrumentSupportsPowerOff;
		#endregion

		/// <summary>
		/// Clearing first keeps entries from an earlier side choice from surviving the rebuild.
		/// </summary>
		private void ResetViewModelState()
		{
			SessionInstruments.Clear();
			ConnectedInstruments.Clear();

			AddConnectedInstruments();
			AddSessionInstruments();

			SetInstrumentHeaderText();
		}

		/// <summary>
		/// An empty list gives false, and a single entry gives true only when it is a merged
		/// Binaural entry. Two or more entries give true: separate Right and Left entries give
		/// true, while one Right entry gives false.
		/// </summary>
		private static bool IsThereMoreThanOneInstrumentRepresentedByCollection(ObservableCollection<InstrumentInfoViewModel> collection)
		{
			if (collection.Count != 0)
			{
				if (collection.Count == 1)
				{
					if (collection[0].Side == Side.Binaural)
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}
			return false;
		}
		
		private void AddSessionInstruments()
        {
            // A side not included by _SwapFitSide gets null, which AddInstruments then skips.
            IAudiologyInstrument rightInstrument = _SwapFitSide.IsSideIncluded(Side.Right) ? _RightSessionInstrument : null;
            IAudiologyInstrument leftInstrument = _SwapFitSide.IsSideIncluded(Side.Left) ? _LeftSessionInstrument : null;

            AddInstruments(rightInstrument, leftInstrument, SessionInstruments);
        }

        private void AddConnectedInstruments()
        {
            // Connected instruments come from the base class's _RightFI and _LeftFI, not from the
            // wizard data.
            IAudiologyInstrument rightInstrument = _SwapFitSide.IsSideIncluded(Side.Right) ? _RightFI.Instrument : null;
            IAudiologyInstrument leftInstrument = _SwapFitSide.IsSideIncluded(Side.Left) ? _LeftFI.Instrument : null;
            
            AddInstruments(rightInstrument, leftInstrument, ConnectedInstruments);
        }

        private void AddInstruments(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument, ObservableCollection<InstrumentInfoViewModel> collection)
        {
	        // Merging happens only when both sides are present and match; a single side or a
	        // mismatch falls through to per-side entries.
	        if (AreInstrumentProductLinesAndStylesEqualForOpposingSides(rightInstrument, leftInstrument))
	        {
		        // The merged entry is built from the right instrument alone and labeled Binaural.
		        collection.Add(InstrumentInfoViewModel.GetInstrumentInfo(rightInstrument, Side.Binaural, false));
	        } else
            {
                AddDifferingInstruments(rightInstrument, leftInstrument, collection);
            }
        }
        private void AddDifferingInstruments(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument, ObservableCollection<InstrumentInfoViewModel> collection)
        {
            // Null sides are skipped, so a list ends up with zero, one or two entries.
            if (rightInstrument != null)
            {
                collection.Add(InstrumentInfoViewModel.GetInstrumentInfo(rightInstrument, Side.Right, false));
            }

            if (leftInstrument != null)
            {
	            collection.Add(InstrumentInfoViewModel.GetInstrumentInfo(leftInstrument, Side.Left, false));
            }
        }

        private bool AreInstrumentProductLinesAndStylesEqualForOpposingSides(IAudiologyInstrument right, IAudiologyInstrument left)
        {
	        // With a side missing there is nothing to merge, so a single-side swap fit never
	        // produces a Binaural entry.
	        if (right == null || left == null)
	        {
		        return false;
	        }

            // Builds throwaway info objects only to compare their ProductFamilyAndStyle values; no
            // other property of the instruments takes part.
            return InstrumentInfoViewModel.GetInstrumentInfo(right, Side.Right, false).ProductFamilyAndStyle ==
                   InstrumentInfoViewModel.GetInstrumentInfo(left, Side.Left, false).ProductFamilyAndStyle;
        }

        /// <summary>
        /// Every change to either list, including each Clear and Add during a rebuild, re-announces
        /// all three power-off properties, since each is derived from the lists.
        /// </summary>
        private void Instruments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(EitherConnectedInstrumentSupportsPowerOff));
            OnPropertyChanged(nameof(EitherSessionInstrumentSupportsPowerOff));
            OnPropertyChanged(nameof(ConnectedInstrumentsSupportPowerOffButSessionInstrumentsDoNot));
        }

        /// <summary>
        /// Each call adds one subscription per list and SetInactive removes one, so two SetActive
        /// calls without a SetInactive between them would deliver each notification twice.
        /// </summary>
        protected override void SetActive()
        {
            ConnectedInstruments.CollectionChanged += Instruments_CollectionChanged;
            SessionInstruments.CollectionChanged += Instruments_CollectionChanged;

            base.SetActive();
        }

        protected override void SetInactive()
        {
            base.SetInactive();
            ConnectedInstruments.CollectionChanged -= Instruments_CollectionChanged;
            SessionInstruments.CollectionChanged -= Instruments_CollectionChanged;
        }
        
    }
}
