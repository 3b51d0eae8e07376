/*
 * Attaches curves and regions to a GraphControl and greys them out while the decorator is
 * inactive. Decorators form a tree through AddDecorator, and Decorate(true) and UnDecorate(true)
 * walk that tree parent-first. Each node subscribes to, or unsubscribes from, the control's
 * KeyDown event and the data's PropertyChanged event. A node counts as enabled only when it is
 * manually enabled and its side is the data's current side, or the current side is Binaural. A
 * change to either condition reruns UpdateAccordingToEnabled, which restyles the registered curves
 * and regions and then calls the activation hooks.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Graphing.GraphControl;
using Color = System.Drawing.Color;
using Region = Zenrovio.Graphing.GraphControl.Region;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// <para>Implements the Decorator pattern using the Strategy pattern.
	/// Decorator adds capability; either to its subtrees, own curves, regions,
	/// points, etc., or to other aspects of itself.
	/// Strategy is used to varying degrees to decide how the decorator will behave
	/// in a given situation.</para>
	///</summary>
	public class GraphDecoratorBase
	{
		private IGraphingData	_graphingData;
		private Side			_Side						= Side.None;
		private GraphControl	_GraphControl;
		/// <summary>
		/// Child decorators in the order they were added; Decorate, UnDecorate and Enable recurse
		/// over them in this order.
		/// </summary>
		private ArrayList		_GraphDecorators			= new ArrayList(3);
		private GraphDecoratorBase	_Parent;
		protected bool			processingKeyboardInput;
		/// <summary>
		/// Decorate and UnDecorate toggle this flag, so a second Decorate adds no second handler,
		/// and OnSideChanged ignores side changes while the node is undecorated.
		/// </summary>
		private bool			_Decorated;
		/// <summary>
		/// Keyed by curve, so registering the same curve again replaces its context and captures
		/// the curve's color at that moment as the original.
		/// </summary>
		private Dictionary<Curve, CurveStyleContext> _CurveStyleContexts = new Dictionary<Curve, CurveStyleContext>(1);
		/// <summary>
		/// Maps each registered region to the color it had when first registered; that color is
		/// restored on enable.
		/// </summary>
		private Dictionary<Region, Color> _EnableRegions = new Dictionary<Region, Color>(1);
		/// <summary>
		/// Starts true, so a freshly decorated node is enabled whenever its side is current.
		/// </summary>
		private bool			_ManuallyEnabled						= true;
		private GraphDecoratorBase  _OtherSideDecorator;

		public GraphDecoratorBase(IGraphingData graphingData, Side side, GraphControl graphControl)
		{
			_graphingData = graphingData;
			_Side = side;
			this._GraphControl = graphControl;
		}

		protected IGraphingData GraphingData
		{
            get { return _graphingData; }
		}

		protected Side Side
		{
            get { return _Side; }
		}

		protected GraphControl GraphControl
		{
            get { return _GraphControl; }
		}

		public GraphDecoratorBase Parent
		{
            get { return _Parent; }
		}

		protected void SetParent(GraphDecoratorBase parent)
		{
			_Parent = parent;
		}

		/// <summary>Use this method and the RemoveDecorator() method to form the context structure.</summary>
		public virtual void AddDecorator(GraphDecoratorBase graphDecoratorBase)
		{
			// ArrayList accepts duplicates, so a child added twice is visited twice by every
			// recursive call.
			_GraphDecorators.Add(graphDecoratorBase);
			graphDecoratorBase.SetParent(this);
		}

		public virtual void RemoveDecorator(GraphDecoratorBase graphDecoratorBaseToRemove)
		{
			// Remove drops only the first occurrence, and the parent is cleared even if the child
			// was not in the list.
			_GraphDecorators.Remove(graphDecoratorBaseToRemove);
			graphDecoratorBaseToRemove.SetParent(null);
		}

		protected virtual void ProcessUpKeyOrPageUpKey()
		{
		}
		protected virtual void ProcessDownKeyOrPageDownKey()
		{
		}
		protected virtual void ProcessLeftKey()
		{
		}
		protected virtual void ProcessRightKey()
		{
		}

		/// <summary>When this instance has the keyboard focus, the GraphControl will forward KeyDown events to us.</summary>
		private void GraphControl_KeyDown(object sender, KeyEventArgs e)
		{
			// Set only for the duration of the dispatch, so overrides can tell keyboard-driven
			// changes from others.
			processingKeyboardInput = true;
			// KeyData includes modifier keys, so a combination such as Shift+Up matches no case
			// and is ignored.
			switch (e.KeyData)
			{
				case Keys.PageUp:
				case Keys.Up:
					ProcessUpKeyOrPageUpKey();
					break;
				case Keys.PageDown:
				case Keys.Down:
					ProcessDownKeyOrPageDownKey();
					break;
				case Keys.Left:
					ProcessLeftKey();
					break;
				case Keys.Right:
					ProcessRightKey();
					break;
			}
			processingKeyboardInput = false;
		}

		/// <summary>Use this together with the Undecorate() method to rebuild the context structure.
		/// Calling Decorate() on a root decorator will "regenerate" each sub-tree.</summary>
		public virtual void Decorate(bool recurse)
		{
			// With recurse false, nothing happens, not even for this node; only the protected
			// overload decorates a single node.
			if (recurse)
			{
				// This node is decorated before its children.
				Decorate();
				foreach (GraphDecoratorBase graphDecoratorBase in _GraphDecorators)
				{
					graphDecoratorBase.Decorate(recurse);
				}
			}
		}
		protected virtual void Decorate()
		{
			if (_Decorated)
			{
				return;

			}
			_Decorated = true;
			// The handler is an instance method, so the equal delegate built in UnDecorate removes
			// this subscription.
			_GraphControl.KeyDown += new KeyEventHandler(this.GraphControl_KeyDown);
			GraphingData.PropertyChanged += new PropertyChangedEventHandler(GraphingData_PropertyChanged);
			// Applies the current enabled state at once, so registered objects are styled
			// correctly without waiting for a side change.
			UpdateAccordingToEnabled();
		}

		protected virtual void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the property named CurrentSide is handled here; other change notifications pass
			// through.
			if (e.PropertyName == "CurrentSide")
			{
				OnSideChanged(sender, EventArgs.Empty);
			}
		}

		/// <summary>Use this together with the Decorate() method to rebuild the context structure.</summary>
		public virtual void UnDecorate(bool recurse)
		{
			// As with Decorate, recurse false does nothing.
			if (recurse)
			{
				UnDecorate();
				foreach (GraphDecoratorBase graphDecoratorBase in _GraphDecorators)
				{
					graphDecoratorBase.UnDecorate(recurse);
				}
			}
		}
		/// <summary>Clean up references; unsubscribe from events; etc.</summary>
		protected virtual void UnDecorate()
		{
			if (!_Decorated)
			{
				return;
			}
			_Decorated = false;
			// Unsubscribing leaves registered curves and regions in whatever style they last had.
			_GraphControl.KeyDown -= new KeyEventHandler(this.GraphControl_KeyDown);
			GraphingData.PropertyChanged -= new PropertyChangedEventHandler(GraphingData_PropertyChanged);
		}


		public GraphDecoratorBase OtherSideDecorator
		{
		    get { return _OtherSideDecorator; }
		    set { _OtherSideDecorator = value; }
		}

		protected void AddCurveToGraphControl(Curve curve)
		{
			GraphControl.Curves.Add(curve);
		}

		protected void AddCurveToGraphControl(Curve curve, bool isAutoEnableDisable, Image normalImage, Image disabledImage)
		{
			GraphControl.Curves.Add(curve);
			if (isAutoEnableDisable)
			{
				RegisterCurveForAutoEnableDisable(curve);
			}
		}

		protected void AddCurveToGraphControl(Curve curve, bool isAutoEnableDisable)
		{
			AddCurveToGraphControl(curve);
			if (isAutoEnableDisable)
			{
				RegisterCurveForAutoEnableDisable(curve);
			}
		}

		protected void RemoveCurveFromGraphControl(Curve curve)
		{
			RemoveCurveFromGraphControl(curve, true);
		}

		/// <summary>Removes the first curve of the GraphControl that Equals() the given curve.</summary>
		protected void RemoveCurveFromGraphControl(Curve curve, bool unregisterFromAutoEnableDisable)
		{
			if (curve == null)
			{
				return;
			}
			// Matching uses Equals rather than reference identity and stops at the first match, so
			// any later equal entries stay.
			for (int counter = 0; counter < GraphControl.Curves.Count; counter++)
			{
				if (curve.Equals(GraphControl.Curves[counter]))
				{
					GraphControl.Curves.RemoveAt(counter);
					break;
				}
			}
			// Unregistering goes by dictionary key, whether or not a matching curve was found in
			// the control.
			if (unregisterFromAutoEnableDisable)
			{
				UnRegisterCurveFromAutoEnableDisable(curve);
			}
		}

		protected void AddRegionToGraphControl(Region region)
		{
			GraphControl.Regions.Add(region);
		}

		protected void AddRegionToGraphControl(Region region, bool isAutoEnableDisable)
		{
			AddRegionToGraphControl(region);
			if (isAutoEnableDisable)
			{
				RegisterRegionForAutoEnableDisable(region);
			}
		}

		/// <summary>Like RemoveCurveFromGraphControl().</summary>
		protected void RemoveRegionFromGraphControl(Region region)
		{
			if (region == null)
			{
				return;
			}
			for (int counter = 0; counter < GraphControl.Regions.Count; counter++)
			{
				if (region.Equals(GraphControl.Regions[counter]))
				{
					GraphControl.Regions.RemoveAt(counter);
					break;
				}
			}
			// Unlike curves, regions are always unregistered when removed.
			UnRegisterRegionFromAutoEnableDisable(region);
		}

		protected bool Enabled
		{
            // For example, a Left decorator is false when the current side is Right, even if
            // manually enabled, and true when it is Binaural.
            get { return _ManuallyEnabled && IsCurrentSide; }
		}

		// This is a public interface so that can be enabled from parent decorators
		public virtual void Enable(bool enabled, bool recurse)
		{
			// With recurse false, nothing happens.
			if (recurse)
			{
				Enable(enabled);
				foreach (GraphDecoratorBase graphDecoratorBase in _GraphDecorators)
				{
					graphDecoratorBase.Enable(enabled, recurse);
				}
			}
		}


		protected void SetAntiHighlighted(Curve graphCurve, bool antiHighlighted)
		{
			// Matching is by reference. A curve registered without anti-highlight permission
			// records the flag, but its alpha stays 255.
			foreach (CurveStyleContext context in _CurveStyleContexts.Values)
			{
				if (context.AreGraphCurvesEqual(graphCurve))
				{
					context.AntiHighlighted = antiHighlighted;
				}
			}
		}

		protected void SetAntiHighlighted(bool antiHighlighted)
		{
			foreach (CurveStyleContext context in _CurveStyleContexts.Values)
			{
				context.AntiHighlighted = antiHighlighted;
			}
		}

		/// <param name="enabled">Mostly the same as <see cref="Enabled"/> but the IsCurrentSide is not combined.  Also allows AutoEnableDisable curves to be adjusted here.</param>
		protected virtual void Enable(bool enabled)
		{
			// An unchanged value returns early, so the hooks do not fire again; side changes reach
			// UpdateAccordingToEnabled through OnSideChanged instead.
			if (_ManuallyEnabled == enabled)
			{
				return;
			}
			_ManuallyEnabled = enabled;
			UpdateAccordingToEnabled();
		}

		public virtual void AutoCenterGraph()
		{
		}

		protected void RegisterCurveForAutoEnableDisable(Curve curve)
		{
			RegisterCurveForAutoEnableDisable(curve, false);
		}

		protected void RegisterCurveForAutoEnableDisable(Curve curve, bool allowAntiHighlighting)
		{
			// The context captures the curve's color at registration time, and enabling restores
			// that color.
			CurveStyleContext newContext = new CurveStyleContext(curve, allowAntiHighlighting);
			// Setting Enabled restyles the curve immediately to match this decorator's current
			// state.
			newContext.Enabled = Enabled;
			this._CurveStyleContexts[curve] = newContext;
		}

		protected void UnRegisterCurveFromAutoEnableDisable(Curve curve)
		{
			if (_CurveStyleContexts.ContainsKey(curve))
			{
				_CurveStyleContexts.Remove(curve);
			}
		}

		protected void RegisterRegionForAutoEnableDisable(Region region)
		{
			if (!_EnableRegions.ContainsKey(region))
			{
				// Only the first registration records a color; later calls keep it.
				_EnableRegions.Add(region, region.RegionStyle.Color);
			}
		}

		protected void UnRegisterRegionFromAutoEnableDisable(Region region)
		{
			if (_EnableRegions.ContainsKey(region))
			{
				_EnableRegions.Remove(region);
			}
		}

		private void EnableRegisteredGraphObjects()
		{
			foreach (KeyValuePair<Curve, CurveStyleContext> pair in this._CurveStyleContexts)
			{
				// The pair is a copy, but Value refers to the stored context, so setting Enabled
				// changes the real entry.
				KeyValuePair<Curve, CurveStyleContext> combo = pair;
				combo.Value.Enabled = true;
			}
			foreach (KeyValuePair<Region, Color> pair in this._EnableRegions)
			{
				KeyValuePair<Region, Color> combo = pair;
				combo.Key.RegionStyle.Color = combo.Value;
			}
		}

		private void DisableRegisteredGraphObjects()
		{
			foreach (KeyValuePair<Curve, CurveStyleContext> pair in this._CurveStyleContexts)
			{
				KeyValuePair<Curve, CurveStyleContext> combo = pair;
				combo.Value.Enabled = false;
			}
			foreach (KeyValuePair<Region, Color> pair in this._EnableRegions)
			{
				KeyValuePair<Region, Color> combo = pair;
				// The original alpha is kept and the color channels become gray, so ARGB(128, red)
				// becomes ARGB(128, gray).
				combo.Key.RegionStyle.Color = Color.FromArgb(combo.Value.A, Color.Gray);
			}
		}

		protected bool IsCurrentSide
		{
			// Binaural makes decorators of both sides current at once.
			get{return this.GraphingData.CurrentSide == Side.Binaural || this.GraphingData.CurrentSide == this.Side;}
		}

		private void UpdateAccordingToEnabled()
		{
			// Runs in full on every call, so a Left decorator sees GraphActivated again when the
			// side moves from Left to Binaural.
			if (Enabled)
			{
				EnableRegisteredGraphObjects();
				GraphActivated();
			}
			else
			{
				DisableRegisteredGraphObjects();
				GraphDeactivated();
			}
			// OnEnabledChanged runs after either hook.
			OnEnabledChanged();
		}

		private void OnSideChanged(object sender, EventArgs e)
		{
			// Side changes while undecorated are dropped, because Decorate reapplies the state
			// later.
			if (_Decorated)
			{
				UpdateAccordingToEnabled();
			}
		}

		protected virtual void OnEnabledChanged()
		{ }

		protected virtual void GraphDeactivated()
		{ }

		protected virtual void GraphActivated()
		{ }

		#region INNER CLASS CurveStyleContext
		/// <summary>
		/// Holds a curve's original color and two flags; changing either flag recomputes the line
		/// color from all three.
		/// </summary>
		private class CurveStyleContext
		{
			private readonly Curve _Curve;
			private readonly bool _AllowsAntiHighlight;
			private readonly Color _OriginalCurveColor;
			private bool _AntiHighlighted = false;
			private bool _Enabled = true;

			public CurveStyleContext(Curve curve, bool allowsAntiHighlight)
			{
				this._Curve = curve;
				this._AllowsAntiHighlight = allowsAntiHighlight;
				// The cast requires the curve's style to be a LineStyle and throws
				// InvalidCastException otherwise.
				this._OriginalCurveColor = ((LineStyle)curve.CurveStyle).Color;
			}

			public bool AreGraphCurvesEqual(Curve curve)
			{
				// The comparison is by reference, not Equals.
				return curve == this._Curve;
			}

			public bool Enabled
			{
				get { return this._Enabled; }
				set
				{
					this._Enabled = value;
					RefreshCurveStyle();
				}
			}

			public bool AntiHighlighted
			{
				// Reads true only if anti-highlighting was both requested and allowed at
				// registration.
				get { return this._AntiHighlighted && this._AllowsAntiHighlight; }
				set
				{
					this._AntiHighlighted = value;
					RefreshCurveStyle();
				}
			}

			private void RefreshCurveStyle()
			{
				// For example, an enabled, allowed, anti-highlighted curve gets ARGB(64,
				// original), and a disabled plain curve gets ARGB(255, gray); the original alpha
				// is never reused.
				int alpha = this.AntiHighlighted ? 64 : 255;
				Color baseColor = this.Enabled ? this._OriginalCurveColor : Color.Gray;
				((LineStyle)_Curve.CurveStyle).Color = Color.FromArgb(alpha, baseColor);
			}
		}
		#endregion
	}
}
