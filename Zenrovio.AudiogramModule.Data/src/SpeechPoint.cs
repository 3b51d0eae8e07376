/*
 * One speech result: two intensities, a score percentage and a word count, each a short where
 * -32767 marks a value that is not set. Each setter raises SpeechPointChanged only when the value
 * really changes, and that event is what SpeechAudiogramBase listens to.
 */
using System;
using System.Xml;

namespace Zenrovio.AudiogramModule.Data
{
	/// <summary>
	/// Summary description for SpeechPoint.
	/// </summary>
	public class SpeechPoint : ICloneable
	{
		private short m_intensity1;
		private short m_intensity2;
		private short m_scorePct;
		private short m_words;

        #region Events

		public event EventHandler SpeechPointChanged;

        #endregion Events

        #region Constructors

		/// <summary>
		/// Each field starts at -32767. The longer constructors chain to this one and fill in only
		/// the values they receive, so SpeechPoint(50, 25) leaves Intensity2 and ScorePct at
		/// -32767.
		/// </summary>
		public SpeechPoint()
		{
			m_intensity1= -32767;
			m_intensity2= -32767;
			m_scorePct= -32767;
			m_words= -32767;
		}

		public SpeechPoint(short intensity1, short words)
			: this()
		{
			m_intensity1=intensity1;
			m_words=words;
		}

		public SpeechPoint(short intensity1, short words, short intensity2)
			: this(intensity1, words)
		{
			m_intensity2=intensity2;
		}

		public SpeechPoint(short intensity1, short words, short intensity2, short scorePct)
			: this(intensity1, words, intensity2)
		{
			m_scorePct=scorePct;
		}

        #endregion Constructors

        #region Public Properties & Methods

		public short Intensity1
		{
			get {return m_intensity1;}
			set 
			{
				// Assigning the value already held raises nothing; the same holds for the other
				// three setters.
				if(m_intensity1!=value)
				{
					m_intensity1=value;
					OnSpeechPointChanged();
				}
			}
		}

		public short Intensity2
		{
			get {return m_intensity2;}
			set 
			{
				if(m_intensity2!=value)
				{
					m_intensity2=value;
					OnSpeechPointChanged();
				}
			}
		}

		public short ScorePct
		{
			get {return m_scorePct;}
			set 
			{
				if(m_scorePct!=value)
				{
					m_scorePct=value;
					OnSpeechPointChanged();
				}
			}
		}

		public short Words
		{
			get {return m_words;}
			set 
			{
				if(m_words!=value)
				{
					m_words=value;
					OnSpeechPointChanged();
				}
			}
		}

        /// <summary>
        /// Intensity1 is always written, even when it is -32767. The other three are left out when
        /// they hold -32767, so a reader must treat a missing attribute as not set.
        /// </summary>
        public XmlElement PointAsXml(XmlDocument doc)
        {
            XmlElement point = doc.CreateElement("SpeechPoint");
            point.SetAttribute("Intensity1", m_intensity1.ToString());

            if (m_intensity2 != -32767)
            {
                point.SetAttribute("Intensity2", m_intensity2.ToString());
            }

            if (m_scorePct != -32767)
            {
                point.SetAttribute("ScorePct", m_scorePct.ToString());
            }

            if (m_words != -32767)
            {
                point.SetAttribute("Words", m_words.ToString());
            }

            return point;
        }
        #endregion Public Properties & Methods

        #region Protected Methods

        protected virtual void OnSpeechPointChanged()
		{
			if(SpeechPointChanged!=null)
			{
				SpeechPointChanged(this, EventArgs.Empty);
			}
		}

		#endregion Protected Methods

		#region ICloneable Members

		/// <summary>
		/// Makes an independent copy with no event subscribers. The property sets below raise
		/// events only on the new point, which has no listeners yet.
		/// </summary>
		public object Clone()
		{
            SpeechPoint point = new SpeechPoint();
            point.Intensity1 = m_intensity1;
            point.Intensity2 = m_intensity2;
            point.ScorePct = m_scorePct;
            point.Words = m_words;

            return point;
		}

		#endregion
	}
}
