using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.Memories;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using System.ComponentModel.Composition;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    /// <summary>
    /// The view model for the MemoryBar
    /// </summary>
    [Export]
    [PartCreationPolicy( CreationPolicy.NonShared )]
    public class MemoryBarViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryBarViewModel"/> class.
        /// </summary>
        /// <param name="memoryStandardViewModel">The normal memory view model.</param>
        [ImportingConstructor]
        public MemoryBarViewModel( MemoryStandardViewModel memoryStandardViewModel, IFittingViewModelContext context )
            : base( context )
        {
            MemoryStandardViewModel = memoryStandardViewModel;
        }

        /// <summary>
        /// Set once by the importing constructor and never replaced, so bindings to it need no
        /// change notification.
        /// </summary>
        public MemoryStandardViewModel MemoryStandardViewModel { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the patient indicator is displayed
        /// </summary>
        public bool DisplayPatientIndicator
        {
            get
            {
                // The value lives on the fitting controller, not in this view model, so every
                // memory bar instance reads and writes the same flag.
                return AppController.Instance.SessionController.FittingController.DisplayPatientIndicators;
            }

            set
            {
                // The guard keeps a repeated set from raising a change notification and from
                // logging a second tracking click.
                if ( AppController.Instance.SessionController.FittingController.DisplayPatientIndicators != value )
                {
                    AppController.Instance.SessionController.FittingController.DisplayPatientIndicators = value;
                    RaisePropertyChanged( nameof( DisplayPatientIndicator ) );

                    // tracking for patient indicators
                    DataTracking.TrackData.TrackPatientIndicatorsClicked( value ? "Enabled" : "Disabled" );
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current instrument supports the Patient Indicator feature
        /// </summary>
        public bool SupportsPatientIndicator
        {
            get
            {
                // Throws if no current fitting instrument or definition is available; the binding
                // is expected to read this only while a fitting is open.
                return GetACurrentFittingInstrument().Instrument.Definition.SupportsAudiologyFeature( Hia.Audiology.Definition.AudiologyFeature.PatientIndicator );
            }
        }

        #region IFittingViewModel Members

        /// <summary>
        /// Raising the change here refreshes the binding with whatever the shared flag holds by the
        /// time this view becomes active.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();

            // Let binding know that the DisplayPatientIndicator has changed because the currentInstrument may have already changed
            // because the memory bar is a late adder.
            RaisePropertyChanged( nameof(DisplayPatientIndicator) );
        }

        protected override void SetInactive()
        {
            base.SetInactive();
        }

        #endregion IFittingViewModel Members
    }
}
