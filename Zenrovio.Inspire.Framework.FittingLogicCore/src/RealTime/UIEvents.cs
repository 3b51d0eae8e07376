using System;
using System.Drawing;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
	/// <summary>
	/// Carries the composite capture data to event handlers. The data is stored as given and may be
	/// null.
	/// </summary>
	public class CaptureCompositeTransactionEventArgs : EventArgs
	{
		public CaptureCompositeTransactionEventArgs(RealTimeCaptureCompositeData realTimeCaptureCompositeData)
		{
			_RealTimeCaptureCompositeData = realTimeCaptureCompositeData;

		}

		/// <summary>
		/// This is an object that aggregates some basic information out of the Real Time Capture Screens that we display to the user. It really cuts down on the number of properties and methods that are set.
		/// </summary>
		private RealTimeCaptureCompositeData _RealTimeCaptureCompositeData;

		/// <summary>
		/// This is an object that aggregates some basic information out of the Real Time Capture Screens that we display to the user. It really cuts down on the number of properties and methods that are set.
		/// </summary>
		public RealTimeCaptureCompositeData RealTimeCaptureCompositeData
		{
			get
			{
				return _RealTimeCaptureCompositeData;
			}
		}
	}

	/// <summary>
	/// Reports the new visibility state of a capture.
	/// </summary>
	public class CaptureVisibilityChangedEventArgs : EventArgs
	{
		private bool m_visible = false;

		public CaptureVisibilityChangedEventArgs(bool visible)
		{
			m_visible = visible;
		}

		public bool Visible
		{
			get { return m_visible; }
		}
	}

	/// <summary>
	/// Reports whether a capture is now highlighted.
	/// </summary>
	public class CaptureHighlightedChangedEventArgs : EventArgs
	{
		private bool _Highlighted;

		public CaptureHighlightedChangedEventArgs(bool highlighted)
		{
			_Highlighted = highlighted;
		}

		public bool Highlighted
		{
			get { return _Highlighted; }
		}
	}

	/// <summary>
	/// Reports a capture's new label. The label is stored as given and may be null or empty.
	/// </summary>
	public class CaptureLabelChangedEventArgs : EventArgs
	{
		private string m_label;

		public CaptureLabelChangedEventArgs(string label)
		{
			m_label = label;
		}

		public string Label
		{
			get { return m_label; }
		}
	}

	/// <summary>
	/// Identifies which ear side a mouse event on a graphic refers to.
	/// </summary>
	public class GraphicMouseEventArgs : EventArgs
	{
		private Side m_side;

		public GraphicMouseEventArgs(Side side)
		{
			m_side = side;
		}

		public Side Side
		{
			get { return m_side; }
		}
	}

	/// <summary>
	/// Reports the new curve colour. Color is a value type, so handlers get their own copy.
	/// </summary>
	public class CurveColorChangedEventArgs : EventArgs
	{
		private Color m_color;

		public CurveColorChangedEventArgs(Color color)
		{
			m_color = color;
		}

		public Color Color
		{
			get { return m_color; }
		}
	}
}
