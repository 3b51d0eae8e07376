/*
 * Base for panel controllers: registers itself with the given container when constructed, creates
 * its tooltip from that container on first use, and provides an empty Update for subclasses to
 * override.
 */
using System.ComponentModel;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Controls.General;

namespace Zenrovio.Inspire.Main.FittingControllers
{
	public class FittingControllerBase : Component, IFittingPanelController
	{
		private PFSToolTip _toolTip;

		public FittingControllerBase(IContainer container)
		{
			container.Add(this);
		}

		protected PFSToolTip ToolTip
		{
			get
			{
				if (_toolTip == null)
				{
					_toolTip = PFSToolTip.CreateToolTip(Container);
				}
				return _toolTip;
			}
		}

		public virtual void Update(FittingModel state, InspireFittingController mainController)
		{
		}
	}

}
