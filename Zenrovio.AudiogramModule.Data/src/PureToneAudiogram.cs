/*
 * Base class for one pure tone curve, identified by curve type and side, that stores its TonePoint
 * objects in a Hashtable keyed by Freq1, so each frequency holds at most one point. New points
 * from AddPoint, removals and change events from stored points all lead to
 * PureToneAudiogramChanged. After each add or remove, the virtual CalculatePureToneAverage hook
 * runs so a subclass can recompute derived values. CurveAsXml writes the measuring condition
 * followed by the points.
 */
using System;
using System.Xml;
using System.Collections;

namespace Zenrovio.AudiogramModule.Data
{
	/// <summary>
	/// This class defines the basic properties of an air bone or pure tone curve.
	/// </summary>
	public abstract class PureToneAudiogram : AudiogramBase
	{
		/// <summary>
		/// Keys are boxed short Freq1 values, so lookups must also pass a short, as
		/// GetIntensityForPoint does. A boxed int never equals a boxed short.
		/// </summary>
		private Hashtable m_points;
		private Side m_side;
		private PureToneAudiogramType m_curveType;

		/// <summary>
		/// Occurs when one of the pure tone curves changes
		/// </summary>
		public event PureToneAudiogramChangedEventHandler PureToneAudiogramChanged;

		protected PureToneAudiogram( MeasuringCondition measCond ) : base( measCond )
		{
			m_points = new Hashtable();
		}

		/// <summary>
		/// Rebuilt on every read by joining the CurveType and Side member names, for example X and
		/// Y give "XY". Changing either property changes the key immediately.
		/// </summary>
		public string AudiogramKey
		{
			get{return m_curveType.ToString() + m_side.ToString();}
		}

		public Side Side
		{
			get{return m_side;}
			set{m_side = value;}
		}

		public PureToneAudiogramType CurveType
		{
			get{return m_curveType;}
			set{m_curveType = value;}
		}

		/// <summary>
		/// Values are copied into a new ArrayList first because RemovePoint deletes from the
		/// Hashtable, which would break an enumeration running over the table itself. Each removal
		/// also unsubscribes the point, raises a change event and recomputes the average.
		/// </summary>
		public override void Dispose() 
		{ 
			// Clear out knowledge of all events.
			foreach (TonePoint pt in new ArrayList(m_points.Values)) 
			{
				RemovePoint(pt); 
			}
		}

		public XmlElement CurveAsXml( XmlDocument doc, string elementName)
		{
			XmlElement element = doc.CreateElement( elementName );
			element.AppendChild( AddMeasCond( doc ) );
			// Hashtable order is not sorted by frequency, so the points appear in no guaranteed
			// order.
			foreach(TonePoint pt in m_points.Values)
				element.AppendChild( pt.PointAsXml( doc ));
			return element;
		}

		private XmlNode AddMeasCond( XmlDocument doc )
		{
			// CreateNode with XmlNodeType.Element returns an XmlElement, so the cast succeeds.
			// Fourteen enum settings are written by member name; the numeric settings, Condition1,
			// Condition2 and WordList are not written.
			XmlNode measCond = doc.CreateNode(XmlNodeType.Element, "MeasCond", "");
			XmlElement xmlElem = measCond as XmlElement;
			if( xmlElem != null )
			{
				xmlElem.SetAttribute( "SignalType1", MeasCond.SignalType1.ToString() );
				xmlElem.SetAttribute( "SignalType2", MeasCond.SignalType2.ToString() );
				xmlElem.SetAttribute( "AUXParm1", MeasCond.AuxParm1.ToString() );
				xmlElem.SetAttribute( "AUXParm2", MeasCond.AuxParm2.ToString() );
				xmlElem.SetAttribute( "SignalOutput1", MeasCond.SignalOutput1.ToString() );
				xmlElem.SetAttribute( "SignalOutput2", MeasCond.SignalOutput2.ToString() );
				xmlElem.SetAttribute( "PresentType1", MeasCond.PresentType1.ToString() );
				xmlElem.SetAttribute( "PresentType2", MeasCond.PresentType2.ToString() );
				xmlElem.SetAttribute( "TransType1", MeasCond.TransType1.ToString() );
				xmlElem.SetAttribute( "TransType2", MeasCond.TransType2.ToString() );
				xmlElem.SetAttribute( "TransCalStand1", MeasCond.TransCalStand1.ToString() );
				xmlElem.SetAttribute( "TransCalStand2", MeasCond.TransCalStand2.ToString() );
				xmlElem.SetAttribute( "dBWeighting1", MeasCond.dBWeighting1.ToString() );
				xmlElem.SetAttribute( "dBWeighting2", MeasCond.dBWeighting2.ToString() );
			}
			return measCond;
		}

