/*
 * Event data carrying the speech audiogram that changed, was added or was removed; the
 * parameterless constructor leaves that audiogram null.
 */
using System;
namespace Zenrovio.AudiogramModule.Data
{
	/// <summary>
	/// Summary description for SpeechAudiogramChangedEventArgs.
	/// </summary>
	public class SpeechAudiogramChangedEventArgs : System.EventArgs
	{
		private SpeechAudiogramBase m_audiogram;

		public SpeechAudiogramChangedEventArgs()
		{
		}

		public SpeechAudiogramChangedEventArgs(SpeechAudiogramBase audiogram)
		{
			m_audiogram = audiogram;
		}

		public SpeechAudiogramBase Audiogram
		{
			get { return m_audiogram; }
			set { m_audiogram = value; }
		}
	}
}
