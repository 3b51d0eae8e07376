/*
 * Drives the button that opens the acoustic options screen and a binaural tooltip that sums up
 * each side's earpiece, vent or connector. SetActive subscribes to option changes, receiver ID
 * polling and completed receiver changes, and SetInactive removes the same handlers. An option
 * change updates one side's text, while side changes and completed receiver changes rebuild the
 * whole tooltip. The command can run based on the screen flag, and for resistive ID devices only
 * once polling has begun.
 */
#region Directives

using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.ComponentModel.Composition;
using System.Text;
using EnumExtensions = Zenrovio.Hia.Audiology.EnumExtensions;

#endregion

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
	/// <summary>
	/// ViewModel used to launch the Accoustic Options dialog, which can be used to select Earpieces and/or Vents for each side
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class LaunchAcousticOptionsViewModel : AdjustmentFittingViewModel
	{
		#region Member Fields

		/// <summary>
		/// Null until InitializeStatus first runs, from activation, a side change or a completed
		/// receiver change.
		/// </summary>
		private BinauralToolTip _status;

		/// <summary>
		/// Used to get acoustic options information.
		/// </summary>
		[Import]
		public IAcousticOptionsService AccousticOptionsService { get; set; }

		[Import]
		public IReceiverChangeCompletedProvider ReceiverChangeCompletedProvider { get; set; }

		private AcousticOptionsSideManager _LeftAcousticOptionsManager;
		private AcousticOptionsSideManager _RightAcousticOptionsManager;

		#endregion
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		///
		[ImportingConstructor]
		public LaunchAcousticOptionsViewModel( IFittingViewModelContext context )
			: base( context )
		{
			// Initialize options managers
			_LeftAcousticOptionsManager = _LeftFI.AcousticOptionSideManager;
			// Cached once, so SetActive and SetInactive add and remove handlers on the same
			// manager objects.
			_RightAcousticOptionsManager = _RightFI.AcousticOptionSideManager;
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// Starts true, so the command can run until a screen reports otherwise.
		/// </summary>
		private bool _currentScreenSupportsAcousticOptions = true;

		#endregion

		#region Protected Methods

		/// <summary>
		/// Event handler method for handling the modules navigated event
		/// </summary>
		protected override void SetActive()
		{
			base.SetActive();

			_LeftAcousticOptionsManager.SelectedAcousticOptionChanged += Left_SelectedAcousticOptionChanged;
			_RightAcousticOptionsManager.SelectedAcousticOptionChanged += Right_SelectedAcousticOptionChanged;

			_LeftFI.ReceiverChangeSideManager.RIDPollingHasOccurred += OnRIDPollingHasOccurred;
			_RightFI.ReceiverChangeSideManager.RIDPollingHasOccurred += OnRIDPollingHasOccurred;

			ReceiverChangeCompletedProvider.ReceiverChangeCompleted += ReceiverChangeCompletedProvider_ReceiverChangeCompleted;

			if( AcousticOptionsSupported )
			{
				InitializeStatus();
			}
		}

		/// <summary>
		/// Event handler method for handling modules navigated away event
		/// </summary>
		protected override void SetInactive()
		{
			_LeftAcousticOptionsManager.SelectedAcousticOptionChanged -= Left_SelectedAcousticOptionChanged;
			_RightAcousticOptionsManager.SelectedAcousticOptionChanged -= Right_SelectedAcousticOptionChanged;

			_LeftFI.ReceiverChangeSideManager.RIDPollingHasOccurred -= OnRIDPollingHasOccurred;
			_RightFI.ReceiverChangeSideManager.RIDPollingHasOccurred -= OnRIDPollingHasOccurred;

			ReceiverChangeCompletedProvider.ReceiverChangeCompleted -= ReceiverChangeCompletedProvider_ReceiverChangeCompleted;

			base.SetInactive();
		}

		protected override void leftFI_FittingDataChanged( object sender, Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrument.FittingDataChangedEventArgs e )
		{
			base.leftFI_FittingDataChanged( sender, e );
		}

		protected override void rightFI_FittingDataChanged( object sender, Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrument.FittingDataChangedEventArgs e )
		{
			base.rightFI_FittingDataChanged( sender, e );
		}

		private void OnRIDPollingHasOccurred( object sender, EventArgs e )
		{
			// Polling progress affects the resistive ID check in OpenAcousticOptions_CanExecute,
			// so the enabled state is queried again.
			OpenAcousticOptionsCommand.FireCanExecuteChanged();
		}

		protected override void RefreshAdjustmentViewModels()
		{
			base.RefreshAdjustmentViewModels();
		}

		protected override void OnSideChanged( EventArgs e )
		{
			base.OnSideChanged( e );
			// The tooltip is rebuilt here even when acoustic options are not supported on both
			// sides.
			InitializeStatus();
			OpenAcousticOptionsCommand.FireCanExecuteChanged();
		}

		public bool CurrentScreenSupportsAcousticOptions
		{
			get { return _currentScreenSupportsAcousticOptions; }
			set
			{
				// Raises notifications even for an unchanged value, and re-queries the command
				// because CanExecute returns this flag.
				_currentScreenSupportsAcousticOptions = value;
				RaisePropertyChanged( () => CurrentScreenSupportsAcousticOptions );
				OpenAcousticOptionsCommand.FireCanExecuteChanged();
			}
		}

		public BinauralToolTip Status
		{
			get { return _status; }
			set
			{
				_status = value;
				RaisePropertyChanged( () => Status );
			}
		}

		public bool AcousticOptionsSupported
		{
			// Both sides must support options; one unsupported side stops tooltip updates for
			// both.
			get { return _LeftFI.AcousticOptionSideManager.AcousticOptionsAreSupported && _RightFI.AcousticOptionSideManager.AcousticOptionsAreSupported; }
		}

		private DelegateCommand _OpenAcousticOptionsCommand;

		public DelegateCommand OpenAcousticOptionsCommand
		{
			get
			{
				// Created on first read and reused, so FireCanExecuteChanged always reaches the
				// command the view bound to.
				if( _OpenAcousticOptionsCommand == null )
				{
					_OpenAcousticOptionsCommand = new DelegateCommand( OpenAcousticOptions_Execute, OpenAcousticOptions_CanExecute );
				}
				return _OpenAcousticOptionsCommand;
			}
		}

		private void OpenAcousticOptions_Execute( object param )
		{
			// The service is checked again at run time, so navigation is skipped when it reports
			// no support, even if the command was enabled.
			if( AccousticOptionsService.ScreenSupportsAcousticOptions )
			{
				ViewModelContext.NavigationCommands.NavigateToAcousticOptions.Execute( param );
			}
		}

		private Side SupportsResistiveIDSide
		{
			get
			{
				// Combines every supported single side whose definition supports resistive ID;
				// OpenAcousticOptions_CanExecute treats Side.None as no qualifying side.
				var sideParser = new SideHelper();
				foreach( var side in SupportedSide.GetSingleSideIterator() )
				{
					if( GetInstrument( side ).Instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.ResistiveID ) )
					{
						sideParser.Add( side );
					}
				}
				return sideParser.Side;
			}
		}

		private bool OpenAcousticOptions_CanExecute( object param )
		{
			var supportsResistiveID = SupportsResistiveIDSide != Side.None;

			// For Resistive ID support devices (Veyo, etc)
			if (supportsResistiveID && GetACurrentFittingInstrument().ReceiverChangeSideManager.LiveAndSupportsReceiverChange)
			{
				foreach (var side in SupportedSide.GetSingleSideIterator())
				{
					var fittingInstrument = GetInstrument( side );
					// A side blocks the command only if it supports resistive ID, its polling has
					// not begun, and it is not a CROS transmitter. For example, a live right
					// instrument before its first poll returns false, and OnRIDPollingHasOccurred
					// later re-queries.
					if (fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ResistiveID) &&
						(!fittingInstrument.ReceiverChangeSideManager.RIDPollingHasBegun) &&
						 fittingInstrument.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Transmitter)
					{
						return false;
					}
				}
			}

			return CurrentScreenSupportsAcousticOptions;
		}

		private void InitializeStatus()
		{
			// A side without an instrument gets an empty string. Amplified vent support decides
			// whether the vent text includes measurements.
			string strLeft = _LeftFI.Instrument != null ? GetStatusText( _LeftAcousticOptionsManager, _LeftFI.ReceiverChangeSideManager, _LeftFI.Instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.AmplifiedVentSupport ) ) : string.Empty;
			string strRight = _RightFI.Instrument != null ? GetStatusText( _RightAcousticOptionsManager, _RightFI.ReceiverChangeSideManager, _RightFI.Instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.AmplifiedVentSupport ) ) : string.Empty;
			var title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.AAOptions );
			// A new tooltip object replaces the old one, so the Status notification fires and the
			// view rebinds.
			Status = new BinauralToolTip( CurrentSide, title, strLeft, strRight, CrosTransmitterSide );
		}

		/// <summary>
		/// Gets the resultant (display) string for the specific acoustic options manager along with gain
		/// </summary>
		/// <param name="sideManager">the acoustic manager for the specific side</param>
		/// <param name="receiverSideManager">the receiver change manager for the specific side</param>
		/// <param name="showVentWithMeasurements">whether to return the vent in mm if receiver change</param>
		/// <param name="includeGain">whether to include gain in the string</param>
		/// <returns>the status string for a specific side</returns>
		public static string GetStatusText( AcousticOptionsSideManager sideManager, ReceiverChangeSideManager receiverSideManager, bool showVentWithMeasurements, bool includeGain = true )
		{
			string result;

			// There are three formats. Receiver change instruments show gain, the translated gain
			// label, and then earbud type or vent. Instruments with IsInstrumentABTE show
			// connector and earpiece. All others show only the vent.
			if( receiverSideManager.SupportsReceiverChange )
			{
				// Earbuds are described by their earbud type name; every other earpiece type uses
				// the vent's display string.
				var receiverString = sideManager.SelectedAcousticOption.EarpieceType == EarpieceType.Earbud ? sideManager.SelectedAcousticOption.EarbudType.ToString() : sideManager.SelectedAcousticOption.Vent.GetCatString( showVentWithMeasurements );
				if( !includeGain )
				{
					result = receiverString;
				}
				else
				{
					// For example, a gain of 35 gives 35, the translated label and the receiver
					// text, joined by single spaces.
					result = string.Format( System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2}", receiverSideManager.CurrentMatrix.Gain,
						UITranslator.GetString( InspireStringEnums.InspireStringKeys.PackageAAdGain ), receiverString );
				}
			}
			else if( sideManager.IsInstrumentABTE )
			{
				string receiverString = sideManager.SelectedAcousticOption.EarpieceType == EarpieceType.Earbud ? sideManager.SelectedAcousticOption.EarbudType.ToString() : sideManager.SelectedAcousticOption.Vent.GetCatString( showVentWithMeasurements );
				// Only a DemosTube connector adds the tube size between the connector name and the
				// colon.
				if( sideManager.SelectedAcousticOption.ConnectorType == Connector.DemosTube )
				{
					result = string.Format( System.Globalization.CultureInfo.InvariantCulture, "{0} {1}: {2}", EnumExtensions.GetCatString( sideManager.SelectedAcousticOption.ConnectorType ), sideManager.SelectedAcousticOption.TubeSizeString, receiverString );
				}
				else
				{
					result = string.Format( System.Globalization.CultureInfo.InvariantCulture, "{0}: {1}", EnumExtensions.GetCatString( sideManager.SelectedAcousticOption.ConnectorType ), receiverString );
				}
			}
			else
			{
				result = string.Format( System.Globalization.CultureInfo.InvariantCulture, "{0}", sideManager.SelectedAcousticOption.Vent.GetCatString( showVentWithMeasurements ) );
			}
			return result;
		}

		private void Left_SelectedAcousticOptionChanged( object sender, AcousticOptionsSideManager.AcousticOptionChangedEventArgs e )
		{
			// Only the left text is recomputed; the rest of the existing Status object is kept.
			if (AcousticOptionsSupported)
			{
				Status.LeftText = GetStatusText( _LeftAcousticOptionsManager, _LeftFI.ReceiverChangeSideManager, _LeftFI.Instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.AmplifiedVentSupport ) );
			}
		}

		private void Right_SelectedAcousticOptionChanged( object sender, AcousticOptionsSideManager.AcousticOptionChangedEventArgs e )
		{
			if (AcousticOptionsSupported)
			{
				Status.RightText = GetStatusText( _RightAcousticOptionsManager, _RightFI.ReceiverChangeSideManager, _RightFI.Instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.AmplifiedVentSupport ) );
			}
		}

		private void ReceiverChangeCompletedProvider_ReceiverChangeCompleted( object sender, EventArgs e )
		{
			// A receiver change can alter gain and receiver support, so both sides are rebuilt,
			// without the AcousticOptionsSupported check that SetActive uses.
			InitializeStatus();
		}
		#endregion
	}
}
