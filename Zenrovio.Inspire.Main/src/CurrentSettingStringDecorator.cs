/*
 * Adds a details toggle button and a current-settings label to the bottom-left corner of a graph's
 * plot area, plus a legend balloon that appears while the mouse hovers over the button. Decorate
 * builds and wires these widgets once, guarded by AppliedDecoration. UnDecorate unhooks, removes
 * and disposes them. The activation overrides and the button handlers dereference the button and
 * label, so they expect Decorate to have run. The label text combines GraphingData.CurrentSettings
 * with coupler, view-mode and input-stimulus strings read from the session's fitting data manager.
 * The balloon lists the graph's curves and regions, ordered by each one's GraphObjectDescriptor
 * sorting order.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Curve = Zenrovio.Graphing.GraphControl.Curve;
using Region = Zenrovio.Graphing.GraphControl.Region;
using PointF = Zenrovio.Graphing.GraphControl.PointF;
using Label = System.Windows.Forms.Label;

namespace Zenrovio.Inspire.Main
{
    public class CurrentSettingStringDecorator : GraphDecoratorBase
    {
        #region Fields

        /// <summary>
        /// Created in Decorate and set to null in UnDecorate, which is why UpdateGraphSettingText
        /// checks it for null.
        /// </summary>
        private Label m_graphCurrentSettingLabel;
        private GraphicToggleButton m_graphDetailsButton;

        /// <summary>
        /// Created hidden in Decorate, and owned by the graph's top-level form when there is one.
        /// </summary>
        private GraphLegendBalloon _GraphLegendBalloon;
        private GeneralTabUserPreferencesFacade _GeneralTabFacade;

        /// <summary>
        /// Makes Decorate and UnDecorate idempotent: a repeated call does nothing until the
        /// opposite call has run.
        /// </summary>
        bool AppliedDecoration = false;
        private bool _AllowShowCurrentSettings = true;

        #endregion

        #region Constructor(s) and Finalizer(s)
        
        public CurrentSettingStringDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
            : base(graphingData, side, graphControl)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Decorate reads this only once, when choosing the button's pressed image.
        /// UpdateGraphCurrentSettingLabel checks it again on every call.
        /// </summary>
        public bool AllowShowCurrentSettings
        {
            get { return _AllowShowCurrentSettings; }
            set { _AllowShowCurrentSettings = value; }
        }
        #endregion

        #region Public Overrides
        protected override void Decorate()
        {
            // Returning early here keeps handlers from being subscribed twice and widgets from
            // being added twice.
            if (AppliedDecoration) { return; }

            // The resize subscription keeps the button and label pinned to the plot rectangle as
            // it moves.
            GraphControl.GraphRectangleResized +=new GraphRectangleResizedEventHandler(GraphControl_GraphRectangleResized);

            m_graphDetailsButton = new GraphicToggleButton();

            m_graphDetailsButton.Enabled = Enabled;
            m_graphDetailsButton.Top = 0;
            m_graphDetailsButton.Left = 0;
            ThemeManager.Instance.ApplyTheme(m_graphDetailsButton, ButtonTheme.GraphDetailsButton);

            // With current settings disallowed, the pressed image is the same as the normal one,
            // so toggling shows no visual change.
            if (!AllowShowCurrentSettings)
            {
                m_graphDetailsButton.DownImage = m_graphDetailsButton.NormalImage;
            }

            m_graphDetailsButton.Anchor = AnchorStyles.Left | AnchorStyles.Top;

            m_graphDetailsButton.BackColor = Color.Transparent;
            m_graphDetailsButton.Toggled +=new EventHandler(m_graphDetailsButton_Toggled);
            m_graphDetailsButton.MouseEnter +=new EventHandler(m_graphDetailsButton_MouseEnter);
            m_graphDetailsButton.MouseLeave +=new EventHandler(m_graphDetailsButton_MouseLeave);
            m_graphDetailsButton.MouseHover +=new EventHandler(m_graphDetailsButton_MouseHover);
            
            GraphControl.Controls.Add(m_graphDetailsButton);

            m_graphCurrentSettingLabel = new AntiAliasLabel();

            m_graphCurrentSettingLabel.AutoSize = true;
            m_graphCurrentSettingLabel.BackColor = GraphControl.GraphBackColor;
            m_graphCurrentSettingLabel.Font = FontTheme.GetFont(ThemeFont.Graph);
            m_graphCurrentSettingLabel.ForeColor = ColorTheme.GetColor(ThemeColor.SecondaryAccent);
            // The label starts hidden. The toggle or a mouse enter shows it.
            m_graphCurrentSettingLabel.Visible = false;
            m_graphCurrentSettingLabel.TextAlign = ContentAlignment.MiddleCenter;

            GraphControl.Controls.Add(m_graphCurrentSettingLabel);
            
            /// make sure graph settings text are hide when currently showing graph is switch not from the button
            m_graphDetailsButton.Active = false;
            // Layout reads the sizes of both the button and the label, so it can only run after
            // both have been created and added.
            UpdateGraphCurrentSettingLayout();

            /// create this without toggle button is being triggered
            _GraphLegendBalloon = new GraphLegendBalloon(false);
            // If the graph is not hosted in a Form, the balloon is left without an owner.
            if (this.GraphControl.TopLevelControl is Form)
            {
                _GraphLegendBalloon.Owner = this.GraphControl.TopLevelControl as Form;
            }

            _GeneralTabFacade = new GeneralTabUserPreferencesFacade();

            // The flag is set only after every widget exists, so UnDecorate never finds a partly
            // built set.
            AppliedDecoration = true;
            base.Decorate();
        }

        protected override void UnDecorate()
        {
            // If Decorate never ran, there is nothing to remove.
            if (!AppliedDecoration) { return; }

            // Removing through new delegate instances works because delegate removal matches on
            // target and method, not on instance identity.
            m_graphDetailsButton.Toggled -= new EventHandler(m_graphDetailsButton_Toggled);
            m_graphDetailsButton.MouseEnter -= new EventHandler(m_graphDetailsButton_MouseEnter);
            m_graphDetailsButton.MouseLeave -= new EventHandler(m_graphDetailsButton_MouseLeave);
            m_graphDetailsButton.MouseHover -= new EventHandler(m_graphDetailsButton_MouseHover);
            GraphControl.GraphRectangleResized -= new GraphRectangleResizedEventHandler(GraphControl_GraphRectangleResized);

            GraphControl.Controls.Remove(m_graphCurrentSettingLabel);
            GraphControl.Controls.Remove(m_graphDetailsButton);

            // The controls are disposed only after they have been removed from the graph's
            // Controls collection.
            m_graphDetailsButton.Dispose();
            m_graphCurrentSettingLabel.Dispose();

            m_graphDetailsButton = null;
            m_graphCurrentSettingLabel = null;
            
            if (_GraphLegendBalloon != null)
            {
                // The balloon is hidden before it is disposed, and then nulled so the reference is
                // released.
                this.HideLegendBalloon();
                _GraphLegendBalloon.Dispose();
                _GraphLegendBalloon = null;
            }
            _GeneralTabFacade = null;
            AppliedDecoration = false;
            base.UnDecorate();
        }

        /// <summary>
        /// The details button is usable only while its graph is active.
        /// </summary>
        protected override void GraphActivated()
        {
            m_graphDetailsButton.Enabled = true;
            base.GraphActivated();
        }

        protected override void GraphDeactivated()
        {
            m_graphDetailsButton.Enabled = false;
            base.GraphDeactivated();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Shows or hides the label and refreshes its text. The text refresh has an effect only
        /// when the label ends up visible. When current settings are disallowed, the call does
        /// nothing.
        /// </summary>
        private void UpdateGraphCurrentSettingLabel(bool visible)
        {
            if (!AllowShowCurrentSettings)
                return;
            m_graphCurrentSettingLabel.Visible = visible;
            UpdateGraphSettingText();
        }

        /// <summary>
        /// The text is rebuilt only for a supported side and a visible label. A hidden label keeps
        /// its old text until it is shown again through UpdateGraphCurrentSettingLabel. The result
        /// has the form "&lt;settings&gt; &lt;coupler/view&gt;: &lt;stimulus&gt;". An unhandled
        /// coupler and stimulus both give empty strings, which leaves "&lt;settings&gt; : ".
        /// </summary>
        private void UpdateGraphSettingText()
        {
            if (GraphingData.IsSideSupported && m_graphCurrentSettingLabel != null && m_graphCurrentSettingLabel.Visible)
            {
                // The Start and End calls use the same key, so the timing brackets only the
                // fitting-data lookup and the text assembly.
                TickCountLogger.Instance.Start("Graph - GetCurrentSettings");

                FittingDataManager fittingDataManager = AppController.Instance.SessionController.FittingController.Model.FittingDataManager;

                string graphDisplayString = GetGraphDisplayString(fittingDataManager.Coupler, fittingDataManager.ViewMode);
                string inputTypeString = GetInputTypeString(fittingDataManager.InputStimulus);

                m_graphCurrentSettingLabel.Text = GraphingData.CurrentSettings + " " + graphDisplayString + ": " + inputTypeString;

                TickCountLogger.Instance.End("Graph - GetCurrentSettings");
            }
        }

        /// <summary>
        /// Noise and Tones each map to a translated label. Any other stimulus yields an empty
        /// string.
        /// </summary>
        private string GetInputTypeString(InputStimulus inputStimulus)
        {
            switch (inputStimulus)
            {
                case InputStimulus.Noise:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ficCouCurveLabelNoise);
                case InputStimulus.Tones:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ficHodCurveLabelTone);
                default:

                    return String.Empty;
            }
        }

        /// <summary>
        /// Real-ear and HA2 couplers each have two labels: the Gain view picks the gain label, and
        /// any other view picks the level label. Any other coupler yields an empty string.
        /// </summary>
        private string GetGraphDisplayString(Coupler coupler, ViewMode viewMode)
        {
            switch (coupler)
            {
                case Coupler.RealEarCanal:
                    if (viewMode == ViewMode.Gain)
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ficCouGridEarGain);
                    else
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ficHodCurveLabelRealEar);
                case Coupler.HA2:
                    if (viewMode == ViewMode.Gain)
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ficCouGridHa2Gain);
                    else
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ficHodCurveLabelDB2cc);
                default:
                    return String.Empty;
            }
        }
        #endregion

        #region Events Handlers

        /// <summary>
        /// Passes the button's new Active state, so toggling on shows the label and toggling off
        /// hides it.
        /// </summary>
        void m_graphDetailsButton_Toggled(object sender, EventArgs e)
        {
            UpdateGraphCurrentSettingLabel(m_graphDetailsButton.Active);
        }

        /// <summary>
        /// Entering the button shows the label whatever the toggle state is. MouseLeave hides it
        /// again only when the button is not Active.
        /// </summary>
        void m_graphDetailsButton_MouseEnter(object sender, EventArgs e)
        {
            m_graphCurrentSettingLabel.Visible = true;
            UpdateGraphCurrentSettingLabel(true);
        }

        /// <summary>
        /// A label the user has toggled on stays visible after the mouse leaves. The balloon is
        /// hidden in either case.
        /// </summary>
        void m_graphDetailsButton_MouseLeave(object sender, EventArgs e)
        {
            if (!m_graphDetailsButton.Active)
            {
                m_graphCurrentSettingLabel.Visible = false;
            }
            this.HideLegendBalloon();
        }

        void m_graphDetailsButton_MouseHover(object sender, EventArgs e)
        {
            // The cast holds because this handler is subscribed only on the details button.
            GraphicToggleButton graphLegendButton = (GraphicToggleButton)sender;

            _GraphLegendBalloon.TopMost = false;
            this.ShowLegendBalloon(graphLegendButton);
            _GraphLegendBalloon.TopMost = true;
        }

        /// <summary>
        /// Only these two property names change the label text. Every other change goes to the base
        /// handling alone.
        /// </summary>
        protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);
            if(e.PropertyName == "CurrentSettings" ||
               e.PropertyName == "CurrentContextSettings")
            {
                UpdateGraphSettingText();
            }
        }

        void GraphControl_GraphRectangleResized(object sender, GraphRectangleResizedEventArgs e)
        {
            UpdateGraphCurrentSettingLayout();
        }

        /// <summary>
        /// The button's bottom edge sits one pixel below the plot rectangle's bottom, and the
        /// button is inset from the left by the border width. The label sits 5 pixels above the
        /// bottom and 15 pixels right of the button. For example, with Top 10, Height 200, button
        /// height 20 and label height 16, the button Top is 191 and the label Top is 189.
        /// </summary>
        private void UpdateGraphCurrentSettingLayout()
        {
            m_graphDetailsButton.Top = (int)(GraphControl.GraphRectangle.Top + GraphControl.GraphRectangle.Height) - m_graphDetailsButton.Height + 1;
            m_graphDetailsButton.Left = (int)(GraphControl.GraphRectangle.Left + GraphControl.GraphBorder.LineStyle.Width);

            m_graphCurrentSettingLabel.Top = Convert.ToInt32(GraphControl.GraphRectangle.Top) + Convert.ToInt32(GraphControl.GraphRectangle.Height) - m_graphCurrentSettingLabel.Height - 5;
            m_graphCurrentSettingLabel.Left = m_graphDetailsButton.Right + 15;
        }
        #endregion

        #region Balloon
        /// <summary>
        /// The sorted lists are built fresh on each show, so the balloon reflects the graph's
        /// current curves and regions. Nothing is shown if the balloon or the anchor has been
        /// disposed.
        /// </summary>
        private void ShowLegendBalloon(Control anchorToControl)
        {
            if (_GraphLegendBalloon.IsDisposed ||
                anchorToControl.IsDisposed
                )
            {
                return;
            }

            Zenrovio.Graphing.GraphControl.Curves curves = this.GetSortedCurves();
            Zenrovio.Graphing.GraphControl.Regions regions = this.GetSortedRegions();

            this._GraphLegendBalloon.Show(anchorToControl, curves, regions);
        }


        /// <summary>
        /// Does nothing once the balloon is disposed or already hidden.
        /// </summary>
        private void HideLegendBalloon()
        {
            if (this._GraphLegendBalloon.IsDisposed)
                return;

            if (this._GraphLegendBalloon.Visible)
                this._GraphLegendBalloon.Hide();
        }

        /// <summary>
        /// create a new Curves collection and with sorted curves to be returned
        /// </summary>
        private Curves GetSortedCurves()
        {
            // With no graph control, an empty collection is returned.
            Curves returnCurves = new Curves();

            if (this.GraphControl == null)
                return returnCurves;

            // SortedList is keyed by LegendSortingOrder, so curves come out in ascending order.
            // For example, orders 1200 and 1000 yield the 1000 curve first.
            SortedList curveSortedList = new SortedList();

            // get all the curve in specific order 
            foreach (Curve curve in this.GraphControl.Curves)
            {
                if (curve.Tag is GraphObjectDescriptor)
                {
                    var descriptor = (GraphObjectDescriptor)curve.Tag;
                    // Curves whose order is Int32.MaxValue are left out of the legend. When two
                    // curves share an order, only the first one found is kept.
                    if (descriptor.LegendSortingOrder != Int32.MaxValue && !curveSortedList.Contains(descriptor.LegendSortingOrder))
                    {
                        curveSortedList.Add(descriptor.LegendSortingOrder, curve);
                    }
                }
            }

            for (int i = 0; i < curveSortedList.Count; i++)
            {
                returnCurves.Add(curveSortedList.GetByIndex(i) as Curve);
            }

            return returnCurves;
        }

        /// <summary>
        /// create a new regions with sorted regions collection 
        /// </summary>
        private Regions GetSortedRegions()
        {
            // With no graph control, an empty collection is returned.
            Regions returnRegions = new Regions();

            if (this.GraphControl == null)
                return returnRegions;

            // Regions are sorted the same way as curves, but with no Int32.MaxValue filter. A
            // duplicate order keeps only the first region found.
            SortedList regionSortedList = new SortedList();

            // get all the regions in a specific order
            foreach (Region region in this.GraphControl.Regions)
            {
                if (region.Tag is GraphObjectDescriptor)
                {
                    var descriptor = (GraphObjectDescriptor)region.Tag;
                    if (!regionSortedList.Contains(descriptor.LegendSortingOrder))
                    {
                        // Create a new region for the balloon with specified colors, since the color is transparent
                        var newRegion = new Region();
                        newRegion.RegionStyle = new RegionStyle(region.RegionStyle.Color, FillGradientType.None, SystemColors.Window, true);

                        newRegion.LegendText = region.LegendText;
                        newRegion.Tag = region.Tag;
                        newRegion.Visible = region.Visible;
                        // The copy gets three identical points, so it carries no plot geometry.
                        // Only its color, legend text, tag and visibility come from the source
                        // region.
                        newRegion.Points.Add(new PointF(10.0f, 10.0f));
                        newRegion.Points.Add(new PointF(10.0f, 10.0f));
                        newRegion.Points.Add(new PointF(10.0f, 10.0f));

                        regionSortedList.Add(descriptor.LegendSortingOrder, newRegion);
                    }
                }
            }

            for (int i = 0; i < regionSortedList.Count; i++)
            {
                returnRegions.Add(regionSortedList.GetByIndex(i) as Region);
            }

            return returnRegions;
        }

        #endregion
    }
}
