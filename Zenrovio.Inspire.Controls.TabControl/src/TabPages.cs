/*
 * Typed TabPage collection over CollectionBase; Find returns -1 when the page is absent.
 */
using System.Collections;

namespace Zenrovio.Inspire.Controls.TabControl
{
	public class TabPages : CollectionBase
	{
		public void Add(TabPage value)
		{
			List.Add(value);
		}

		public TabPage this[int index]
		{
			get
			{
				return (TabPage)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Find(TabPage tabPage)
		{
			return List.IndexOf(tabPage);
		}
	}
}
