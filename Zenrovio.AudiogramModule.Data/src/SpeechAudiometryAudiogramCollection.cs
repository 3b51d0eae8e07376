/*
 * Typed list of SpeechAudiometryAudiogram built on CollectionBase; SessionData keeps one per
 * speech type. The explicit ArrayList conversion is how SessionData hands out copies.
 */
using System;
using System.Collections;

namespace Zenrovio.AudiogramModule.Data
{
	/// <summary>
	/// Summary description for SpeechAudiometryAudiogramCollection.
	/// </summary>
	internal class SpeechAudiometryAudiogramCollection : System.Collections.CollectionBase
	{
		public SpeechAudiometryAudiogramCollection()
		{
		}

		public SpeechAudiometryAudiogram this [int index]
		{
			get	{ return (SpeechAudiometryAudiogram)List[index]; }
			set	{ List[index] = value; }
		}

		/// <summary>
		/// CollectionBase rejects null with ArgumentNullException. The return value is the new
		/// item's index.
		/// </summary>
		public int Add(SpeechAudiometryAudiogram value)
		{
			return (List.Add(value));
		}

		public int IndexOf(SpeechAudiometryAudiogram value)
		{
			return (List.IndexOf(value));
		}

		public void Insert(int index, SpeechAudiometryAudiogram value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// CollectionBase throws ArgumentException when the value is not in the list; SessionData
		/// only removes an audiogram it has just read from the list.
		/// </summary>
		public void Remove(SpeechAudiometryAudiogram value)
		{
			List.Remove(value);
		}

		public bool Contains(SpeechAudiometryAudiogram value)
		{
			return (List.Contains(value));
		}

		/// <summary>
		/// Builds a new ArrayList holding the same audiogram objects in the same order. The result
		/// can be changed without touching this collection, while edits to the audiograms
		/// themselves are shared.
		/// </summary>
		public static explicit operator ArrayList(SpeechAudiometryAudiogramCollection audiograms)
		{
			ArrayList aryList = new ArrayList();

			foreach (SpeechAudiometryAudiogram audiogram in audiograms)
			{
				aryList.Add(audiogram);
			}

			return aryList;
		}

        /// <summary>
        /// Returns a new list of the entries with the given type, empty when none match. Since
        /// SessionData keeps each type in its own collection, the result there holds either every
        /// entry or none.
        /// </summary>
        public ArrayList GetSpeechAudiometryAudiograms(SpeechAudiogramType audiogramType)
        {
            ArrayList audiograms = new ArrayList();

            foreach (SpeechAudiometryAudiogram audiogram in List)
            {
                if (audiogram.AudiogramType == audiogramType)
                {
                    audiograms.Add(audiogram);
                }
            }

            return audiograms;
        }
	}
}