		private void Initialize()
		{
			this.MeasCond.SignalType1 = Signal.Tone;
			this.MeasCond.SignalOutput1 = SignalOutput.ACL;
			this.MeasCond.SignalOutput2 = SignalOutput.ACR;
			this.MeasCond.PresentType1 = PresentType.Continous;
			this.MeasCond.PresentType2 = PresentType.Continous;
			this.MeasCond.dBWeighting1 = dbWeighting.HTL;
			this.MeasCond.dBWeighting2 = dbWeighting.HTL;
		}

		public override void AddPoint( object point )
		{
			TonePoint tonePoint = point as TonePoint;
			// Objects that are not TonePoints, points at the sentinel frequency -32767 and points
			// at frequency 0 are ignored without error.
			if( tonePoint != null && tonePoint.Freq1 != Int16.MinValue+1 && tonePoint.Freq1 != 0)
			{
				// A point already stored at this frequency is updated in place, so the stored
				// instance and its subscription are kept and the incoming object is discarded.
				// This branch raises no PureToneAudiogramChanged event itself.
				if( m_points.ContainsKey(tonePoint.Freq1) )
				{
					TonePoint existing = m_points[ tonePoint.Freq1 ] as TonePoint;
					existing.Freq2 = tonePoint.Freq2;
					existing.Intensity1 = tonePoint.Intensity1;
					existing.Intensity2 = tonePoint.Intensity2;
					existing.Status = tonePoint.Status;
				}
				else
				{
					// Subscribing to this exact instance lets later edits to it be relayed through
					// tonePoint_TonePointChanged.
					tonePoint.TonePointChanged +=new TonePointChangedEventHandler( tonePoint_TonePointChanged );
					m_points.Add(tonePoint.Freq1, tonePoint);
					this.OnPureToneAudiogramChanged( new PureToneAudiogramChangedEventArgs( m_curveType, m_side, tonePoint ) );
				}
				CalculatePureToneAverage();
			}

		}

		public void RemovePoint( TonePoint point )
		{
			// The lookup uses the frequency only, so passing a clone from GetPoints removes the
			// stored original. The handler is detached from the stored instance, while the event
			// args carry the object that was passed in.
			if( m_points.ContainsKey(point.Freq1) )
			{
				TonePoint existing = m_points[point.Freq1] as TonePoint;
				existing.TonePointChanged -= new TonePointChangedEventHandler( tonePoint_TonePointChanged );
				m_points.Remove( point.Freq1);
				this.OnPureToneAudiogramChanged( new PureToneAudiogramChangedEventArgs( m_curveType, m_side, point ) );
				CalculatePureToneAverage();
			}
		}

		public ArrayList GetPoints()
		{
			ArrayList points = new ArrayList();
			// Returns clones, so edits to them neither reach the curve nor raise its events. To
			// apply a change, pass the point back through AddPoint.
			foreach( TonePoint point in m_points.Values)
			{
				points.Add( (TonePoint)point.Clone() );
			}
			return points;
		}

		protected short GetIntensityForPoint( short frequency )
		{
			// Returns Intensity1 of the point stored at this frequency, or -32767 when no point is
			// stored.
			short intensity = Int16.MinValue+1;
			if( m_points.ContainsKey( frequency ) )
			{
				intensity = ((TonePoint)m_points[frequency]).Intensity1;
			}
			return intensity;
		}

		protected virtual void OnPureToneAudiogramChanged( PureToneAudiogramChangedEventArgs e ) 
		{
			if (PureToneAudiogramChanged != null)
			{
				PureToneAudiogramChanged(
					this, 
					e );
			}
		}

		private void tonePoint_TonePointChanged(object sender, 
			TonePointChangedEventArgs e)
		{
			this.OnPureToneAudiogramChanged( new PureToneAudiogramChangedEventArgs( this.CurveType, this.Side, e.TonePoint ) );
		}

		/// <summary>
		/// Empty by default. It runs after every successful add or remove, including each removal
		/// made during Dispose.
		/// </summary>
		protected virtual void CalculatePureToneAverage() { }
	}

	public class PureToneAudiogramChangedEventArgs : System.EventArgs
	{
		private TonePoint				m_tonePoint;
		private PureToneAudiogramType	m_curveType;
		private Side					m_side;

		/// <summary>
		/// Leaves TonePoint null and sets the curve type and side to their No... members.
		/// </summary>
		public PureToneAudiogramChangedEventArgs()
		{
			m_curveType = PureToneAudiogramType.NoType;
			m_side = Side.NoSide;
		}

		public PureToneAudiogramChangedEventArgs( PureToneAudiogramType curveType, Side side, TonePoint tonePoint )
		{
			m_curveType = curveType;
			m_side = side;
			m_tonePoint = tonePoint;
		}

		public PureToneAudiogramType CurveType
		{
			get{return m_curveType;}
			set{m_curveType = value;}
		}

		public Side Side
		{
			get{return m_side;}
			set{m_side = value;}
		}

		public TonePoint TonePoint
		{
			get{return m_tonePoint;}
			set{m_tonePoint = value;}
		}
	}
}
