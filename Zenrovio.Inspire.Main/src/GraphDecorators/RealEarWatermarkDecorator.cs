/*
 * Draws two centred, half-transparent grey text watermarks on the graph: one for the connection
 * status, and one with translated thin-tube text that appears for instruments with real-time vent
 * control but without smart cap support. Decorate creates both labels, adds them to the graph,
 * hooks the Y-axis so they stay near its midpoint, and sets their text and visibility. UnDecorate
 * removes them again.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.GlobalResources;

#endregion

namespace Zenrovio.Inspire.Main.GraphDecorators
{
	public class RealEarWatermarkDecorator : GraphDecoratorBase
	{
		#region Constructors and Destructors

		#region Public Constructors and Destructors

		public RealEarWatermarkDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
			: base(graphingData, side, graphControl)
		{
		}

		#endregion

		#endregion

		#region Instance Variables

		/// <summary>
		/// Makes Decorate and UnDecorate idempotent: a second Decorate without an UnDecorate in
		/// between does nothing.
		/// </summary>
		private bool _IsDecorated;
		private GraphLabel _ThinTubeLabel;
		private GraphLabel _DisconnectedLabel;

		#endregion

		#region Methods

		#region Protected Methods

		protected override void Decorate()
		{
			if (_IsDecorated)
			{
				return;
			}

			// Both labels share one style and sit at X 1000, offset 7 Y-axis units in opposite
			// directions from the midpoint. Example: for a Y range of 0 to 120, the midpoint is 60
			// and the labels are anchored at 53 and 67.
			_IsDecorated = true;

			// disconnected text
			_DisconnectedLabel = new GraphLabel(
				string.Empty,
				new Font("Arial", 20.5f, FontStyle.Bold),
				Color.FromArgb(128, Color.Gray),
				333,
				new Border(new LineStyle(), false),
				Color.Transparent,
				false,
				true,
				false,
				new Zenrovio.Graphing.GraphControl.PointF(1000, CalculateMidYAxis() - 7),
				StringAlignment.Center,
				StringAlignment.Center,
			
                AxisType.LeftAxis,
                AxisType.ButtomAxis);

			GraphControl.Labels.Add(_DisconnectedLabel);

			// thin tube text
			_ThinTubeLabel = new GraphLabel(
				string.Empty,
				new Font("Arial", 18f, FontStyle.Bold),
				Color.FromArgb(128, Color.Gray),
				333,
				new Border(new LineStyle(), false),
				Color.Transparent,
				false,
				true,
				false,
				new Zenrovio.Graphing.GraphControl.PointF(1000, CalculateMidYAxis() + 7),
				StringAlignment.Center,
				StringAlignment.Center,
                AxisType.LeftAxis,
                AxisType.ButtomAxis);

			GraphControl.Labels.Add(_ThinTubeLabel);

			// The labels are re-centred only when the Y-axis maximum changes.
			GraphControl.YAxis.MaxChanged += YAxis_MaxChanged;

			// determine whether the Disconnected watermark is visible
			UpdateDisconnectedWatermark();

			// determine whether the ThinTube watermark is visible
			UpdateThinTubeWatermark();

			base.Decorate();
		}

		protected override void UnDecorate()
		{
			if (!_IsDecorated)
			{
				return;
			}

			_IsDecorated = false;

			base.UnDecorate();

			// Unhooked before the labels are removed, so the handler never runs against the null
			// label fields set below.
			GraphControl.YAxis.MaxChanged -= YAxis_MaxChanged;

			// Each label is searched for and removed here, and each loop stops at the first match.
			for (int i = 0; i < GraphControl.Labels.Count; i++)
			{
				if (_DisconnectedLabel.Equals(GraphControl.Labels[i]))
				{
					GraphControl.Labels.RemoveAt(i);
					break;
				}
			}

			_DisconnectedLabel = null;

			for (int i = 0; i < GraphControl.Labels.Count; i++)
			{
				if (_ThinTubeLabel.Equals(GraphControl.Labels[i]))
				{
					GraphControl.Labels.RemoveAt(i);
					break;
				}
			}

			_ThinTubeLabel = null;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Midpoint of the Y range. Example: Min -10 and Max 130 give -10 + 140 / 2 = 60.
		/// </summary>
		private float CalculateMidYAxis()
		{
			return (float)(GraphControl.YAxis.Min + (GraphControl.YAxis.Max - GraphControl.YAxis.Min) / 2d);
		}

		/// <summary>
		/// Recomputes both anchors with the same ±7 offsets used in Decorate.
		/// </summary>
		private void YAxis_MaxChanged(object sender, EventArgs e)
		{
			_DisconnectedLabel.AnchorPoint.Y = this.CalculateMidYAxis() - 7;
			_ThinTubeLabel.AnchorPoint.Y = this.CalculateMidYAxis() + 7;
		}

		/// <summary>
		/// The text is set only when the instrument supports RealTimeVentControl and lacks
		/// SupportsSmartCap. No instrument, or any other combination, gives empty text and hides
		/// the label.
		/// </summary>
		private void UpdateThinTubeWatermark()
		{
			var thinTubeWatermarkText = string.Empty;

			var instrument = GraphingData.Instrument;

			if (instrument != null)
			{
				bool instrumentRequiresThinTubes = instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RealTimeVentControl)
													&& !instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsSmartCap);

				if (instrumentRequiresThinTubes)
				{
					thinTubeWatermarkText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ThinTubeisrequiredtoutilizethisfeature);
				}
			}

			_ThinTubeLabel.Value = thinTubeWatermarkText;
			_ThinTubeLabel.Visible = thinTubeWatermarkText != string.Empty;
		}

		/// <summary>
		/// The label is visible exactly when the connection status text is non-empty.
		/// </summary>
		private void UpdateDisconnectedWatermark()
		{
			string watermarkText = GraphingData.ConnectionStatusWatermarkText;

			_DisconnectedLabel.Value = watermarkText;
			_DisconnectedLabel.Visible = watermarkText != string.Empty;
		}

		private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			UpdateDisconnectedWatermark();
		}

		/// <summary>
		/// Only the disconnected watermark follows property changes. The thin-tube text is computed
		/// just once in Decorate.
		/// </summary>
		protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.GraphingData_PropertyChanged(sender, e);

			if (e.PropertyName == "ConnectionStatusWatermarkText")
			{
				this.UpdateDisconnectedWatermark();
			}
		}

		#endregion

		#endregion
	}
}
