/*
 * Puts a left and a right acoustic options button on the main graph, keeps each button's theme
 * image and tooltip matched to that side's selected acoustic plumbing item, and opens selection
 * balloons when a button is clicked. Decorate and UnDecorate flip a flag, add or remove the
 * per-instrument AcousticPlumbingItemChanged handlers, then call UpdateControls, which shows a
 * button only while decorated. A click opens one balloon, or a linked pair in binaural mode, and
 * registers each one in _BalloonWrappers, the binder and the mediator. The BalloonClosed handler
 * removes it again, and no new balloons open while any wrapper is still registered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.AcousticPlumbing;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.WPF;
using GraphicButton = Zenrovio.Shared.Controls.Widgets.GraphicButton;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    public class AcousticOptionsDecorator : MainGraphSubDecorator
    {
        /// <summary>
        /// Created in the constructor, initialized with the opened side or sides on each click,
        /// reset to Side.None when a balloon closes, and disposed in Dispose.
        /// </summary>
        AcousticPlumbingItemChangingMediator _AcousticPlumbingItemChangingMediator;
        /// <summary>
        /// Written on every click that passes the view check, even when balloons are already open,
        /// and read when any balloon closes to decide which button gets focus.
        /// </summary>
        Side _LastClickedOnSide;
        /// <summary>
        /// Guards Decorate and UnDecorate against running twice so the change handlers are never
        /// added twice; UpdateControls also checks it before showing anything.
        /// </summary>
        bool _IsDecorated;

        /// <summary>
        /// One button per single side, filled in the constructor; the same instances are kept for
        /// the decorator's lifetime.
        /// </summary>
        Dictionary<Side, GraphicButton> _AcousticOptionsButtons = new Dictionary<Side, GraphicButton>();
        /// <summary>
        /// Open balloons keyed by side; while this map is non-empty, a click opens nothing new.
        /// </summary>
        Dictionary<Side, AcousticPlumbingSelectionBalloonWrapper> _BalloonWrappers = new Dictionary<Side, AcousticPlumbingSelectionBalloonWrapper>();
        /// <summary>
        /// Collects the side managers of the balloons opened by one click; it is cleared before
        /// each new set and again after a close.
        /// </summary>
        AcousticPlumbingBinder _AcousticPlumbingBinder = new AcousticPlumbingBinder();
        /// <summary>
        /// Filled lazily by GetToolTip, one tooltip per side.
        /// </summary>
        Dictionary<Side, PFSToolTip> _ToolTipMap = new Dictionary<Side, PFSToolTip>();
        /// <summary>
        /// Outside switch set through SetAllowControlsVisible; even when true, a button shows only
        /// if UpdateControls finds a selected item for its side.
        /// </summary>
        bool _AllowControlsVisible = true;

        public AcousticOptionsDecorator(InspireFittingController controller)
            : base(controller)
        {
            // Only this image's size is used, so every button matches the normal-size theme image;
            // the visible face is applied later by SetAcousticOptionsButtonImages.
            Image buttonImage = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.AcousticOptionsNormal,
                ButtonImageType.NormalSize);

            foreach (Side side in new SideHelper(Side.Binaural).SingleSideIterator)
            {
                var button = new GraphicButton
                {
                    Size = new Size(buttonImage.Width, buttonImage.Height),
                    Name = side.ToString() + "AcousticPlumbingButton",
                    BackColor = Color.White, 
                };
                // Both buttons share one click handler, which tells the sides apart by comparing
                // sender with the left button.
                button.Click += AcousticOptionsButton_Click;
                _AcousticOptionsButtons.Add(side, button);
                // Enabled state is also tied to the controller's best-fit memory-block read;
                // Dispose removes this binding.
                Controller.BindEnabledStateToBestFitMemoryBlocksRead(button);
            }
            _AcousticPlumbingItemChangingMediator = new AcousticPlumbingItemChangingMediator(State.FittingDataManager);
        }

        /// <summary>
        /// Returns the cached tooltip for the side, creating it through the view on first use.
        /// </summary>
        private PFSToolTip GetToolTip(Side side)
        {
            if (!_ToolTipMap.ContainsKey(side))
            {
                _ToolTipMap.Add(side, InspireController.Instance.View.CreateToolTip());
            }
            return _ToolTipMap[side];
        }

        public override void Decorate()
        {
            // Repeat calls return early so each instrument's AcousticPlumbingItemChanged gets this
            // handler only once.
            if (_IsDecorated == true)
            {
                return;
            }

            // The flag is set before UpdateControls runs, because UpdateControls leaves every
            // button hidden and disabled while it is false.
            _IsDecorated = true;
            base.Decorate();

            foreach (Side side in new SideHelper(Side.Binaural).SingleSideIterator)
            {
                State.FittingDataManager.GetInstrument(side).AcousticPlumbingSideManager.AcousticPlumbingItemChanged += AcousticOptionsDecorator_AcousticPlumbingItemChanged;
            }

            UpdateControls();
       }
                
        public override void UnDecorate()
        {
            if (_IsDecorated == false)
            {
                return;
            }

            // Clearing the flag first makes the UpdateControls call below hide and disable both
            // buttons and blank their tooltips.
            _IsDecorated = false;
            base.UnDecorate();

            foreach (Side side in new SideHelper(Side.Binaural).SingleSideIterator)
            {
                State.FittingDataManager.GetInstrument(side).AcousticPlumbingSideManager.AcousticPlumbingItemChanged -= AcousticOptionsDecorator_AcousticPlumbingItemChanged;
            }

            UpdateControls();
        }

        /// <summary>
        /// Refreshes only the image and tooltip of the side that raised the event; visibility and
        /// enabled state are left to UpdateControls.
        /// </summary>
        void AcousticOptionsDecorator_AcousticPlumbingItemChanged(object sender, SideEventArgs e)
        {
            AcousticPlumbingItem selectedItem = State.FittingDataManager.GetInstrument(e.Side).AcousticPlumbingSideManager.
                SelectedAcousticPlumbingItem;

            if (selectedItem != null)
            {
                SetAcousticOptionsButtonImages(e.Side, selectedItem.Icon);
                GetToolTip(e.Side).SetToolTip(GetAcousticOptionsButton(e.Side), GetToolTipText(selectedItem));
            }
            else
            {
                // With no selected item the tooltip is blanked, but the button keeps whatever
                // image it last had.
                GetToolTip(e.Side).SetToolTip(GetAcousticOptionsButton(e.Side), string.Empty);
            }
        }

        /// <summary>
        /// Runs once per closing balloon. In a binaural pair each balloon removes only its own
        /// side, so clicks stay blocked until both have closed, while the binder and mediator are
        /// reset as soon as the first one closes.
        /// </summary>
        void AcousticPlumbingSelectionBalloonWrapper_BalloonClosed(object sender, EventArgs e)
        {
            var acousticPlumbingSelectionBalloonWrapper = (AcousticPlumbingSelectionBalloonWrapper)sender;
            // Detached here so that this wrapper does not reach this handler again.
            acousticPlumbingSelectionBalloonWrapper.BalloonClosed -= AcousticPlumbingSelectionBalloonWrapper_BalloonClosed;

            if (_BalloonWrappers.ContainsKey(acousticPlumbingSelectionBalloonWrapper.Side))
            {
                _BalloonWrappers.Remove(acousticPlumbingSelectionBalloonWrapper.Side);
            }

            // Focus returns to the button clicked last, which in a pair may be the other balloon's
            // button.
            _AcousticOptionsButtons[_LastClickedOnSide].Focus();

            _AcousticPlumbingBinder.Clear();
            _AcousticPlumbingItemChangingMediator.Initialize(Side.None);
        }

        void AcousticOptionsButton_Click(object sender, EventArgs e)
        {
            // On dispensing, dispensing-lite and best-fit views the feature is refused with a
            // message box and no balloon opens.
            switch (this.Controller.CurrentView.ViewType)
            {
                case FittingViewType.DispensingView:
                case FittingViewType.DispensingLiteView:
                case FittingViewType.BestFitView:
                    SimpleCustomWpfMessageBox.Show(UITranslator.GetString
                        (InspireStringEnums.InspireStringKeys
                             .AcousticPlumbingFeatureNotAvailableOnThisScreen_Msg), string.Empty, MessageBoxButtons.OK,
                             CustomMessageBoxIcon.None, "AcousticOptionsNotAllowedDialog");
                    return;
            }

            // Any sender other than the left button is taken as the right one. This runs before
            // the open-balloon check, so a blocked click still changes which button gets focus on
            // close.
            _LastClickedOnSide = sender.Equals(GetAcousticOptionsButton(Side.Left)) ? Side.Left : Side.Right;

            if (_BalloonWrappers.Count > 0)
            {
                return;
            }

            _AcousticPlumbingBinder.Clear();
            // A pair opens only in binaural mode when both instruments' AcousticPlumbingCategories
            // compare equal with == and both buttons are visible; otherwise only the clicked side
            // opens.
            bool shouldShowBinauralBalloons = State.CurrentSide == Side.Binaural &&
                                              State.FittingDataManager.GetInstrument(Side.Right).AcousticPlumbingSideManager.AcousticPlumbingCategories == State.FittingDataManager.GetInstrument(Side.Left).AcousticPlumbingSideManager.AcousticPlumbingCategories
                                                 && GetAcousticOptionsButton(Side.Right).Visible && GetAcousticOptionsButton(Side.Left).Visible;

            Side[] sidesToShow;

            if (shouldShowBinauralBalloons)
            {
                // The clicked side is placed last, so its balloon is created and shown after the
                // other side's; a left click gives Right then Left.
                sidesToShow = new[] { _LastClickedOnSide == Side.Left ? Side.Right : Side.Left, _LastClickedOnSide };
                _AcousticPlumbingItemChangingMediator.Initialize(Side.Binaural);
            }
            else
            {
                sidesToShow = new[] { _LastClickedOnSide };
                _AcousticPlumbingItemChangingMediator.Initialize(_LastClickedOnSide);
            }

            foreach (Side side in sidesToShow)
            {
                var acousticPlumbingSelectionBalloonWrapper = new AcousticPlumbingSelectionBalloonWrapper(State, side);
                acousticPlumbingSelectionBalloonWrapper.BalloonClosed += AcousticPlumbingSelectionBalloonWrapper_BalloonClosed;
                // Closing on focus change stays off while the balloons are built and linked, and
                // the second loop turns it back on.
                acousticPlumbingSelectionBalloonWrapper.DisableCloseOnFocusChange();

                GraphicButton associatedButton = _AcousticOptionsButtons[side];
                acousticPlumbingSelectionBalloonWrapper.AddSafeLandingControl(associatedButton);

                acousticPlumbingSelectionBalloonWrapper.ShowBalloon(associatedButton);

                // The earlier Count check means the map is empty here, so each side is added
                // fresh.
                _BalloonWrappers[side] = acousticPlumbingSelectionBalloonWrapper;
                _AcousticPlumbingBinder.Add(acousticPlumbingSelectionBalloonWrapper.AcousticPlumbingSideManager);
                _AcousticPlumbingItemChangingMediator.BalloonsToPreventFromClosingOnChangeWarning.Add(acousticPlumbingSelectionBalloonWrapper);
            }

            // A second pass is needed because the buddy links require both wrappers to be in
            // _BalloonWrappers first.
            foreach (Side side in sidesToShow)
            {
                AcousticPlumbingSelectionBalloonWrapper balloon = _BalloonWrappers[side];

                if (shouldShowBinauralBalloons)
                {
                    Side otherSide = side == Side.Left ? Side.Right : Side.Left;
                    // In a pair each balloon also accepts the other side's button as a safe
                    // landing control and holds the other wrapper as its buddy.
                    balloon.AddSafeLandingControl(_AcousticOptionsButtons[otherSide]);
                    balloon.BuddyBalloonWrapper = _BalloonWrappers[otherSide];
                }
                
                balloon.EnableCloseOnFocusChange();
            }
        }

        /// <summary>
        /// Returns null for any side that has no button from the constructor.
        /// </summary>
        public GraphicButton GetAcousticOptionsButton(Side side)
        {
            if (!_AcousticOptionsButtons.ContainsKey(side))
                return null;

            return _AcousticOptionsButtons[side];
        }

        public void SetAllowControlsVisible(bool visible)
        {
            // Takes effect at once through UpdateControls instead of waiting for the next change
            // event.
            _AllowControlsVisible = visible;
            UpdateControls();
        }

        /// <summary>
        /// Recomputes each side's visibility, enabled state and tooltip from scratch. A button is
        /// visible only when decorated, included in the supported side, with a selected item, and
        /// _AllowControlsVisible true. It is enabled only when decorated, supported, with a
        /// selected item, included in the current side and CanBestFit true. Example: supported
        /// Binaural, current Left, items on both sides, both CanBestFit: both buttons are visible
        /// and only the left one is enabled.
        /// </summary>
        public void UpdateControls()
        {
            var supportedSide = new SideHelper(State.SupportedSide);
            var sideHelper = new SideHelper(State.CurrentSide);
            foreach (Side side in new SideHelper(Side.Binaural).SingleSideIterator)
            {
                bool iconSpecified = false;
                bool enableAcousticOptionsButton = false;
                string toolTipText = String.Empty;
                if (supportedSide.IsSideIncluded(side) && _IsDecorated)
                {
                    FittingInstrument fi = State.FittingDataManager.GetInstrument(side);
                    AcousticPlumbingItem selectedItem = fi.AcousticPlumbingSideManager.SelectedAcousticPlumbingItem;
                    if (selectedItem != null)
                    {
                        // The image is applied here as a side effect, even when
                        // _AllowControlsVisible then keeps the button hidden.
                        SetAcousticOptionsButtonImages(side, selectedItem.Icon);
                        iconSpecified = true;

                        enableAcousticOptionsButton = sideHelper.IsSideIncluded(side) && fi.ReadCompleteState.CanBestFit;
                        toolTipText = GetToolTipText(selectedItem);
                    }
                }
                
                GraphicButton associatedButton = GetAcousticOptionsButton(side);
                associatedButton.Visible = iconSpecified && _AllowControlsVisible;
                associatedButton.Enabled = enableAcousticOptionsButton;
                GetToolTip(side).SetToolTip(associatedButton, toolTipText);
            }
        }

        /// <summary>
        /// Picks the button theme from the item's icon type; Unspecified and any unlisted value get
        /// the same theme as Atmosphere, and Refresh repaints the button at once.
        /// </summary>
        private void SetAcousticOptionsButtonImages(Side side, AcousticPlumbingIconType iconType)
        {
            GraphicButton button = GetAcousticOptionsButton(side);

            switch (iconType)
            {
                case AcousticPlumbingIconType.Hearing:
                    ThemeManager.Instance.ApplyTheme(button, ButtonTheme.AcousticOptionsNormal);
                    break;
                case AcousticPlumbingIconType.Reality:
                    ThemeManager.Instance.ApplyTheme(button, ButtonTheme.AcousticOptionsSound);
                    break;
                case AcousticPlumbingIconType.Atmosphere:
                    ThemeManager.Instance.ApplyTheme(button, ButtonTheme.AcousticOptionsReal);
                    break;
                case AcousticPlumbingIconType.WindHairstyle:
                    ThemeManager.Instance.ApplyTheme(button, ButtonTheme.AcousticOptionsNaturalEnvironment);
                    break;
                case AcousticPlumbingIconType.Earhook:
                    ThemeManager.Instance.ApplyTheme(button, ButtonTheme.AcousticOptionsEarhook);
                    break;
                case AcousticPlumbingIconType.Unspecified:
                default:
                    ThemeManager.Instance.ApplyTheme(button, ButtonTheme.AcousticOptionsReal);
                    break;
            }
            button.Refresh();
        }

        /// <summary>
        /// Builds "Category - Name", or just the category name when the item's Name is null or
        /// empty.
        /// </summary>
        private string GetToolTipText(AcousticPlumbingItem selectedItem)
        {
            if (string.IsNullOrEmpty(selectedItem.Name))
            {
                return selectedItem.CategoryName;
            }
            else
            {
                return selectedItem.CategoryName + " - " + selectedItem.Name;
            }
        }

        /// <summary>
        /// Releases the best-fit binding made in the constructor for each button, then disposes the
        /// mediator and the base decorator.
        /// </summary>
        public override void Dispose()
        {
            foreach (Side side in new SideHelper(Side.Binaural).SingleSideIterator)
            {
                GraphicButton backupButton = _AcousticOptionsButtons[side];
                Controller.UnBindEnabledStateFromBestFitMemoryBlocksRead(backupButton);
            }
            _AcousticPlumbingItemChangingMediator.Dispose();
            base.Dispose();
        }
    }
}
