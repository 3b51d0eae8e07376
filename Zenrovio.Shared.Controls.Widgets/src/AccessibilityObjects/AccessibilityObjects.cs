/*
 * Gives a combo box an accessibility object whose name always comes from the control's Name
 * property, not its text.
 */
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets.AccessibilityObjects {
    public class AutomationAccessibleControl : ComboBox {
        protected override AccessibleObject CreateAccessibilityInstance() {
            return new ControlAccessibilityObject(this);
        }
    }

    public sealed class ControlAccessibilityObject : System.Windows.Forms.Control.ControlAccessibleObject {
        public ControlAccessibilityObject(Control owner) : base(owner) { }
        /// <summary>
        /// Reading returns Owner.Name even after a name is assigned here. The setter only forwards
        /// the value to the base object.
        /// </summary>
        public override string Name {
            get {
                return Owner.Name;
            }
            set {
                base.Name = value;
            }
        }
    }

}
