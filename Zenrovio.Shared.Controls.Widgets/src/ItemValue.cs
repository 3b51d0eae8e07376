using System;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// Return values from the Option Grid class consisting of either a radio button value of Boolean Checked/Not Checked value or
    /// a Boolean Checked/Not Checked value for a checkbox. Also returns the group and item control index within the grid 
    /// for which the value is being queried.
    /// </summary>
    public class ItemValue
    {
        Control _AssociatedControl;
        int _ItemIndex = -1;

        /// <summary>
        /// Wraps a live control, so Value reads and writes the current state rather than a
        /// snapshot.
        /// </summary>
        public ItemValue(Control ctrl, int itemIndex)
        {
            _ItemIndex = itemIndex;
            _AssociatedControl = ctrl;
        }

        public int ItemIndex 
        {
            get {return _ItemIndex;}
        }

        public bool Value
        {
            // Returns false when the associated control is neither a RadioButton nor a CheckBox.
            get
            {
                if (_AssociatedControl is RadioButton)
                {

                    RadioButton rb = (RadioButton)_AssociatedControl;
                    if (rb != null)
                        return rb.Checked;
                }

                if (_AssociatedControl is CheckBox)
                {
                    CheckBox cb = (CheckBox)_AssociatedControl;
                    if (cb != null)
                        return cb.Checked;
                }

                return false;
            }

            set
            {
                if (_AssociatedControl != null)
                {
                    if (_AssociatedControl is RadioButton)
                    {
                        RadioButton rb = (RadioButton)_AssociatedControl;
                        if (rb != null)
                        {
                            // Tags every radio in the group, because checking one radio also
                            // unchecks its siblings, and each sibling raises its own
                            // CheckedChanged.
                            foreach (Control ctrl in rb.Parent.Controls)        // no need to call group parent because we are already at the group level
                            {
                                if (ctrl is RadioButton)
                                {
                                    ctrl.Tag = "NoEvent";           // tell event to not do anything   
                                }
                            }
                            rb.Checked = value;
                            foreach (Control ctrl in rb.Parent.Controls)        // no need to call group parent because we are already at the group level
                            {
                                if (ctrl is RadioButton)
                                {
                                    // The empty tag is not "NoEvent", so events resume afterwards.
                                    ctrl.Tag = "";
                                }
                            }
                        }
                    }

                    if (_AssociatedControl is CheckBox)
                    {
                        CheckBox cb = (CheckBox)_AssociatedControl;
                        if (cb != null)
                        {
                            // The tag is set only around this assignment so that a programmatic
                            // change raises no GroupValueChanged.
                            cb.Tag = "NoEvent";           // tell event to not do anything   
                            cb.Checked = value;
                            cb.Tag = "";
                        }
                    }    
                }
            }
        }
    }
}
