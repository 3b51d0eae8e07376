/*
 * ControlAnimator slides a control open or closed by animating its Bounds through
 * AnimationCoordinator and raises AnimationComplete when done; VisibleChangingState holds the data
 * for one run. SetVisible reverses a run in progress when the direction changes, completes at once
 * when the control already has the requested visibility, or otherwise builds a state between the
 * control's bounds and a collapsed rectangle for the anchor and registers itself. The state shows
 * the control and turns off Dock and AutoSize for the run. On completion it applies the final
 * visibility and restores the bounds, Dock and AutoSize, and Finish then clears the state so the
 * next call starts fresh.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	public class ControlAnimator : AnimationCoordinator.IAnimation
	{
		public event EventHandler AnimationComplete;

		private void OnAnimationComplete()
		{
			if (AnimationComplete != null)
				AnimationComplete(this, new EventArgs());
		}

		readonly Control control;
		private VisibleChangingState visibleChangingState;

		public ControlAnimator(Control control)
		{
			this.control = control;
		}

		public void SetVisible(bool visible, TimeSpan timeSpan, AnchorStyles anchor)
		{
			if (visibleChangingState != null)
			{
				// A repeated call in the same direction during a run is ignored; only the opposite
				// direction reverses it.
				if (visibleChangingState.SettingVisible != visible)
					visibleChangingState.Reverse();
			}
			else
			{
				if (visible == control.Visible)
				{
					OnAnimationComplete();
				}
				else
				{
					Rectangle boundsSetter, closedCurBounds, closedOpenBounds;
					switch (anchor)
					{
						// For a control at (10, 20) sized 100 × 40, Bottom|Left collapses to (10,
						// 60, 0, 0), Top to (10, 20, 100, 0) and Bottom to (10, 60, 100, 0).
						case AnchorStyles.Bottom | AnchorStyles.Left:
							closedOpenBounds = new Rectangle(
								control.Left,
								control.Bottom,
								0, 0);
							break;
						case AnchorStyles.Top:
							closedOpenBounds = new Rectangle(
								control.Left,
								control.Top,
								control.Width,
								0);
							break;
						case AnchorStyles.Bottom:
							closedOpenBounds = new Rectangle(
								control.Left,
								control.Bottom,
								control.Width,
								0);
							break;
						default:
							throw new ArgumentException("Only Top, Bottom and Bottom&Left anchors are currently supported");
					}
					// A visible control shrinks from its bounds to the collapsed rectangle; a
					// hidden one grows from the collapsed rectangle to its bounds.
					if (control.Visible)
					{
						closedCurBounds = control.Bounds;
						boundsSetter = closedOpenBounds;
					}
					else
					{
						closedCurBounds = closedOpenBounds;
						boundsSetter = control.Bounds;
					}

					visibleChangingState = new VisibleChangingState(control, visible, closedCurBounds, boundsSetter, timeSpan);

					AnimationCoordinator.AddAnimation(this);
				}
			}
		}

		public bool IsComplete
		{
			// This reads the current state, so it is only meaningful between SetVisible starting a
			// run and Finish clearing it.
			get { return visibleChangingState.Complete; }
		}

		public void Update(DateTime animationTick)
		{
			using (new LayoutSentry(control.Parent, true))
			{
				visibleChangingState.UpdateControl(animationTick, control);
			}
		}

		public void Finish()
		{
			visibleChangingState = null;
			OnAnimationComplete();
		}
	}

	class VisibleChangingState : AnimationState<Rectangle>
	{
		readonly Rectangle boundsToRestore;
		readonly DockStyle dock;
		readonly bool autoSize;
		
		public bool SettingVisible
		{
			get { return this._settingVisible; }
			private set { this._settingVisible = value; }
		}

		private bool _settingVisible;

		public VisibleChangingState(Control control, bool settingVisible, Rectangle initialBounds, Rectangle finalBounds, TimeSpan animationTime)
			: base(initialBounds, finalBounds, LinearInterpolators.InterpolateRectangle, animationTime)
		{
			this.SettingVisible = settingVisible;
			// The control is shown first so the animation can be seen, and its bounds are saved
			// before being moved to the start rectangle so they can be restored.
			control.Visible = true;
			this.boundsToRestore = control.Bounds;
			control.Bounds = initialBounds;
			this.dock = control.Dock;
			// Dock and AutoSize are turned off for the run because a parent's docking and
			// auto-sizing would otherwise override the animated bounds.
			control.Dock = DockStyle.None;
			this.autoSize = control.AutoSize;
			control.AutoSize = false;
		}

		public override void Reverse()
		{
			base.Reverse();
			this.SettingVisible = !this.SettingVisible;
		}

		internal void UpdateControl(DateTime animationTick, Control control)
		{
			control.Bounds = this.GetCurrentValue(animationTick);
			if (Complete)
			{
				control.Visible = SettingVisible;
				// The original bounds come back after the visibility is set, so a closed control
				// is hidden at its full size.
				control.Bounds = boundsToRestore;
				control.Dock = dock;
				control.AutoSize = autoSize;
			}
		}
	}
}
