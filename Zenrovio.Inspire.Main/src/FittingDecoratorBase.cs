/*
 * Base for objects that add and remove graph decorations in a fitting workflow. Subclasses
 * override Decorate and UnDecorate and read the model through State. ResetDirector swaps the
 * director before calling OnDirectorChanged.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;

namespace Zenrovio.Inspire.Main
{
	public class FittingDecoratorBase : IDisposable
	{
		private FittingDirector _Director;
		private InspireFittingController _Controller;
		
		public FittingDecoratorBase(FittingDirector director)
			: base()
		{
			_Director = director;
			// The controller comes from the director, so a null director throws here.
			_Controller = director.Controller;
		}
		public FittingDecoratorBase(InspireFittingController controller)
		{
			_Controller = controller;
			// BaseDirector returns null until ResetDirector supplies a director.
			_Director = null;
		}
		
		public void ResetDirector(FittingDirector director)
		{
			_Director = director;
			// The hook runs after the field is set, so overrides see the new director.
			OnDirectorChanged();
		}

		protected virtual void OnDirectorChanged()
		{
			
		}
		
		protected FittingDirector BaseDirector
		{
			get { return _Director; }
		}

		protected InspireFittingController Controller
		{
			get { return _Controller; }
		}

		protected FittingModel State
		{
			get
			{
				// Reads the controller's current model on each access rather than caching it.
				return _Controller.Model;
			}
		}
		
		public virtual void Decorate()
		{
			
		}
		public virtual void UnDecorate()
		{
			
		}
		
		public GridLine CreateGridLine(double value, Color lineColor, string labelText)
		{
			// Label alignment defaults to centered.
			return CreateGridLine(value, lineColor, labelText, StringAlignment.Center);
		}

		public GridLine CreateGridLine(double value, Color lineColor, string labelText, StringAlignment labelAlignment)
		{
			// The line is 1 pixel wide in the given color; the label uses theme font and color
			// inside a 2-pixel frame border.
			GridLine gridLine = new GridLine(value, new LineStyle(lineColor, 1.0F, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), new GridLineLabel(labelText, FontTheme.GetFont(ThemeFont.Window), ColorTheme.GetColor(ThemeColor.GraphCompareGridLabelFont), 0.0F, new Border(new LineStyle(SystemColors.WindowFrame, 2.0F, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false), false),  SystemColors.ControlLightLight , false, true,true, labelAlignment), true);

			return gridLine;

		}

		public virtual void Dispose()
		{
			// Only the director reference is dropped; the controller is kept.
			_Director = null;
		}
	}
}
