using System;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// Implements a sentinel class for layouts,
	/// which suspends the layout of a control until
	/// it is relinquished.
	/// </summary>
	public class LayoutSentry : IDisposable
	{
		#region Local Variables
		/// <summary>
		/// Suspend and resume are paired on the same control. Dispose once per instance, because
		/// each Dispose resumes once.
		/// </summary>
		private System.Windows.Forms.Control m_owner;
		private bool m_performLayout = false;
		#endregion

		#region Constructors
		public LayoutSentry(System.Windows.Forms.Control owner)
			:
			this(owner, false)
		{
		}

		public LayoutSentry(System.Windows.Forms.Control owner, bool performLayout)
		{
			m_owner = owner;
			m_performLayout = performLayout;
			// Suspension starts at construction, so the sentry is meant for a using block whose
			// end resumes layout.
			m_owner.SuspendLayout();
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			// With the default false, layout that was queued while suspended is not performed
			// immediately.
			m_owner.ResumeLayout(m_performLayout);
		}
		#endregion
	}
}
