using System;

namespace Zenrovio.Shared.Controls.Widgets.OptionControls {
    /// <summary>
    /// Row and Column hold the grid cell of the check box whose Checked value changed.
    /// </summary>
    public class CheckBoxCheckedChangedEventArgs : EventArgs {
        int row;
        int column;

        public CheckBoxCheckedChangedEventArgs(int row, int column) {
            this.row = row;
            this.column = column;
        }

        public int Row {
            get {
                return row;
            }
        }

        public int Column {
            get {
                return column;
            }
        }
    }
}
