/*
 * Declares handler delegates for radio button label clicks, radio button checks, and check box
 * changes and clicks, plus the arguments that carry a clicked label's row.
 */
using System;

namespace Zenrovio.Shared.Controls.Widgets.OptionControls {
    #region RadioButtonLabelClickedEventArgs
    
    public delegate void RadioButtonLabelClickedEventHandler(object sender, RadioButtonLabelClickedEventArgs e);

    public delegate void RadioButtonCheckedEventHandler(object sender, RadioButtonCheckedEventArgs e);

    public delegate void CheckBoxCheckedChangedEventHandler(object sender, CheckBoxCheckedChangedEventArgs e);

    public delegate void CheckBoxLabelClickedEventHandler(object sender, CheckBoxLabelClickedEventArgs e);

    public class RadioButtonLabelClickedEventArgs : EventArgs {
        /// <summary>
        /// Set once by the constructor and exposed read-only, so a handler cannot change the row
        /// other handlers see.
        /// </summary>
        int row;

        public RadioButtonLabelClickedEventArgs(int row) {
            this.row = row;
        }

        public int Row {
            get {
                return row;
            }
        }
    }

    #endregion
}
