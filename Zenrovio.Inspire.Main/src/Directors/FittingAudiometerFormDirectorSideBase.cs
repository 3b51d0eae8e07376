/*
 * Per-side fitting director that, on first show, adopts the model's current side and marks itself
 * initialized before the base show makes its controls visible.
 */
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Directors
{
	#region FittingAudiometerFormDirectorSideBase class

	public class FittingAudiometerFormDirectorSideBase : FittingDirector
	{
		public FittingAudiometerFormDirectorSideBase(FittingDirector parent)
			: base(parent)
		{ }

		#region Abstract Methods

		protected override void InitializeDirector()
		{
			// Assigning a new side through Side subscribes to that side's instrument change
			// events, so a later instrument change resets and reinitializes this director.
			this.Side = this.State.CurrentSide;
			FittingAudiometerFormDirector fittingAudiometerFormDirector = (FittingAudiometerFormDirector)(this.Parent);
			this._Initialized = true;
		}
		#endregion
		#region Methods

		#region Hide

		public override void Hide()
		{
			base.Hide();
		}
		#endregion
		#region Show

		public override void Show()
		{
			// Runs on first show, and again after an instrument change clears the initialized
			// flag.
			if (!Initialized)
			{
				InitializeDirector();
			}
			base.Show();
		}
		#endregion
	    #endregion
	}

	#endregion
}
