/*
 * Adds a vertical strip of numbered memory buttons and a link/unlink button to a features screen,
 * and keeps them in step with the fitting model. Decorate builds the WinForms panel, themes it,
 * subscribes to model events and hands the panel to an IAddRemoveMemoryButtons implementation that
 * puts it into the view. UnDecorate removes the panel, detaches the same handlers and disposes it;
 * _IsDecorated makes repeated calls of either method do nothing. Clicking a memory button selects
 * that memory on the current side, and clicking the link button links or unlinks every memory of
 * the current side inside one undo transaction. Hovering a memory button shows environment
 * balloons; the hover handler is detached while a button owns the balloons and reattached once
 * ownership moves on.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using Brush = System.Windows.Media.Brush;
namespace Zenrovio.Inspire.Main
{
    public class FeaturesScreenMemoryButtonDecorator
    {
        /// <summary>
        /// Strategy for placing the finished memory panel into a host view; Add also receives the
        /// left border strip so the implementation can colour it.
        /// </summary>
        public interface IAddRemoveMemoryButtons
        {
            void AddMemoryButtons(System.Windows.Forms.Control memoryButtonsControl, System.Windows.Forms.Control borderControl);
            void RemoveMemoryButtons(System.Windows.Forms.Control memoryButtonsControl);
        }

        public class MainScreenAddRemoveMemoryButtons : IAddRemoveMemoryButtons
        {
            /// <summary>
            /// Created by each AddMemoryButtons call and released by RemoveMemoryButtons; null
            /// while nothing is shown.
            /// </summary>
            private WindowsFormsHost _ButtonsControlHost;

            public void AddMemoryButtons(System.Windows.Forms.Control memoryButtonsControl, System.Windows.Forms.Control borderControl)
            {
                // Reserves at least 300 pixels of height for the panel, however few buttons it
                // holds.
                memoryButtonsControl.MinimumSize = new Size(0, 300);

                // Anchored to the top right, 65 pixels below the top edge and reaching 3 pixels
                // past the right edge.
                _ButtonsControlHost = new NoFlickerWindowsFormsHost
                {
                    Child = memoryButtonsControl,
                    Margin = new Thickness(0, 65, -3, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Right
                };

                InspireView.ApplyFontToWindowsFormsHost(FontTheme.GetFont(ThemeFont.FeatureButtons), _ButtonsControlHost);
                // The skin resource is cast with as, so a resource that is not a Brush leaves
                // Foreground null.
                _ButtonsControlHost.Foreground = SkinResources.CurrentSkinResources["defaultBorderBrush"] as Brush;

                // Read after the host's Foreground is set, since WindowsFormsHost maps Foreground
                // onto the child's ForeColor; the border strip takes on that colour.
                borderControl.BackColor = memoryButtonsControl.ForeColor;

                InspireController.Instance.View.AddContent(_ButtonsControlHost);
            }

            public void RemoveMemoryButtons(System.Windows.Forms.Control memoryButtonsControl)
            {
                // The null check lets removal run before any add, or twice, without error.
                if (_ButtonsControlHost != null)
                {
                    InspireController.Instance.View.RemoveContent(_ButtonsControlHost);
                    // The panel is detached before the host is disposed; the decorator disposes
                    // the panel itself afterwards in DisposeButtons.
                    _ButtonsControlHost.Child = null;
                    _ButtonsControlHost.Dispose();
                    _ButtonsControlHost = null;
                }
            }
        }

        private InspireFittingController _Controller;
        private IAddRemoveMemoryButtons _AddRemoveButtons;
        private DoubleBufferedPanel _MemoryButtonsControl;
        private System.Windows.Forms.Control _LeftBorder;

        private bool _IsDecorated;
        /// <summary>
        /// One control per memory index, in index order; each button's Tag holds the same
        /// zero-based index.
        /// </summary>
        private System.Windows.Forms.Control[] _MemoryButtons;
        private MemoryEnvironmentImageBallonMediator _MemoryEnvironmentImageBallonMediator;
        private GraphicButton _LinkButton;
        /// <summary>
        /// Created lazily by the ToolTip property and reused for every caption.
        /// </summary>
        private PFSToolTip m_toolTip;

        public FeaturesScreenMemoryButtonDecorator(InspireFittingController controller, IAddRemoveMemoryButtons addRemoveButtons)
        {
            _Controller = controller;
            _AddRemoveButtons = addRemoveButtons;
            // Defaults to allowing changes; while false, hovering a memory button shows no
            // balloons.
            AllowEnvironmentChange = true;
        }

        private FittingModel State
        {
            get { return _Controller.Model; }
        }

        public bool AllowEnvironmentChange { get; set; }

        private void CreateButtons()
        {
            _MemoryButtonsControl = new DoubleBufferedPanel();
            // The panel is exactly as wide as the normal memory button image, so it is one button
            // wide.
            _MemoryButtonsControl.Width = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.Memory, ButtonImageType.Normal).Width;

            int maximumMemoryCount = 0;
            // Takes the largest memory count over the supported sides, e.g. left with 4 memories
            // and right with 6 gives 6 buttons; buttons a side cannot use are hidden later by
            // UpdateMemoryButtonVisibility.
            foreach (Side currentSide in new SideHelper(State.SupportedSide).SingleSideIterator)
            {
                maximumMemoryCount = Math.Max(maximumMemoryCount, State.GetHostInstrument(currentSide).Memories.Count);
            }

            // Leave room above the first memory button for the link button.
            int topPosition = 35;

            _MemoryButtons = new System.Windows.Forms.Control[maximumMemoryCount];

            _LeftBorder = new DoubleBufferedPanel();
            // A 2-pixel strip docked to the left; AddMemoryButtons sets its colour.
            _LeftBorder.Width = 2;
            _LeftBorder.Dock = System.Windows.Forms.DockStyle.Left;
            _MemoryButtonsControl.Controls.Add(_LeftBorder);

            for (int i = 0; i < maximumMemoryCount; i++)
            {
                GraphicButton memoryButton = new GraphicButton();
                // Buttons stack downwards from 35, so with a button height of 40 the tops are 35,
                // 75, 115 and so on.
                memoryButton.Top = topPosition;

                // The label is one-based while the Tag is zero-based; click, hover and refresh all
                // read the index back from Tag.
                memoryButton.Text = Convert.ToString(i + 1, 10);
                memoryButton.Tag = i;
                ThemeManager.Instance.ApplyTheme(memoryButton, ButtonTheme.Memory);

                memoryButton.Click += MemoryButton_Click;
                memoryButton.MouseHover += MemoryButton_MouseHover;

                _MemoryButtonsControl.Controls.Add(memoryButton);
                _MemoryButtons[i] = memoryButton;

                topPosition += memoryButton.Height;
            }

            _LinkButton = new GraphicButton();
            _LinkButton.Name = "Memory Link Button";
            // Placed 35 pixels above the first button, i.e. at the top of the panel. Indexing
            // _MemoryButtons[0] requires at least one memory; with none the array is empty and
            // this line throws.
            _LinkButton.Location = new Point(_MemoryButtons[0].Location.X, _MemoryButtons[0].Location.Y - 35);
            // Shown only when at least two memories exist.
            _LinkButton.Visible = maximumMemoryCount > 1;
            ThemeManager.Instance.ApplyTheme(_LinkButton, ButtonTheme.UnlinkedMemories);
            _LinkButton.Click += LinkButton_Click;
            _MemoryButtonsControl.Controls.Add(_LinkButton);
        }

        private void DisposeButtons()
        {
            // Disposing the panel also disposes its child controls. The button, border and link
            // fields still refer to those disposed controls until CreateButtons replaces them.
            _MemoryButtonsControl.Dispose();
            _MemoryButtonsControl = null;
        }

        private void TuckButtonsBehind()
        {
            // Each button and then the link button go to the back of the panel's z-order, so the
            // left border stays in front and is drawn over the buttons where they overlap at the
            // left edge.
            foreach (System.Windows.Forms.Control control in _MemoryButtons)
            {
                control.SendToBack();
            }

            _LinkButton.SendToBack();
        }

        public void Decorate()
        {
            if (_IsDecorated) return;
            _IsDecorated = true;

            // Buttons must exist before the refresh and update calls below;
            // UpdateMemoryButtonVisibility indexes _MemoryButtons without a null check.
            CreateButtons();
            RefreshSelectedMemory();

            UpdateLinkButtonTheme();
            UpdateMemoryTabImages();
            UpdateMemoryButtonVisibility();

            // Subscribed only after the initial state has been drawn; UnDecorate detaches these
            // same handlers.
            State.MemoryChanged += State_MemoryChanged;
            State.SideChanged += State_SideChanged;

            // Link changes on any supported side must retheme the link button and the tab
            // overlays.
            foreach (Side side in new SideHelper(State.SupportedSide).SingleSideIterator)
            {
                State.GetHostInstrument(side).Memories.LinkedMemories.LinkedMemoriesChanged += LinkedMemories_LinkedMemoriesChanged;
            }

            _MemoryEnvironmentImageBallonMediator = new MemoryEnvironmentImageBallonMediator(State.FittingDataManager.EnvironmentManager.EnvironmentChangeObserver);
            _MemoryEnvironmentImageBallonMediator.BalloonOwnerChanged += MemoryEnvironmentImageBallonMediator_BalloonOwnerChanged;

            // The panel goes into the view only once it is fully built and themed; the z-order is
            // set after it has been added.
            _AddRemoveButtons.AddMemoryButtons(_MemoryButtonsControl, _LeftBorder);
            TuckButtonsBehind();
        }

        public void UnDecorate()
        {
            if (!_IsDecorated) return;
            _IsDecorated = false;

            // Teardown runs in the reverse order of Decorate: out of the view first, then events
            // detached, with the panel disposed last.
            _AddRemoveButtons.RemoveMemoryButtons(_MemoryButtonsControl);

            _MemoryEnvironmentImageBallonMediator.BalloonOwnerChanged -= MemoryEnvironmentImageBallonMediator_BalloonOwnerChanged;
            _MemoryEnvironmentImageBallonMediator.Dispose();
            _MemoryEnvironmentImageBallonMediator = null;

            foreach (Side side in new SideHelper(State.SupportedSide).SingleSideIterator)
            {
                State.GetHostInstrument(side).Memories.LinkedMemories.LinkedMemoriesChanged -= LinkedMemories_LinkedMemoriesChanged;
            }

            State.MemoryChanged -= State_MemoryChanged;
            State.SideChanged -= State_SideChanged;

            DisposeButtons();
        }

        /// <summary>
        /// A side switch changes which memories apply, so the link state, the button visibility and
        /// the selection highlight are all recomputed.
        /// </summary>
        protected void State_SideChanged(object sender, EventArgs e)
        {
            UpdateLinkButtonTheme();
            UpdateMemoryButtonVisibility();
            RefreshSelectedMemory();
        }

        private void State_MemoryChanged(int memoryIndex, Side side)
        {
            RefreshSelectedMemory();
        }

        private void MemoryButton_Click(object sender, EventArgs e)
        {
            // Tag holds the boxed zero-based index set in CreateButtons.
            int memoryIndex = (int)((System.Windows.Forms.Control)sender).Tag;
            State.SetCurrentMemoryWithMediation(State.CurrentSide, memoryIndex);
        }

        private void RefreshSelectedMemory()
        {
            // Tag is compared with Equals on the boxed int, so the match is by value: index 2
            // highlights the button labelled "3".
            int currentMemoryIndex = State.CurrentContext.CurrentMemoryIndex;

            // Set the normal image of each memory button
            if (_MemoryButtons != null)
            {
                foreach (GraphicButton memoryButton in _MemoryButtons)
                {
                    // Buttons without an index are left untouched.
                    if (memoryButton.Tag == null) continue;

                    string buttonLabel = memoryButton.Text;

                    // Select the tab image.
                    if (memoryButton.Tag.Equals(currentMemoryIndex))
                        memoryButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.Memory, ButtonImageType.Normal);
                    else
                        memoryButton.NormalImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.Memory, ButtonImageType.NormalWithoutOverlay);

                    memoryButton.Text = buttonLabel; // Kludgy way to force invalidation.
                }
            }
        }

        private void UpdateMemoryButtonVisibility()
        {
            // Each button is shown or hidden on its own index.
            for (int i = 0; i < _MemoryButtons.Length; i++)
            {
                _MemoryButtons[i].Visible = IsMemoryCurrentlyAvailable(i);
            }
        }

        private bool IsMemoryCurrentlyAvailable(int memoryIndex)
        {
            // Returns true at the first side yielded for the current side that has this index
            // visible and more than one memory. A side with a single memory therefore never makes
            // a button visible.
            foreach (Side currentSide in new SideHelper(State.CurrentSide).SingleSideIterator)
            {
                Memories instrumentMemories = State.GetHostInstrument(currentSide).Memories;

                // Memory is available if it's visible and not the only memory
                if (instrumentMemories.ContainsVisibleMemoryIndex(memoryIndex) && instrumentMemories.Count > 1)
                    return true;
            }

            return false;
        }

        private void MemoryButton_MouseHover(object sender, EventArgs e)
        {
            // The handler removes itself from the hovered button so repeated hovering does not
            // present the balloons again. BalloonOwnerChanged reattaches it once another control
            // takes ownership.
            if (AllowEnvironmentChange)
            {
                var memoryButton = sender as GraphicButton;

                ((System.Windows.Forms.Control)memoryButton).MouseHover -= MemoryButton_MouseHover;
                int memoryIndex = (int)((System.Windows.Forms.Control)memoryButton).Tag;

                // Both instruments are passed whatever the current side; the current side and the
                // Tag index pick the memory.
                _MemoryEnvironmentImageBallonMediator.PresentBalloons(
                    State.CurrentSide,
                    memoryIndex,
                    memoryButton,
                    State.RightContext.Instrument,
                    State.LeftContext.Instrument,
                    PresentBalloonFlags.TopMost);
            }
        }

        private void MemoryEnvironmentImageBallonMediator_BalloonOwnerChanged(object sender, BalloonOwnerChangedEventArgs e)
        {
            // Only the previous owner gets its hover handler back; the new owner stays detached
            // until ownership moves again.
            if (e.PreviousBalloonOwner != null) 
            {
                e.PreviousBalloonOwner.MouseHover += MemoryButton_MouseHover;
            }
        }

        private void LinkButton_Click(object sender, EventArgs e)
        {
            // Toggles on the current side: any linked memory clears all links, and otherwise every
            // memory is linked. With just one linked memory on the left, a click unlinks rather
            // than linking the rest.
            if (HasLinkedMemories(State.CurrentSide))
            {
                UnlinkAllMemories();
            }
            else
            {
                LinkAllMemories();
            }
        }

        private bool HasLinkedMemories(Side side)
        {
            // True as soon as any side yielded for the current side has at least one linked
            // memory.
            foreach (Side currentSide in new SideHelper(State.CurrentSide).SingleSideIterator)
            {
                if (State.GetHostInstrument(currentSide).Memories.LinkedMemories.Count > 0)
                    return true;
            }

            return false;
        }

        private void UnlinkAllMemories()
        {
            try
            {
                // Begin and end are paired in try/finally so the transaction closes even if
                // clearing throws; all sides fall within one undo step.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.menu_editClearLinkedMemories), State.CurrentSide);

                foreach (Side currentSide in new SideHelper(State.CurrentSide).SingleSideIterator)
                {
                    State.GetHostInstrument(currentSide).Memories.LinkedMemories.Clear();
                }
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        private void LinkAllMemories()
        {
            try
            {
                // Same transaction pattern as UnlinkAllMemories, so linking every side undoes as a
                // single step.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.menu_editLinkAllMemories), State.CurrentSide);
                foreach (Side currentSide in new SideHelper(State.CurrentSide).SingleSideIterator)
                {
                    Memories memories = State.GetHostInstrument(currentSide).Memories;
                    // Each memory of each side is added to that side's linked set.
                    foreach (IMemory memory in memories)
                    {
                        memories.LinkedMemories.Add(memory);
                    }
                }
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        /// <summary>
        /// Raised by the LinkedMemories of any supported side, including the direct changes made by
        /// the link button.
        /// </summary>
        private void LinkedMemories_LinkedMemoriesChanged(object sender, EventArgs e)
        {
            UpdateLinkButtonTheme();
            UpdateMemoryTabImages();
        }

        private void UpdateLinkButtonTheme()
        {
            if (_LinkButton != null)
            {
                // The theme shows the current link state of the current side.
                ButtonTheme theme = HasLinkedMemories(State.CurrentSide) ? ButtonTheme.LinkedMemories : ButtonTheme.UnlinkedMemories;
                ThemeManager.Instance.ApplyTheme(_LinkButton, theme);

                // The caption names the action a click will perform: "unlink" while memories are
                // linked, "link" otherwise.
                string caption = HasLinkedMemories(State.CurrentSide)
                    ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.tooltip_unlinkMemories)
                    : UITranslator.GetString(InspireStringEnums.InspireStringKeys.tooltip_linkMemories);

                SetToolTip(_LinkButton, caption);
                _LinkButton.Invalidate();
            }
        }
        private void UpdateMemoryTabImages()
        {
            if (_MemoryButtons != null)
            {
                // Each button's overlay is recomputed from that index's link state.
                for (int tabNum = 0; tabNum < _MemoryButtons.Length; ++tabNum)
                {
                    SetSupplementalMemoryTabImage(tabNum, GetSupplementalMemoryTabImage(tabNum));
                }
            }
        }

        private Side GetMemoryLinkSide(int memoryIndex)
        {
            Side memoryLinkSide = Side.None;

            // The index is checked against MemoryCount before GetMemory is called, so a side with
            // fewer memories just counts as not linked. With index 3 and a left count of 3, the
            // left check stops there.
            if (State.LeftContext.IsValidContext &&
                memoryIndex < State.LeftContext.MemoryCount &&
                State.LeftContext.Instrument.Memories.LinkedMemories.Contains(State.LeftContext.Instrument.GetMemory(memoryIndex)))
            {
                memoryLinkSide = Side.Left;
            }

            if (State.RightContext.IsValidContext &&
                memoryIndex < State.RightContext.MemoryCount &&
                State.RightContext.Instrument.Memories.LinkedMemories.Contains(State.RightContext.Instrument.GetMemory(memoryIndex)))
            {
                // Linked on both sides gives Both, on the right only gives Right, on the left only
                // gives Left, and on neither gives None.
                if (Side.Left == memoryLinkSide)
                {
                    memoryLinkSide = Side.Both;
                }
                else
                {
                    memoryLinkSide = Side.Right;
                }
            }

            return memoryLinkSide;
        }

        private Image GetSupplementalMemoryTabImage(int memoryIndex)
        {
            Image tabImage = null;

            switch (GetMemoryLinkSide(memoryIndex))
            {
                case Side.Both:
                    tabImage = ThemeManager.Instance.GetThemeImage(ThemeImage.MemoryBothLinked);
                    break;
                case Side.Right:
                    tabImage = ThemeManager.Instance.GetThemeImage(ThemeImage.MemoryRightLinked);
                    break;
                case Side.Left:
                    tabImage = ThemeManager.Instance.GetThemeImage(ThemeImage.MemoryLeftLinked);
                    break;
                // None, and any other value, maps to the Empty theme image, so a tab with no link
                // still gets an image to assign.
                default:
                    tabImage = ThemeManager.Instance.GetThemeImage(ThemeImage.Empty);
                    break;
            }

            return tabImage;
        }
        private void SetSupplementalMemoryTabImage(int memoryIndex, Image memoryTabImage)
        {
            // Out-of-range indexes are ignored.
            if (_MemoryButtons != null && memoryIndex < _MemoryButtons.Length)
            {
                var tabControl = _MemoryButtons[memoryIndex] as GraphicButton;

                // The overlay is drawn 2 pixels in and 20 pixels down at the image's own size; a
                // null image keeps the old geometry and just clears the overlay.
                if (memoryTabImage != null)
                {
                    tabControl.OverlayImageLocation = new Point(2, 20);
                    tabControl.OverlayImageSize = memoryTabImage.Size;
                }

                tabControl.OverlayImage = memoryTabImage;
                tabControl.Invalidate();
            }
        }

        private PFSToolTip ToolTip
        {
            get
            {
                // The view creates the tooltip on first use, and every caption is set on that one
                // instance.
                if (m_toolTip != null) return m_toolTip;
                m_toolTip = InspireController.Instance.View.CreateToolTip();
                return m_toolTip;
            }
        }

        private void SetToolTip(System.Windows.Forms.Control control, string caption)
        {
            ToolTip.SetToolTip(control, caption);
        }
    }
}
