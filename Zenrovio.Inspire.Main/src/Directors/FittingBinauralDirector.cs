using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Directors
{
	#region FittingBinauralDirector Class

    public class FittingBinauralDirector : FittingDirector
    {
		#region Constructors
		public FittingBinauralDirector(FittingDirector parent)
			: base(parent)
		{
			// Dispose removes this handler again.
			State.FittingDataManager.BinauralInstrumentChanged += this.BinauralInstrumentChanged;
		}

		#endregion

		#region Properties

		public virtual bool CustomCircuitsIncompatible
		{
			get
			{
				// Defaults to compatible; subclasses override this to report custom circuits that
				// cannot be fitted together.
				return false;
			}
		}

		#endregion
		#region Methods

		#region Abstract Methods
		/// <summary>
		/// Override in order to show a view if the RIE/BTE Minifit
		/// circuits are incompatible.
		/// </summary>
		protected virtual void HandleIncompatibilityCircuitsView()
		{
			return;
		}

        /// <summary>
        /// Need to refresh the director, since the Binaural objects have changed
        /// </summary>
        protected void BinauralInstrumentChanged(object sender, EventArgs e)
        {
            foreach (Control control in this.DirectedControls.Values)
            {
                if (control != null && !control.IsDisposed)
                {
                    control.Visible = false;
                    // Controls are detached from their parent as well as hidden, so the rebuilt
                    // views do not stack on top of the old ones.
                    control.Parent.Controls.Remove(control);
                }
            }

            // Clearing the table and the flag makes the next Show call InitializeDirector again
            // for the new binaural instruments.
            this.DirectedControls.Clear();
            this._Initialized = false;
            // Only a director that is on screen rebuilds now; a hidden one rebuilds when it is
            // next shown.
            if (this.IsShowing)
            {
                this.Show();
            }
        }

		#endregion

		#region Show

		public override void Show()
		{
            // Some views are hidden rather than disposed on deactivation view switch
            // When we change the binaural or custom circulat type, we want to refresh to appropriate view
            // whether it's hidden or not
			if (State.BinauralCircuitsIncompatible || this.CustomCircuitsIncompatible)
			{
				HandleIncompatibilityCircuitsView();
			}
			else
			{
                // Because Hide not overriden from Sided directors get deactivated views created again
				if (!this.Initialized)
				{
					this.InitializeDirector();
				}
			}

			base.Show();
		}
		#endregion

		public override void Dispose()
		{
			State.FittingDataManager.BinauralInstrumentChanged -= this.BinauralInstrumentChanged;
			base.Dispose();
		}
		#endregion
    }
	#endregion
}
