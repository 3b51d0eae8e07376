namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// An entry of a <see cref="DistinctEnableComboBox"/> that is enabled or disabled on its own.
	/// </summary>
	public class DistinctEnableItem
	{
		public DistinctEnableItem(string text, bool enabled)
		{
			Text = text;
			Enabled = enabled;
		}

		public string Text { get; set; }

		/// <summary>
		/// A disabled item is drawn in the disabled colour and cannot be selected.
		/// </summary>
		public bool Enabled { get; set; }

		public override string ToString()
		{
			return Text;
		}
	}
}
