/*
 * Adds a "Populate with Controls" designer verb to the component's verb list. Invoking the verb
 * casts the designed component to IPopulateWithControls and calls PopulateWithControls.
 */
namespace Zenrovio.Inspire.Main {
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using Zenrovio.Inspire.Framework.MVC;
	using Zenrovio.Shared.Controls.LayoutMgr;
	using Zenrovio.Hia.Audiology;
	internal class IPopulateWithControlsComponentDesigner : ComponentDesigner {
		/// <summary>
		/// Throws InvalidCastException if the designed component does not implement
		/// IPopulateWithControls.
		/// </summary>
		public void PopulateWithControlsEventHandler(object sender, EventArgs e) {
			((IPopulateWithControls)this.Component).PopulateWithControls();
		}
		public override DesignerVerbCollection Verbs {
		    get {
		        DesignerVerbCollection verbs = base.Verbs;
		        DesignerVerb desVerb = new DesignerVerb("&Populate with Controls", new EventHandler(PopulateWithControlsEventHandler));
		        verbs.Add(desVerb);
		        return verbs;
		    }
		}
	}
}
