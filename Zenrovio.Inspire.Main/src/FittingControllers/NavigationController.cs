/*
 * Lets the designer give any Button a NavigationNodeName property holding a FittingViewType.
 * Setting it records the view type and hooks the button's Click, and a click asks the main view to
 * navigate to that view with a wait cursor.
 */
using Zenrovio.Inspire.Framework.MVC;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.FittingControllers {
    [ProvideProperty("NavigationNodeName", typeof(Button))]
    public class NavigationController : FittingControllerBase, IExtenderProvider {
        private IDictionary<Button, FittingViewType> m_navigationNodes = new Dictionary<Button, FittingViewType>();

        public NavigationController(System.ComponentModel.IContainer container)
            : base(container){
        }

        #region IExtenderProvider Members
        public bool CanExtend(object extendee) {
            return (extendee is Button);
        }

        /// <summary>
        /// Returns null for buttons that were never given a view type, and DefaultValue null marks
        /// that as the designer's default.
        /// </summary>
        [DefaultValue((string)null)]
        public FittingViewType? GetNavigationNodeName(Button button) {
            if (m_navigationNodes.ContainsKey(button)) {
                return m_navigationNodes[button];
            } else {
                return null;
            }
        }

        public void SetNavigationNodeName(Button button, FittingViewType? nodeName) {
            // nodeName.Value throws InvalidOperationException when null is passed, so a null name
            // can't clear an entry.
            m_navigationNodes[button] = nodeName.Value;
            button.Click += new System.EventHandler(button_Click);
        }
        #endregion

        private void button_Click(object sender, System.EventArgs e) {
            Button button = sender as Button;
            InspireController.Instance.View.PerformNavigationWithWaitCursor(m_navigationNodes[button], button);
        }
    }
}
