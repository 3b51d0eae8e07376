using System;
using System.Windows.Forms;
using System.Drawing;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;
using System.ComponentModel;
using Label = System.Windows.Forms.Label;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Graph Decorator responsible for showing RMS Value.
    /// </summary>
    public class RMSValueDecorator : GraphDecoratorBase
    {
        #region Member Variables

        #region Private Variables

        private Label m_RMSLabel = null;

        private bool AppliedDecoration = false;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RMSValueDecorator" /> class.
        /// </summary>
        /// <param name="graphingData">The graphing data.</param>
        /// <param name="side">The side.</param>
        /// <param name="graphControl">The graph control.</param>
        public RMSValueDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
            : base(graphingData, side, graphControl)
        {
        }

        #endregion

        #region Override Members

        /// <summary>
        /// Add RMS label to graph area, Subscribe to graph size rectangle change event.
        /// </summary>
        protected override void Decorate()
        {
            // The flag makes Decorate idempotent; without it a second call would add another label
            // and subscribe the resize handler twice.
            if (AppliedDecoration)
            {
                return;
            }

            this.m_RMSLabel = new AntiAliasLabel();
            this.m_RMSLabel.AutoSize = true;
            this.m_RMSLabel.BackColor = GraphControl.GraphBackColor;
            this.m_RMSLabel.Font = FontTheme.GetFont(ThemeFont.FittingGraphAdornments);
            this.m_RMSLabel.ForeColor = ColorTheme.GetColor(ThemeColor.FittingGraphAdornments);
            this.m_RMSLabel.Visible = true;
            this.m_RMSLabel.TextAlign = ContentAlignment.MiddleCenter;

            GraphControl.Controls.Add(this.m_RMSLabel);

            GraphControl.GraphRectangleResized += new GraphRectangleResizedEventHandler(this.GraphControl_GraphRectangleResized);

            // Layout runs before the flag is set, so the label must already be created;
            // UpdateGraphRMSLayout quietly skips a null label.
            UpdateGraphRMSLayout();
            UpdateGraphRMSLabel();

            AppliedDecoration = true;

            base.Decorate();
        }

        /// <summary>
        /// UnDecorate any changes made in Decorate method.
        /// </summary>
        protected override void UnDecorate()
        {
            if (!AppliedDecoration)
            {
                return;
            }

            // Unsubscribing with a new delegate instance works because delegate equality compares
            // target and method.
            GraphControl.GraphRectangleResized -= new GraphRectangleResizedEventHandler(this.GraphControl_GraphRectangleResized);

            // The label is removed from the control collection before it is disposed, and the
            // field is then cleared so later layout calls see null.
            GraphControl.Controls.Remove(this.m_RMSLabel);
            this.m_RMSLabel.Dispose();
            this.m_RMSLabel = null;

            AppliedDecoration = false;

            base.UnDecorate();
        }

        /// <summary>
        /// watch for graphing data property changes
        /// </summary>
        protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first, and only the "RMSLabel" property refreshes the text.
            base.GraphingData_PropertyChanged(sender, e);

            if (e.PropertyName == "RMSLabel")
            {
                UpdateGraphRMSLabel();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Update RMS label text.
        /// </summary>
        private void UpdateGraphRMSLabel()
        {
            // There is no null check here, so this must only run while decorated; a property
            // change arriving after UnDecorate would hit a null label.
            this.m_RMSLabel.Text = GraphingData.RMSLabel;
        }

        /// <summary>
        /// Update RMS label location.
        /// </summary>
        private void UpdateGraphRMSLayout()
        {
            if (this.m_RMSLabel != null)
            {
                // Places the label 5 pixels above the bottom of the graph area. For example, a
                // rectangle with Top 20 and Height 300 and a label 15 high gives Top = 20 + 300 -
                // 15 - 5 = 300.
                this.m_RMSLabel.Top = Convert.ToInt32(this.GraphControl.GraphRectangle.Top) + Convert.ToInt32(this.GraphControl.GraphRectangle.Height) - this.m_RMSLabel.Height - 5;
                // The horizontal position is a fixed pixel offset and does not follow resizes;
                // only Top depends on the graph rectangle.
                this.m_RMSLabel.Left = 265;
            }
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Event handler for graph area size changed.
        /// </summary>
        private void GraphControl_GraphRectangleResized(object sender, GraphRectangleResizedEventArgs e)
        {
            UpdateGraphRMSLayout();
        }

        #endregion
    }
}
