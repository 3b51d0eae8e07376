/*
 * Holds a paired set of measuring settings, two of each kind suffixed 1 and 2, which XmlSerializer
 * writes as attributes. Every setter compares the incoming value with the stored one. Only when
 * they differ does it store the value and call OnMeasuringConditionChanged, so subscribers get one
 * MeasuringConditionChanged event per real change. The constructor runs Initialize, which sets
 * every numeric setting to the sentinel Int16.MinValue + 1 (-32767) and every enum setting to its
 * No... member. IsEmpty later tests four of these settings against those same markers.
 */
using System;
using System.Xml.Serialization;

namespace Zenrovio.AudiogramModule.Data
{
	/// <summary>
	/// Summary description for MeasuringCondition.
	/// </summary>
	public class MeasuringCondition
	{
		/// <summary>
		/// Each setting is stored twice, as a 1 and a 2 field side by side. Each field of a pair
		/// has its own property, so changing one raises the event without touching the other.
		/// </summary>
		private Signal				m_signalType1;
		private Signal				m_signalType2;
		/// <summary>
		/// After Initialize the numeric fields hold -32767 rather than the default 0.
		/// PureToneAudiogram uses the same sentinel for a missing frequency or intensity.
		/// </summary>
		private short				m_warbleModFreq1;
		private short				m_warbleModFreq2;
		private short				m_warbleModSize1;
		private short				m_warbleModSize2;
		private AUXParm				m_auxParm1;
		private AUXParm				m_auxParm2;
		private SignalOutput		m_signalOutput1;
		private SignalOutput		m_signalOutput2;
		private PresentType			m_presentType1;
		private PresentType			m_presentType2;
		private short				m_pulseModFreq1;
		private short				m_pulseModFreq2;
		private short				m_pulseDutyCycle1;
		private short				m_pulseDutyCycle2;
		private short				m_amModSize1;
		private short				m_amModSize2;
		private short				m_fmModSize1;
		private short				m_fmModSize2;
		private short				m_onTime1;
		private short				m_onTime2;
		private short				m_offTime1;
		private short				m_offTime2;
		private short				m_siSiParm1;
		private short				m_siSiParm2;
		private TransType			m_transType1;
		private TransType			m_transType2;
		private TransCalStand		m_transCalStand1;
		private TransCalStand		m_transCalStand2;
		private dbWeighting			m_dbWeighting1;
		private dbWeighting			m_dbWeighting2;
		/// <summary>
		/// Condition1 and Condition2, with the two SignalOutput fields, are the only settings
		/// IsEmpty looks at.
		/// </summary>
		private Condition			m_condition1;
		private Condition			m_condition2;
		
		/// <summary>
		/// occurs when one of the measuring conditions changes
		/// </summary>
		public event EventHandler MeasuringConditionChanged;

		/// <summary>
		/// Starts empty, so the WordList = string.Empty step in Initialize finds no difference,
		/// stores nothing and raises no event.
		/// </summary>
		private string m_wordList = string.Empty;

		/// <summary>
		/// No handler can be subscribed while the constructor runs, so the setters called from
		/// Initialize raise no events to outside subscribers.
		/// </summary>
		public MeasuringCondition()
		{
			Initialize();
		}

