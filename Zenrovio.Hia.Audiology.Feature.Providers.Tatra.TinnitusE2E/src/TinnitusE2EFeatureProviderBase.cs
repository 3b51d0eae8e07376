/*
 * Exposes the end-to-end tinnitus control state of a Tatra instrument and raises
 * E2ETinnitusVolumeControlPostionChanged when a wrapped E2E gesture adjustment reports an
 * attempted position change. The constructor walks the instrument's gesture adjustments and wraps
 * each non-null E2E adjustment in a LockedAdjustment whose handler raises that event. It keeps
 * these wrappers in a private list and subscribes to sync notifications only if the list is
 * non-empty. Most flags are read live from the instrument's UserControlManager;
 * IsUserControlSetToAnyTinnitus is stored state.
 */
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InternalProviders;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusE2E
{
	public abstract class TinnitusE2EFeatureProviderBase<I> : ITinnitusE2EFeatureProvider, IAudiologyProvider, IAudiologyInstrumentProvider<TatraInstrument>, IFeatureNotification<ISyncInstrumentAdjustmentsNotification> where I : TatraInstrument
	{
		public event EventHandler E2ETinnitusVolumeControlPostionChanged;

		protected I Instrument { get; set; }

		protected void OnE2ETinnitusVolumeControlPostionChanged()
		{
			// Copying the delegate to a local first means a handler removed by another thread
			// between the null check and the call cannot cause a null invocation.
			EventHandler e2ETinnitusVolumeControlPostionChanged = this.E2ETinnitusVolumeControlPostionChanged;
			// Subscribers get no position data and must query the provider for current state.
			e2ETinnitusVolumeControlPostionChanged?.Invoke(this, EventArgs.Empty);
		}

		protected TinnitusE2EFeatureProviderBase(I instrument, IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification> syncInstrumentAdjustmentNotificationCenter)
		{
			this.Instrument = instrument;
			foreach (IGestureAdjustment gestureAdjustment in instrument.UserControlManager.GestureAdjustments)
			{
				if (gestureAdjustment.E2EAdjustment != null)
				{
					this.e2eGestureAdjustments.Add(this.AddInstrumentAdjustmentHandlers(this.Instrument, gestureAdjustment.E2EAdjustment, delegate(object s, AdjustmentPositionChangeAttemptedEventArgs e)
					{
						this.OnE2ETinnitusVolumeControlPostionChanged();
					}));
				}
			}
			// Instruments with no E2E gesture adjustment never register with the notification
			// center.
			if (this.e2eGestureAdjustments.Any<LockedAdjustment<IGestureE2EAdjustment>>())
			{
				syncInstrumentAdjustmentNotificationCenter.SubscribeToNotification(this);
			}
		}

		public bool IsE2ETinnitusControlSet
		{
			get
			{
				return this.Instrument.UserControlManager.IsE2ETinnitusControlEnabled;
			}
		}

		public bool IsUserControlSetToAnyTinnitus { get; set; }

		protected LockedAdjustment<T> AddInstrumentAdjustmentHandlers<T>(I instrument, T instrumentAdjustment, EventHandler<AdjustmentPositionChangeAttemptedEventArgs> externalAdjustmentChangedHandler) where T : IAdjustment
		{
			// A null instrument yields null, so no wrapper is built and the handler is never
			// attached.
			if (instrument == null)
			{
				return null;
			}
			LockedAdjustment<T> lockedAdjustment = new LockedAdjustment<T>(instrumentAdjustment);
			if (externalAdjustmentChangedHandler != null)
			{
				lockedAdjustment.PositionChangeAttempted += externalAdjustmentChangedHandler;
			}
			return lockedAdjustment;
		}

		public void Signal(ISyncInstrumentAdjustmentsNotification notification)
		{
		}

		public bool SidesLinkedViaTinnitusE2E
		{
			get
			{
				return this.Instrument.UserControlManager.SidesLinkedForE2ETinnitusControl;
			}
		}

		/// <summary>
		/// Initialized at declaration, so the list exists before the constructor body adds to it.
		/// </summary>
		private readonly List<LockedAdjustment<IGestureE2EAdjustment>> e2eGestureAdjustments = new List<LockedAdjustment<IGestureE2EAdjustment>>();
	}
}
