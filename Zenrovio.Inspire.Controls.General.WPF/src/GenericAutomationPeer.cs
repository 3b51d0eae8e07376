using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.General.WPF
{
	/// <summary>
	/// Exposes visual descendants that the base peer does not report, so grouped list items reach
	/// accessibility tools.
	/// </summary>
	public class GenericAutomationPeer : UIElementAutomationPeer
	{
		public GenericAutomationPeer(UIElement owner) : base(owner) { }

		protected override List<AutomationPeer> GetChildrenCore()
		{
			// Base children come first, then peers found by walking the visual tree.
			List<AutomationPeer> returnVal = base.GetChildrenCore() ?? new List<AutomationPeer>();
			returnVal.AddRange(this.GetChildPeers(this.Owner));
			return returnVal;
		}

		private List<AutomationPeer> GetChildPeers(UIElement element)
		{
			List<AutomationPeer> returnVal = new List<AutomationPeer>();

			// Recurses through elements without a peer, so their descendants are reported in their
			// place; GroupItems get this peer type so their contents are walked the same way.
			for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(element); i++)
			{
				UIElement child = System.Windows.Media.VisualTreeHelper.GetChild(element, i) as UIElement;

				//If the visual child is not a WPF element, continue
				if (child == null)
					continue;

				//If the child is a GroupItem, wrap it in a GenericAutomationPeer.
				//Otherwise, try to create an AutomationPeer
				AutomationPeer peer =
				    (child is GroupItem)
				    ? new GenericAutomationPeer(child)
				    : UIElementAutomationPeer.CreatePeerForElement(child);

				//If AutomationPeer is not null, add it to the returnVal list.
				//Otherwise, look through this item's children.
				if (peer != null)
					returnVal.Add(peer);
				else
					returnVal.AddRange(this.GetChildPeers(child));
			}

			return returnVal;
		}
	}
}
