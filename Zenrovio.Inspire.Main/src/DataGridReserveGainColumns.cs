// The reserve gain table's column styles (a translated row title, a choice per cell) of the reserve gain dialog's
// WinForms DataGrid.
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// A read-only column that shows, translated, the text of another column of the same row (the row's title key).
	/// </summary>
	public class DataGridUnboundTranslateColumn : DataGridTextBoxColumn
	{
		private readonly int _SourceColumnIndex;

		public DataGridUnboundTranslateColumn(int sourceColumnIndex)
		{
			_SourceColumnIndex = sourceColumnIndex;
			ReadOnly = true;
		}

		protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
		{
			DataRowView row = source.List[rowNum] as DataRowView;
			return row == null ? string.Empty : ReserveGainDialog.GetTranslatedString(Convert.ToString(row[_SourceColumnIndex]));
		}
	}

	/// <summary>
	/// A column whose cells are edited with a drop-down list (ColumnComboBox); each choice is written to the row and
	/// reported through the ComboValueChanged callback.
	/// </summary>
	public class DataGridComboBoxColumn : DataGridTextBoxColumn
	{
		public delegate void ComboValueChanged(int rowChanging, object newValue);

		private readonly ComboValueChanged _ValueChanged;
		private CurrencyManager _Source;
		private int _EditedRow = -1;

		public DataGridComboBoxColumn(ComboValueChanged valueChanged)
		{
			_ValueChanged = valueChanged;
			ColumnComboBox = new ComboBox { Visible = false };
			ColumnComboBox.SelectionChangeCommitted += ColumnComboBox_SelectionChangeCommitted;
		}

		public ComboBox ColumnComboBox { get; private set; }

		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string displayText, bool cellIsVisible)
		{
			base.Edit(source, rowNum, bounds, readOnly, displayText, cellIsVisible);
			if (readOnly || !cellIsVisible)
			{
				return;
			}
			_Source = source;
			_EditedRow = rowNum;
			ColumnComboBox.Parent = TextBox.Parent;
			ColumnComboBox.Bounds = bounds;
			ColumnComboBox.SelectedItem = null;
			foreach (object item in ColumnComboBox.Items)
			{
				if (Convert.ToString(item) == Convert.ToString(GetColumnValueAtRow(source, rowNum)))
				{
					ColumnComboBox.SelectedItem = item;
				}
			}
			TextBox.Visible = false;
			ColumnComboBox.Visible = true;
			ColumnComboBox.BringToFront();
			ColumnComboBox.Focus();
		}

		protected override bool Commit(CurrencyManager dataSource, int rowNum)
		{
			ColumnComboBox.Visible = false;
			return base.Commit(dataSource, rowNum);
		}

		protected override void ConcedeFocus()
		{
			ColumnComboBox.Visible = false;
			base.ConcedeFocus();
		}

		private void ColumnComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (_Source == null || _EditedRow < 0 || ColumnComboBox.SelectedItem == null)
			{
				return;
			}
			SetColumnValueAtRow(_Source, _EditedRow, ColumnComboBox.SelectedItem);
			TextBox.Text = Convert.ToString(ColumnComboBox.SelectedItem);
			_ValueChanged?.Invoke(_EditedRow, ColumnComboBox.SelectedItem);
		}
	}
}
