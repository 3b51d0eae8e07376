/*
 * Wraps one small, textless radio button and adds it to the parent control. It reports each change
 * of the button's checked state to the parent RoundedOptionGroup, together with the wrapper's
 * index. Checked and Enabled pass straight through to the button.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zenrovio.Shared.Controls.Widgets
{
    public class OptionWrapper
    {
        RoundedOptionGroup _ParentControl;
        RadioButton _RadioButton;
        int _Index = -1;

        public OptionWrapper(int index, bool initialCheckValue, Control parentControl, Cursor cursor, bool useSmallSpacing)
        {
            _Index = index;
            // The parent is expected to be a RoundedOptionGroup; for any other control this is
            // null and the change handler would throw.
            _ParentControl = parentControl as RoundedOptionGroup;

            _RadioButton = new RadioButton();
            _RadioButton.CheckAlign = ContentAlignment.MiddleCenter;
            _RadioButton.Height = useSmallSpacing ? 14 : 18;
            _RadioButton.Width = 12;
            // Set before the handler below is attached, so the initial value is not reported to
            // the parent.
            _RadioButton.Checked = initialCheckValue;
            _RadioButton.CheckedChanged += new EventHandler(_RadioButton_CheckedChanged);
            _RadioButton.BackColor = Color.Transparent;
            _RadioButton.TextAlign = ContentAlignment.MiddleCenter;
            _RadioButton.Text = "";
            _RadioButton.Cursor = cursor;

            parentControl.Controls.Add(_RadioButton);
        }

        void _RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _ParentControl.OnOptionCheckedChanged(_Index, _RadioButton.Checked);
        }

        public bool Checked
        {
            get
            {
                return _RadioButton.Checked;
            }
            set
            {
                _RadioButton.Checked = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return _RadioButton.Enabled;
            }
            set
            {
                _RadioButton.Enabled = value;
            }
        }
    }
}
