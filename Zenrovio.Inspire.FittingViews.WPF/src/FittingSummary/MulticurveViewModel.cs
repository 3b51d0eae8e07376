using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.Memories;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology.Definition;


namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    /// <summary>
    /// This is the logical model for the Fittings Multicurve FittingObjectViewModel.
    /// </summary>
    [Export]
    [ PartCreationPolicy( CreationPolicy.NonShared ) ]
    public class MulticurveViewModel : BinauralFittingViewModel
    {
        private ICurrentMemoryIndexProvider                                _CurrentMemoryProvider;
        private IWPFDialog                                                 _dialog;

        /// <summary>
        /// The following properties will be used by the WPFMulticurveGraphView loaded from the MulticurveView.  The Multicurves on both graphs are display only so
        /// the user can not change the settings.  However, some of the properties need to be set so the graphs will be different in appearance from the main fitting view.
        /// </summary>
        public FittingGraphViewModel RightMulticurveGraphViewModel { get; private set; }
        public FittingGraphViewModel LeftMulticurveGraphViewModel { get; private set; }

        /// <summary>
        /// A MemorySelectorViewModel instance for each instrument's memories. These are used to create the memory selector buttons for each side.
        /// </summary>
        public IEnumerable<MemorySelectorViewModel>                        RightMemoryButtonViewModels { get; private set; }
        public IEnumerable<MemorySelectorViewModel>                        LeftMemoryButtonViewModels { get; private set; }
        public IEnumerable<MemorySelectorViewModel>                        BinauralMemoryButtonViewModels { get; private set; }

        /// <summary>
        /// Dialog's Ok button command
        /// </summary>
        public ICommand OkCommand { get; set; }
        
        /// <summary>
        /// Flag used to determine if we have a Right Device.
        /// </summary>
        public override bool HasRightDevice
        {
            // Throws if _RightFI is null; it only tests whether an instrument is attached.
            get { return ( _RightFI.Instrument != null ); }
        }

        /// <summary>
        /// Flag used to determine if we have a Left Device.
        /// </summary>
        public override bool HasLeftDevice
        {
            get { return ( _LeftFI.Instrument != null ); }
        }


        [ImportingConstructor]
        public MulticurveViewModel( IFittingViewModelContext                   context, 
                                    FittingGraphViewModel                      rightGraph,
                                    FittingGraphViewModel                      leftGraph,
                                    ICurrentMemoryIndexProvider                currentMemoryIndexProvider,
                                    IWPFDialog                                 dialog,
                                    IMemorySelectorViewModelFactory            memorySelectorViewModelFactory )
            : base( context )
        {
            _dialog = dialog;
            // OK only closes the dialog; the view makes no changes to the fitting.
            OkCommand = new DelegateCommand( ExecuteOk );

            RightMulticurveGraphViewModel = rightGraph;
            LeftMulticurveGraphViewModel = leftGraph;

            _CurrentMemoryProvider = currentMemoryIndexProvider;

            // Needs _CurrentMemoryProvider, so it has to run after that field is assigned.
            CreateMemoryViewModels( memorySelectorViewModelFactory );

            if ( RightMulticurveGraphViewModel != null )
                RightMulticurveGraphViewModel.Multicurves.IsWholeCurveHighlighted = true;
            if ( LeftMulticurveGraphViewModel != null )
                LeftMulticurveGraphViewModel.Multicurves.IsWholeCurveHighlighted = true;
        }

        /// <summary>
        /// This method will create the memory selector viewmodels..  It uses the MemorySelectorViewModelFactory and create
        /// three lists of MemorySelectorViewModels... Left, Right, and Binaural.  
        /// </summary>
        /// <param name="memorySelectorViewModelFactory">Factory used to create the viewmodels.  This could be null and if it is, then just return.</param>
        private void CreateMemoryViewModels( IMemorySelectorViewModelFactory memorySelectorViewModelFactory )
        {
            // With no factory, all three memory lists stay null.
            if ( memorySelectorViewModelFactory == null )
                return;

            // Both sides receive the same current memory index and the same change handler, so
            // choosing a memory on either side follows the shared provider.
            LeftMemoryButtonViewModels = memorySelectorViewModelFactory.CreateMemories( _CurrentMemoryProvider.CurrentMemoryIndex,
                                                                                        new PropertyChangedEventHandler( MemorySelectorViewModel_PropertyChanged ),
                                                                                        Side.Left, true, false, true );

            RightMemoryButtonViewModels = memorySelectorViewModelFactory.CreateMemories( _CurrentMemoryProvider.CurrentMemoryIndex,
                                                                                        new PropertyChangedEventHandler( MemorySelectorViewModel_PropertyChanged ),
                                                                                        Side.Right, true, false, true );

            // Uses the right list when Right is current or when it has at least as many memories,
            // e.g. 4 right and 3 left gives right. It uses left only when Left is current and left
            // has more memories.
            if ( base.CurrentSide == Side.Right || RightMemoryButtonViewModels.Count() >= LeftMemoryButtonViewModels.Count() )
                this.BinauralMemoryButtonViewModels = this.RightMemoryButtonViewModels;
            else
                this.BinauralMemoryButtonViewModels = this.LeftMemoryButtonViewModels;

        }

        /// <summary>
        /// This method is called when a button is selected in the MemoryPanel.  It will select the correct memory.
        /// </summary>
        private void MemorySelectorViewModel_PropertyChanged( object sender, PropertyChangedEventArgs propertyChangedEventArgs )
        {
            MemorySelectorViewModel memorySelectorViewModel = sender as MemorySelectorViewModel;
            if ( memorySelectorViewModel == null )
                return;

            // Only IsChecked matters here. Unchecking is ignored, because checking another button
            // already selects its memory.
            if ( string.Equals( "IsChecked", propertyChangedEventArgs.PropertyName, System.StringComparison.InvariantCulture ) )
            {
                if ( memorySelectorViewModel.IsChecked )
                {
                    // Goes through mediation instead of setting the index directly.
                    _CurrentMemoryProvider.SetCurrentMemoryIndexWithMediation( memorySelectorViewModel.MemoryIndex );
                } 
            }
        }

        /// <summary>
        /// This is called for marking the Instrument as instrument not supported 
        /// if a particular instrument doesn't support the following feature 
        /// (FittingMemoryAudiologyFeature.C4MulticurveResponseGraphSupport).
        /// This functionality can be used in the navigation files in future to decide 
        /// if the instrument supports a particular feature.
        /// </summary>
        protected override bool IsInstrumentSupported( FittingInstrument fi )
        {
            // Base support must hold first, so the feature check only runs on instruments the base
            // already accepts.
            return base.IsInstrumentSupported( fi ) && fi.Instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.C4MulticurveResponseGraphSupport );
        }

        /// <summary>
        /// Execution method called when the user presses the Ok button.
        /// </summary>
        /// <param name="parameter">ICommand parameter... not used.</param>
        public void ExecuteOk( object parameter )
        {
            // Without a dialog, OK does nothing.
            if ( _dialog != null )
                _dialog.PerformClose();
        }
    }
}
