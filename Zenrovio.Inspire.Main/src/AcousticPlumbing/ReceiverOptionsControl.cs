using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.Widgets.OptionControls;
// ReSharper disable PossibleNullReferenceException
using InspireStringKeys = InspireStringEnums.InspireStringKeys;
// ReSharper restore PossibleNullReferenceException

namespace Zenrovio.Inspire.Main.AcousticPlumbing
{
    /// <summary>
    /// Formerly, this was only used on merlin fittings. The product selection
    /// could be independent of the receiver. (e.g. Muse ITE only had two products,
    /// but one could be fit with any of 4 receiver options, ((Standard, HiPowr, UltraPower, or XtraHiPower with short or long tubing))
    /// With Aloha, Product selection dictates with receiver choices are available.
    /// 
    /// This class is now used with graton products as well.
    /// Since graton never needed this, the behavior only displays the control when
    /// receiver options are set.  Otherwise, the control never gets displayed.
    /// </summary>
    public partial class ReceiverOptionsControl : UserControl
    {
        private readonly Dictionary<int, Matrix> _RowMatrixMap = new Dictionary<int, Matrix>();
        private Dictionary<Matrix, bool> _ReceiverOptions;
        private Side _Side;
        private AntiAliasLabel _ChangeReceiverLabel;
        private bool _ShowCheckbox = true;

        public ReceiverOptionsControl()
        {
            InitializeComponent();
        }

        public Side Side
        {
            get { return _Side; }
            set
            {
                if (_Side != value)
                {
                    _Side = value;

                    if (_Side == Side.Right)
                    {
                        changeReceiverCheckBox.Text = UITranslator.GetString(InspireStringKeys.change_Merlin_right_1641448);
                        changeReceiverCheckBox.ForeColor = ColorTheme.GetColor(ThemeColor.RightGreen);
                    }
                    else
                    {
                        changeReceiverCheckBox.Text = UITranslator.GetString(InspireStringKeys.change_Merlin_left_1641449);
                        changeReceiverCheckBox.ForeColor = ColorTheme.GetColor(ThemeColor.LeftOrange);
                    }

                    // The substitute label only exists after ShowCheckbox has first been set to
                    // false. Once it exists it must follow the side-specific text and colour.
                    if (_ChangeReceiverLabel != null)
                    {
                        _ChangeReceiverLabel.Text = changeReceiverCheckBox.Text;
                        _ChangeReceiverLabel.ForeColor = changeReceiverCheckBox.ForeColor;
                    }
                }
            }
        }

        public bool Selected
        {
            get { return changeReceiverCheckBox.Checked; }
            set
            {
                changeReceiverCheckBox.Checked = value;
                
                // Assigning Checked raises CheckedChanged only when the value changes. This
                // explicit call also refreshes the group when the value stays the same.
                UpdateReceiverAvailability();
            }
        }

        /// <summary>
        /// False if and only if the receiver product does not have options
        /// </summary>
        public bool ContainsOptions { get { return _ReceiverOptions != null; } }
        
        /// <summary>
        /// Sets the receiver options for the currently-selected products.
        /// </summary>
        /// <param name="receiverOptions"></param>
        public void SetReceiverOptions(Dictionary<Matrix, bool> receiverOptions)
        {
            _ReceiverOptions = receiverOptions;
            // The map is cleared before the null check, so a null argument leaves no stale rows to
            // look up.
            _RowMatrixMap.Clear();
            receiverRadioButtonGroup.RadioButtonRows.Clear();
            if(_ReceiverOptions == null)
            {
                // A null dictionary means the product has no receiver options. The control hides
                // itself and ContainsOptions then returns false.
                Visible = false;
                return;
            }
            else
            {
                Visible = true;
            }

            // Clearing also drops the designer's "Placeholder" row, so row indices start at 0 and
            // match the map.
            receiverRadioButtonGroup.RadioButtonRows.Clear();

            foreach (var receiverOption in _ReceiverOptions)
            {
                // create the receiver option name
                string receiverName = receiverOption.Key.ToString();
                if (!receiverOption.Value)
                {
                    receiverName += "     " + UITranslator.GetString(InspireStringKeys.unavailable_1641454);
                }

                // add the new row to the group and record the matrix that corresponds to the row
                receiverRadioButtonGroup.RadioButtonRows.Add(new RadioButtonRow(receiverName, receiverName, 0));
                // An unavailable option is still listed, with the translated suffix, but its radio
                // button is disabled so it cannot be chosen.
                receiverRadioButtonGroup[receiverRadioButtonGroup.RadioButtonRows.Count - 1, 0].Enabled = receiverOption.Value;
                // Maps the row index to its matrix; GetSelectedReceiver and SetSelectedReceiver
                // translate rows back to matrices only through this map.
                _RowMatrixMap[receiverRadioButtonGroup.RadioButtonRows.Count - 1] = receiverOption.Key;
            }
        }

