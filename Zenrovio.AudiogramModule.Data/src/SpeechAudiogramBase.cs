/*
 * Base class for speech audiograms, each holding exactly one SpeechPoint rather than a curve of
 * points. Changes to that point, and measuring-condition changes reported through the base class,
 * become SpeechAudiogramChanged events carrying this audiogram, which SessionData relays to its
 * own listeners. Subclasses write XML by passing their element name to CurveAsXml, which outputs a
 * MeasCond child followed by the SpeechPoint child.
 */
using System;
using System.Xml;

namespace Zenrovio.AudiogramModule.Data
{
	/// <summary>
	/// Summary description for SpeechAudiogramBase.
	/// </summary>
	public abstract class SpeechAudiogramBase : AudiogramBase
	{
		/// <summary>
		/// While set, the point is hooked to m_point_SpeechPointChanged; the Point setter and
		/// Dispose keep that hookup matched.
		/// </summary>
		private SpeechPoint m_point;

		public abstract SpeechAudiogramType AudiogramType
		{
			get;
		}

		#region Events

		public event SpeechAudiogramChangedEventHandler SpeechAudiogramChanged;

		#endregion Events

		/// <summary>
		/// Starts with a point whose four values are all -32767 and hooks it at once, so even the
		/// first change raises an event.
		/// </summary>
		public SpeechAudiogramBase(MeasuringCondition measCond)
			: base(measCond)
		{
			m_point = new SpeechPoint();
			m_point.SpeechPointChanged += new EventHandler(m_point_SpeechPointChanged);
		}

        /// <summary>
        /// Unhooks the point before the base disposal, so later changes to that point no longer
        /// raise events for this audiogram.
        /// </summary>
        public override void Dispose()
        {
			m_point.SpeechPointChanged -= new EventHandler(m_point_SpeechPointChanged);
			base.Dispose();
        }

        #region Public methods

		/// <summary>
		/// Returns the live point, not a copy; setting its properties raises SpeechAudiogramChanged
		/// through this audiogram.
		/// </summary>
		public SpeechPoint GetPoint()
		{
			return m_point;
		}

		#endregion Public methods

		#region Protected properties

		protected SpeechPoint Point
		{
			get { return m_point; }
			// Moves the hookup from the old point to the new one, so only the current point raises
			// events; a null value leaves no point hooked.
			set
			{
				if (m_point != null)
					m_point.SpeechPointChanged -= new EventHandler(m_point_SpeechPointChanged);
				m_point = value;
				if (m_point != null)
					m_point.SpeechPointChanged += new EventHandler(m_point_SpeechPointChanged);
			}
		}

        #endregion Protected properties

        #region Protected Methods

		protected XmlElement CurveAsXml(XmlDocument doc, string elementName)
		{
			XmlElement firstElement = doc.CreateElement(elementName);
			firstElement.AppendChild(AddMeasCond(doc));

            // Add SpeechPoint element
            firstElement.AppendChild(m_point.PointAsXml(doc));

			return firstElement;
		}

		/// <summary>
		/// CreateNode with XmlNodeType.Element returns an XmlElement, so the cast succeeds and each
		/// attribute is set. Each value is the ToString of the matching measuring-condition member.
		/// </summary>
		private XmlNode AddMeasCond(XmlDocument doc)
		{
            XmlNode root = doc.CreateNode(XmlNodeType.Element, "MeasCond", "");
            var rootElement = root as XmlElement;
            if (rootElement != null)
            {
                rootElement.SetAttribute("SignalType1", MeasCond.SignalType1.ToString());
                rootElement.SetAttribute("SignalType2", MeasCond.SignalType2.ToString());
                rootElement.SetAttribute("AUXParm1", MeasCond.AuxParm1.ToString());
                rootElement.SetAttribute("AUXParm2", MeasCond.AuxParm2.ToString());
                rootElement.SetAttribute("SignalOutput1", MeasCond.SignalOutput1.ToString());
                rootElement.SetAttribute("SignalOutput2", MeasCond.SignalOutput2.ToString());
                rootElement.SetAttribute("PresentType1", MeasCond.PresentType1.ToString());
                rootElement.SetAttribute("PresentType2", MeasCond.PresentType2.ToString());
                rootElement.SetAttribute("TransType1", MeasCond.TransType1.ToString());
                rootElement.SetAttribute("TransType2", MeasCond.TransType2.ToString());
                rootElement.SetAttribute("TransCalStand1", MeasCond.TransCalStand1.ToString());
                rootElement.SetAttribute("TransCalStand2", MeasCond.TransCalStand2.ToString());
                rootElement.SetAttribute("dBWeighting1", MeasCond.dBWeighting1.ToString());
                rootElement.SetAttribute("dBWeighting2", MeasCond.dBWeighting2.ToString());
                rootElement.SetAttribute("Condition1", MeasCond.Condition1.ToString());
                rootElement.SetAttribute("Condition2", MeasCond.Condition2.ToString());
            }

			return root;
        }
        
        private void Initialize()
        {
            MeasCond.SignalType1 = Signal.AUX;
            MeasCond.AuxParm1 = AUXParm.DichoticWords;
            MeasCond.PresentType1 = PresentType.Continous;
            MeasCond.PresentType2 = PresentType.Continous;
            MeasCond.dBWeighting1 = dbWeighting.HTL;
            MeasCond.dBWeighting2 = dbWeighting.HTL;
            MeasCond.Condition1 = Condition.UnAided;
        }

        #endregion Protected Methods

        #region Event Methods

        /// <summary>
        /// Turns a plain point change into an event that names this audiogram.
        /// </summary>
        private void m_point_SpeechPointChanged(object sender, System.EventArgs e)
		{
			OnSpeechAudiogramChanged(new SpeechAudiogramChangedEventArgs(this));
		}

		protected virtual void OnSpeechAudiogramChanged(SpeechAudiogramChangedEventArgs e)
		{
			if (SpeechAudiogramChanged != null)
			{
				SpeechAudiogramChanged(this, e);
			}
		}

		#endregion Event Methods

        #region Overridden property methods

        /// <summary>
        /// Makes measuring-condition changes reach listeners through the same event as point
        /// changes.
        /// </summary>
        protected override void OnMeasuringConditionsChanged()
        {
			OnSpeechAudiogramChanged(new SpeechAudiogramChangedEventArgs(this));
		}

		#endregion Overridden property methods
	}
}
