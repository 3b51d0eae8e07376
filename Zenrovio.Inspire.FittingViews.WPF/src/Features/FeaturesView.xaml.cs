/*
 * Code-behind for a features view that sizes its upper and lower panels on resize, opens
 * short-lived WPF popups for the directional, roll-off, binaural-option and personalization
 * settings, and runs one shared gain-adaptation popup for the feature buttons. Hovering over a
 * button starts a 500 ms timer before the popup appears. Leaving the button starts a fade timer
 * that lowers the popup's opacity and then closes it. Clicking a button checks it, unchecks the
 * others and locks hover so the popup stays. ShowPopup only writes the adjustment name and side
 * into the view model. UpdatePopupLocation reads the view model's flags back and hosts the popup
 * in the left or right space, or in neither. The two timers, the lock flag, the hovered button and
 * the popup instance are state shared by all of these handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Media;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.FittingViews.WPF.Features
{
    /// <summary>
    /// The regions for the different features
    /// </summary>
    public partial class FeaturesView
    {
        #region Data

        /// <summary>
        /// Attached flag, default false, that any element can carry; GetIsFeatureActive and
        /// SetIsFeatureActive are its accessors.
        /// </summary>
        public static readonly DependencyProperty IsFeatureActiveProperty =
            DependencyProperty.RegisterAttached("IsFeatureActive",
            typeof(bool),
            typeof(FeaturesView),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Delays showing the gain-adaptation popup on hover: GraphicButton_MouseEnter starts it,
        /// and its 500 ms tick shows the popup for _hoverButton.
        /// </summary>
        private DispatcherTimer _hoverTimer;
        /// <summary>
        /// Fades the open popup out after the pointer leaves a button; each tick lowers opacity
        /// until CloseBalloons runs.
        /// </summary>
        private DispatcherTimer _fadeTimer;
        /// <summary>
        /// True while a button is clicked on; hover enter and leave then do nothing, so the clicked
        /// popup is neither replaced nor faded. Cleared by unchecking the button, CloseBalloons and
        /// the popup's close button.
        /// </summary>
        private bool _gainAdaptionHoverLocked;

        /// <summary>
        /// Button the pointer last entered, or null if MouseEnter found none inside a StackPanel;
        /// the hover tick shows the popup for it.
        /// </summary>
        private GraphicButton _hoverButton;

        /// <summary>
        /// Single gain-adaptation popup, created on the first ShowPopup and then reused;
        /// AttachPopup moves it between LeftPopupSpace and RightPopupSpace.
        /// </summary>
        private GainAdaptionPopup _popup;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
		public FeaturesView()
        {
            InitializeComponent();

            // Creates both timers; this has to run before any mouse or click handler, because
            // those use _hoverTimer and _fadeTimer without null checks.
            IntializeBalloons();
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// DataContext cast to FeaturesViewModel; null when DataContext is null or of another type.
        /// </summary>
        private FeaturesViewModel FeaturesViewModel
        {
            get
            {
                if (DataContext != null)
                {
                    return DataContext as FeaturesViewModel;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region Public Methods


        public static bool GetIsFeatureActive(DependencyObject obj)
        {
            // Unboxes the stored value; the registered default false applies when it was never
            // set.
            return (bool)obj.GetValue(IsFeatureActiveProperty);
        }

        public static void SetIsFeatureActive(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFeatureActiveProperty, value);
        }

        #region IsCurrentMemoryEnabled attached property

        /// <summary>
        /// Whether or not the accoustic signatures prescription memory is enabled
        /// </summary>
        public bool IsCurrentMemoryEnabled
        {
            // Instance accessors over the attached property registered below, whose default is
            // true.
            get { return (bool)GetValue(IsCurrentMemoryEnabledProperty); }
            set { SetValue(IsCurrentMemoryEnabledProperty, value); }
        }

        /// <summary>
        /// This has to be hooked up to the view not the view model since the memory doesn't really exist in the 
        /// back end we do the disabling of the UI and no ones the wiser.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsCurrentMemoryEnabledProperty =
            DependencyProperty.RegisterAttached("IsCurrentMemoryEnabled", typeof(bool), typeof(FeaturesView),
            new UIPropertyMetadata(true));

        #endregion

        #region UserControl_SizeChanged

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Recomputes both panel rows whenever the control is resized.
            ResizeUpperAndLowerPanels();
        }

        #endregion

        #region ResizeUpperAndLowerPanels

        /// <summary>
        /// Layout sizes in device-independent pixels; the lower panel's total height, tab included,
        /// is kept between MIN + 1 and MAX + 1, that is 246 and 301.
        /// </summary>
        private const double BUFFER_HEIGHT = 1.0;
        private const double TAB_HEIGHT = 33.0;
        private const double MIN_LOWER_PANEL_HEIGHT = 245.0;
        private const double MAX_LOWER_PANEL_HEIGHT = 300.0;

        /// <summary>
        /// The upper row takes the remaining star space, and the lower row gets a fixed height
        /// derived from the control's current width and height.
        /// </summary>
        public void ResizeUpperAndLowerPanels()
        {
            var width = ActualWidth;

            var minim = MIN_LOWER_PANEL_HEIGHT + 1.0;
            var maxim = MAX_LOWER_PANEL_HEIGHT + 1.0;
            var ratio = 2.36;
            // adapt is the height the upper panel would need at a width-to-height ratio of 2.36;
            // for example, width 944 gives 400.
            var adapt = width / ratio;
            var height = ActualHeight + TAB_HEIGHT;
            // rem is the space left below that, counting the tab; for example, ActualHeight 640
            // gives 673 - 400 = 273.
            var rem = height - adapt;
            var lowerPanelHeight = 0.0;
            // Clamp rem to the range 246 to 301. Inside that range the proportion formula works
            // out to rem itself, so 273 stays 273.
            if (rem < minim)
            {
                lowerPanelHeight = minim;
            }
            else if (rem > maxim)
            {
                lowerPanelHeight = maxim;
            }
            else
            {
                var proportion = (rem - minim) / (maxim - minim);
                lowerPanelHeight = minim + (proportion * (maxim - minim));
            }

            // Take off the tab and buffer (34) to get the row height: 273 becomes 239, and the
            // clamped ends give 212 and 267.
            lowerPanelHeight -= TAB_HEIGHT + BUFFER_HEIGHT;
            SizeChanged -= UserControl_SizeChanged;
            upperPanelRow.Height = new GridLength(1, GridUnitType.Star);
            lowerPanelRow.Height = new GridLength(lowerPanelHeight);
            BigBlueBar.Visibility = lowerPanelHeight == 0
                                    ? Visibility.Collapsed
                                    : Visibility.Visible;
            SizeChanged += UserControl_SizeChanged;
        }

        #endregion

        #region DirectionalSystemImage_MouseLeftButtonUp

        private void DirectionalSystem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = FeaturesViewModel;

            // Show the time constant hint (including the adjustments) only if the hardware supports it. Otherwise, show the simple version of the hint (the adjustments are omitted).
            //
            var hasTimeConstantAdjustment = (viewModel.DSDSwitchSpeedAdjustment != null) && (viewModel.DSDSwitchSpeedAdjustment.ActiveAdjustment.AvailableChoices != null);

            // The popup is 243 high when the time constant adjustments are shown and 133
            // otherwise; the content is sized to match.
            var npopup = new Popup
            {
                Width = 272,
                Height = hasTimeConstantAdjustment ? 243 : 133,
                AllowsTransparency = true,
                PlacementTarget = (UIElement)sender,
                Placement = PlacementMode.Center,
            };
            // With Center placement the popup is centred on the button, so shifting it down by
            // half its height plus 14 puts its top edge 14 below the button's centre: 243 gives
            // 135.5 and 133 gives 80.5.
            npopup.VerticalOffset = npopup.Height / 2 + 14; // this is how high it can grow

            var popupContent = new FeaturesDirectionalPopup
            {
                Width = 272,
                Height = hasTimeConstantAdjustment ? 243 : 133,
                TimeConstantAdjustment = viewModel.DSDSwitchSpeedAdjustment,
                SwitchingAdjustment = viewModel.DSDSwitchFrequencyAdjustment,
                HasTimeConstantAdjustment = hasTimeConstantAdjustment
            };

            npopup.Child = popupContent;
            // A new popup is built on every click; StaysOpen false lets WPF close it on a click
            // outside it.
            npopup.StaysOpen = false;
            npopup.IsOpen = true;

            Zenrovio.DataTracking.TrackData.DialogVisited("FittingViewType.TopazFeatures.TimeConstants");
        }

        #endregion

        #region RollOffText_MouseLeftButtonUp

        private void RollOffText_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = FeaturesViewModel;
            // Uses the same centre-plus-offset placement as the directional popup, but anchored to
            // rollOffHyperlink rather than the sender; a height of 150 gives an offset of 89.
            var npopup = new Popup
                {
                    Width = 150,
                    Height = 150,
                    AllowsTransparency = true,
                    PlacementTarget = rollOffHyperlink,
                    Placement = PlacementMode.Center,
                };
            npopup.VerticalOffset = npopup.Height / 2 + 14;

            var popupContent = new FeaturesRolloffPopup
            {
                Width = 150,
                Height = 150,
                DataContext = viewModel.RollOffAdjustment,
            };
            npopup.Child = popupContent;
            npopup.StaysOpen = false;
            npopup.IsOpen = true;

            Zenrovio.DataTracking.TrackData.DialogVisited("FittingViewType.TopazFeatures.RollOff");
        }

        #endregion

        #region Label_MouseLeftButtonUp

        /// <summary>
        /// Labels for the binaural options (comfort controls, etc.)
        /// T23570
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The sender must be a TextBlock whose Tag holds the binaural option adjustment; its
            // text fills the placeholder in the translated header format.
            var block = (TextBlock)sender;
            var adjustment = (BinauralOptionAdjustmentCompositeViewModel)block.Tag;

            // The offset of 88 follows the same rule as the other hints: 148 / 2 + 14.
            var npopup = new Popup
            {
                Width = 272,
                Height = 148,
                AllowsTransparency = true,
                PlacementTarget = (UIElement)sender,
                Placement = PlacementMode.Center,
                VerticalOffset = 88
            };

            var popupContent = new PopupSingleOptionRange
            {
                Width = 272,
                Height = 148,
                HeaderText = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.headerIncreaseComfortalt),
                    block.Text),
                LeftLabelText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.textAdjustValueAsNeeded),
                RightLabelText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.textGreaterCentralAwarenessRetained),
                ShowFootnote = true,
                Footnote = UITranslator.GetString(InspireStringEnums.InspireStringKeys.textContralateralSignalsAdjustmentShouldBeCtrlAsTolerated),
                Adjustment = adjustment
            };

            npopup.Child = popupContent;

            npopup.StaysOpen = false;
            npopup.IsOpen = true;
            Zenrovio.DataTracking.TrackData.DialogVisited("FittingViewType.TopazFeatures.TimeConstants");
        }

        #endregion

        #region StopAnimation

        /// <summary>
        /// Stops every IWpfAnimation hosted as GraphicButton content anywhere in this view's visual
        /// tree.
        /// </summary>
        public void StopAnimation()
        {
            StopButtonAnimation(this);
        }

        #endregion

        #region gainAdaptionFadeTimer_Tick

        /// <summary>
        /// Change opacity of popup when moving out of banner
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gainAdaptationFadeTimer_Tick(object sender, EventArgs e)
        {
            // Fade only while the view model reports an open popup; otherwise the timer stops
            // itself.
            if (FeaturesViewModel.HasPopupOpen == true)
            {
                if (_popup.Opacity > 0)
                {
                    // At 0.05 per tick, opacity takes about 20 ticks to go from full to zero, at
                    // the 1 ms interval set in IntializeBalloons.
                    _popup.Opacity = _popup.Opacity - 0.05;

                }
                else if (_popup.Opacity <= 0)
                {
                    // closes popup, timer, etc.
                    CloseBalloons();
                }
            }
            else
            {
                _fadeTimer.Stop();
            }
        }

        #endregion

        #region gainAdaptationHoverTimer_Tick

        /// <summary>
        /// Begin showing the hovering popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gainAdaptationHoverTimer_Tick(object sender, EventArgs e)
        {
            // Shows the popup for the hovered button unless a click has locked hover or no button
            // was found; in those cases the timer stops. After showing, the timer keeps running
            // and re-shows on each tick until MouseLeave, a click or CloseBalloons stops it.
            if (_gainAdaptionHoverLocked == false && _hoverButton != null)
            {
                ShowPopup(GetAdjustmentNameFromButton(_hoverButton),
                        GetPopupLocation(_hoverButton));
            }
            else
            {
                _hoverTimer.Stop();
            }
        }

        #endregion

        #region GraphicButton_Click

        private void GraphicButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var buttonClicked = (GraphicButton)sender;
            FeaturesViewModel viewModel = FeaturesViewModel;

            // Uncheck every other GraphicButton under bottomWorkspace first, so at most one stays
            // checked.
            UntoggleRemainingButtons(bottomWorkspace, buttonClicked);

            // When checked, lock hover and stop both timers so that neither a pending hover show
            // nor a running fade can replace or close the clicked popup.
            if (((GraphicButton)sender).IsChecked == true)
            {
                _gainAdaptionHoverLocked = true;

                _hoverTimer.Stop();
                _fadeTimer.Stop();

                string adjName;
                adjName = GetAdjustmentNameFromButton(buttonClicked);

                ShowPopup(adjName,
                          GetPopupLocation(buttonClicked));
            }
            else
            {
                // When unchecked, empty both popup hosts, close the popup through the view model
                // and allow hovering again.
                RightPopupSpace.Content = null;
                LeftPopupSpace.Content = null;

                viewModel.CloseCurrentPopup();

                _gainAdaptionHoverLocked = false;
            }
        }

        #endregion

        #region GetAdjustmentNameFromButton

        /// <summary>
        /// Maps a button to the name the view model uses for its popup: the two fixed buttons get
        /// constant names, and the others carry the name in Tag. A button with no Tag yields an
        /// empty string.
        /// </summary>
        private string GetAdjustmentNameFromButton(GraphicButton button)
        {
            // Issue 0014288: added acoustic signature support for patients/ranger,
            // Issue 0014289: added directional support for patients/ranger,
            // Issue 0014290: added speech focus support for patients/ranger.
            //
            // I am leaving the directional and speech focus controls as special cases because they manage their content in their own special way,
            // so they can't be grouped with the others, which constantly resuse only two controls for their drawing. With acoustic signatures,
            // every control is permanently drawn, normally offscreen. They will pop up if required.
            // Possibly in future, these special controls will change to being drawn normally, and then we can remove these special cases.
            //
            string adjustmentName = string.Empty;
            if (button == directionalGraphicalButton) // If it is the directional button, we return "Directional" which is the name that allows us to obtain manage the directional graphic.
            {
                adjustmentName = "Directional";
            }
            else if (button == speechButton) // If it is the speech focus button, we return "Speech" which is the name that allows us to obtain manage the speech focus graphic.
            {
                adjustmentName = "Speech";
            }
            else if(((GraphicButton)button).Tag != null)
            {
                adjustmentName = (string)((GraphicButton)button).Tag;
            }

            return adjustmentName;
        }

        #endregion

        #region UntoggleRemainingButtons

        /// <summary>
        /// Depth-first walk of the visual tree under parent. Only elements whose exact type is
        /// GraphicButton are unchecked; a subclass counts as a container and is searched instead,
        /// and the walk never descends into a GraphicButton. With a null graphicButton, every one
        /// is unchecked.
        /// </summary>
        private void UntoggleRemainingButtons(UIElement parent, GraphicButton graphicButton)
        {
            int children = VisualTreeHelper.GetChildrenCount(parent);

            if (children > 0)
            {
                for (int i = 0; i < children; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(parent, (i));

                    if (child.DependencyObjectType.SystemType.Equals(typeof(GraphicButton)))
                    {
                        if (!((GraphicButton)child).Equals(graphicButton))
                        {
                            ((GraphicButton)child).IsChecked = false;
                        }
                    }
                    else
                    {
                        if (VisualTreeHelper.GetChildrenCount(child) > 0 && child is UIElement)
                        {
                            UntoggleRemainingButtons((UIElement)child, graphicButton);
                        }
                    }
                }
            }
        }

        #endregion

        #region GetPopupLocation

        /// <summary>
        /// Where the gain-adaptation popup is hosted: in the banner, meaning neither side space, or
        /// in the left or right bottom space.
        /// </summary>
        private enum PopupLocation
        {
            Banner,
            BottomLeft,
            BottomRight
        };

        /// <summary>
        /// Tells where to show adjustment popup from
        /// </summary>
        /// <param name="graphicButton"></param>
        private PopupLocation GetPopupLocation(GraphicButton graphicButton)
        {
            // The button's top-left corner in rootElement coordinates.
            var adjButtonPoint = graphicButton.TransformToAncestor(rootElement).Transform(new System.Windows.Point(0, 0));

            // A button in the left half, or exactly at the middle, gets the popup on the right;
            // any other button gets it on the left. With rootElement 800 wide, X = 300 gives
            // BottomRight and X = 500 gives BottomLeft.
            if (rootElement.ActualWidth / 2 >= adjButtonPoint.X)
            {
                return PopupLocation.BottomRight;
            }
            return PopupLocation.BottomLeft;
        }

        #endregion

        #region ShowPopup
      
        /// <summary>
        /// Records in the view model which popup to show and on which side, creating _popup on
        /// first use. It does not place the popup itself; AttachPopup does that when
        /// UpdatePopupLocation runs.
        /// </summary>
        private void ShowPopup(string adjustmentName, PopupLocation location)
        {
            var viewModel = FeaturesViewModel;

            if (_popup == null)
            {
                _popup = new GainAdaptionPopup();
                _popup.HorizontalAlignment = HorizontalAlignment.Stretch;
                _popup.VerticalAlignment = VerticalAlignment.Stretch;
                _popup.Margin = new Thickness(1, 1, 1, 1);
                _popup.Padding = new Thickness(1, 1, 1, 1);
                _popup.DataContext = DataContext;     // pass on data context
                // The close handler is attached only when the popup is created, so repeated calls
                // never subscribe it twice.
                _popup.CloseButtonClicked += popup_CloseButtonClicked;
            }

            viewModel.CurrentGainAdaptationPopupName = adjustmentName;

            viewModel.ShowGainAdaptationPopupInBanner = true;
            viewModel.ShowGainAdaptationPopupOnLeftSideDefault = (location == PopupLocation.BottomLeft);
        }

        /// <summary>
        /// Checks the view model's banner, left and right flags in that order and hosts the popup
        /// for the first one that is set; if none is set, nothing changes.
        /// </summary>
        public void UpdatePopupLocation()
        {
            var viewModel = FeaturesViewModel;

            if (viewModel.ShowGainAdaptationPopupInBanner)
            {
                AttachPopup(PopupLocation.Banner);
            }
            else if (viewModel.ShowGainAdaptationPopupInPanelLeft)
            {
                AttachPopup(PopupLocation.BottomLeft);
            }
            else if (viewModel.ShowGainAdaptationPopupInPanelRight)
            {
                AttachPopup(PopupLocation.BottomRight);
            }
        }

        private void AttachPopup(PopupLocation location)
        {
            // Does nothing before ShowPopup has created the popup. Each side clears the other
            // space first so the single control never sits in both, and Banner clears both.
            if (_popup != null)
            {
                // first remove child

                if (location == PopupLocation.Banner)
                {
                    LeftPopupSpace.Content = null;
                    RightPopupSpace.Content = null;                                                           
                }
                else if (location == PopupLocation.BottomLeft)
                {
                    RightPopupSpace.Content = null;
                    LeftPopupSpace.Content = _popup;
                }
                else if (location == PopupLocation.BottomRight)
                {
                    LeftPopupSpace.Content = null;
                    RightPopupSpace.Content = _popup;
                }
            }
        }

        #endregion

        #region GraphicButton_MouseEnter

        private void GraphicButton_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover is ignored without real-time support or while a click has locked a popup.
            if (!(FeaturesViewModel.IsRealTimeSupported)) 
            {
                return;
            }
            if (_gainAdaptionHoverLocked)
            {
                return;
            }

            GraphicButton graphicButton = null;
            // When the handler sits on a StackPanel, the button is its first direct GraphicButton
            // child or is looked up among the children of its first Grid. The search ends at that
            // Grid whether or not a button was found there.
            if (sender is StackPanel)
            {
                foreach (UIElement element in ((StackPanel)sender).Children)
                {
                    if (element.GetType() == typeof(GraphicButton))
                    {
                        graphicButton = (GraphicButton)element;
                        break;
                    }
                    else if (element.GetType() == typeof(Grid))
                    {
                        foreach (UIElement childElement in ((Grid)element).Children)
                        {
                            if (childElement.GetType() == typeof(GraphicButton))
                            {
                                graphicButton = (GraphicButton)childElement;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            else
            {
                graphicButton = (GraphicButton)sender;
            }

            _hoverButton = graphicButton;

            // With a popup already open, switch it to this button at once: restore full opacity
            // and cancel any fade or pending hover show.
            if (FeaturesViewModel.HasPopupOpen)
            {
                _popup.Opacity = 1;
                _fadeTimer.Stop();
                _hoverTimer.Stop();
                ShowPopup(GetAdjustmentNameFromButton(_hoverButton), GetPopupLocation(_hoverButton));
            }
            else
            {
                // Otherwise wait for the 500 ms hover tick; a running timer is not restarted, so
                // moving between buttons keeps the earlier countdown.
                if (_hoverTimer.IsEnabled == false)
                {
                    _hoverTimer.Start();
                }
            }
        }

        #endregion

        #region GetAnimation

        private object GetAnimation(GraphicButton graphicButton)
        {
            object animation = null;
            if (graphicButton == directionalGraphicalButton)
            {
                animation = FeaturesViewModel.DirectionalGainAdaptionAnimation;
            }
            else if (graphicButton == speechButton)
            {
                animation = FeaturesViewModel.SpeechGainAdaptionAnimation;
            }
            else
            {
                // Issue 0014288, 0014289, 0014290 feature support for acoustic signatures: animations
                // for ACOUSTIC SIGNATURES (cannot assume it's a general case, because the animations for acoustic signatures are defined somewhere else,
                // not in class FeaturesViewModel. the hardcoded styles of the directional and speechfocus mean that only one animation was ever required.
                // the arrition processor has 4 acoustic signatures, so we need to be able to uniquely identify which animation to use.
                //
                animation = ((FeaturesViewModel.AcousticSignatureViewModel)((GraphicButton)graphicButton).DataContext).GainAdaptionAnimation;
            }
            return animation;
        }

        #endregion

        #region GraphicButton_MouseLeave

        private void GraphicButton_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!(FeaturesViewModel.IsRealTimeSupported))
            {
                return;
            }
            if (_gainAdaptionHoverLocked)
            {
                return;
            }

            // Leaving cancels a pending hover show. An open popup starts fading, and it closes
            // unless the pointer enters a button again first, which resets its opacity.
            _hoverTimer.Stop();

            if (FeaturesViewModel.HasPopupOpen)
            {
                _fadeTimer.Start();
            }
        }

        #endregion

        #region IntializeBalloons

        public void IntializeBalloons()
        {
            _hoverTimer = new DispatcherTimer();
            // 500 ms hover delay before the popup appears.
            _hoverTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            _hoverTimer.Tick += gainAdaptationHoverTimer_Tick;

            _fadeTimer = new DispatcherTimer();
            // Requested interval of 1 ms for each fade step of 0.05 opacity.
            _fadeTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);
            _fadeTimer.Tick += gainAdaptationFadeTimer_Tick;
        }

        #endregion

        #region CloseBalloons

        /// <summary>
        /// Resets the hover and fade state: stops both timers, closes the popup through the view
        /// model when there is one, restores opacity so the next show starts fully visible, and
        /// unlocks hover.
        /// </summary>
        public void CloseBalloons()
        {
            _hoverTimer.Stop();
            _fadeTimer.Stop();
            if (DataContext != null)
            {
                FeaturesViewModel.CloseCurrentPopup();
            }

            if (_popup != null)
            {
                _popup.Opacity = 1;
            }


            _gainAdaptionHoverLocked = false;
        }

        #endregion

        #region StopButtonAnimation

        private void StopButtonAnimation(System.Windows.Media.Visual element)
        {
            // Recurses into every visual child, GraphicButtons included, so nested buttons are
            // reached too.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); ++i)
            {
                var child = (Visual)VisualTreeHelper.GetChild(element, i);
                var gButton = child as GraphicButton;
                if (gButton != null && gButton.Content is Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations.IWpfAnimation)
                {
                    ((Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations.IWpfAnimation)gButton.Content).Stop();
                }

                StopButtonAnimation(child);
            }
        }

        #endregion
     
        #region StartAnimation

        public void StartAnimation()
        {
            StartButtonAnimation(this);
        }

        #endregion

        #region StartButtonAnimation

        /// <summary>
        /// Does the same as StopButtonAnimation, calling Start instead of Stop.
        /// </summary>
        private void StartButtonAnimation(System.Windows.Media.Visual element)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = (Visual)VisualTreeHelper.GetChild(element, i);
                GraphicButton buttonChild = child as GraphicButton;
                if (buttonChild != null && buttonChild.Content is Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations.IWpfAnimation)
                {
                    ((Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations.IWpfAnimation)buttonChild.Content).Start();
                }

                StartButtonAnimation(child);
            }
        }

        #endregion

        #region RefreshCurrentBalloon

        // If visit another screen, inspect the current balloon so it has the new datacontext

        public void RefreshCurrentBalloon()
        {
            // The popup takes DataContext only when it is created, so this is needed for it to
            // follow a new one; before the first ShowPopup there is nothing to update.
            if (_popup != null)
            {
                _popup.DataContext = DataContext;
            }
        }

        #endregion

        #region Comfort Control Popup

        private void PersonalizationLabel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowPersonalizationPopup(sender);
        }

        private void PersonalizationButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowPersonalizationPopup(sender);
        }

        /// <summary>
        /// Builds a new personalization popup on each call, 200 by 300 (MAX_LOWER_PANEL_HEIGHT),
        /// sharing this view's DataContext.
        /// </summary>
        private void ShowPersonalizationPopup(object sender)
        {
            var npopup = new Popup
            {
                Width = 200,
                Height = (MAX_LOWER_PANEL_HEIGHT),
                AllowsTransparency = true,
                PlacementTarget = (UIElement)sender,
                Placement = PlacementMode.Relative,
            };
            // Relative placement puts the popup's top-left at the target's top-left; the negative
            // offsets move it up and left by its own size, so its bottom-right corner meets the
            // target's top-left.
            npopup.VerticalOffset = -1 * npopup.Height;
            npopup.HorizontalOffset = -1 * npopup.Width;

            var popupContent = new FeaturesPersonalizationPopup
            {
                Width = npopup.Width,
                Height = npopup.Height,
                DataContext = DataContext
            };
            npopup.Child = popupContent;
            npopup.StaysOpen = false;
            npopup.IsOpen = true;

            Zenrovio.DataTracking.TrackData.DialogVisited("FittingViewType.TopazFeatures.ComfortControl");
        }

        #endregion

        #region popup_CloseButtonClicked

        /// <summary>
        /// This event can be triggered from three different ways.
        /// 1) The toggle is toggled off.
        /// 2) The toggle is toggled on, then a different toggle is clicked
        /// 3) This close button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void popup_CloseButtonClicked(object sender, EventArgs e)
        {
            // Closes the popup and clears every feature selection flag the view model holds: each
            // acoustic signature, directional and speech.
            var viewModel = FeaturesViewModel;
            viewModel.CloseCurrentPopup();

            foreach (var acousticSig in viewModel.AcousticSignatures)
            {
                acousticSig.IsSelected = false;
            }

            viewModel.IsDirectionalSelected = false;
            viewModel.IsSpeechSelected = false;

            // A null button makes the walk uncheck every GraphicButton under bottomWorkspace.
            UntoggleRemainingButtons(bottomWorkspace, null);

            // Unlock hover and stop any fade; the hover timer is left running or stopped as it
            // was.
            _gainAdaptionHoverLocked = false;
            _fadeTimer.Stop();
        }

        #endregion

        #endregion
    }
}