        /// <summary>
        /// Checks the option in the radio button group for the specified matrix
        /// and unchecks all other rows.
        /// </summary>
        public void SetSelectedReceiver(Matrix matrix)
        {
            // find (and select) the appropriate option in the group
            for (int i = 0; i < receiverRadioButtonGroup.RadioButtonRows.Count; i++)
            {
                // Every row is rewritten, so at most the matching row stays checked. If no row's
                // matrix equals the argument, all rows end up unchecked.
                receiverRadioButtonGroup[i, 0].Checked = _RowMatrixMap[i].Equals(matrix);
            }

            // Recorded even when no row matched, so callers can compare it with
            // GetSelectedReceiver to detect a change.
            OriginallySelectedReceiver = matrix;
        }

        public Matrix OriginallySelectedReceiver { get; private set; }

        /// <summary>
        /// Returns the receiver that is currently selected.
        /// </summary>
        /// <returns></returns>
        public Matrix GetSelectedReceiver()
        {
            // find the row with the checked option
            for (int i = 0; i < receiverRadioButtonGroup.RadioButtonRows.Count; i++)
            {
                if (receiverRadioButtonGroup[i, 0].Checked)
                {
                    return _RowMatrixMap[i];
                }
            }

            // Returned when no row is checked, including when there are no rows or options have
            // not been set.
            return null;
        }

        /// <summary>
        /// When true, the checkbox ("Change the left/right receiver") will be
        /// displayed.
        /// When false, that checkbox will be hidden.
        /// </summary>
        public bool ShowCheckbox
        {
            get
            {
                return _ShowCheckbox;
            }
            set
            {
                if (_ShowCheckbox != value)
                {
                    _ShowCheckbox = value;
                    if (!_ShowCheckbox)
                    {
                        if (_ChangeReceiverLabel == null)
                        {
                            // Created lazily and only once; it copies the checkbox's text, font,
                            // colour, bounds and parent so it takes the checkbox's place.
                            _ChangeReceiverLabel = new AntiAliasLabel();
                            _ChangeReceiverLabel.Text = changeReceiverCheckBox.Text;
                            _ChangeReceiverLabel.Font = changeReceiverCheckBox.Font;
                            _ChangeReceiverLabel.ForeColor = changeReceiverCheckBox.ForeColor;
                            _ChangeReceiverLabel.Bounds = changeReceiverCheckBox.Bounds;
                            _ChangeReceiverLabel.Parent = changeReceiverCheckBox.Parent;
                        }
                        _ChangeReceiverLabel.Visible = true;
                        changeReceiverCheckBox.Visible = false;
                    }
                    else
                    {
                        // While the label was never created, the checkbox was never hidden, so
                        // there is nothing to swap back.
                        if (_ChangeReceiverLabel != null)
                        {
                            _ChangeReceiverLabel.Visible = false;
                            changeReceiverCheckBox.Visible = true;
                        }
                    }
                }
            }
        }

        private void UpdateReceiverAvailability()
        {
            // Unchecking the box disables the whole group but leaves each row's own Enabled flag
            // alone. Re-checking restores the per-row flags, so unavailable options stay disabled.
            receiverRadioButtonGroup.Enabled = changeReceiverCheckBox.Checked;
            if (receiverRadioButtonGroup.Enabled && _ReceiverOptions != null)
            {
                int i = 0;
                foreach (bool optionAvailable in _ReceiverOptions.Values)
                {
                    // Rows are indexed in the order _ReceiverOptions.Values enumerates, which
                    // matches the order SetReceiverOptions used to build them, so row i and the
                    // i-th value refer to the same option. Replacing the dictionary without
                    // calling SetReceiverOptions would break that pairing.
                    receiverRadioButtonGroup[i, 0].Enabled = optionAvailable;
                    i++;
                }
            }
        }
       
        public event EventHandler ReceiverOptionSelected;

        private void changeReceiverCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateReceiverAvailability();
        }

        private void receiverRadioButtonGroup_RadioButtonChecked(object sender, RadioButtonCheckedEventArgs e)
        {
            // Raised for every checked row, including checks made by SetSelectedReceiver or by a
            // label click.
            if (ReceiverOptionSelected != null) ReceiverOptionSelected(this, EventArgs.Empty);
        }

        /// <summary>
        /// When the user clicks on the radio button's label, ensure it's checked
        /// because it's a radio button
        /// </summary>
        private void receiverRadioButtonGroup_RadioButtonLabelClicked(object sender, RadioButtonLabelClickedEventArgs e)
        {
            // Clicking a row's text checks that row, which in turn raises RadioButtonChecked.
            receiverRadioButtonGroup[e.Row, 0].Checked = true;
        }
    }
}
