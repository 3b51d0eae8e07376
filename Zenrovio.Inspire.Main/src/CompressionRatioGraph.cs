/*
 * Keeps an optional companion knee-point graph's visibility in step with this graph's own, and
 * holds a tooltip reference for other code to set and read. Whenever Visible changes, the override
 * copies the new value onto the knee-point graph if one has been assigned.
 */
#region Using Directives

using Zenrovio.Graphing.GraphControl;
using System;
using Zenrovio.Inspire.Controls.General;

#endregion

namespace Zenrovio.Inspire.Main
{
    public class CompressionRatioGraph : InteractiveGraphControl
    {
        #region Fields

        private PFSToolTip m_toolTip;
        private GraphControl m_kneePointGraph;

        #endregion

        #region Constructor(s) and Finalizer(s)

        public CompressionRatioGraph()
        {
        }

        #endregion

        #region Properties

        public PFSToolTip ToolTip
        {
            get { return m_toolTip; }
            set { m_toolTip = value; }
        }

        public GraphControl KneePointGraph
        {
            get { return m_kneePointGraph; }
            set { m_kneePointGraph = value; }
        }
        #endregion

        #region Overrides

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // The knee-point graph is optional. With none assigned, only the base visibility
            // handling runs.
            if (m_kneePointGraph != null)
            {
                m_kneePointGraph.Visible = Visible;
            }
        }


        #endregion
    }
}
