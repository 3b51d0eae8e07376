/*
 * Keeps a self-diagnosis panel in line with the selected side. Showing the director subscribes to
 * the state's SideChanged event and applies the panel's side rules at once, each later side change
 * applies them again, and hiding unsubscribes. Disposing the panel disposes the director, which
 * hides before the base disposes.
 */
using System;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// Title: SelfDiagnosisPanelDirector
	/// <p>Description: This class directs and controls the view for the SelfDiagnosisPanel.</p>
	/// </summary>
	public class SelfDiagnosisPanelDirector : FittingDirector
	{
		SelfDiagnosisPanel selfDiagnosisPanel;


		public SelfDiagnosisPanelDirector(SelfDiagnosisPanel selfDiagnosisPanel, InspireFittingController controller)
			: base(controller)
		{
			this.selfDiagnosisPanel = selfDiagnosisPanel;
			this.selfDiagnosisPanel.Disposed += new EventHandler(selfDiagnosisPanel_Disposed);

			InitializeDirector();
		}

		/// <summary>
		/// Shows this object.
		/// </summary>
		public override void Show()
		{
			base.Show();
			this.ListenToSideChanged = true;
			this.selfDiagnosisPanel.EnforceSideRules();
		}
		/// <summary>
		/// Hides this object.
		/// </summary>
		public override void Hide()
		{
			base.Hide();
			this.ListenToSideChanged = false;
		}

		/// <summary>
		/// This adds nothing beyond the base initialization. The Initialized check turns repeated
		/// calls into no-ops.
		/// </summary>
		protected override void InitializeDirector()
		{
			if (this.Initialized) return;

			base.InitializeDirector();
		}

		/// <summary>
		/// Disposes of this object
		/// </summary>
		public override void Dispose()
		{
			this.Hide();

			base.Dispose();
		}

		#region Event Handlers
		private void selfDiagnosisPanel_Disposed(object sender, EventArgs e)
		{
			this.Dispose();
		}

		private void State_SideChanged(object sender, EventArgs e)
		{
			this.selfDiagnosisPanel.EnforceSideRules();
		}
		#endregion

		#region Properties
		private bool listeningToSideChanged = false;

		private bool ListenToSideChanged
		{
			get { return this.listeningToSideChanged; }
			set
			{
				// This comparison lets repeated Show or Hide calls leave at most one SideChanged
				// subscription, so side rules are not applied twice per change.
				if (this.listeningToSideChanged != value)
				{
					this.listeningToSideChanged = value;
					if (value == true) this.State.SideChanged += new EventHandler(State_SideChanged);
					else this.State.SideChanged -= new EventHandler(State_SideChanged);
				}
			}
		}


		#endregion
	}

}
