using System;

namespace Zenrovio.Shared.Controls.Widgets.OptionControls {
    /// <summary>
    /// Row and Column hold the grid cell of the radio button that became checked.
    /// </summary>
    public class RadioButtonCheckedEventArgs : EventArgs {
        int row;
        int column;

        public RadioButtonCheckedEventArgs(int row, int column) {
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
