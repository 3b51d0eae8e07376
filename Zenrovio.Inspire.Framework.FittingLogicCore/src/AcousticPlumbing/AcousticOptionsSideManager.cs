/*
 * Keeps, for one side of a fitting, the selected acoustic option and the lists of connectors, tube
 * sizes, earpieces, vents and earbuds that can be combined with it, all drawn from the bound
 * instrument model's full option list. BindToInstrument picks the starting selection and
 * subscribes to model and receiver-change events. SetPosition narrows the full list by one changed
 * field plus the current selection, lets the model rank the candidates, and applies the winner
 * through SetSelectedAcousticOption unless a Changing handler cancels. Changes made on the model
 * side come back through Model_IAcousticOptionItemChanged, which rebuilds the lists and raises one
 * event per changed field; the _InstrumentSelectionChanging flag keeps this manager's own writes
 * from echoing back. A second group of members finds fitting features whose stored data depends on
 * the plumbing and clears them after an optional cancelable prompt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing
{
	/// <summary>
	/// One instance serves one fitting side. Nothing is bound until BindToInstrument supplies an
	/// audiology instrument, and most members dereference _AudiologyInstrument or its model
	/// directly, so they need a prior bind.
	/// </summary>
	public class AcousticOptionsSideManager
	{
		/// <summary>
		/// The fitting side this manager serves. It supplies the Side for every raised event, the
		/// receiver-change manager, and the services used when feature data is cleared.
		/// </summary>
		private FittingInstrument _FittingInstrument;

		/// <summary>
		/// Instrument whose model supplies the full option list, the current option and the
		/// recommendations. It is replaced on every BindToInstrument call and can be null.
		/// </summary>
		private IAudiologyInstrument _AudiologyInstrument;
		/// <summary>
		/// Local copy of the current selection. It can differ from the model's option when a write
		/// is suppressed or is skipped because the engineering instrument ids differ. It stays null
		/// until a bind finds a non-empty option list.
		/// </summary>
		private IAcousticOption _SelectedAcousticOption;

		/// <summary>
		/// The GetAvailable* methods clear and refill these lists in place. A public setter swaps
		/// in another list object, and later refreshes then clear and fill that object instead.
		/// </summary>
		private List<Connector> _AvailableConnectors = new List<Connector>();
		private List<ModelingVent> _AvailableVents = new List<ModelingVent>();
		private List<EarbudType> _AvailableEarbuds = new List<EarbudType>();
		private List<string> _AvailableTubes = new List<string>();
		private List<EarpieceType> _AvailableEarpieces = new List<EarpieceType>();
		/// <summary>
		/// True only while this manager assigns the model's option, so that
		/// Model_IAcousticOptionItemChanged ignores notifications raised synchronously by that
		/// assignment.
		/// </summary>
		private bool _InstrumentSelectionChanging = false;
		private bool _SupressWriteToInstrument = false;
		/// <summary>
		/// Backing fields for the weak events declared below; each WeakEvent attribute names its
		/// field. Each On* method invokes a field only when it is non-null.
		/// </summary>
		private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AcousticVentOptionChanged;
		private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AcousticEarpieceOptionChanged;
		private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AcousticTubeOptionChanged;
		private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AcousticConnectorOptionChanged;
		private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AvailableAcousticVentOptionsChanged;
		private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AvailableAcousticEarbudOptionsChanged;
		private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AvailableAcousticEarpieceOptionsChanged;
		private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AvailableAcousticTubeOptionsChanged;
		private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AvailableAcousticConnectorOptionsChanged;
		/// <summary>
		/// Raised before a selection is applied. A handler that sets Cancel makes
		/// SetSelectedAcousticOption return false and leaves both the local selection and the model
		/// unchanged.
		/// </summary>
		private WeakMulticastDelegate<EventHandler<AcousticOptionChangingEventArgs>> _SelectedAcousticOptionChanging;
		private WeakMulticastDelegate<EventHandler<AcousticOptionChangedEventArgs>> _SelectedAcousticOptionChanged;
		/// <summary>
		/// Raised by OnBeforeClearingFeatureData with the features about to be cleared. Setting
		/// Cancel makes ClearFittingData return without clearing anything.
		/// </summary>
		private WeakMulticastDelegate<EventHandler<OldClearingFeaturesEventArgs>> _BeforeClearingFeatureData;

		/// <summary>
		/// Cancelable arguments for SelectedAcousticOptionChanging, carrying this side and the
		/// proposed option.
		/// </summary>
		public class AcousticOptionChangingEventArgs : CancelEventArgs
		{
			public Side Side;
			public IAcousticOption NewAcousticOption;
			public AcousticOptionChangingEventArgs(Side side, IAcousticOption newAcousticOption)
			{
				NewAcousticOption = newAcousticOption;
				Side = side;
			}
		}

		/// <summary>
		/// Arguments for SelectedAcousticOptionChanged, carrying the selection as it stands when
		/// the event is raised.
		/// </summary>
		public class AcousticOptionChangedEventArgs : EventArgs
		{
			public Side Side;
			public IAcousticOption NewAcousticOption;
			public AcousticOptionChangedEventArgs(Side side, IAcousticOption newAcousticOption)
			{
				NewAcousticOption = newAcousticOption;
				Side = side;
			}
		}

		/// <summary>
		/// Cancelable arguments for BeforeClearingFeatureData, listing the features
		/// ClearFittingData would clear for the proposed option.
		/// </summary>
		public class OldClearingFeaturesEventArgs : CancelEventArgs
		{
			public Side Side;
			public IAcousticOption NewAcousticOption;
			/// <summary>
			/// This is the caller's own list instance, assigned by reference, so a handler that
			/// edits it changes the caller's list.
			/// </summary>
			public readonly List<AffectedFeature> Features;
			public OldClearingFeaturesEventArgs(Side side, IAcousticOption newAcousticOption,
				List<AffectedFeature> features)
			{
				NewAcousticOption = newAcousticOption;
				Side = side;
				Features = features;
			}
		}

		/// <summary>
		/// Features whose stored data can depend on the acoustic plumbing. GetFeaturesToClear only
		/// ever adds the first five members.
		/// </summary>
		public enum AffectedFeature
		{
			FeedbackCanceller = 0,
			SelfCheck,
			RealEar,
			AutoRealEarMeasurement,
			CustomTinnitusStimulus,
			// Names that Zenrovio.Inspire.Main uses, numbered after every other member.
			Amplification = 6,
			FineTuning = 7,
			Noise = 8,
			SituationalAssist = 9,
			/// <summary>
			/// UnwantedSound takes 5, the one value left between CustomTinnitusStimulus (4) and
			/// Amplification (6), so no two members share a value.
			/// </summary>
			UnwantedSound = 5,
		}


		/// <summary>
		/// When true, the InstrumentAcousticOption setter logs and returns.
		/// SetSelectedAcousticOption still updates the local selection, so the model keeps its old
		/// option.
		/// </summary>
		public bool SupressWriteToInstrument
		{
			get { return _SupressWriteToInstrument; }
			set { _SupressWriteToInstrument = value; }
		}

		/// <summary>
		/// Indicates whether or not acoustic options are supported
		/// </summary>
		public bool AcousticOptionsAreSupported
		{
			get
			{
				// With no bound instrument this reports true. A bound trial or MiniFit product
				// family always reports false. Any other family defers to whether the UI
				// configuration supports receiver change.
				if (_AudiologyInstrument != null)
				{
					// for trial instrument ui configuration the receiver change allow window should always apply
					if (_AudiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup ==
						Hia.Audiology.Definition.ProductFamilyGroup.TrialInstrument ||
						_AudiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup ==
						Hia.Audiology.Definition.ProductFamilyGroup.MiniFit)
					{
						return false;
					}
					return UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ReceiverChange);
				}
				return true;
			}
		}

		public bool InstrumentSelectionChanging
		{
			get { return _InstrumentSelectionChanging; }
		}

		public List<Connector> AvailableConnectors
		{
			get { return _AvailableConnectors; }
			set { _AvailableConnectors = value; }
		}

		public List<ModelingVent> AvailableVents
		{
			get { return _AvailableVents; }
			set { _AvailableVents = value; }
		}

		/// <summary>
		/// This is the same list object that GetAvailableEarbuds refreshes. It is filled only while
		/// the selection's earpiece is FullShell.
		/// </summary>
		public List<EarbudType> AvailableEarbudss
		{
			get { return _AvailableEarbuds; }
			set { _AvailableEarbuds = value; }
		}

		/// <summary>
		/// Tube sizes are kept as strings because options identify tubes by TubeSizeString.
		/// SetPosition treats any string value as a tube size.
		/// </summary>
		public List<string> AvailableTubes
		{
			get { return _AvailableTubes; }
			set { _AvailableTubes = value; }
		}

		public List<EarpieceType> AvailableEarpieces
		{
			get { return _AvailableEarpieces; }
			set { _AvailableEarpieces = value; }
		}

		/// <summary>
		/// Updated by SetSelectedAcousticOption and by model item-changed notifications. The public
		/// InstrumentAcousticOption, by contrast, reads the model.
		/// </summary>
		public IAcousticOption SelectedAcousticOption
		{
			get { return _SelectedAcousticOption; }
		}

		public IAcousticOption InstrumentAcousticOption
		{
			// Reads straight from the model. The setter is the only path this class uses to push a
			// selection to the instrument.
			get { return _AudiologyInstrument.Model.AcousticOptionWithVent; }
			set
			{
				// Don't push the change to the device. Example: We're pulling the device into a combined chart because 
				// the Left and Right devices used for the combined chart might have different acoustic plumbing.
				if (_SupressWriteToInstrument)
				{
					BasicLogManager.GetLogger( GetType() ).Info( "Acoustic option not pushed to device. SupressWriteToInstrument is true" );
					return;
				}
				// A null value is ignored. When value is the same instance the model already
				// holds, the model is only asked to reevaluate its recommendation against
				// SelectedAcousticOption.
				IAcousticOption modelAO = InstrumentAcousticOption;
				if (value == null)
				{
					return;
				}
				// Interface-typed operands compare by reference here, so an equal but separate
				// option object goes on to the engineering-id check below.
				if (value == modelAO)
				{
					_AudiologyInstrument.Model.ReevaluateRecommendedAcousticOptionFromSelectedAcousticOption(SelectedAcousticOption);
					return;
				}

				// A different option is written only if the model has none or the new option has
				// the same engineering instrument id. Example: model id 12 with value id 12 writes
				// the option; value id 15 only reevaluates the recommendation and logs.
				if (_AudiologyInstrument.Model.AcousticOptionWithVent == null
					|| _AudiologyInstrument.Model.AcousticOptionWithVent.EngineeringInstrumentId == value.EngineeringInstrumentId)
				{
					BasicLogManager.GetLogger( GetType() ).Info( string.Format( CultureInfo.InvariantCulture, "Changing Acoustic Options to {0} {1} {2} {3} {4} {5}",
						value.ConnectorType, value.TubeSizeString, value.Vent, value.RICReceiverTypeEnum, value.EarpieceType, value.EarbudType ) );
					// The assignment runs inside the fitting instrument's event transaction. The
					// flag is true only during the assignment, so the item-changed handler skips
					// notifications the assignment raises synchronously, since
					// _SelectedAcousticOption already holds the value.
					using( _FittingInstrument.CreateEventTransaction() )
					{
						_InstrumentSelectionChanging = true;
						_AudiologyInstrument.Model.AcousticOptionWithVent = value;
						_InstrumentSelectionChanging = false;
					}
				}
				else
				{
					// The model keeps its option here, while the caller's local selection stays on
					// value. The recommendation is refreshed from that local selection.
					_AudiologyInstrument.Model.ReevaluateRecommendedAcousticOptionFromSelectedAcousticOption(SelectedAcousticOption);
					BasicLogManager.GetLogger( GetType() ).Info( string.Format( CultureInfo.InvariantCulture,
						"Acoustic option not pushed to device due to Engineering Instrument differences {0} {1} {2} {3} {4} {5}",
						value.ConnectorType, value.TubeSizeString, value.Vent, value.RICReceiverTypeEnum, value.EarpieceType, value.EarbudType ) );
				}
			}
		}

		public bool IsInstrumentABTE
		{
			// Reads the shell code from the fitting instrument's Instrument, not from the bound
			// audiology instrument.
			get { return _FittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.BTE; }
		}

		internal AcousticOptionsSideManager( FittingInstrument fittingInstrument ) : this( fittingInstrument, false )
		{
		}

		/// <summary>
		/// Only stores the fitting instrument. The lists start empty and no events are attached
		/// until BindToInstrument runs.
		/// </summary>
		private AcousticOptionsSideManager( FittingInstrument fittingInstrument, bool readOnly )
		{
			_FittingInstrument = fittingInstrument;
		}

		/// <summary>
		/// This method is called to import another instrument's ACoustic Plumbing options to this device.
		/// </summary>
		/// <param name="ai">
		/// The IAudiologyInstrument that we want to display the plumbing options of.
		/// </param>
		internal void BindToInstrument( IAudiologyInstrument ai )
		{
			// Detaching from the previous instrument first keeps a rebind from leaving duplicate
			// subscriptions on the old model or on the receiver manager.
			if (_AudiologyInstrument != null)
			{
				UnBindAudiologyEvents();
				_FittingInstrument.ReceiverChangeSideManager.PendingReceiverChanged -= ReceiverChangeSideManager_PendingReceiverChanged;
			}

			_AudiologyInstrument = ai;

			// Only instruments that support options with vent and expose a non-null option list
			// are bound further. Otherwise _AudiologyInstrument changes while the selection, lists
			// and subscriptions keep their previous state.
			if (_AudiologyInstrument != null && _AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DeviceHasAcousticOptionsWithVent)
				&& _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent != null)
			{
				// With an empty list the selection keeps its previous value and no model events
				// are bound; the lists are rebuilt only when a selection exists.
				if (_AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent.Count > 0)
				{
					// The model's current option is preferred, and the first option in the list is
					// the fallback.
					if (_AudiologyInstrument.Model.AcousticOptionWithVent != null)
					{
						_SelectedAcousticOption = _AudiologyInstrument.Model.AcousticOptionWithVent;
					}
					else
					{
						_SelectedAcousticOption = _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent[0];
					}

					BindAudiologyEvents();
				}

				// A selection kept from an earlier bind also triggers a rebuild, this time against
				// the new instrument's option list.
				if (_SelectedAcousticOption != null)
				{
					InitializeLists( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent );
				}

				// FireRIDEvents is called right after subscribing, so events it raises reach the
				// handler just attached. For non-RIC instruments no receiver handler is attached.
				if (_FittingInstrument.ReceiverChangeSideManager.IsARic)
				{
					_FittingInstrument.ReceiverChangeSideManager.PendingReceiverChanged += ReceiverChangeSideManager_PendingReceiverChanged;
					_FittingInstrument.ReceiverChangeSideManager.FireRIDEvents();
				}
			}
		}

		public void ReBindToInstrument()
		{
			// Repeats the whole bind against the current instrument: it detaches and reattaches
			// events, reselects from the model and rebuilds the lists.
			BindToInstrument( _AudiologyInstrument );
		}

		public void BindAudiologyEvents()
		{
			// Removing before adding means repeated calls still leave exactly one subscription.
			_AudiologyInstrument.Model.AcousticOptionWithVentItemChanged -= Model_IAcousticOptionItemChanged;
			_AudiologyInstrument.Model.AcousticOptionWithVentItemChanged += Model_IAcousticOptionItemChanged;
		}

		public void UnBindAudiologyEvents()
		{
			// Both this method and BindAudiologyEvents dereference the model, so they need a bound
			// instrument.
			_AudiologyInstrument.Model.AcousticOptionWithVentItemChanged -= Model_IAcousticOptionItemChanged;
		}

		private void ReceiverChangeSideManager_PendingReceiverChanged( object sender, ReceiverChangeEventArgs e )
		{
			// If the Model has changed the selected acoustic option as a result of the receiver change we need to refresh the side manager values
			// no matter if we changed the RIC to the same type as it currently is so we'll push to the device first.
			if ( _SelectedAcousticOption.RICReceiverTypeEnum != e.NewReceiverType || e.IsRealChange )
			{
				// SetPosition receives the receiver manager's display receiver type, not
				// e.NewReceiverType. When that type equals the current selection's type,
				// SetPosition takes its fine-selection branch and keeps earpiece, earbud and, when
				// possible, vent.
				SetPosition( _FittingInstrument.ReceiverChangeSideManager.DisplayReceiverType );
			}
		}

		private void InitializeLists( IList<IAcousticOption> list )
		{
			// Each list is filtered from the same full list using the current selection.
			// Connectors and tubes raise their events only when their distinct count changes;
			// earpieces, vents and earbuds raise theirs on every call.
			GetAvailableConnectors( list );
			GetAvailableTubeSizes( list, _SelectedAcousticOption.ConnectorType );
			GetAvailableEarpieces( list, _SelectedAcousticOption );
			GetAvailableVents( list, _SelectedAcousticOption );
			GetAvailableEarbuds( list, _SelectedAcousticOption );
		}

		private RICReceiverTypeEnum GetReceiverType()
		{
			// Unknown for non-RIC instruments; otherwise the receiver type currently shown by the
			// receiver-change manager.
			return _FittingInstrument.ReceiverChangeSideManager.IsARic ?
				_FittingInstrument.ReceiverChangeSideManager.DisplayReceiverType : RICReceiverTypeEnum.Unknown;
		}

		private void GetAvailableVents( IList<IAcousticOption> list, IAcousticOption selection )
		{
			// Uses the selection's own engineering id.
			// RefreshAvailableAcousticOptionsBasedOnReceiver instead calls the three-argument
			// overload with an id derived from the display matrix.
			int eID = selection.EngineeringInstrumentId;
			GetAvailableVents( list, selection, eID );
		}

		private void GetAvailableVents( IList<IAcousticOption> list, IAcousticOption selection, int eID )
		{
			// Keeps vents from options that match the id, the selection's earpiece type and its
			// connector. A FullShell selection gets an empty vent list. Otherwise Sleeve, if
			// present, is moved to the end: distinct vents [Sleeve, Occluded, Unknown] become
			// [Occluded, Unknown, Sleeve].
			List<ModelingVent> mvList = list.Where( x => x.EngineeringInstrumentId == eID && x.EarpieceType == selection.EarpieceType &&
			x.ConnectorType == selection.ConnectorType ).Select( option => option.Vent ).Distinct().ToList();
			_AvailableVents.Clear();
			if ( selection.EarpieceType != EarpieceType.FullShell )
			{
				foreach ( ModelingVent vent in mvList )
				{
					if ( vent != ModelingVent.Sleeve )
					{
						_AvailableVents.Add( vent );
					}
				}
				if ( mvList.Contains( ModelingVent.Sleeve ) )
				{
					_AvailableVents.Add( ModelingVent.Sleeve );
				}
			}
			// Raised even when the list contents did not change.
			OnAvailbleAcousticVentOptionsChanged();
		}

		private void GetAvailableEarbuds( IList<IAcousticOption> list, IAcousticOption selection )
		{
			// Filters by engineering id and earpiece type only. Connector is not matched, and only
			// a FullShell earpiece yields any earbuds.
			IEnumerable<EarbudType> ebList = list.Where( x => x.EngineeringInstrumentId ==
				selection.EngineeringInstrumentId && x.EarpieceType == selection.EarpieceType ).Select( option => option.EarbudType ).Distinct();
			_AvailableEarbuds.Clear();
			if ( selection.EarpieceType == EarpieceType.FullShell )
			{
				foreach ( EarbudType type in ebList )
				{
					_AvailableEarbuds.Add( type );
				}
			}

			OnAvailbleAcousticEarbudOptionsChanged();
		}

		private void GetAvailableEarpieces( IList<IAcousticOption> list, IAcousticOption selection, RICReceiverTypeEnum receiverType = RICReceiverTypeEnum.Unknown )
		{
			_AvailableEarpieces.Clear();
			// Keeps earpieces from options that match the selection's id, connector and receiver
			// type. Unknown is removed once the selection has a known earpiece: [Unknown,
			// FullShell] with a FullShell selection becomes [FullShell].
			IEnumerable<EarpieceType> epList = list.Where( x => x.EngineeringInstrumentId ==
				selection.EngineeringInstrumentId && x.ConnectorType == selection.ConnectorType &&
				x.RICReceiverTypeEnum == selection.RICReceiverTypeEnum ).Select( x => x.EarpieceType ).Distinct();
			_AvailableEarpieces.AddRange( epList );
			if ( selection.EarpieceType != EarpieceType.Unknown )
			{
				_AvailableEarpieces.Remove( EarpieceType.Unknown );
			}

			OnAvailbleAcousticEarpieceOptionsChanged();
		}

		private void GetAvailableTubeSizes( IList<IAcousticOption> list, Connector connector )
		{
			// Tube sizes are filtered by connector alone, across every engineering id in the list.
			IEnumerable<string> tubeList = list.Where( acousticOptionsCombo => acousticOptionsCombo.ConnectorType == connector )
				.Select( acousticOptionsCombo => acousticOptionsCombo.TubeSizeString ).Distinct();

			// The list is replaced, and its event raised, only when the distinct count differs
			// from the stored count. With equal counts the stored strings are kept.
			if ( tubeList.Count() != _AvailableTubes.Count )
			{
				_AvailableTubes.Clear();
				foreach ( string tubeSize in tubeList )
				{
					_AvailableTubes.Add( tubeSize );
				}

				OnAvailableAcousticTubeOptionsChanged();
			}
		}

		private void GetAvailableConnectors( IList<IAcousticOption> list )
		{
			// Connectors are taken from the whole list regardless of engineering id. The same
			// count rule as tube sizes decides whether the list is replaced.
			IEnumerable<Connector> connectorList = list.Select( acousticOptionsCombo => acousticOptionsCombo.ConnectorType ).Distinct();
			if ( connectorList.Count() != _AvailableConnectors.Count )
			{
				_AvailableConnectors.Clear();
				foreach ( Connector connector in connectorList )
				{
					_AvailableConnectors.Add( connector );
				}

				OnAvailableAcousticConnectorOptionsChanged();
			}
		}

		private void Model_IAcousticOptionItemChanged( object sender, EventArgs e )
		{
			// Handles model changes this manager did not make. It is bound only after a selection
			// exists, so oldAcousticOption is set when this runs.
			if ( !_InstrumentSelectionChanging && _AudiologyInstrument != null )
			{
				IAcousticOption oldAcousticOption = _SelectedAcousticOption;
				_SelectedAcousticOption = _AudiologyInstrument.Model.AcousticOptionWithVent;

				// We need to update our lists because the Audiology Instrument might have determined different options than what we had sent to it.
				InitializeLists( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent );

				// Per-field events fire after the lists are rebuilt, so handlers read fresh lists.
				// They fire in the order connector, tube, earpiece, vent, followed by the overall
				// changed event in every case.
				if ( oldAcousticOption.ConnectorType != _SelectedAcousticOption.ConnectorType )
				{
					OnSelectedConnectorChanged();
				}
				if ( oldAcousticOption.TubeSizeString != _SelectedAcousticOption.TubeSizeString )
				{
					OnSelectedTubeChanged();
				}
				if ( oldAcousticOption.EarpieceType != SelectedAcousticOption.EarpieceType )
				{
					OnSelectedEarpieceChanged();
				}
				if ( oldAcousticOption.Vent != _SelectedAcousticOption.Vent )
				{
					OnSelectedVentOptionChanged();
				}
				OnSelectedAcousticOptionChanged();
			}
		}

		/// <summary>
		/// Each event stores handlers through WeakMulticastDelegate Add and Remove by ref on the
		/// field named in its attribute.
		/// </summary>
		[WeakEvent( "_AcousticVentOptionChanged" )]
		public event EventHandler<SideEventArgs> AcousticVentOptionChanged
		{
			add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add( ref _AcousticVentOptionChanged, value ); }
			remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove( ref _AcousticVentOptionChanged, value ); }
		}

		[WeakEvent( "_AcousticEarpieceOptionChanged" )]
		public event EventHandler<SideEventArgs> AcousticEarpieceOptionChanged
		{
			add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add( ref _AcousticEarpieceOptionChanged, value ); }
			remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove( ref _AcousticEarpieceOptionChanged, value ); }
		}

		[WeakEvent( "_AcousticTubeOptionChanged" )]
		public event EventHandler<SideEventArgs> AcousticTubeOptionChanged
		{
			add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add( ref _AcousticTubeOptionChanged, value ); }
			remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove( ref _AcousticTubeOptionChanged, value ); }
		}

		[WeakEvent( "_AcousticConnectorOptionChanged" )]
		public event EventHandler<SideEventArgs> AcousticConnectorOptionChanged
		{
			add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add( ref _AcousticConnectorOptionChanged, value ); }
			remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove( ref _AcousticConnectorOptionChanged, value ); }
		}

		[WeakEvent( "_AvailableAcousticVentOptionsChanged" )]
		public event EventHandler<SideEventArgs> AvailableAcousticVentOptionsChanged
		{
			add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add( ref _AvailableAcousticVentOptionsChanged, value ); }
			remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove( ref _AvailableAcousticVentOptionsChanged, value ); }
		}

		[WeakEvent( "_AvailableAcousticEarbudOptionsChanged" )]
		public event EventHandler<SideEventArgs> AvailableAcousticEarbudOptionsChanged
		{
			add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add( ref _AvailableAcousticEarbudOptionsChanged, value ); }
			remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove( ref _AvailableAcousticEarbudOptionsChanged, value ); }
		}

		[WeakEvent( "_AvailableAcousticEarpieceOptionsChanged" )]
		public event EventHandler<SideEventArgs> AvailableAcousticEarpieceOptionsChanged
		{
			add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add( ref _AvailableAcousticEarpieceOptionsChanged, value ); }
			remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove( ref _AvailableAcousticEarpieceOptionsChanged, value ); }
		}

		[WeakEvent( "_AvailableAcousticTubeOptionsChanged" )]
		public event EventHandler<SideEventArgs> AvailableAcousticTubeOptionsChanged
		{
			add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add( ref _AvailableAcousticTubeOptionsChanged, value ); }
			remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove( ref _AvailableAcousticTubeOptionsChanged, value ); }
		}

		[WeakEvent( "_AvailableAcousticConnectorOptionsChanged" )]
		public event EventHandler<SideEventArgs> AvailableAcousticConnectorOptionsChanged
		{
			add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add( ref _AvailableAcousticConnectorOptionsChanged, value ); }
			remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove( ref _AvailableAcousticConnectorOptionsChanged, value ); }
		}

		[WeakEvent( "_SelectedAcousticOptionChanging" )]
		public event EventHandler<AcousticOptionChangingEventArgs> SelectedAcousticOptionChanging
		{
			add { WeakMulticastDelegate<EventHandler<AcousticOptionChangingEventArgs>>.Add( ref _SelectedAcousticOptionChanging, value ); }
			remove { WeakMulticastDelegate<EventHandler<AcousticOptionChangingEventArgs>>.Remove( ref _SelectedAcousticOptionChanging, value ); }
		}

		[WeakEvent( "_SelectedAcousticOptionChanged" )]
		public event EventHandler<AcousticOptionChangedEventArgs> SelectedAcousticOptionChanged
		{
			add { WeakMulticastDelegate<EventHandler<AcousticOptionChangedEventArgs>>.Add( ref _SelectedAcousticOptionChanged, value ); }
			remove { WeakMulticastDelegate<EventHandler<AcousticOptionChangedEventArgs>>.Remove( ref _SelectedAcousticOptionChanged, value ); }
		}

		[WeakEvent( "_BeforeClearingFeatureData" )]
		public event EventHandler<OldClearingFeaturesEventArgs> BeforeClearingFeatureData
		{
			add { WeakMulticastDelegate<EventHandler<OldClearingFeaturesEventArgs>>.Add( ref _BeforeClearingFeatureData, value ); }
			remove { WeakMulticastDelegate<EventHandler<OldClearingFeaturesEventArgs>>.Remove( ref _BeforeClearingFeatureData, value ); }
		}

        /// <summary>
        /// A plain event, unlike the weak ones above. It is raised only from ClearFittingData, when
        /// self-check data is affected and the instrument is live.
        /// </summary>
        public event EventHandler SelfDiagnosisDataNeedsRefresh;

		private void OnSelectedVentOptionChanged()
		{
			if ( _AcousticVentOptionChanged != null )
			{
				// Every On* raise method passes this fitting instrument's side in new arguments.
				_AcousticVentOptionChanged.Invoke( this, new SideEventArgs( _FittingInstrument.Side ) );
			}
		}

		private void OnSelectedEarpieceChanged()
		{
			if ( _AcousticEarpieceOptionChanged != null )
			{
				_AcousticEarpieceOptionChanged.Invoke( this, new SideEventArgs( _FittingInstrument.Side ) );
			}
		}

		private void OnSelectedTubeChanged()
		{
			if ( _AcousticTubeOptionChanged != null )
			{
				_AcousticTubeOptionChanged.Invoke( this, new SideEventArgs( _FittingInstrument.Side ) );
			}
		}

		private void OnSelectedConnectorChanged()
		{
			if ( _AcousticConnectorOptionChanged != null )
			{
				_AcousticConnectorOptionChanged.Invoke( this, new SideEventArgs( _FittingInstrument.Side ) );
			}
		}

		private void OnAvailableAcousticConnectorOptionsChanged()
		{
			if ( _AvailableAcousticConnectorOptionsChanged != null )
			{
				_AvailableAcousticConnectorOptionsChanged.Invoke( this, new SideEventArgs( _FittingInstrument.Side ) );
			}
		}

		private void OnAvailableAcousticTubeOptionsChanged()
		{
			if ( _AvailableAcousticTubeOptionsChanged != null )
			{
				_AvailableAcousticTubeOptionsChanged.Invoke( this, new SideEventArgs( _FittingInstrument.Side ) );
			}
		}

		private void OnAvailbleAcousticVentOptionsChanged()
		{
			if ( _AvailableAcousticVentOptionsChanged != null )
			{
				_AvailableAcousticVentOptionsChanged.Invoke( this, new SideEventArgs( _FittingInstrument.Side ) );
			}
		}

		private void OnAvailbleAcousticEarpieceOptionsChanged()
		{
			if ( _AvailableAcousticEarpieceOptionsChanged != null )
			{
				_AvailableAcousticEarpieceOptionsChanged.Invoke( this, new SideEventArgs( _FittingInstrument.Side ) );
			}
		}

		private void OnAvailbleAcousticEarbudOptionsChanged()
		{
			if ( _AvailableAcousticEarbudOptionsChanged != null )
			{
				_AvailableAcousticEarbudOptionsChanged.Invoke( this, new SideEventArgs( _FittingInstrument.Side ) );
			}
		}

		private void OnSelfDiagnosisRefresh()
		{
			if (SelfDiagnosisDataNeedsRefresh != null)
			{
				SelfDiagnosisDataNeedsRefresh( this, EventArgs.Empty );
			}
		}

		// returns true if the change was rejected.
		private bool OnAcousticOptionChanging( IAcousticOption newAcousticOption )
		{
			// One args object is passed to every handler, so the result is the Cancel value left
			// after the last handler runs. With no handlers attached nothing can reject the
			// change.
			if ( _SelectedAcousticOptionChanging != null )
			{
				AcousticOptionChangingEventArgs args = new AcousticOptionChangingEventArgs( _FittingInstrument.Side, newAcousticOption );
				_SelectedAcousticOptionChanging.Invoke( this, args );
				return args.Cancel;
			}
			else
			{
				return false;
			}
		}

		// returns true if the operation was cancelled.
		public bool OnBeforeClearingFeatureData( IAcousticOption newAcousticOption, List<AffectedFeature> features )
		{
			// Same pattern as OnAcousticOptionChanging. It is public so callers can run the prompt
			// before deciding to clear data.
			if ( _BeforeClearingFeatureData != null )
			{
				OldClearingFeaturesEventArgs args = new OldClearingFeaturesEventArgs( _FittingInstrument.Side, newAcousticOption, features );
				_BeforeClearingFeatureData.Invoke( this, args );
				return args.Cancel;
			}
			return false;
		}

		public void OnSelectedAcousticOptionChanged()
		{
			// Also called at the end of every SetPosition, even when no selection was applied, and
			// it carries whatever SelectedAcousticOption is at that moment.
			if ( _SelectedAcousticOptionChanged != null )
			{
				_SelectedAcousticOptionChanged.Invoke( this, new AcousticOptionChangedEventArgs( _FittingInstrument.Side, SelectedAcousticOption ) );
			}
		}

		/// <summary>
		/// Dispatches on the runtime type of value: vent, earbud, connector, tube-size string,
		/// earpiece or receiver type. Each branch filters the model's full list while keeping some
		/// of the selection's other fields, and all but the tube branch let the model rank
		/// candidates using the other side's audiogram. An unmatched type applies nothing and
		/// returns false. Otherwise the result is SetSelectedAcousticOption's answer for the option
		/// applied.
		/// </summary>
		public bool SetPosition( object value )
		{
			//false: Chose a different connector type because current connector type not available to the side changed.
			//true: Selection changed applied properly.
			bool ret = false;

			if ( value is ModelingVent )
			{
				// Matches tube, earpiece, connector and engineering id of the current selection.
				// Earbud is not matched, so the chosen option may carry a different earbud.
				var newOption = _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent.Where(option =>
					   option.TubeSizeString == _SelectedAcousticOption.TubeSizeString &&
					   option.Vent == (ModelingVent)value &&
					   option.EarpieceType == SelectedAcousticOption.EarpieceType &&
					   option.ConnectorType == SelectedAcousticOption.ConnectorType &&
					   option.EngineeringInstrumentId == _SelectedAcousticOption.EngineeringInstrumentId );

				IAcousticOption bestOption = _AudiologyInstrument.Model.DetermineBestAcousticOptionFromListOfCandidates(
					newOption, GetOtherSideAudiogramCurve() );
				ret = SetSelectedAcousticOption( bestOption );
			}
			else if ( value is EarbudType )
			{
				// Matches tube, earpiece, connector and id. Vent is not matched here, so the
				// ranked option may change the vent.
				var newOption = _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent.Where( option =>
						option.TubeSizeString == _SelectedAcousticOption.TubeSizeString &&
						option.EarbudType == (EarbudType)value &&
						option.EarpieceType == SelectedAcousticOption.EarpieceType &&
						option.ConnectorType == SelectedAcousticOption.ConnectorType &&
						option.EngineeringInstrumentId == _SelectedAcousticOption.EngineeringInstrumentId );

				IAcousticOption bestOption = _AudiologyInstrument.Model.DetermineBestAcousticOptionFromListOfCandidates(
					newOption, GetOtherSideAudiogramCurve() );
				ret = SetSelectedAcousticOption( bestOption );
			}
			else if ( value is Connector )
			{
				Connector newConnector = (Connector)value;
				// Only category-default options with the new connector and the current engineering
				// id are candidates.
				var newOption = _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent.Where(option => option.ConnectorType == newConnector && option.AcousticPlumbingItem.IsCategoryDefault &&
					option.EngineeringInstrumentId == _SelectedAcousticOption.EngineeringInstrumentId);

				// If we're switching to/from the ACROS connector we want to pick the the correct default acoustic option
				// instead of keeping the current acoustic option
				if ( newConnector == Connector.Unknown
					|| SelectedAcousticOption.ConnectorType == Connector.Unknown )
				{
					IAcousticOption bestOption = _AudiologyInstrument.Model.DetermineBestAcousticOptionFromListOfCandidates(
						newOption, GetOtherSideAudiogramCurve() );
					ret = SetSelectedAcousticOption( bestOption );

					// ACROS connector doesn't need the same plumbing Lists as other connector types -- in lieu of more fields in the AcousticPlumbing enum
					// just push defaults as values for fields the UI is now obscuring.
					GetAvailableTubeSizes( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent, bestOption.ConnectorType );
					GetAvailableEarpieces( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent, bestOption );
					GetAvailableVents( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent, bestOption );
					GetAvailableEarbuds( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent, bestOption );
					// treat as if tubesize changed so that the UI will reset
					OnSelectedTubeChanged();
				}
				else
				{
					
					// Between two known connectors, the candidates must also keep the current
					// tube, earpiece and vent. The connector and tube lists are not rebuilt in
					// this path.
					newOption = _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent.Where(option => option.ConnectorType == newConnector && option.AcousticPlumbingItem.IsCategoryDefault &&
						option.EngineeringInstrumentId == _SelectedAcousticOption.EngineeringInstrumentId && option.TubeSizeString == _SelectedAcousticOption.TubeSizeString && option.EarpieceType == _SelectedAcousticOption.EarpieceType && option.Vent == _SelectedAcousticOption.Vent);

					IAcousticOption bestOption = _AudiologyInstrument.Model.DetermineBestAcousticOptionFromListOfCandidates(
						newOption, GetOtherSideAudiogramCurve() );
					ret = SetSelectedAcousticOption( bestOption );
				}
			}
			else if ( value is string )
			{
				// Every other field of the current selection must match. The first match is
				// applied without model ranking, and First throws InvalidOperationException if no
				// option has that size.
				var newOption = _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent.Where(option => option.TubeSizeString == value.ToString() &&
					option.Vent == _SelectedAcousticOption.Vent &&
					option.EarbudType == SelectedAcousticOption.EarbudType &&
					option.EarpieceType == SelectedAcousticOption.EarpieceType &&
					option.ConnectorType == _SelectedAcousticOption.ConnectorType &&
					option.EngineeringInstrumentId == _SelectedAcousticOption.EngineeringInstrumentId);
				// value is a tube since that is the only possibility here
				IAcousticOption bestOption = newOption.First();
				ret = SetSelectedAcousticOption( bestOption );
			}
			else if ( value is EarpieceType )
			{
				// Records whether the earpiece was Unknown before the change. Only then is the
				// earpiece list rebuilt, which removes Unknown from it once a known earpiece is
				// chosen.
				bool selectionChanged = _SelectedAcousticOption.EarpieceType == EarpieceType.Unknown;

				// Vent and earbud are not matched, so both may change. Their lists are therefore
				// rebuilt and a vent change is signalled afterwards.
				var newOption = _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent.Where(option => option.EarpieceType == (EarpieceType)value &&
					option.ConnectorType == _SelectedAcousticOption.ConnectorType && option.TubeSizeString == _SelectedAcousticOption.TubeSizeString &&
					option.EngineeringInstrumentId == _SelectedAcousticOption.EngineeringInstrumentId);

				IAcousticOption bestOption = _AudiologyInstrument.Model.DetermineBestAcousticOptionFromListOfCandidates(
					newOption, GetOtherSideAudiogramCurve() );
				ret = SetSelectedAcousticOption( bestOption );

				if ( selectionChanged )
				{
					GetAvailableEarpieces( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent, bestOption );
				}
				GetAvailableVents( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent, bestOption );
				GetAvailableEarbuds( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent, bestOption );
				// treat as if venting changed so that the UI will reset
				OnSelectedVentOptionChanged();
			}
			else if ( value is RICReceiverTypeEnum )
			{
				// The engineering id comes from the receiver manager's display matrix, not from
				// the selection. A new receiver can therefore pick options of another id, which
				// InstrumentAcousticOption writes only when the model's id matches.
				int eID = _FittingInstrument.Instrument.Model.ModelAdapter.GetEngineeringInstrumentId( _FittingInstrument.ReceiverChangeSideManager.DisplayMatrix );
				RICReceiverTypeEnum newType = (RICReceiverTypeEnum)value;
				if ( _SelectedAcousticOption.RICReceiverTypeEnum != newType )
				{
					// The coarse pick matches receiver, connector, tube and the display id.
					// Earpiece, vent and earbud are left open.
					var coarsePick = _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent.Where( option =>
						option.RICReceiverTypeEnum == newType && option.ConnectorType == _SelectedAcousticOption.ConnectorType &&
						option.TubeSizeString == _SelectedAcousticOption.TubeSizeString && option.EngineeringInstrumentId == eID ).ToList();

					// Without Coburn options, the candidates are cut to the current known vent
					// when any of them has it. Example: current vent Occluded and candidates with
					// vents {Occluded, Sleeve} leave only the Occluded ones; if none share the
					// vent, all remain.
					if ( !SupportsCoburnAcousticOptions &&
						coarsePick.Any( o => o.Vent == SelectedAcousticOption.Vent && SelectedAcousticOption.Vent != ModelingVent.Unknown ) )
					{
						coarsePick.RemoveAll( o => !( o.Vent == SelectedAcousticOption.Vent ) );
					}

					IAcousticOption newAcousticOption = _AudiologyInstrument.Model.DetermineBestAcousticOptionFromListOfCandidates(
						coarsePick, GetOtherSideAudiogramCurve() );
					ret = SetSelectedAcousticOption( newAcousticOption );
					GetAvailableEarpieces( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent, newAcousticOption );
					GetAvailableVents( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent, newAcousticOption );
					GetAvailableEarbuds( _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent, newAcousticOption );

					// treat as if venting changed so that the UI will reset
					OnSelectedVentOptionChanged();
				}
				else
				{
					// For an unchanged receiver type, earpiece and earbud must also match. The
					// vent preference then applies without the Coburn or Unknown checks.
					var fineSelection = _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent.Where( option =>
						option.RICReceiverTypeEnum == newType && option.ConnectorType == _SelectedAcousticOption.ConnectorType &&
						option.TubeSizeString == _SelectedAcousticOption.TubeSizeString && option.EngineeringInstrumentId == eID &&
						option.EarpieceType == _SelectedAcousticOption.EarpieceType && option.EarbudType == _SelectedAcousticOption.EarbudType ).ToList();

					if ( fineSelection.Any( o => o.Vent == _SelectedAcousticOption.Vent ) )
					{
						fineSelection.RemoveAll( o => !( o.Vent == _SelectedAcousticOption.Vent ) );
					}
					IAcousticOption newAcousticOption = _AudiologyInstrument.Model.DetermineBestAcousticOptionFromListOfCandidates(
						fineSelection, GetOtherSideAudiogramCurve() );
					ret = SetSelectedAcousticOption( newAcousticOption );
				}
			}

			OnSelectedAcousticOptionChanged();
			return ret;
		}

		private AudiogramCurve GetOtherSideAudiogramCurve()
		{
			// Returns null unless the fitting covers both sides and the other instrument, its MDA
			// and the audiogram copy are all present. A non-null FittingMDA that is not
			// IFittingMdaV1 makes the cast throw. The curve is taken for the side opposite this
			// instrument.
			AudiogramCurve otherSideCurve = null;

			if ( _FittingInstrument.FittingSupportedSide == Side.Both )
			{
				IAudiologyInstrument otherInst = _AudiologyInstrument.GetOtherSideInstrument();

				if ( otherInst != null )
				{
					Audiogram otherSideAudiogram = ( (IFittingMdaV1)otherInst.FittingMDA )?.GetAudiogramCopy( true );
					otherSideCurve = otherSideAudiogram?.GetATLCurve( _AudiologyInstrument.Side.GetOppositeSide() );
				}
			}

			return otherSideCurve;
		}

		public bool IsRecommendedReceiverType( RICReceiverTypeEnum rrt )
		{
			// Each IsRecommended method returns false without Coburn support. Otherwise it is true
			// only when the model's recommended value for that field equals the argument and is
			// flagged as recommended.
			return SupportsCoburnAcousticOptions && AcousticOptionWithVentRecommendation.RICReceiverType.Value == rrt && AcousticOptionWithVentRecommendation.RICReceiverType.IsRecommended;
		}

		public bool IsRecommendedMatrix( Matrix matrix )
		{
			return SupportsCoburnAcousticOptions && AcousticOptionWithVentRecommendation.Matrix.Value == matrix && AcousticOptionWithVentRecommendation.Matrix.IsRecommended;
		}

		public bool IsRecommendedVent( ModelingVent vent )
		{
			return SupportsCoburnAcousticOptions && AcousticOptionWithVentRecommendation.Vent.Value == vent && AcousticOptionWithVentRecommendation.Vent.IsRecommended;
		}

		public bool IsRecommendedConnector( Connector connector )
		{
			return SupportsCoburnAcousticOptions && AcousticOptionWithVentRecommendation.ConnectorType.Value == connector && AcousticOptionWithVentRecommendation.ConnectorType.IsRecommended;
		}

		public bool IsRecommendedEarBud( EarbudType earbud )
		{
			return SupportsCoburnAcousticOptions && AcousticOptionWithVentRecommendation.EarbudType.Value == earbud && AcousticOptionWithVentRecommendation.EarbudType.IsRecommended;
		}

		public bool IsRecommendedEarPiece( EarpieceType earpiece )
		{
			return SupportsCoburnAcousticOptions && AcousticOptionWithVentRecommendation.EarpieceType.Value == earpiece && AcousticOptionWithVentRecommendation.EarpieceType.IsRecommended;
		}

		public bool IsRecommendedTubeSize( string tubesize )
		{
			return SupportsCoburnAcousticOptions && AcousticOptionWithVentRecommendation.TubeSizeString.Value == tubesize && AcousticOptionWithVentRecommendation.TubeSizeString.IsRecommended;
		}

		/// <summary>
		/// Do they want to clear any incompatible fitting data.
		/// </summary>
		/// <param name="ask"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool ClearFittingData( bool ask, IAcousticOption value )
		{
			// Clearing runs when ask is false, when nothing is affected, or when no
			// BeforeClearingFeatureData handler cancels; in those cases the method returns true.
			// Example: ask true, features [RealEar], and a handler sets Cancel gives false with
			// nothing changed.
			List<AffectedFeature> lstAffectedData = GetFeaturesToClear();
			if ( ( !ask || lstAffectedData.Count == 0 || !OnBeforeClearingFeatureData( value, lstAffectedData ) ) )
			{
				if ( lstAffectedData.Contains( AffectedFeature.RealEar ) )
				{
					// FBS-23677: If changing the acoustic options invalidates RealEar data AND RealEar mode was set to either REAR or REUG OLD (now V1),
					// then change the RealEar mode to REM V2 before clearing the RealEar data.
					_FittingInstrument.ModelAndTargetParameters.RealEarMode = RealEarMode.RealEarModelV2;
					_FittingInstrument.ModelAndTargetParameters.ClearMeasuredRealEarData();
				}
				// Self-check and feedback-canceller data are handled only for a live instrument,
				// by asking the side's communication services to change the plumbing. Offline,
				// nothing is done for them here.
				if ( lstAffectedData.Contains( AffectedFeature.SelfCheck ) ||
					lstAffectedData.Contains( AffectedFeature.FeedbackCanceller ) )
				{
					// Taking the instrument online would push all the acoustic options to the device.
					if ( _FittingInstrument.CanCommunicateWithLiveInstrument )
					{
						_FittingInstrument.SideCommServices.GetInterface<IFittingInstrumentAcousticPlumbingChangeServices>().ChangeAcousticPlumbing();

						// The refresh follows the plumbing push and is raised only when self-check
						// data was affected.
						if ( lstAffectedData.Contains( AffectedFeature.SelfCheck ) )
						{
							OnSelfDiagnosisRefresh();
						}
					}
				}

				if ( lstAffectedData.Contains( AffectedFeature.AutoRealEarMeasurement ) )
				{
					_FittingInstrument.AutoRealEarMeasurementDataManager.ClearAutoRealEarMeasurement();
				}

				// Returned whenever the clearing block ran, including when the list was empty.
				return true;
			}
			return false;
		}

		public List<AffectedFeature> GetFeaturesToClear()
		{
			// Features are added in the order FeedbackCanceller, RealEar, SelfCheck,
			// AutoRealEarMeasurement, CustomTinnitusStimulus, each when its check holds. This list
			// is what a BeforeClearingFeatureData handler sees.
			List<AffectedFeature> lstAffectedFeatures = new List<AffectedFeature>();

			if ( IsFBCInitialized() )
			{
				lstAffectedFeatures.Add( AffectedFeature.FeedbackCanceller );
			}
			if ( IsRealEarDataAvailable() )
			{
				lstAffectedFeatures.Add( AffectedFeature.RealEar );
			}
			if ( IsSelfCheckBaselineAvailable() )
			{
				lstAffectedFeatures.Add( AffectedFeature.SelfCheck );
			}
			if ( IsAutoRealEarDataAvailable() )
			{
				lstAffectedFeatures.Add( AffectedFeature.AutoRealEarMeasurement );
			}
			if ( IsCustomTinnitusStimulusShapeSelectedInAnyMemory() )
			{
				lstAffectedFeatures.Add( AffectedFeature.CustomTinnitusStimulus );
			}
			return lstAffectedFeatures;
		}

        public void RefreshAvailableAcousticOptionsBasedOnReceiver( RICReceiverTypeEnum receiverType, Matrix receiverMatrix )
        {
            // Without a bound instrument nothing happens. The receiverMatrix argument does not
            // take part; the engineering id comes from the receiver manager's display matrix.
            if (_AudiologyInstrument != null)
            {
                // Update the available options if we aren't using ARROW 2.0.
                if (!SupportsCoburnAcousticOptions)
                {
                    // Only the vent list is refreshed, and only without Coburn support, using the
                    // display-matrix id. SetPosition then applies the receiver type and raises the
                    // selection events.
                    var available = _AudiologyInstrument.Model.AllAvailableAcousticOptionsWithVent;
                    int eid = _FittingInstrument.Instrument.Model.ModelAdapter.GetEngineeringInstrumentId(_FittingInstrument.ReceiverChangeSideManager.DisplayMatrix);

                    // Using our selected acoustic option, find the list of Available vents.
                    GetAvailableVents(available, _SelectedAcousticOption, eid);
                }
                // Finally, we need to attempt to select an acoustic option against the preexisting selected acoustic option
                // as well as the current receiver.
                SetPosition(receiverType);
            }
        }

        // returns false if the selection was cancelled
        private bool SetSelectedAcousticOption(IAcousticOption value)
        {
	        // On acceptance, the local selection is set before the model push, so the setter's
	        // reevaluation reads the new selection. True is returned even when the push is
	        // suppressed or skipped for a different engineering id.
	        if ( OnAcousticOptionChanging( value ) )
		        return false;
	        
	        _SelectedAcousticOption = value;
	        InstrumentAcousticOption = _SelectedAcousticOption;

	        // Force a change on the obserable OverBoostDB event of all MPOData for the modeling view charts to begin listening for changes.
	        _FittingInstrument.ForceTargetsChangedEvent();
	        return true;
        }

		/// <summary>
		/// Returns true if the first of the two acoustic options supplied is closed and the second one provided is not. 
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		private static bool MovingFromClosedToOpen( IAcousticOption start, IAcousticOption end )
		{
			// A null on either side gives false.
			if ( start == null || end == null )
			{
				return false;
			}

			return start.Vent == ModelingVent.Occluded && end.Vent != ModelingVent.Occluded;
		}

        private bool IsSelfCheckBaselineAvailable()
        {
	        // Status is read without cached values and with communication attempts disabled. Pass,
	        // Fail and baseline-without-results all count as baseline data present.
	        bool allowCommunicationAttempt = false;
	        SelfDiagnosisManager.SelfDiagnosisStatus state =
		        _FittingInstrument.SelfDiagnosisSideManager.GetNonCachedSelfDiagnosisStatus(
			        allowCommunicationAttempt );

	        return state == SelfDiagnosisManager.SelfDiagnosisStatus.Pass
	               || state == SelfDiagnosisManager.SelfDiagnosisStatus.BaselineExistsButNoResults
	               || state == SelfDiagnosisManager.SelfDiagnosisStatus.Fail;
        }

	    public bool IsSelfCheck3DataAvailableToClear()
	    {
			//We don't need to check for firmware support of this in case we're using the product in 
			//diagnostics mode, then changing the acoustic plumbing offline where firmware version is 65534.65534

			if (!_FittingInstrument.Instrument.Has(AudiologyFeature.SelfDiagnosisSelfCheckThreeAndFourPointOh ) )
			{
				return false;
			}

		    bool allowCommunicationAttempt = false;
		    // The status query is made with communication disabled, and only the Pass status
		    // counts.
		    SelfDiagnosisManager.SelfDiagnosisStatus state =
			    _FittingInstrument.SelfDiagnosisSideManager.GetNonCachedSelfDiagnosisStatus(
				    allowCommunicationAttempt );

		    return state == SelfDiagnosisManager.SelfDiagnosisStatus.Pass
		           || state == SelfDiagnosisManager.SelfDiagnosisStatus.Pass;
	    }

        private bool IsRealEarDataAvailable()
        {
            // Data counts as present only if real-ear measurement or its portable variant is
            // supported and the model reports a non-null AdvancedRealEarModelError.
            if (_FittingInstrument.RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement) == RemSideManager.SupportedStatuses.Supported ||
                _FittingInstrument.RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurementPortable) == RemSideManager.SupportedStatuses.Supported)
            {
                if (_AudiologyInstrument.Model.AdvancedRealEarModelError != null)
                {
                    return true;
                }
            }
            return false;
        }

	    private bool IsFBCInitialized()
	    {
		    bool initialized = false;
		    // Any memory whose feedback cancellation is not Off counts; the loop stops at the
		    // first such memory.
		    foreach ( Hia.Audiology.Instrument.IMemory memory in _AudiologyInstrument.Memories )
		    {
			    if ( memory.FeedbackCancellationState != FeedbackCancellationState.Off )
			    {
				    initialized = true;
				    break;
			    }
		    }
		    return initialized;
	    }

	    private bool IsAutoRealEarDataAvailable()
	    {
		    // Needs both the feature and a non-null AutoRealEarModelError on the model.
		    if ( _AudiologyInstrument.Has(AudiologyFeature.AutoRealEarMeasurement ) &&
		         _AudiologyInstrument.Model.AutoRealEarModelError != null )
		    {
				return true;
		    }

			return false;
	    }

	    private bool IsCustomTinnitusStimulusShapeSelectedInAnyMemory()
	    {
			// Without the audiogram-shaped stimulus feature this is false. Otherwise it checks
			// each memory's stimulus shape controller and returns true at the first memory whose
			// selected option has Position 3.
			if (_AudiologyInstrument.Has(AudiologyFeature.AudiogramShapedTinnitusStimulus))
			{
				ITinnitusFeature lTinnitusFeature = _AudiologyInstrument.GetFeature<ITinnitusFeature>();
				foreach (Hia.Audiology.Instrument.IMemory lMemory in _AudiologyInstrument.GetAllMemories())
				{
					ITinnitusStimulusShapeController stimulusController = lTinnitusFeature.GetStimulusShapeController(lMemory.MemoryIndex);
					if (stimulusController.SelectedStimulusShapeOption.Position == 3)
					{
						return true;
					}
				}
			}
			return false;
	    }
	    
	    private bool SupportsCoburnAcousticOptions
		{
			// False when no instrument is bound. This flag gates the recommendation checks, the
			// vent narrowing in SetPosition and the vent refresh on receiver change.
			get { return (_AudiologyInstrument != null && _AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CoburnAcousticOptions)); }
	    }

        private IAcousticOptionRecommendation AcousticOptionWithVentRecommendation
		{
			// Reads the model without a null check, so it needs a bound instrument.
			get { return _AudiologyInstrument.Model.RecommendedAcousticOption; }
		}

		public bool SupportsEarpiece
		{
			get
			{
				// since this only supports BTE and RIC, we might want to make a switch/case in the future if
				// new instruments become available and this needs to be supported with the proper Product.

				if (_AudiologyInstrument != null)
				{
					// True only for Coburn-supporting instruments whose shell code is BTE or RIC;
					// false with no bound instrument.
					return SupportsCoburnAcousticOptions && (
						   _AudiologyInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.BTE ||
						   _AudiologyInstrument.Definition.AudiologyInstrumentConfig.ShellCode ==
						   ShellCode.RIC );
				}

				return false;
			}
		}

	}
}