		/// <summary>
		/// XmlAttribute makes XmlSerializer write this property, and every other property marked
		/// the same way, as an attribute named after the property. Enum values are written by
		/// member name.
		/// </summary>
		[XmlAttribute()] 
		public Signal SignalType1
		{
			get{return m_signalType1;}
			set
			{
				// Assigning the value already stored does nothing: there is no store and no event.
				// The same pattern is used in every setter below.
				if (m_signalType1 != value)
				{
					m_signalType1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public Signal SignalType2
		{
			get{return m_signalType2;}
			set
			{
				if (m_signalType2 != value)
				{
					m_signalType2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short WarbleModFreq1
		{
			get{return m_warbleModFreq1;}
			set
			{
				if (m_warbleModFreq1 != value)
				{
					m_warbleModFreq1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short WarbleModFreq2
		{
			get{return m_warbleModFreq2;}
			set
			{
				if (m_warbleModFreq2 != value)
				{
					m_warbleModFreq2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short WarbleModSize1
		{
			get{return m_warbleModSize1;}
			set
			{
				if (m_warbleModSize1 != value)
				{
					m_warbleModSize1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short WarbleModSize2
		{
			get{return m_warbleModSize2;}
			set
			{
				if (m_warbleModSize2 != value)
				{
					m_warbleModSize2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		/// <summary>
		/// PureToneAudiogram.AddMeasCond writes this value under the attribute name AUXParm1, while
		/// XmlSerializer uses the property name AuxParm1.
		/// </summary>
		[XmlAttribute()] 
		public AUXParm AuxParm1
		{
			get{return m_auxParm1;}
			set
			{
				if (m_auxParm1 != value)
				{
					m_auxParm1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public AUXParm AuxParm2
		{
			get{return m_auxParm2;}
			set
			{
				if (m_auxParm2 != value)
				{
					m_auxParm2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public SignalOutput SignalOutput1
		{
			get{return m_signalOutput1;}
			set
			{
				if (m_signalOutput1 != value)
				{
					m_signalOutput1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public SignalOutput SignalOutput2
		{
			get{return m_signalOutput2;}
			set
			{
				if (m_signalOutput2 != value)
				{
					m_signalOutput2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public PresentType PresentType1
		{
			get{return m_presentType1;}
			set
			{
				if (m_presentType1 != value)
				{
					m_presentType1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public PresentType PresentType2
		{
			get{return m_presentType2;}
			set
			{
				if (m_presentType2 != value)
				{
					m_presentType2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short PulseModFreq1
		{
			get{return m_pulseModFreq1;}
			set
			{
				if (m_pulseModFreq1 != value)
				{
					m_pulseModFreq1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short PulseModFreq2
		{
			get{return m_pulseModFreq2;}
			set
			{
				if (m_pulseModFreq2 != value)
				{
					m_pulseModFreq2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short PulseDutyCycle1
		{
			get{return m_pulseDutyCycle1;}
			set
			{
				if (m_pulseDutyCycle1 != value)
				{
					m_pulseDutyCycle1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short PulseDutyCycle2
		{
			get{return m_pulseDutyCycle2;}
			set
			{
				if (m_pulseDutyCycle2 != value)
				{
					m_pulseDutyCycle2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short AmModSize1
		{
			get{return m_amModSize1;}
			set
			{
				if (m_amModSize1 != value)
				{
					m_amModSize1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short AmModSize2
		{
			get{return m_amModSize2;}
			set
			{
				if (m_amModSize2 != value)
				{
					m_amModSize2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short FmModSize1
		{
			get{return m_fmModSize1;}
			set
			{
				if (m_fmModSize1 != value)
				{
					m_fmModSize1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short FmModSize2
		{
			get{return m_fmModSize2;}
			set
			{
				if (m_fmModSize2 != value)
				{
					m_fmModSize2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short OnTime1
		{
			get{return m_onTime1;}
			set
			{
				if (m_onTime1 != value)
				{
					m_onTime1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short OnTime2
		{
			get{return m_onTime2;}
			set
			{
				if (m_onTime2 != value)
				{
					m_onTime2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short OffTime1
		{
			get{return m_offTime1;}
			set
			{
				if (m_offTime1 != value)
				{
					m_offTime1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short OffTime2
		{
			get{return m_offTime2;}
			set
			{
				if (m_offTime2 != value)
				{
					m_offTime2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short SiSiParm1
		{
			get{return m_siSiParm1;}
			set
			{
				if (m_siSiParm1 != value)
				{
					m_siSiParm1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public short SiSiParm2
		{
			get{return m_siSiParm2;}
			set
			{
				if (m_siSiParm2 != value)
				{
					m_siSiParm2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public TransType TransType1
		{
			get{return m_transType1;}
			set
			{
				if (m_transType1 != value)
				{
					m_transType1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public TransType TransType2
		{
			get{return m_transType2;}
			set
			{
				if (m_transType2 != value)
				{
					m_transType2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public TransCalStand TransCalStand1
		{
			get{return m_transCalStand1;}
			set
			{
				if (m_transCalStand1 != value)
				{
					m_transCalStand1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public TransCalStand TransCalStand2
		{
			get{return m_transCalStand2;}
			set
			{
				if (m_transCalStand2 != value)
				{
					m_transCalStand2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public dbWeighting dBWeighting1
		{
			get{return m_dbWeighting1;}
			set
			{
				if (m_dbWeighting1 != value)
				{
					m_dbWeighting1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public dbWeighting dBWeighting2
		{
			get{return m_dbWeighting2;}
			set
			{
				if (m_dbWeighting2 != value)
				{
					m_dbWeighting2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public Condition Condition1
		{
			get{return m_condition1;}
			set
			{
				if (m_condition1 != value)
				{
					m_condition1 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public Condition Condition2
		{
			get{return m_condition2;}
			set
			{
				if (m_condition2 != value)
				{
					m_condition2 = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		[XmlAttribute()] 
		public string WordList
		{
			get{return m_wordList;}
			set
			{
				// The comparison ignores case, so changing only the letter case keeps the old text
				// and raises no event. For example, setting "LIST" over "list" leaves "list"
				// stored.
				if (String.Compare(m_wordList, value, true) != 0)
				{
					// Runs only when the text differs. A name of 17 or more characters throws
					// AudiogramDataException before anything is stored; exactly 16 is accepted.
					if (value.Length > 16)
					{
						throw new AudiogramDataException(String.Format("The max length for a word list name is {0}", 16));
					}

					m_wordList = value;
					OnMeasuringConditionChanged();
				}
			}
		}

		/// <summary>
		/// Protected virtual, so a derived class can override how change notification is raised.
		/// The null check skips the call when nobody has subscribed.
		/// </summary>
		protected virtual void OnMeasuringConditionChanged() 
		{
			if (MeasuringConditionChanged != null)
			{
				MeasuringConditionChanged(this,
					System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// True only when both SignalOutput settings and both Condition settings are unset. The
		/// other thirty settings and WordList are not checked, so setting only SignalType1 leaves
		/// IsEmpty true.
		/// </summary>
		public bool IsEmpty
		{
			// Casting the enum to short reads its underlying number, so an enum field holding
			// -32767 also counts as unset. A fresh instance gives true; setting SignalOutput1 to
			// ACL makes it false.
			get {short maxAtt = Int16.MinValue + 1; return (((short)this.SignalOutput1 == maxAtt || this.SignalOutput1 == SignalOutput.NoSignalOutput) && 
				((short)this.SignalOutput2 == maxAtt || this.SignalOutput2 == SignalOutput.NoSignalOutput) && 
				((short)this.Condition1 == maxAtt || this.Condition1 == Condition.NoCondition) && 
				((short)this.Condition2 == maxAtt || this.Condition2 == Condition.NoCondition));}
		}


		/// <summary>
		/// Goes through the public setters rather than the fields. An override of
		/// OnMeasuringConditionChanged in a derived class therefore already runs here, during
		/// construction. The steps are independent of one another, so their order has no effect.
		/// </summary>
		private void Initialize()
		{
			AmModSize1 = Int16.MinValue + 1;
			AmModSize2 = Int16.MinValue + 1;
			AuxParm1 = AUXParm.NoAUXParm;
			AuxParm2 = AUXParm.NoAUXParm;
			Condition1 = Condition.NoCondition;
			Condition2 = Condition.NoCondition;
			dBWeighting1 = dbWeighting.NodBWeighting;
			dBWeighting2 = dbWeighting.NodBWeighting;
			FmModSize1 = Int16.MinValue + 1;
			FmModSize2 = Int16.MinValue + 1;
			OffTime1 = Int16.MinValue + 1;
			OffTime2 = Int16.MinValue + 1;
			OnTime1 = Int16.MinValue + 1;
			OnTime2 = Int16.MinValue + 1;
			PresentType1 = PresentType.NoPresentType;
			PresentType2 = PresentType.NoPresentType;
			PulseDutyCycle1 = Int16.MinValue + 1;
			PulseDutyCycle2 = Int16.MinValue + 1;
			PulseModFreq1 = Int16.MinValue + 1;
			PulseModFreq2 = Int16.MinValue + 1;
			SignalOutput1 = SignalOutput.NoSignalOutput;
			SignalOutput2 = SignalOutput.NoSignalOutput;
			SignalType1 = Signal.NoSignal;
			SignalType2 = Signal.NoSignal;
			SiSiParm1 = Int16.MinValue + 1;
			SiSiParm2 = Int16.MinValue + 1;
			TransCalStand1 = TransCalStand.NoTransCalStand;
			TransCalStand2 = TransCalStand.NoTransCalStand;
			TransType1 = TransType.NoTransType;
			TransType2 = TransType.NoTransType;
			WarbleModFreq1 = Int16.MinValue + 1;
			WarbleModFreq2 = Int16.MinValue + 1;
			WarbleModSize1 = Int16.MinValue + 1;
			WarbleModSize2 = Int16.MinValue + 1;
			// A no-op on a new instance, because m_wordList already starts empty.
			WordList = string.Empty;
		}
	}
}
