/*
 * Typed list of ToneMCLAudiogram built on CollectionBase. Each member forwards to the base list,
 * and the indexer casts back to ToneMCLAudiogram.
 */
using System;
using System.Collections;

namespace Zenrovio.AudiogramModule.Data
{
	/// <summary>
	/// Summary description for ToneMCLAudiogramCollection.
	/// </summary>
	internal class ToneMCLAudiogramCollection : System.Collections.CollectionBase
	{
		public ToneMCLAudiogramCollection()
		{
		}

		public ToneMCLAudiogram this [int index]
		{
			get	{ return (ToneMCLAudiogram)List[index]; }
			set	{ List[index] = value; }
		}

		public int Add(ToneMCLAudiogram value)
		{
			return (List.Add(value));
		}

		public int IndexOf(ToneMCLAudiogram value)
		{
			return (List.IndexOf(value));
		}

		public void Insert(int index, ToneMCLAudiogram value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// CollectionBase throws ArgumentException when the value is not in the list.
		/// </summary>
		public void Remove(ToneMCLAudiogram value)
		{
			List.Remove(value);
		}

		public bool Contains(ToneMCLAudiogram value)
		{
			return (List.Contains(value));
		}
    }
}
