/*
 * Connects a real-ear measurement panel to the fitting controller and its graphs. The constructor
 * stores the panel, ties the director's lifetime to the panel's, and runs one-time initialization.
 * Initialization draws the main graph decorator at once and queues three side decorators for each
 * side whose instrument supports the real-ear output chart test. Show applies the queued
 * decorators when the panel's graph is displayed, then follows graph-visibility and side changes.
 * Hide removes the decorators and both subscriptions.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.FittingDecorators;
using Zenrovio.Inspire.Main.FittingPanels;
using System;
using Zenrovio.Inspire.Main.GraphDecorators;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// Title: RealEarMeasurementPanelDirector
	/// <p>Description: This class directs and controls the view for the RealEarMeasurementPanel.</p>
	/// </summary>
	public class RealEarMeasurementPanelDirector : FittingDirector
	{
		RealEarMeasurementPanel _RealEarMeasurementPanel;
		MainRealEarMeasurementGraphDecorator _MainRealEarMeasurementGraphDecorator;

		public RealEarMeasurementPanelDirector(RealEarMeasurementPanel realEarMeasurementPanel, InspireFittingController controller) : base(controller)
		{
			this._RealEarMeasurementPanel = realEarMeasurementPanel;
			// Disposing the panel disposes the director, and Dispose calls Hide, so the
			// subscriptions made in Show are released with the panel.
			this._RealEarMeasurementPanel.Disposed += new EventHandler(RealEarMeasurementPanel_Disposed);

			this.InitializeDirector();
		}

		#region EventHandlers

		private void RealEarMeasurementPanel_Disposed(object sender, EventArgs e)
		{
			this.Dispose();
		}

		#endregion

		#region Overrides

		protected override void InitializeDirector()
		{
			// Initialized is set only after every decorator is added, so a second call does
			// nothing and cannot add duplicate decorators.
			if (this.Initialized) return;

			base.InitializeDirector();

			// The main decorator is drawn immediately. The per-side decorators below are only
			// collected here and are drawn later by Show.
			_MainRealEarMeasurementGraphDecorator = new MainRealEarMeasurementGraphDecorator(this, _RealEarMeasurementPanel.LeftGraph, _RealEarMeasurementPanel.RightGraph);
			_MainRealEarMeasurementGraphDecorator.Decorate();

			#region Setup firstFitting decorators
			//Add Specific Right Decorators
			if (ShouldDecorateGraph(this.State.RightContext.FittingInstrument))
			{
				// The first use of RightGraphDecorator creates the composite decorator that these
				// children are added to.
				this.RightGraphDecorator.AddDecorator(new CurrentSettingStringDecorator(this.Controller.RightGraphingData, Hia.Audiology.Side.Right, this.RightGraph));
				this.RightGraphDecorator.AddDecorator(new RealEarCurvesDecorator(this.Controller.RightGraphingData, Hia.Audiology.Side.Right, this.RightGraph));
				this.RightGraphDecorator.AddDecorator(new RealEarWatermarkDecorator(this.Controller.RightGraphingData, Hia.Audiology.Side.Right, this.RightGraph));
			}

			if (ShouldDecorateGraph(this.State.LeftContext.FittingInstrument))
			{
				//Add Specific Left Decorators
				this.LeftGraphDecorator.AddDecorator(new CurrentSettingStringDecorator(this.Controller.LeftGraphingData, Hia.Audiology.Side.Left, this.LeftGraph));
				this.LeftGraphDecorator.AddDecorator(new RealEarCurvesDecorator(this.Controller.LeftGraphingData, Hia.Audiology.Side.Left, this.LeftGraph));
				this.LeftGraphDecorator.AddDecorator(new RealEarWatermarkDecorator(this.Controller.LeftGraphingData, Hia.Audiology.Side.Left, this.LeftGraph));
			}
			#endregion

			this.Initialized = true;
		}

		private static bool ShouldDecorateGraph(FittingInstrument fi)
		{
			// Any nonzero supported status counts as supported. Zero leaves that side's graph
			// without real-ear decorators.
			return fi.RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarSoundOutputChartTest) != 0;
		}

		/// <summary>
		/// Shows this object.
		/// </summary>
		public override void Show()
		{
			base.Show();

			// When the graph is hidden, nothing is drawn here. The IsGraphDisplayedChanged handler
			// draws it later if the panel shows the graph while the director is showing.
			if (this._RealEarMeasurementPanel.IsGraphDisplayed)
			{
				this.RightGraphDecorator.Decorate(true);
				this.LeftGraphDecorator.Decorate(true);
			}
			this._RealEarMeasurementPanel.IsGraphDisplayedChanged += new EventHandler(RealEarMeasurementPanel_IsGraphDisplayedChanged);
			this.ListenToSideChanged = true;

			// Side rules are applied once on showing. This brings the panel in line with the
			// current side before any SideChanged event arrives.
			this._RealEarMeasurementPanel.EnforceSideRules();
		}
		/// <summary>
		/// Hides this object.
		/// </summary>
		public override void Hide()
		{
			base.Hide();

			// Both sides are undecorated whether or not the graph was displayed.
			this.RightGraphDecorator.UnDecorate(true);
			this.LeftGraphDecorator.UnDecorate(true);
			// Removing a newly built delegate works because delegates match on target and method,
			// so it detaches the handler that Show attached.
			this._RealEarMeasurementPanel.IsGraphDisplayedChanged -= new EventHandler(RealEarMeasurementPanel_IsGraphDisplayedChanged);
			this.ListenToSideChanged = false;
		}

		void RealEarMeasurementPanel_IsGraphDisplayedChanged(object sender, EventArgs e)
		{
			// Changes are ignored while hidden, because Show rereads IsGraphDisplayed when the
			// director is shown again.
			if (this.IsShowing == true)
			{
				if (this._RealEarMeasurementPanel.IsGraphDisplayed)
				{
					this.RightGraphDecorator.Decorate(true);
					this.LeftGraphDecorator.Decorate(true);
				}
				else
				{
					this.RightGraphDecorator.UnDecorate(true);
					this.LeftGraphDecorator.UnDecorate(true);
				}
			}
		}

		/// <summary>
		/// Disposes of this object.
		/// </summary>
		public override void Dispose()
		{
			// Hide runs first, so the decorators and event subscriptions are removed before the
			// base disposes.
			this.Hide();

			base.Dispose();
		}

		private bool _ListeningToSideChanged = false;

		private bool ListenToSideChanged
		{
			get { return this._ListeningToSideChanged; }
			set
			{
				// This guard keeps SideChanged from being subscribed twice, so EnforceSideRules
				// runs once per side change even if Show repeats.
				if (this._ListeningToSideChanged != value)
				{
					if (value == true) this.State.SideChanged += new EventHandler(State_SideChanged);
					else this.State.SideChanged -= new EventHandler(State_SideChanged);

					this._ListeningToSideChanged = value;
				}
			}
		}

		protected virtual void State_SideChanged(object sender, EventArgs e)
		{
			this._RealEarMeasurementPanel.EnforceSideRules();
		}

		private MainGraphControl LeftGraph
		{
			get { return this._RealEarMeasurementPanel.LeftGraph; }
		}

		private MainGraphControl RightGraph
		{
			get { return this._RealEarMeasurementPanel.RightGraph; }
		}

		private GraphDecoratorBase _RightGraphDecorator = null;

		/// <summary>
		/// Gets the right graph decorator.
		/// </summary>
		/// <value>The right graph decorator.</value>
		protected GraphDecoratorBase RightGraphDecorator
		{
			get
			{
				// The decorator is created on first use and keeps the State.CurrentSide value from
				// that moment. Later side changes do not recreate it.
				if (this._RightGraphDecorator == null)
				{
					//New decorators should be created based on the same target that this object has.
					this._RightGraphDecorator = new GraphDecoratorBase(this.Controller.RightGraphingData, this.State.CurrentSide, this.RightGraph);
				}
				return this._RightGraphDecorator;
			}
		}

		private GraphDecoratorBase _LeftGraphDecorator = null;

		/// <summary>
		/// Gets the left graph decorator.
		/// </summary>
		/// <value>The left graph decorator.</value>
		protected GraphDecoratorBase LeftGraphDecorator
		{
			get
			{
				if (this._LeftGraphDecorator == null)
				{
					//New decorators should be created based on the same target that this object has.
					this._LeftGraphDecorator = new GraphDecoratorBase(this.Controller.LeftGraphingData, this.State.CurrentSide, this.LeftGraph);
				}
				return this._LeftGraphDecorator;
			}
		}
		#endregion
	}
}
