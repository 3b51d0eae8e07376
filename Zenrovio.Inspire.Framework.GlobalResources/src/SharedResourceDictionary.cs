using System;
using System.Windows;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
	/// <summary>
	/// Merges the shared xaml data named by its source.
	/// </summary>
	public class SharedResourceDictionary : ResourceDictionary
	{
		/// <summary>
		/// Special case for resource dictionary to identify the source
		/// safely across diferrent themes.
		/// </summary>
		private Uri _sourceUri;

		public new Uri Source
		{
			get
			{
				return this._sourceUri;
			}
			// The base Source is hidden rather than set, so the dictionary's own contents stay
			// empty and everything comes through the single merged entry. A null value throws.
			set
			{
				_sourceUri = value;
				// Each assignment adds another merged dictionary, so setting Source twice keeps
				// both.
				base.MergedDictionaries.Add(SharedResources.GetResourceDictionary(value.OriginalString));
			}
		}

	}
}
