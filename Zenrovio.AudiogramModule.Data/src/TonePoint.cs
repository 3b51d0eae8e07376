using System;
using System.Xml;

namespace Zenrovio.AudiogramModule.Data
{
	/// <summary>
	/// One point of a pure tone curve. Freq1 is the curve key and is fixed at construction.
	/// </summary>
	public class TonePoint : ICloneable
	{
		private short m_freq1;
		private short m_freq2;
		private short m_intensity1;
		private short m_intensity2;
		private PointStatus m_status;

		#region Events

		public event TonePointChangedEventHandler TonePointChanged;

		#endregion Events

		#region Constructors

		/// <summary>
		/// -32767 marks every value as not yet measured, as in SpeechPoint.
		/// </summary>
		public TonePoint(short freq1)
		{
			m_freq1 = freq1;
			m_freq2 = -32767;
			m_intensity1 = -32767;
			m_intensity2 = -32767;
			m_status = PointStatus.NoStatus;
		}

		/// <summary>
		/// A point at the given frequency with its level (Intensity1) set, as the audiogram editor (Zenrovio.Inspire.GlobalViews.WPF) builds it.
		/// </summary>
		public TonePoint(short freq1, short intensity1)
			: this(freq1)
		{
			m_intensity1 = intensity1;
		}

		#endregion Constructors

		#region Public Properties & Methods

		public short Freq1
		{
			get {return m_freq1;}
		}

		public short Freq2
		{
			get {return m_freq2;}
			set
			{
				if(m_freq2!=value)
				{
					m_freq2=value;
					OnTonePointChanged();
				}
			}
		}

		public short Intensity1
		{
			get {return m_intensity1;}
			set
			{
				if(m_intensity1!=value)
				{
					m_intensity1=value;
					OnTonePointChanged();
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
					OnTonePointChanged();
				}
			}
		}

		public PointStatus Status
		{
			get {return m_status;}
			set
			{
				if(m_status!=value)
				{
					m_status=value;
					OnTonePointChanged();
				}
			}
		}

		public XmlElement PointAsXml(XmlDocument doc)
		{
			XmlElement point = doc.CreateElement("TonePoint");
			point.SetAttribute("Freq1", m_freq1.ToString());

			if (m_freq2 != -32767)
			{
				point.SetAttribute("Freq2", m_freq2.ToString());
			}

			point.SetAttribute("Intensity1", m_intensity1.ToString());

			if (m_intensity2 != -32767)
			{
				point.SetAttribute("Intensity2", m_intensity2.ToString());
			}

			point.SetAttribute("Status", m_status.ToString());

			return point;
		}

		#endregion Public Properties & Methods

		#region Protected Methods

		protected virtual void OnTonePointChanged()
		{
			if(TonePointChanged!=null)
			{
				TonePointChanged(this, new TonePointChangedEventArgs(this));
			}
		}

		#endregion Protected Methods

		#region ICloneable Members

		/// <summary>
		/// The copy has no subscribers.
		/// </summary>
		public object Clone()
		{
			TonePoint point = new TonePoint(m_freq1);
			point.m_freq2 = m_freq2;
			point.m_intensity1 = m_intensity1;
			point.m_intensity2 = m_intensity2;
			point.m_status = m_status;

			return point;
		}

		#endregion
	}

	public class TonePointChangedEventArgs : System.EventArgs
	{
		private TonePoint m_tonePoint;

		public TonePointChangedEventArgs(TonePoint tonePoint)
		{
			m_tonePoint = tonePoint;
		}

		public TonePoint TonePoint
		{
			get{return m_tonePoint;}
		}
	}
}
