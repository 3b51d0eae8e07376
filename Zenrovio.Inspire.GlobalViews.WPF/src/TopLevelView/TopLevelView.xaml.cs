/*
 * Code-behind for the top-level shell control. It exposes named parts of the layout (menu, nav
 * bar, content panel, toolbar, instrument status) as properties, and declares dependency
 * properties for the left pane's collapse state and the nav bar mediator. Ctrl+Z and Ctrl+Y are
 * turned into ShortcutInvoked events, each recorded through TrackData. On load, the CAT warning
 * box is either held at full opacity for nine seconds and then faded out over two, or removed at
 * once.
 */
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.GlobalViews.WPF.NavBar;
using Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin;
using Zenrovio.Inspire.GlobalViews.WPF.TopToolbar;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Translation;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Inspire.OfficeSystem;
using AccordionControl = Zenrovio.Inspire.Controls.General.WPF.AccordionControl;

namespace Zenrovio.Inspire.GlobalViews.WPF.TopLevelView
{
    public partial class TopLevelView : UserControl
    {
        /// <summary>
        /// Registered without metadata, so it defaults to false and has no change callback.
        /// </summary>
        public static readonly DependencyProperty LeftPaneCollapsedProperty
            = DependencyProperty.Register("LeftPaneCollapsed", typeof(bool), typeof(TopLevelView));

        public static readonly DependencyProperty IsLeftPaneCollapsibleProperty
            = DependencyProperty.Register("IsLeftPaneCollapsible", typeof(bool), typeof(TopLevelView));

        /// <summary>
        /// On change, finds the first FittingScreenView inside this control and, if its DataContext
        /// is a FittingScreenViewModel, has it re-raise IsContentExpandable. Every step is
        /// null-conditional, so nothing happens when no such view exists.
        /// </summary>
        public static readonly DependencyProperty LeftPaneCollapserHideOverrideProperty
            = DependencyProperty.Register("LeftPaneCollapserHideOverride", typeof(bool), typeof(TopLevelView),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(
                    (o, e) =>
                    {
                        ((o as TopLevelView)?.FindChildren<FittingScreenView>().FirstOrDefault()?.
                                                                                DataContext as FittingScreenViewModel)?.
                                                                                FirePropertyChanged_IsContentExpandable();
                    })));

        public static readonly DependencyProperty NavBarMediatorProperty =
            DependencyProperty.Register("NavBarMediator", typeof(NavBarMediator), typeof(TopLevelView));


        public TopLevelView()
        {
            Loaded += TopLevelView_Loaded;
            this.InitializeComponent();
            // PreviewKeyDown tunnels from the root, so the shortcuts are seen before the focused
            // child handles the keys.
            this.PreviewKeyDown += new KeyEventHandler(TopLevelView_PreviewKeyDown);
        }

        private void TopLevelView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must be exactly Control, so Ctrl+Shift+Z does not match. Tracking happens
            // only when a subscriber exists, and the key is not marked handled, so it still
            // reaches child controls.
            if (e.Key == Key.Z &&
               Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (ShortcutInvoked != null)
                {
                    TrackData.ToolbarItemClicked("Shortcut - Undo (ctrl+Z)");
                    ShortcutInvoked(InspireShortcut.Undo);
                }
            }
            if (e.Key == Key.Y &&
               Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (ShortcutInvoked != null)
                {
                    TrackData.ToolbarItemClicked("Shortcut - Redo (ctrl+Y)");
                    ShortcutInvoked(InspireShortcut.Redo);
                }
            }
        }

        private void TopLevelView_Loaded(object sender, RoutedEventArgs e)
        {
            if(TranslationManager.PullStringsFromCATEnabled)
            {
                // An animation from 1 to 1 acts as a nine-second hold; its Completed handler then
                // starts the fade.
                DoubleAnimation fullOpacity = new DoubleAnimation(1d, 1d, new Duration(TimeSpan.FromSeconds(9)));
                fullOpacity.Completed += (o1, a1) => {
                    DoubleAnimation fadeOut = new DoubleAnimation(1d, 0d, new Duration(TimeSpan.FromSeconds(2)));
                    fadeOut.Completed += (o2, a2) =>
                    {
                        // Removed once the fade ends, so the invisible box no longer takes part in
                        // the grid's layout.
                        _OuterGrid.Children.Remove(_CatWarningBox);
                    };
                    _CatWarningBox.BeginAnimation(Border.OpacityProperty, fadeOut);
                };
                _CatWarningBox.BeginAnimation(Border.OpacityProperty, fullOpacity);
            }
            else
            {
                // Without CAT strings the box is taken out before it is ever shown.
                _OuterGrid.Children.Remove(_CatWarningBox);
            }
        }

        public Menu MainMenu => mainMenu;

        public AccordionControl NavBarControl => navBarControl;

        public Panel MainContentPanel => mainContentPanel;

        public TopToolbarView TopToolbar => topToolbar;

        public MainInstrumentStatusControl InstrumentStatusControl => instrumentStatusControl;

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            return base.ArrangeOverride(arrangeBounds);
        }

        public bool LeftPaneCollapsed
        {
            get { return (bool)GetValue(LeftPaneCollapsedProperty); }
            set { SetValue(LeftPaneCollapsedProperty, value); }
        }

        public bool IsLeftPaneCollapsible
        {
            get { return (bool)GetValue(IsLeftPaneCollapsibleProperty); }
            set { SetValue(IsLeftPaneCollapsibleProperty, value); }
        }

        public bool LeftPaneCollapserHideOverride
        {
            get { return (bool)GetValue(LeftPaneCollapserHideOverrideProperty); }
            set { SetValue(LeftPaneCollapserHideOverrideProperty, value); }
        }

        public NavBarMediator NavBarMediator
        {
            get
            {
                return (NavBarMediator)GetValue(NavBarMediatorProperty);
            }
            set
            {
                SetValue(NavBarMediatorProperty, value);
            }
        }

        public delegate void ShortcutHandler(InspireShortcut s);
        /// <summary>
        /// Raised only from PreviewKeyDown, for Undo and Redo.
        /// </summary>
        public event ShortcutHandler ShortcutInvoked;
    }
}
