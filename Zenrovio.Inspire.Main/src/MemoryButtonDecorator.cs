/*
 * Shows one numbered button per memory of one side's instrument, plus a link button above them,
 * along the edge of a graph control, and keeps them in step with the fitting state. DoConstruction
 * builds the buttons, but only when the side's context is valid and more than one memory is
 * visible. Decorate shows them and subscribes to memory and link changes, and UnDecorate hides
 * them and unsubscribes; DoConstruction undecorates first and redecorates afterwards if the
 * decorator was decorated. A click on a memory button selects that memory through State, and the
 * link button links or unlinks all memories inside an undo transaction. The paired decorator for
 * the other side supplies the matching button when hover balloons are shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Text;
using System.Linq;

using Zenrovio.Shared.Controls.Widgets;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;

using Zenrovio.Inspire.Framework.GlobalResources;

using Zenrovio.Framework;

using Zenrovio.Graphing.GraphControl;

using Zenrovio.Inspire.Controls.General;

using InspireStringEnums;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Controller and State are inherited members used throughout; Side is fixed at construction
	/// and chooses which context, images and undo side are used.
	/// </summary>
	public class MemoryButtonDecorator : MainGraphSubDecorator
	{
		readonly Side _Side;
		/// <summary>
		/// Picked once in the constructor, so it follows whichever context object State held at
		/// that time.
		/// </summary>
		readonly SideContext _FittingContext;

		readonly GraphControl _GraphControl;
		/// <summary>
		/// Created together with _GraphicButtons in DoConstruction; code that touches it relies on
		/// _GraphicButtons being non-null as the sign that it exists.
		/// </summary>
		GraphicButton _LinkButton;
		/// <summary>
		/// Keyed by the zero-based MemoryIndex, which each button also carries in its Tag.
		/// </summary>
		Dictionary<int, GraphicButton> _GraphicButtons;

		// The currently active memory index will affect this value.
		PresentBalloonFlags _PresentBalloonFlags = PresentBalloonFlags.None;

		/// <summary>
		/// Set only by EnableDisplayingMemoryBalloons; buttons get a hover handler only if this is
		/// already set when DoConstruction runs.
		/// </summary>
		MemoryEnvironmentBalloonMediator _MemoryEnvironmentBalloonMediator;

		// paired decorator
		MemoryButtonDecorator _OtherSideDecorator;

		// The decorator is technically instantiated, but is currently
		// not in use, because the hardware does not contain any 
		// modifiable memories.
		bool _IsDecorated;

		// PFS control that was created and owned by us, or null.
		PFSToolTip m_toolTip;

		/// <summary>
		/// When non-null, its flag replaces any value passed to EnableMemoryButtons and is forced
		/// back onto a button whenever that button's Enabled changes.
		/// </summary>
		EnabledStateBehavior _overrideEnabledStateBehavior;

		/// <summary>
		/// Holds one fixed flag; the owner uses a null reference to mean that no override is
		/// active.
		/// </summary>
		class EnabledStateBehavior
		{
			bool _enabledState;
			public EnabledStateBehavior( bool enabledState )
			{
				_enabledState = enabledState;
			}

			public bool EnabledState
			{
				get
				{
					return _enabledState;
				}
			}
		}


		/// <summary>
		/// Builds no controls; DoConstruction must be called before the buttons exist.
		/// </summary>
		public MemoryButtonDecorator(InspireFittingController controller, GraphControl graphControl, Side side)
            : base(controller)
        {
			_GraphControl = graphControl;

			_Side = side;
			// Any side other than Left, Right included, maps to the right context.
			_FittingContext = (_Side == Side.Left ? State.LeftContext : State.RightContext);
		}

		public MemoryButtonDecorator OtherSideDecorator
		{
			get
			{
				return _OtherSideDecorator;
			}
			set
			{
				_OtherSideDecorator = value;
			}
		}

		public bool IsDecorated
		{
			get
			{
				return _IsDecorated;
			}
			private set
			{
				_IsDecorated = value;
			}
		}

		public PresentBalloonFlags PresentBalloonFlags
		{
			get
			{
				return _PresentBalloonFlags;
			}
			set
			{
				_PresentBalloonFlags = value;
			}
		}

		/// <summary>
		/// Creates the tooltip on first use, attached to the graph control, and reuses it for every
		/// later caption.
		/// </summary>
		private PFSToolTip ToolTip
		{
			get
			{
				if( m_toolTip != null )
					return m_toolTip;

				m_toolTip = PFSToolTip.CreateToolTip( _GraphControl );

				// Note that the design time tooltip created inside the form will be
				// inactive at run-time.

				return m_toolTip;
			}
		}

		private void SetToolTip( Control control, string caption )
		{
			this.ToolTip.SetToolTip( control, caption );
		}


		/// <summary>
		/// With doOverride false the override is cleared and enabledState is applied as an ordinary
		/// request; with true it is stored, so later calls to EnableMemoryButtons cannot change it.
		/// In both cases the buttons are refreshed at once.
		/// </summary>
		public void SetOverrideEnabledState( bool enabledState, bool doOverride )
		{
			if( doOverride == false )
			{
				_overrideEnabledStateBehavior = null;
			}
			else
			{
				_overrideEnabledStateBehavior = null;
				_overrideEnabledStateBehavior = new EnabledStateBehavior( enabledState );
			}

			EnableMemoryButtons( enabledState );
		}

		/// <summary>
		/// Does nothing until DoConstruction has built buttons. Each memory button is enabled only
		/// when the request is true and the model reports that memory ready. The link button is
		/// turned off first and comes on only when the request is true, State exists and every
		/// memory has been read.
		/// </summary>
		public void EnableMemoryButtons(bool enable)
		{
			if (_GraphicButtons != null)
			{
				if (_overrideEnabledStateBehavior != null)
				{
					enable = _overrideEnabledStateBehavior.EnabledState;
				}

				foreach (KeyValuePair<int, GraphicButton> kvp in _GraphicButtons)
				{
					// Example: enable true, memory 2 not yet read, so its button stays disabled
					// while ready memories are enabled.
					bool finalEnableState = enable && this.Controller.Model.GetIsMemoryReady(_Side, kvp.Key);
					
					kvp.Value.Enabled = finalEnableState;
				}
				// Starts disabled so that it is enabled only by the all-memories-read check below.
				_LinkButton.Enabled = false;
    
		        if (enable && this.State != null)
		        {
		            bool bEnable = this.Controller.Model.IsInstrumentReadComplete(_Side, ( rc => rc.AreAllMemoriesReady ));
		            if (bEnable)
		            {
		                _LinkButton.Enabled = enable;
		            }
		        }
		        
		        if (enable == false)
                {
                    _LinkButton.Enabled = enable;
                }
            }
		}

		/// <summary>
		/// Hooks only the owner-changed event for this decorator's side. Call it before
		/// DoConstruction so that hover handlers are attached; each call adds another subscription.
		/// </summary>
		public void EnableDisplayingMemoryBalloons(PresentBalloonFlags presentBalloonFlags, MemoryEnvironmentBalloonMediator memoryEnvironmentBalloonMediator)
		{
			_PresentBalloonFlags = presentBalloonFlags;

			_MemoryEnvironmentBalloonMediator = memoryEnvironmentBalloonMediator;

			// It becomes tempting to communicate state information like this to the
			// mediator at construction.
			if (_Side == Side.Left)
				_MemoryEnvironmentBalloonMediator.LeftBalloonOwnerChanged += new ListBoxBalloonMediator.BalloonOwnerChangedEventHandler(MemoryEnvironmentBalloonMediator_BalloonOwnerChanged);
			else
				_MemoryEnvironmentBalloonMediator.RightBalloonOwnerChanged += new ListBoxBalloonMediator.BalloonOwnerChangedEventHandler(MemoryEnvironmentBalloonMediator_BalloonOwnerChanged);
		}

		public void DoConstruction()
		{
			// Layout is suspended while controls are removed and added, and resumed before
			// positions are computed.
			_GraphControl.SuspendLayout();

            // Remembered so that the decorated state can be restored once the buttons are rebuilt.
            bool wasDecorated = IsDecorated;
            
            if (IsDecorated)
            {
				// If we're currently decorated, we'll participate in re-decorating,
				// after we're done re-constructing.
                UnDecorate();                
            }
            
            // Detaches the previous memory buttons from the graph control before a new set is
            // created.
            if ( (_GraphControl != null) && (_GraphicButtons != null) && ( _GraphicButtons.Count > 0))
            {
	            foreach (KeyValuePair<int,GraphicButton> kvp in _GraphicButtons)
	            {
	                _GraphControl.Controls.Remove(kvp.Value);
	            }            
            }

			_GraphControl.GraphRectangleResized += new GraphRectangleResizedEventHandler(graphControl_GraphRectangleResized);

			int bottomMost = 100;
			
			// Only if our context is valid and there is more than one memory do we 
			// need to bind UI controls, setup event handlers, and do other 
			// construction stuffs.
			if( (_FittingContext.IsValidContext) && (_FittingContext.GetVisibleMemoryIndices().Count() > 1) )
			{
				_GraphicButtons = new Dictionary<int, GraphicButton>();

				foreach (IMemory memory in _FittingContext.Instrument.Memories)
				{
					GraphicButton button = new GraphicButton();
					ThemeManager.Instance.ApplyTheme(button, ButtonTheme.MemorySelector); 
					
					// The current memory gets the highlight image and the others get the normal
					// image; SetActiveMemory updates these later.
					if (memory.MemoryIndex == _FittingContext.CurrentMemoryIndex)
					{
						button.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemorySelector, ButtonImageType.highlight);
					}
					else
					{
						button.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemorySelector, ButtonImageType.nonHighlight);
					}

					button.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					button.BackColor = Color.White;
					button.TextAlign = ContentAlignment.MiddleCenter;
					// Shown one-based: MemoryIndex 0 becomes "1".
					button.Text = Convert.ToString(memory.MemoryIndex + 1, 10);
					// The zero-based index is stored boxed, and the click and hover handlers and
					// SetActiveMemory read it back as int.
					button.Tag = memory.MemoryIndex;
					button.EnabledChanged += new EventHandler(memoryButton_EnabledChanged);
					button.Click += new EventHandler(MemoryButton_Click);

					if (_MemoryEnvironmentBalloonMediator != null)
						button.MouseHover += new EventHandler(MemoryButton_MouseHover);

					// Kept hidden until Decorate shows it.
					button.Visible = false;

					// Lets the controller tie the button to the read state of this memory; Dispose
					// undoes this binding.
					Controller.BindControlToMemoryReadComplete(_Side, memory.MemoryIndex, button);

					_GraphControl.Controls.Add(button);

					// bottomMost is counted down here but not read later in this method.
					bottomMost -= button.Height;
					bottomMost--;

					// Add throws if two memories report the same MemoryIndex.
					_GraphicButtons.Add(memory.MemoryIndex, button);
				}
				
				
				// No theme or tooltip is set here; UpdateLinkButtonTheme applies them during
				// Decorate.
				_LinkButton = new GraphicButton();
				_LinkButton.Name = "Memory Link Button";
				_LinkButton.BackColor = Color.White;
				_LinkButton.Click += new EventHandler(LinkButton_Click);
				_LinkButton.Visible = false;
				_GraphControl.Controls.Add(_LinkButton);
			}

			_GraphControl.ResumeLayout();

			// Positions are derived from the graph rectangle, so layout waits until it is known;
			// the resize handler lays the buttons out later otherwise.
			if (_GraphControl.GraphRectangle != RectangleF.Empty)
			{
				RelayoutMemoryButtonsOnGraph();
			}

			// Shows the new buttons and restores the subscriptions that UnDecorate removed.
			if (wasDecorated)
			{
				Decorate();
			}
		}

		/// <summary>
		/// Subscribed in Decorate, so a change in links refreshes the link button and the link
		/// overlays only while decorated.
		/// </summary>
		private void LinkedMemories_LinkedMemoriesChanged(object sender, EventArgs e)
        {
            UpdateLinkButtonTheme();
            UpdateMemoryButtonImages();
        }

	    /// <summary>
	    /// The theme depends only on whether this instrument has any linked memory: one or more
	    /// gives the linked theme with an "unlink all" tooltip, and none gives the unlinked theme
	    /// with a "link all" tooltip.
	    /// </summary>
	    private void UpdateLinkButtonTheme()
	    {
	        if (_LinkButton != null)
            {
                ButtonTheme buttonTheme = ButtonTheme.MemoryUnlinked;
                string     toolTipText  = String.Empty;

                LinkedMemories memories = _FittingContext.Instrument.Memories.LinkedMemories;
                buttonTheme = (memories.Count > 0) ? ButtonTheme.MemoryLinked : ButtonTheme.MemoryUnlinked;
                toolTipText = (memories.Count > 0) ? UITranslator.GetString(InspireStringKeys.UnlinkAllMemories_BtnTextLine1) : UITranslator.GetString(InspireStringKeys.LinkAllMemories_BtnTextLine1);

                ThemeManager.Instance.ApplyTheme(_LinkButton, buttonTheme);
                SetToolTip(_LinkButton, toolTipText);
                _LinkButton.Invalidate();
            }
        }

		/// <summary>
		/// Toggles: unlinks when HasLinkedMemories reports links for this side, and links all
		/// otherwise.
		/// </summary>
		private void LinkButton_Click(object sender, EventArgs e)
		{
			// -------------------------------------------------
			// Decentralized the Link All and Unlink All buttons on each instrument
			// added side specific commands
			// -------------------------------------------------
			if (HasLinkedMemories(_Side))
			{
				UnlinkAllMemories();
			}
			else
			{
				LinkAllMemories();
			}
		}

		/// <summary>
		/// The handler is detached while it forces Enabled back to the override value, so that
		/// setting Enabled does not raise the event into itself; finally reattaches it even if the
		/// assignment throws.
		/// </summary>
		private void memoryButton_EnabledChanged( object sender, EventArgs e )
		{
			Control control = sender as Control;
			if( control != null )
			{
				control.EnabledChanged -= new EventHandler( memoryButton_EnabledChanged );
				try
				{
					if( _overrideEnabledStateBehavior != null )
					{
						control.Enabled = _overrideEnabledStateBehavior.EnabledState; 
					}
				}
				finally
				{
					control.EnabledChanged += new EventHandler( memoryButton_EnabledChanged );
				}
			}
		}

		private void graphControl_GraphRectangleResized(object sender, GraphRectangleResizedEventArgs e)
		{
			RelayoutMemoryButtonsOnGraph();
		}

		/// <summary>
		/// Only requests the change; the highlight moves when State raises MemoryChanged and
		/// SetActiveMemory runs.
		/// </summary>
		private void MemoryButton_Click(object sender, EventArgs e)
		{
            GraphicButton button = sender as GraphicButton;
            int key = (int)button.Tag;
			State.SetCurrentMemoryWithMediation(_Side, key);
		}

		/// <summary>
		/// Removes itself so one hover shows the balloons only once;
		/// MemoryEnvironmentBalloonMediator_BalloonOwnerChanged adds it back when the balloon moves
		/// to another owner.
		/// </summary>
		private void MemoryButton_MouseHover(object sender, EventArgs e)
		{
			GraphicButton button = sender as GraphicButton;
			button.MouseHover -= new EventHandler(MemoryButton_MouseHover);

			int memoryIndex = (int)button.Tag;

			// Stays null when there is no paired decorator, it has no buttons, or it has no button
			// for this memory index.
			GraphicButton otherSideMemoryButton = null;

			if (OtherSideDecorator != null)
			{
				if (OtherSideDecorator._GraphicButtons != null)
				{
					if (OtherSideDecorator._GraphicButtons.ContainsKey(memoryIndex))
					{
					    otherSideMemoryButton = OtherSideDecorator._GraphicButtons[memoryIndex];
					}
				}
			}

			// The right and left buttons are passed in fixed positions, so this side's button and
			// the other side's button are swapped according to _Side.
			_MemoryEnvironmentBalloonMediator.PresentBalloons(
			    State.CurrentSide,
				_Side,
				memoryIndex,
				_Side == Side.Right ? button : otherSideMemoryButton,
			    _Side == Side.Left ? button : otherSideMemoryButton,
				State.RightContext.Instrument,
				State.LeftContext.Instrument,
				_PresentBalloonFlags );
		}

		/// <summary>
		/// A binaural change applies to both decorators, and each one highlights the same index.
		/// </summary>
		private void State_MemoryChanged(int memoryIndex, Side side)
        {
			if (side == _Side || side == Side.Binaural)
            {
                SetActiveMemory(memoryIndex);
            }
        }

		/// <summary>
		/// Stacks the buttons upward so the last one ends at the bottom of the graph rectangle, in
		/// the dictionary's enumeration order. Example: 3 buttons of height 20, rectangle top 10
		/// and height 200, border 1: the Y values are 151, 171 and 191.
		/// </summary>
		private void RelayoutMemoryButtonsOnGraph()
		{
			if (_GraphicButtons == null)
				return;

			int buttonCount = _GraphicButtons.Count;

			// With fewer than two buttons nothing is moved, and the link button is not placed
			// either.
			if (buttonCount < 2)
				return;

			// Assume that the sizes of all the buttons are the same.
			KeyValuePair<int, GraphicButton> kvp = _GraphicButtons.First();
			GraphicButton memoryButton = kvp.Value;

			// Re-use the button size stuff that we already have.
			int memoryButtonHeight = memoryButton.Height;

			// derive the locations of the memory button from the location
			// of the graph control's rectangle.

			int idx = 0;

			foreach (KeyValuePair<int, GraphicButton> buttonEntry in _GraphicButtons)
			{
				Control ctl = buttonEntry.Value;

				Point location = Point.Empty;

				// "Hack" - This is a late repair, so had no choice but to resort to
				// hacks like these.  This system is going to change, when we figure out
				// how to do GC and HA at the same time.
				if (_Side == Side.Left)
				{
					// Left plus Width equals Right, so both branches give the rectangle's right
					// edge plus the border width.
					location.X = Convert.ToInt32(_GraphControl.GraphRectangle.Left + _GraphControl.GraphBorder.LineStyle.Width + _GraphControl.GraphRectangle.Width);
				}
				else
				{
					location.X = Convert.ToInt32(_GraphControl.GraphBorder.LineStyle.Width + _GraphControl.GraphRectangle.Right);
				}

				location.Y = (int)(_GraphControl.GraphRectangle.Top + _GraphControl.GraphRectangle.Height + _GraphControl.GraphBorder.LineStyle.Width - ( ( buttonCount - idx ) * memoryButtonHeight ) );

				ctl.Location = location;

				idx++;
			}

			// Link button sits above the first memory button
			Point locationLinkButton = Point.Empty;
			// The first entry is the topmost button, so the link button goes 35 pixels above it; a
			// first button at Y 151 puts the link button at Y 116.
			locationLinkButton.X = memoryButton.Location.X;
			locationLinkButton.Y = (memoryButton.Location.Y - 35);
			_LinkButton.Location = locationLinkButton;
		}

		/// <summary>
		/// Highlights the button whose Tag matches memoryIndex and resets all others; the boxed
		/// Int32 Tag equals the int argument only when the values match.
		/// </summary>
		private void SetActiveMemory(int memoryIndex)
		{
			if (_GraphicButtons != null)
			{
				foreach (KeyValuePair<int, GraphicButton> kvp in _GraphicButtons)
				{
					GraphicButton button = kvp.Value;
					if (button.Tag != null)
					{
						if (button.Tag.Equals(memoryIndex))
						{
							button.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemorySelector, ButtonImageType.highlight);
						}
						else
						{
							button.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.MemorySelector, ButtonImageType.nonHighlight);
						}

						// Rewrites the one-based caption using the current culture.
						button.Text = Convert.ToString((int)(button.Tag) + 1, CultureInfo.CurrentCulture);
					}
				}
			}
		}

		/// <summary>
		/// Handles the BalloonOwnerChanged event of the MemoryEnvironmentBalloonMediator control.
		/// We use this event to make sure that the mouse-hover event handler will be able
		/// to run again the next time the balloon is shown.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Zenrovio.Inspire.Framework.FittingLogicCore.BalloonOwnerChangedEventArgs"/> instance containing the event data.</param>
		private void MemoryEnvironmentBalloonMediator_BalloonOwnerChanged(object sender, BalloonOwnerChangedEventArgs e)
		{
			// Removing before adding leaves exactly one hover subscription on the previous owner,
			// even if it already had one.
			if (e.PreviousBalloonOwner != null)
			{
				e.PreviousBalloonOwner.MouseHover -= new EventHandler(MemoryButton_MouseHover);
                e.PreviousBalloonOwner.MouseHover += new EventHandler(MemoryButton_MouseHover);
			}
		}
		#region Memory Link Button

		/// <summary>
		/// Guarded so that repeated calls neither subscribe twice nor show the buttons again.
		/// </summary>
		public override void Decorate()
		{
            if (IsDecorated)
            {
                return;
            }

		    IsDecorated = true;

		    // Removed again in UnDecorate; the IsDecorated guard keeps the pair balanced.
		    State.MemoryChanged += State_MemoryChanged;

            // decorate any other decorators
            base.Decorate();

			if (_GraphicButtons != null)
			{
                // Show/Unhide the memory buttons if they were hidden while undecorated
				foreach (KeyValuePair<int, GraphicButton> kvp in _GraphicButtons)
				{
					kvp.Value.Visible = true;
				}
				// The theme and overlays are refreshed here, because links may have changed while
				// the buttons were hidden.
				_LinkButton.Visible = true;
                UpdateLinkButtonTheme();
                UpdateMemoryButtonImages();
			}

			// Needs a valid context to reach the instrument's memories and link set.
			if (_FittingContext.IsValidContext)
			{
                SetActiveMemory(_FittingContext.CurrentMemoryIndex);
				_FittingContext.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged += this.LinkedMemories_LinkedMemoriesChanged;
			}
        }

		/// <summary>
		/// Memories that are linked get the side-specific link image drawn as an overlay at (2,
		/// 20), and unlinked ones get a null overlay, which clears any earlier image. Each memory
		/// must have a button, because the buttons were built from the same collection.
		/// </summary>
		private void UpdateMemoryButtonImages()
		{
			if (_GraphicButtons != null)
			{
                Memories          memories = _FittingContext.Instrument.Memories;
                LinkedMemories    links    = memories.LinkedMemories;
                Image             image;
                GraphicButton     button;

				foreach (IMemory memory in memories)
				{
                    image  = null;
                    button = _GraphicButtons[memory.MemoryIndex];

                    if (links.Contains(memory))
                    {
                        image = (_Side == Side.Right) ? ThemeManager.Instance.GetThemeImage(ThemeImage.RightMemoryLink) : ThemeManager.Instance.GetThemeImage(ThemeImage.LeftMemoryLink);
                        button.OverlayImageSize     = image.Size;
                        button.OverlayImageLocation = new Point(2, 20);
                    }

                    button.OverlayImage = image;
                    button.Invalidate();
				}
			}
		}

		/// <summary>
		/// Reports links for a side only when that side matches both this decorator's side and the
		/// current side, or when the current side is binaural. Example: a left decorator while the
		/// current side is Right returns false for Left, even if left memories are linked.
		/// </summary>
		private bool HasLinkedMemories(Side side)
		{
			// This is left or right!  Not binaural!
			bool retVal = false;

			if (Side.Right == side)
			{
				if (SideIsRight() || SideIsBinaural())
				{
					if (State.RightContext.Instrument.Memories.LinkedMemories.Count > 0)
						retVal = true;
				}
			}
			if (Side.Left == side)
			{
				if (SideIsLeft() || SideIsBinaural())
				{
					if (State.LeftContext.Instrument.Memories.LinkedMemories.Count > 0)
						retVal = true;
				}
			}

			return retVal;
		}

		private bool SideIsLeft()
		{
			return (_Side == Side.Left && State.CurrentSide == Side.Left);
		}

		private bool SideIsRight()
		{
			return (_Side == Side.Right && State.CurrentSide == Side.Right);
		}

		private bool SideIsBinaural()
		{
			return (State.CurrentSide == Side.Binaural);
		}

		/// <summary>
		/// SideIsRight, SideIsLeft and SideIsBinaural need different current sides, so at most one
		/// branch runs. Each branch clears the links inside an undo transaction that finally always
		/// closes.
		/// </summary>
		private void UnlinkAllMemories()
		{
			if(SideIsRight())
			{
				try
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.UnlinkAllMemories_UndoText), Side.Right);
					State.RightContext.Instrument.Memories.LinkedMemories.Clear();
				}
				finally
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
				}
			}

			if(SideIsLeft())
			{
				try
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.UnlinkAllMemories_UndoText), Side.Left);
					State.LeftContext.Instrument.Memories.LinkedMemories.Clear();
				}
				finally
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
				}
			}

			if(SideIsBinaural())
			{
				try
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.UnlinkAllMemories_UndoText), Side.Binaural);

					State.LeftContext.Instrument.Memories.LinkedMemories.Clear();
					State.RightContext.Instrument.Memories.LinkedMemories.Clear();
				}
				finally
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
				}
			}
		}

		/// <summary>
		/// Flags for the sides on which linking is blocked, changed through AddSide and RemoveSide.
		/// </summary>
		private Side _explicitDisableLinkSide = Side.None;

		// Used when the link button/behaviour needs to stop completely e.g. 'Bluetooth Linking' enabled
		internal Side ExplicitDisableLinkSide
		{
			get
			{
				return this._explicitDisableLinkSide;
			}
			set
			{
				this._explicitDisableLinkSide = value;
			}
		}

		/// <summary>
		/// Merges in each single side yielded by GetSingleSideIterator and keeps the sides already
		/// blocked.
		/// </summary>
		internal void AddDisabledLinkingSides( Side side )
		{
			Side sides = ExplicitDisableLinkSide;
			foreach( Side singleSide in side.GetSingleSideIterator() )
				sides = sides.AddSide( singleSide );
			ExplicitDisableLinkSide = sides;
		}

		/// <summary>
		/// Removes only the single sides yielded for the argument and leaves the others blocked.
		/// </summary>
		internal void RemoveDisabledLinkingSides( Side side )
		{
			Side sides = ExplicitDisableLinkSide;
			foreach( Side singleSide in side.GetSingleSideIterator() )
				sides = sides.RemoveSide( singleSide );
			ExplicitDisableLinkSide = sides;
		}

		/// <summary>
		/// For a single side, a blocked side returns before any undo transaction starts. When
		/// binaural, both sides are cleared first and only unblocked sides are relinked, so a
		/// blocked side ends with no links.
		/// </summary>
		private void LinkAllMemories()
		{
			if(SideIsRight())
			{
				if (new SideHelper(this.ExplicitDisableLinkSide).DoesSideIntersect(Side.Right))
					return;

				try
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.LinkAllMemories_UndoText), Side.Right);
					// Clearing before adding every memory makes the result the full set, whatever
					// was linked before.
					State.RightContext.Instrument.Memories.LinkedMemories.Clear();

					foreach (IMemory memory in State.RightContext.Instrument.Memories)
					{
						State.RightContext.Instrument.Memories.LinkedMemories.Add(memory);
					}
				}
				finally
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
				}
			}

			if(SideIsLeft())
			{
				if (new SideHelper(this.ExplicitDisableLinkSide).DoesSideIntersect(Side.Left))
					return;

				try
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.LinkAllMemories_UndoText), Side.Left);
					State.LeftContext.Instrument.Memories.LinkedMemories.Clear();

					foreach (IMemory memory in State.LeftContext.Instrument.Memories)
					{
						State.LeftContext.Instrument.Memories.LinkedMemories.Add(memory);
					}
				}
				finally
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
				}
			}
			
			if (SideIsBinaural())
			{
				try
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.LinkAllMemories_UndoText), Side.Binaural);
					
					State.LeftContext.Instrument.Memories.LinkedMemories.Clear();
					State.RightContext.Instrument.Memories.LinkedMemories.Clear();

					if (!new SideHelper(this.ExplicitDisableLinkSide).DoesSideIntersect(Side.Left))
					{
						foreach (IMemory memory in State.LeftContext.Instrument.Memories)
						{
							State.LeftContext.Instrument.Memories.LinkedMemories.Add(memory);
						}
					}

					if (!new SideHelper(this.ExplicitDisableLinkSide).DoesSideIntersect(Side.Right))
					{
						foreach (IMemory memory in State.RightContext.Instrument.Memories)
						{
							State.RightContext.Instrument.Memories.LinkedMemories.Add(memory);
						}
					}
				}
				finally
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
				}
			}
		}

		#endregion
		
		/// <summary>
		/// Mirrors Decorate: it is guarded, unsubscribes the memory and link events, hides every
		/// button and then undecorates the base.
		/// </summary>
		public override void UnDecorate()
        {
            if (!IsDecorated)
            {
                return;
            }

            IsDecorated = false;

            State.MemoryChanged -= State_MemoryChanged;

            if (_GraphicButtons != null)
			{
                // Hide/UnShow the memory buttons
				foreach (KeyValuePair<int, GraphicButton> kvp in _GraphicButtons)
				{
					kvp.Value.Visible = false;
				}
				_LinkButton.Visible = false;
            }

			if (_FittingContext.IsValidContext)
			{
				_FittingContext.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged -= this.LinkedMemories_LinkedMemoriesChanged;
			}
			
			base.UnDecorate();
        }

		/// <summary>
		/// Unbinds buttons only when the context is valid, has more than one memory and buttons
		/// exist, mirroring the binding made in DoConstruction.
		/// </summary>
		public override void Dispose()
		{
			if (_FittingContext.IsValidContext)
			{
				if( _FittingContext.MemoryCount > 1 && _GraphicButtons != null )
				{
					foreach( KeyValuePair<int, GraphicButton> kvp in _GraphicButtons )
					{
						Controller.UnbindControlFromMemoryReadComplete( _Side, kvp.Key, kvp.Value );
					}
				}
			}

			base.Dispose();
		}
	}
}
