/*
 * Ties curve visibility to whether the current memory of a SideContext is enabled. Loud, soft,
 * average, max output and threshold curves all follow IsCurrentMemoryEnabled, and the multicurve
 * input stimulus is always hidden. The constructor subscribes to the context's
 * CurrentMemoryEnabledChanged event so that each change raises the base VisibleChanged
 * notification, and Dispose removes that subscription.
 */
using System;

using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{

	public class CurveVisibilityMemoryEnabledHandler : CurveVisibilityHandler
	{
		private SideContext m_associatedContext;

		#region Constructors
		/// <summary>
		/// Blocks creation without a context, since every property reads m_associatedContext.
		/// </summary>
		private CurveVisibilityMemoryEnabledHandler() { }

		public CurveVisibilityMemoryEnabledHandler (SideContext associatedContext)
		{
			m_associatedContext = associatedContext;
			m_associatedContext.CurrentMemoryEnabledChanged += new EventHandler(AssociatedContext_CurrentMemoryEnabledChanged);
		}
		#endregion

		#region Overridden Properties
		public override bool LoudVisible
		{
			get { return m_associatedContext.IsCurrentMemoryEnabled; }
		}

		public override bool SoftVisible
		{
			get { return m_associatedContext.IsCurrentMemoryEnabled; }
		}

		public override bool AverageVisible
		{
			get { return m_associatedContext.IsCurrentMemoryEnabled; }
		}

		public override bool MaxOutputVisible
		{
			get { return m_associatedContext.IsCurrentMemoryEnabled; }
		}

		public override bool ThresholdVisible
		{
			get { return m_associatedContext.IsCurrentMemoryEnabled; }
		}

      public override bool MulticurveInputStimulusVisible
      {
         get { return false; }
      }
		#endregion

		#region Event Handlers
		private void AssociatedContext_CurrentMemoryEnabledChanged(object sender, EventArgs e)
		{
			FireVisibleChanged();
		}
		#endregion

		public override void Dispose()
		{
			// Removing a new delegate instance still detaches the handler added in the
			// constructor, because delegate equality compares target and method.
			m_associatedContext.CurrentMemoryEnabledChanged -= new EventHandler(AssociatedContext_CurrentMemoryEnabledChanged);
		}
	}
}
