/*
 * Attaches a Windows Forms context menu to a graph control, with items for centering the curves,
 * the multi-curve history display, speech and sinusoid display, and showing input. Decorate builds
 * the menu once and remembers each item's position; UnDecorate detaches it, and the IsDecorated
 * flag keeps repeated calls from building a second menu. Each time the menu pops up, every item's
 * enabled and checked state is re-read from fresh menu action objects, and clicks on the display
 * items likewise run a new action object. Centering also reaches the other side's curve decorator
 * when one is linked.
 */
using System;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
	/// <summary>
	/// This class adds a context menu to the main graph
	/// </summary>
	internal class ContextMenuDecorator : GraphDecoratorBase
	{
        #region Member variables

        /// <summary>
        /// Supplies AutoCenterGraph and the link to the other side's decorator, both used by the
        /// center item.
        /// </summary>
        private IContextMenuDecoratorHandles _CurveDecorator;

        private bool IsDecorated = false;

        private ContextMenu graphContextMenu;
        /// <summary>
        /// Positions of items in the menu, recorded while the menu is built and used by the Popup
        /// handler to find the items again.
        /// </summary>
        private int MultiCurveMenuIndex;
        private int SpeechMenuIndex;
        private int SinusoidMenuIndex;
        private int DisplayInputMenuIndex;

        #endregion

        /// <summary>
		/// Sets up the component to be whatever side its parent is
		/// </summary>
        public ContextMenuDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, 
            IContextMenuDecoratorHandles curveDecorator)
            :base(graphingData, side, graphControl)
        {
            _CurveDecorator = curveDecorator;
		}

        /// <summary>
        /// Turn the display on
        /// </summary>
        protected override void Decorate()
        {
            // The guard means a second Decorate without an UnDecorate neither builds another menu
            // nor adds a second Popup subscription.
            if (!IsDecorated)
            {
                IsDecorated = true;

                graphContextMenu = new ContextMenu();

                AddMenuItems(graphContextMenu);

                GraphControl.ContextMenu = graphContextMenu;
                graphContextMenu.Popup += new EventHandler(graphContextMenu_Popup);
            }    
        }

        /// <summary>
        /// Undecorate this graph, turning the display off
        /// </summary>
        protected override void UnDecorate()
        {
            if (IsDecorated)
            {
                IsDecorated = false;

                // Only detaches the menu; a later Decorate builds and attaches a new one.
                GraphControl.ContextMenu = null;
            }
        }

        public static void ApplyAutoCenter(GraphControl graphControl, AutoCenterStrategyBase autoCenterStrategy)
        {
            // The axis limits are assigned only when either one differs, so an unchanged range
            // leaves the axis untouched.
            if (graphControl.YAxis.Max != autoCenterStrategy.YAxisMax || 
                graphControl.YAxis.Min != autoCenterStrategy.YAxisMin)
            {
                graphControl.YAxis.Max = autoCenterStrategy.YAxisMax;
                graphControl.YAxis.Min = autoCenterStrategy.YAxisMin;
            }
        }

        /// <summary>
        /// Works like the strategy overload but takes explicit limits. For example, with a current
        /// range of -10 to 80 and a request for -10 to 90, both limits are reassigned because the
        /// maximum differs.
        /// </summary>
        public static void ApplyAutoCenter(GraphControl graphControl, int YAxisMin, int YAxisMax)
        {
            if (graphControl.YAxis.Min != YAxisMin || graphControl.YAxis.Max != YAxisMax)
            {
                graphControl.YAxis.Min = YAxisMin;
                graphControl.YAxis.Max = YAxisMax;
            }
        }

        private void AddMenuItems(ContextMenu contextMenu)
        {
            // Center graph around current curve for amplification
            MenuItem centerResponseCurvesMenuItem = new MenuItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuitemCenterChart));

            centerResponseCurvesMenuItem.Click += new EventHandler(centerResponseCurvesContextMenuItem_Click);

            MenuItem multiCurveMenuItem = new MenuItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuitemDisplaygroupHistory));
            multiCurveMenuItem.RadioCheck = false;
            multiCurveMenuItem.Click +=
                new EventHandler(multiCurveContextMenuItem_Click);

            MenuItem speechMenuItem = new MenuItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuitemDisplaySpeech));

            speechMenuItem.RadioCheck = true;
            speechMenuItem.Click += new EventHandler(speechContextMenuItem_Click);

            MenuItem sinusoidMenuItem = new MenuItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuitemDiplaySinusoid));
            sinusoidMenuItem.RadioCheck = true;
            sinusoidMenuItem.Click +=
                new EventHandler(sinusoidContextMenuItem_Click);


            MenuItem displayInputMenuItem = new MenuItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuitemRealearszoneShowinput));

            displayInputMenuItem.RadioCheck = false;
            displayInputMenuItem.Click += displayInputStimulusMenuItem_Click;

            contextMenu.MenuItems.Add(centerResponseCurvesMenuItem);

            // Each index is taken from Count just before the Add, so it equals the new item's
            // position: center is 0, multi-curve 1, separator 2, speech 3, sinusoid 4 and display
            // input 5. Inserting an item earlier shifts these positions, so any new index must
            // also be read this way.
            MultiCurveMenuIndex = contextMenu.MenuItems.Count;
            contextMenu.MenuItems.Add(multiCurveMenuItem);

            // Windows Forms shows a MenuItem whose text is "-" as a separator line.
            contextMenu.MenuItems.Add(new MenuItem("-"));

            SpeechMenuIndex = contextMenu.MenuItems.Count;
            contextMenu.MenuItems.Add(speechMenuItem);

            SinusoidMenuIndex = contextMenu.MenuItems.Count;
            contextMenu.MenuItems.Add(sinusoidMenuItem);

            DisplayInputMenuIndex = contextMenu.MenuItems.Count;
            contextMenu.MenuItems.Add(displayInputMenuItem);
        }

        private void displayInputStimulusMenuItem_Click(object sender, EventArgs e)
        {
            MenuItem_DisplayInput aMnuItm1 = new MenuItem_DisplayInput();
            aMnuItm1.Action();
        }

        private void multiCurveContextMenuItem_Click(object sender, System.EventArgs e)
        {
            MenuItem_Display_GV_Multicurve aMnuItm1 = new MenuItem_Display_GV_Multicurve();
            aMnuItm1.Action();
        }

        private void speechContextMenuItem_Click(object sender, System.EventArgs e)
        {
            MenuItem_Display_Speech aMnuItm1 = new MenuItem_Display_Speech();
            aMnuItm1.Action();
        }

        private void sinusoidContextMenuItem_Click(object sender, System.EventArgs e)
        {
            MenuItem_Display_Sinusoid aMnuItm1 = new MenuItem_Display_Sinusoid();
            aMnuItm1.Action();
        }


        private void centerResponseCurvesContextMenuItem_Click(object sender, EventArgs e)
        {
            // This side is centered first, then the other side if a decorator is linked, so one
            // click centers both graphs.
            _CurveDecorator.AutoCenterGraph();
            if (_CurveDecorator.OtherSideDecorator != null)
            {
                _CurveDecorator.OtherSideDecorator.AutoCenterGraph();
            }
        }


        /// <summary>
        /// Updates the menu items when the context menu pops up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void graphContextMenu_Popup(object sender, EventArgs e)
        {
            // Menu state is refreshed on every popup rather than on click, so it reflects the
            // state at the moment the menu opens.
            if (sender is ContextMenu)
            {
                ContextMenu menu = sender as ContextMenu;

                UpdateMulticurveStatus(menu.MenuItems[MultiCurveMenuIndex]);

                UpdateSpeechSinusoidStatus((MenuItem)menu.MenuItems[SpeechMenuIndex],
                    (MenuItem)menu.MenuItems[SinusoidMenuIndex]);
                UpdateDisplayInputStatus((MenuItem)menu.MenuItems[DisplayInputMenuIndex]);
            }
        }

        private void UpdateDisplayInputStatus(MenuItem displayInputMenuItem)
        {
            MenuItem_DisplayInput aMnuItm1 = new MenuItem_DisplayInput();

            // A nonzero state value means enabled or checked; zero means disabled or unchecked.
            displayInputMenuItem.Enabled = (aMnuItm1.EnabledState() != 0);
            displayInputMenuItem.Checked = (aMnuItm1.CheckedState() != 0);       
        }

        private void UpdateSpeechSinusoidStatus(MenuItem speechMenuItem, MenuItem sinusoidMenuItem)
        {
            MenuItem_Display_Speech aMnuItm1 = new MenuItem_Display_Speech();

            speechMenuItem.Enabled = (aMnuItm1.EnabledState() != 0);
            // RadioState drives both Checked and RadioCheck, so a selected item shows a radio
            // bullet, while an unselected one shows no mark and is not a radio item.
            speechMenuItem.Checked = speechMenuItem.RadioCheck = (aMnuItm1.RadioState() != 0);

            MenuItem_Display_Sinusoid aMnuItm2 = new MenuItem_Display_Sinusoid();

            sinusoidMenuItem.Enabled = (aMnuItm2.EnabledState() != 0);
            sinusoidMenuItem.Checked = sinusoidMenuItem.RadioCheck = (aMnuItm2.RadioState() != 0);        
        }

        private void UpdateMulticurveStatus(MenuItem multicurveMenuItem)
        {
            MenuItem_Display_GV_Multicurve aMnuItm1 = new MenuItem_Display_GV_Multicurve();

            // Unlike speech and sinusoid, this item uses CheckedState and keeps RadioCheck false,
            // as it was set when the menu was built.
            multicurveMenuItem.Enabled = (aMnuItm1.EnabledState() != 0);
            multicurveMenuItem.Checked = (aMnuItm1.CheckedState() != 0);        
            
        }
	}
}
