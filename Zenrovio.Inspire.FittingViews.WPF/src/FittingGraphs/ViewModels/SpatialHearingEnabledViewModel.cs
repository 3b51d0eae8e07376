using System;
using System.ComponentModel.Composition;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Shared.Controls.WPF;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ViewModels
{
	/// <summary>
	/// Non-shared MEF part; one instance per active side.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class SpatialHearingEnabledViewModel : BinauralFittingViewModel, ISupportMemorySpecificReports
	{
		#region Private Fields
		private bool _isSpatialHearingEnabled;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor of the Spatial Hearing,there should be an instance of this type for each active side.
		/// </summary>
		[ImportingConstructor]
		public SpatialHearingEnabledViewModel(IFittingViewModelContext context) : base(context)
		{
			NavigateCommand = new DelegateCommand(o => PerformNavigation());
		}
		#endregion
		#region MEF properties

		/// <summary>
		/// The side for this instance
		/// This value is imported from the <see cref="SpatialHearingEnabledView"/>.   
		/// </summary>
		[Import]
		public Side Side { get; set; }

		/// <summary>
		/// Provides the current index for the current memory being edited.  
		/// This value is an import and will be initialized by MEF after construction.
		/// </summary>
		[Import]
		public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

		#endregion

		public FittingGraphViewModel FittingGraphViewModel { get; internal set; }

		public FittingInstrument FittingInstrument
		{
			get
			{
				//If this throws an exception then either Side didn't get imported or we were constructed directly and this
				//property must be set during construction.
				return GetInstrument(Side);
			}
		}

		protected override void SetActive()
		{
			base.SetActive();

			// Listens on every memory, not only the current one, so switching memory needs no
			// resubscription; the handler filters by the current index.
			var instrument = FittingInstrument.Instrument;
			if (instrument != null && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SpatialHearing))
			{
				foreach (IMemory memory in instrument.Memories)
				{
					var adjustment = memory.Adjustments["SpatialHearingEnabled"];
					if (adjustment != null)
					{
						adjustment.PositionChangeAttempted += OnSpatialHearingEnabledChanged;
					}
				}
			}

			CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;

			RefreshEnabledState();
		}

		private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
		{
			RefreshEnabledState();
		}

		protected override void SetInactive()
		{
			var instrument = FittingInstrument.Instrument;
			if (instrument != null && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SpatialHearing))
			{
				foreach (IMemory memory in instrument.Memories)
				{
					var adjustment = memory.Adjustments["SpatialHearingEnabled"];
					if (adjustment != null)
					{
						adjustment.PositionChangeAttempted -= OnSpatialHearingEnabledChanged;
					}
				}
			}

			// Unsubscribes in the same order it subscribed, before the base deactivation.
			CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;

			base.SetInactive();
		}

		private void OnSpatialHearingEnabledChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
		{
			// The sender is expected to be a memory adjustment.
			var adjustment = sender as IMemoryAdjustment;
			//only interested in when the spatial hearing is enabled on the selected memory index
			if (adjustment.ParentMemory.MemoryIndex == CurrentMemoryIndexProvider.CurrentMemoryIndex)
			{
				// Position 1 means enabled; any other position counts as disabled.
				IsSpatialHearingEnabled = e.NewPosition == 1;
			}
		}

		private void RefreshEnabledState()
		{
			// Any null along the chain, or no spatial hearing support, yields false instead of
			// throwing.
			IsSpatialHearingEnabled = FittingInstrument?.Instrument?.Definition?.SupportsAudiologyFeature(AudiologyFeature.SpatialHearing) == true &&
				FittingInstrument?.Instrument
					?.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex)
					?.Adjustments["SpatialHearingEnabled"]
					?.Position == 1;
		}

		/// <summary>
		/// Gets and sets whether the Spatial hearing Expert page setting for the instrument.
		/// </summary>
		public bool IsSpatialHearingEnabled
		{
			get { return _isSpatialHearingEnabled; }
			set { SetProperty(ref _isSpatialHearingEnabled, value, nameof(IsSpatialHearingEnabled)); }
		}

		/// <summary>
		/// Provides the Spatial hearing turover Frequency .
		/// </summary>
		public double SpatialHearingThresholdFrequency
		{
			get
			{
				// Shows 0 when no instrument is attached.
				return FittingInstrument?.Instrument?.Model.FrequencySetProvider.SpatialHearingThreshold ?? 0;
			}
		}

		#region Speed Link Navigation
		/// <summary>
		/// Navigates user to the Spatial Hearing view
		/// </summary>
		public ICommand NavigateCommand { get; set; }
		private void PerformNavigation()
		{
			AppController.Instance.NavigateToFitting(FittingViewType.FineTune_SpatialHearingV2);

			TrackData.TrackSpatialHearingGraphLinkClicked();
		}
		#endregion
	}
}
