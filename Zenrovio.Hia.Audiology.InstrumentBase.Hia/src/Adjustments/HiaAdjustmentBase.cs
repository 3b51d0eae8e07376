/*
 * Shared base for instrument adjustments that ties position changes to the instrument model. An
 * external change goes through OnPositionChangeAttempted, which wraps the subclass's
 * OnSetPositionExternally in a model change sequence, marks the owning memory's cached model dirty
 * and raises the base event. Internal changes clamp and store the position, optionally call
 * OnSetPositionInternally, and raise the same event without a model sequence.
 * PassInstrumentToBaseClass must run before any external change, since it supplies the model
 * adapter. Performance strings are built lazily from the taper and cached.
 */
using System;
using System.Globalization;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	/// <summary>
	/// Base class for the <see cref="IAdjustment"/>s of the instrument.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public abstract class HIAAdjustmentBase : AdjustmentBase
	{
		/// <summary>
		/// Set by PassInstrumentToBaseClass and cleared by DetachInstrumentFromBaseClass; while it
		/// is null, external position changes throw.
		/// </summary>
		protected HIAModelAdapter m_modelAdapter;

		#region abstract methods
		/// <summary>
		/// OnSetPositionInternally runs only for internal changes that change parameters,
		/// OnSetPositionExternally only from OnPositionChangeAttempted, and
		/// OnSyncPositionWithParameters only from SyncPositionWithParameters.
		/// </summary>
		protected abstract void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e);
		protected abstract void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e);
		protected abstract void OnSyncPositionWithParameters(bool trusted);

		#endregion abstract methods,

		#region public attributes
		[Obfuscation(Exclude = true)]
		public bool SuppressPositionChangeAttemptedEvent
		{
			get
			{
				return m_suppressPositionChangeAttemptedEvent;
			}
			set
			{
				m_suppressPositionChangeAttemptedEvent = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public bool MinMaxMeasurementInProgress
		{
			get
			{
				return m_minMaxMeasurementInProgress;
			}
			set
			{
				m_minMaxMeasurementInProgress = value;
			}
		}
		#endregion public attributes

		#region public methods

		#region Audiology-level Methods

		public void SetEnabledInternal(bool enabled)
		{
			SetEnabled(enabled);
		}

		[Obfuscation(Exclude = true)]
		public void SyncPositionWithParameters(bool trusted)
		{
			OnSyncPositionWithParameters(trusted);

			// After a resync, user-control and gesture adjustments make the volume control manager
			// refresh whether any volume control is enabled.
			if (this is IUserControlEnabledAdjustment || this is IGestureAdjustment)
			{
				m_parentInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();
			}
		}

		public void SetPositionInternallyWithoutParameterChanges(int newPosition)
		{
			// Moves the position without writing parameters: OnSetPositionInternally is skipped,
			// but the position event and the IsMax/IsMin recalculation still happen.
			SetPositionInternallyWithOrWithoutParameterChanges(newPosition, false);
		}

		public virtual void SetPositionInternally(int newPosition)
		{
			SetPositionInternallyWithOrWithoutParameterChanges(newPosition, true);
		}

		public void SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			// Raises the base event without running OnSetPositionExternally or the model change
			// sequence, then recalculates IsMax and IsMin.
			base.OnPositionChangeAttempted(e);
			OnForceRecalculateIsMax();
			OnForceRecalculateIsMin();
		}

		public void ForceRecalculateIsMax()
		{
			OnForceRecalculateIsMax();
		}

		public void ForceRecalculateIsMin()
		{
			OnForceRecalculateIsMin();
		}
		#endregion Audiology-level Methods, Adjustments, MinMax Control


		#region IAdjustment,

		public override string PerformanceString
		{
			get
			{
				// A directly set performance string takes precedence. Otherwise the list is filled
				// once a parent exists and is indexed by the current position, and null is
				// returned when no list is available.
				if (m_performanceString == null)
				{
					if (!m_performanceListFilled && m_parentInstrument != null)
					{
						m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(m_name, Taper);
						m_performanceListFilled = true;
					}
					if (m_performanceStringList != null)
						return m_performanceStringList[base.Position];
					return null;
				}
				return m_performanceString;
			}
		}

		public override void BeginMinMaxMeasurement()
		{
			// Begin and End must be paired: Begin opens a gain constraint suppression scope on a
			// music channel's memory and sets the music adaptation suppression flag, and End
			// closes the scope and clears the flag.
			SuppressPositionChangeAttemptedEvent = true;
			MinMaxMeasurementInProgress = true;

			//suppress updating gains for any music adaptation adjustments
			var adjAsMusicChannelAdjustment = this as IMusicChannelAdjustment;
			if (adjAsMusicChannelAdjustment != null)
			{
				adjAsMusicChannelAdjustment.ParentChannel.ParentMemory.GetGainControlConstraintSuppressor().BeginSuppressionScope();
			}

			//suppress all gain adaptation updates while measuring min and max
			var asMusicAdaptationAdjustment = this as HIAMusicAdaptationAdjustment;
			if (asMusicAdaptationAdjustment != null)
			{
				asMusicAdaptationAdjustment.SuppressGainAdaptationUpdates = true;
			}
		}

		public override void EndMinMaxMeasurement()
		{
			SuppressPositionChangeAttemptedEvent = false;
			MinMaxMeasurementInProgress = false;

			//allow updating gains from adjustments that suppressed it
			var adjAsMusicChannelAdjustment = this as IMusicChannelAdjustment;
			if (adjAsMusicChannelAdjustment != null)
			{
				adjAsMusicChannelAdjustment.ParentChannel.ParentMemory.GetGainControlConstraintSuppressor().EndSuppressionScope();
			}

			var asMusicAdaptationAdjustment = this as HIAMusicAdaptationAdjustment;
			if (asMusicAdaptationAdjustment != null)
			{
				asMusicAdaptationAdjustment.SuppressGainAdaptationUpdates = false;
			}

			// IsMax and IsMin are recalculated only after the suppression flags are cleared.
			OnForceRecalculateIsMax();
			OnForceRecalculateIsMin();

		}

		public override void SetToMax()
		{
			// Position 0 is the maximum and the last taper index is the minimum. Example: a taper
			// of 5 entries puts the minimum at position 4.
			Position = 0;
		}

		public override void SetToMin()
		{
			Position = Taper.Count - 1;
		}

		#endregion IAdjustment

		#region model changed event,

		private void Model_ModelChanged(object sender, Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs e)
		{
			// The affected memory index is passed to OnModelChanged, which does nothing unless a
			// subclass overrides it.
			OnModelChanged(e.MemoryIndexAffected);
		}

		public virtual int EarToEarPsuedoChildAdjustmentPosition()
		{
			return -1;
		}
		#endregion model changed event

		#endregion public methods

		#region overridables

		protected virtual void OnModelChanged(int memoryIndexAffected) { }
		protected virtual void OnInputLevelsChanged() { }
		#endregion overridables

		#region property overrides,

		public override string[] PerformanceStringList
		{
			get
			{
				if (!m_performanceListFilled)
				{
					m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(m_name, Taper);
					m_performanceListFilled = true;
				}
				if (m_performanceStringList != null)
					return m_performanceStringList;
				return null;
			}
		}

		protected override void OnPositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			// PassInstrumentToBaseClass must have run before any external position change.
			if (m_modelAdapter == null)
			{
				throw new NullReferenceException(string.Format(CultureInfo.CurrentCulture, "The {0} Adjustment cannot have its Position changed before the ParentXXX Property is set.", Name));
			}

			// The model change sequence brackets the subclass's writes. The finally block closes
			// it and still raises the base event if OnSetPositionExternally throws, after which
			// the exception propagates.
			m_modelAdapter.ModelChangeSequenceStarting();
			try
			{
				OnSetPositionExternally(e);
				// Only channel and memory adjustments have a memory index; for any other
				// adjustment -1 comes back and no cached model is marked dirty.
				int memIndexIfPossible = GetMemoryIndexIfPossible();
				if (memIndexIfPossible != -1)
				{
					((HIAInstrument)m_parentInstrument).MarkCachedModelAsDirty(memIndexIfPossible);
				}
			}
			finally
			{
				m_modelAdapter.ModelChangeSequenceFinished();
				base.OnPositionChangeAttempted(e);
			}
		}

		private int GetMemoryIndexIfPossible()
		{
			var chanAdjustment = this as IChannelAdjustment;
			if (chanAdjustment != null)
			{
				return chanAdjustment.ParentChannel.ParentMemory.MemoryIndex;
			}

			var memAdjustment = this as IMemoryAdjustment;
			if (memAdjustment != null)
			{
				return memAdjustment.ParentMemory.MemoryIndex;
			}

			return -1;
		}

		#endregion property overrides

		#region private methods

		public void PassInstrumentToBaseClass(IAudiologyInstrument instrument)
		{
			m_modelAdapter = (HIAModelAdapter)instrument.Model.ModelAdapter;

			// DetachInstrumentFromBaseClass removes the handler under the same DynamicInform
			// check, so both calls must get the same answer from the definition.
			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DynamicInform))
			{
				instrument.Model.ModelChanged += Model_ModelChanged;
			}

			base.SetParentInstrument(instrument);
		}

		public void DetachInstrumentFromBaseClass(IAudiologyInstrument instrument)
		{
			m_modelAdapter = null;

			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DynamicInform))
			{
				instrument.Model.ModelChanged -= Model_ModelChanged;
			}

			base.UnSetParentInstrument();
		}

		private void SetPositionInternallyWithOrWithoutParameterChanges(int newPosition, bool changeParameters)
		{
			int oldPosition = newPosition;
			// The position is clamped by EnsureValidNewPosition and stored in m_position before
			// OnSetPositionInternally runs, so the hook already sees the new Position.
			newPosition = EnsureValidNewPosition(newPosition);
			AdjustmentPositionChangeAttemptedEventArgs e = new AdjustmentPositionChangeAttemptedEventArgs(m_position, oldPosition, newPosition);

			m_position = newPosition;

			if (changeParameters)
			{
				OnSetPositionInternally(e);
			}

			// The base event is raised directly, bypassing this class's OnPositionChangeAttempted
			// override, so no model change sequence runs and OnSetPositionExternally is not
			// called.
			base.OnPositionChangeAttempted(e);
			OnRecalculateIsMax();
			OnRecalculateIsMin();
		}

		#endregion private methods,
	}
}
