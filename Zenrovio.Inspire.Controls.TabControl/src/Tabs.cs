/*
 * Typed Tab collection; the indexer casts each stored item to Tab, and Find returns -1 for an
 * absent tab.
 */
using System.Collections;

namespace Zenrovio.Inspire.Controls.TabControl
{
	public class Tabs : CollectionBase
	{
		public void Add(Tab value)
		{
			List.Add(value);
		}

		public Tab this[int index]
		{
			get
			{
				return (Tab)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Find(Tab tab)
		{
			return List.IndexOf(tab);
		}
	}
}
