using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// A drop-down list whose <see cref="DistinctEnableItem"/> entries are each enabled or disabled: a disabled
	/// entry is drawn in <see cref="DisabledItemColor"/> and choosing it keeps the earlier selection.
	/// </summary>
	public class DistinctEnableComboBox : ComboBox
	{
		private int lastEnabledIndex = -1;

		public DistinctEnableComboBox()
		{
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public Color DisabledItemColor { get; set; }
		public Color SelectedItemColor { get; set; }
		public Color SelectedItemBackgroundColor { get; set; }
		public Color UnSelectedItemColor { get; set; }
		public Color UnSelectedItemBackgroundColor { get; set; }

		private static bool IsEnabled(object item)
		{
			DistinctEnableItem distinct = item as DistinctEnableItem;
			return distinct == null || distinct.Enabled;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);
			if (e.Index < 0 || e.Index >= this.Items.Count)
				return;

			object item = this.Items[e.Index];
			bool enabled = IsEnabled(item);
			// Only an enabled item shows the selection colours under the pointer.
			bool selected = enabled && (e.State & DrawItemState.Selected) == DrawItemState.Selected;
			Color back = selected ? SelectedItemBackgroundColor : UnSelectedItemBackgroundColor;
			Color fore = !enabled ? DisabledItemColor : (selected ? SelectedItemColor : UnSelectedItemColor);

			using (Brush backBrush = new SolidBrush(back))
				e.Graphics.FillRectangle(backBrush, e.Bounds);
			TextRenderer.DrawText(e.Graphics, item.ToString(), this.Font, e.Bounds, fore,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			if (this.SelectedIndex >= 0 && !IsEnabled(this.SelectedItem))
			{
				// Going back raises this method again with the earlier, enabled index.
				this.SelectedIndex = (lastEnabledIndex < this.Items.Count) ? lastEnabledIndex : -1;
				return;
			}
			lastEnabledIndex = this.SelectedIndex;
			base.OnSelectedIndexChanged(e);
		}
	}
}
