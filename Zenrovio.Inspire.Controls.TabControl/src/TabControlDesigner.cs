/*
 * Supports the Windows Forms designer for TabControl. It offers verbs that create and destroy
 * pages through the designer host, paints a placeholder when the edited root control has no pages,
 * and uses hit testing to decide which mouse input the control itself receives at design time.
 * Initialize captures the control and host that every other member reads.
 */
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Zenrovio.Inspire.Controls.TabControl
{
    /// <summary>
    /// Built on ParentControlDesigner so pages and other child controls can be placed inside the
    /// control at design time.
    /// </summary>
    public class TabControlDesigner : ParentControlDesigner
    {
        #region Private Fields

        /// <summary>
        /// Static, so numbering carries on across every TabControlDesigner instance in the process:
        /// the first new page gets suffix 1, the next 2, and so on.
        /// </summary>
        private static int DefaultTabPageIndex = 1;

        private DesignerVerbCollection verbs;
        private TabControl tabControl;
        private IDesignerHost service;
        /// <summary>
        /// True only when the TabControl is the root component being designed; it enables
        /// transactions and the empty-control placeholder.
        /// </summary>
        private bool inTabDesigner;

        #endregion

        #region Overrides

        /// <summary>
        /// Created on first request and reused afterwards.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                if (this.verbs == null)
                {
                    this.verbs = new DesignerVerbCollection();
                    this.verbs.Add(new DesignerVerb(SR.AddTabPage, new EventHandler(this.OnAddTabPage)));
                    this.verbs.Add(new DesignerVerb(SR.RemoveTabPage, new EventHandler(this.OnRemoveTabPage)));
                }
                return this.verbs;
            }
        }

        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            // The placeholder is drawn only for a root TabControl that has no pages.
            if (this.inTabDesigner && (this.tabControl.TabPages.Count == 0))
            {
                string placeholderText = SR.NoTabPages;
                Brush brush = Brushes.Black;
                Font defaultFont = Control.DefaultFont;
                Rectangle rc = this.TabPageClientRectangle;

                pe.Graphics.FillRectangle(SystemBrushes.ButtonFace, rc.X, rc.Y, rc.Width, rc.Height);
                Point pt = new Point();

                SizeF sizef = pe.Graphics.MeasureString(placeholderText, defaultFont);

                // Centred in the page area; the extra -7 lifts the text seven pixels above centre.
                pt.X = rc.Left + (int)((rc.Width / 2) - (sizef.Width / 2));
                pt.Y = rc.Top + (int)((rc.Height / 2) - (sizef.Height / 2) - 7);

                pe.Graphics.DrawString(placeholderText, defaultFont, brush, (float)pt.X, (float)pt.Y);
            }
        }

        #endregion

        #region Public

        public void OnAddTabPage(object sender, EventArgs e)
        {
            if ((this.service != null) && (this.tabControl != null))
            {
                try
                {
                    // CreateComponent gives the page a site in the host, so ControlCollection.Add
                    // does not add it to the container again.
                    TabPage tabPage = (TabPage)this.service.CreateComponent(typeof(TabPage));

                    // The counter advances even if the add below fails.
                    tabPage.Text = SR.DefaultTabText + " " + TabControlDesigner.DefaultTabPageIndex++;

                    if (this.inTabDesigner)
                    {
                        // The add and selection happen in one designer transaction that is
                        // committed in finally, even when they throw; the outer catch then
                        // discards the exception.
                        DesignerTransaction designerTransaction =
                            this.service.CreateTransaction(
                                SR.CreateTabPageTransactionName);

                        try
                        {
                            this.tabControl.TabPages.Add(tabPage);
                            this.tabControl.SelectedTab = tabPage;
                            // Makes property views re-read the control's properties after the
                            // change.
                            TypeDescriptor.Refresh(tabControl);
                        }
                        finally
                        {
                            if (designerTransaction != null)
                            {
                                designerTransaction.Commit();
                            }
                        }
                    }
                    else
                    {
                        this.tabControl.TabPages.Add(tabPage);
                        this.tabControl.SelectedTab = tabPage;
                    }
                }
                catch { }
            }
        }

        public void OnRemoveTabPage(Object sender, EventArgs e)
        {
            if ((this.service != null) && (this.tabControl != null))
            {
                // Only the selected page is removed; with no selection the verb does nothing.
                int idx = this.tabControl.SelectedIndex;
                if (idx != -1)
                {
                    TabPage tabPage = this.tabControl.TabPages[idx];

                    if (this.inTabDesigner)
                    {
                        DesignerTransaction designerTransaction = this.service.CreateTransaction(SR.RemoveTabPageTransactionName);

                        try
                        {
                            // Destroyed through the host so the component also leaves the design
                            // container.
                            this.service.DestroyComponent(tabPage);
                            TypeDescriptor.Refresh(tabControl);
                        }
                        finally
                        {
                            if (designerTransaction != null)
                            {
                                designerTransaction.Commit();
                            }
                        }
                    }
                    else
                    {
                        this.service.DestroyComponent(tabPage);
                    }
                }
            }
        }

        #endregion

        #region Protected

        /// <summary>
        /// Takes a screen point. Returns false inside the page area so the designer keeps handling
        /// clicks there; otherwise returns true over a header, so the control gets the click and
        /// can switch pages at design time.
        /// </summary>
        protected override bool GetHitTest(Point point)
        {
            Point clientPoint = this.tabControl.PointToClient(point);

            if (this.TabPageClientRectangle.Contains(clientPoint))
            {
                return (false);
            }

            return (this.tabControl.IsMouseOverATab(point));
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
        }

        #endregion

        #region Private

        /// <summary>
        /// Matches TabControl.TabPageClientRectangle: a 200x150 client with 24-pixel headers gives
        /// (1, 24, 198, 125), and with no pages it is (1, 1, 198, 148).
        /// </summary>
        private Rectangle TabPageClientRectangle
        {
            get
            {
                Rectangle rc = this.tabControl.ClientRectangle;
                int tabHeight = (this.tabControl.TabPages.Count > 0) ? ((Tab)this.tabControl.tabs[0]).Height - 1 : 0;

                return (new Rectangle(rc.X + 1, rc.Y + tabHeight + 1, rc.Width - 2, rc.Height - tabHeight - 2));
            }
        }

        #endregion

        #region Initialization

        public override void Initialize(IComponent component)
        {
            // For a component that is not a TabControl, tabControl and service stay null, which
            // makes both verb handlers do nothing.
            this.tabControl = (component as TabControl);

            if (this.tabControl != null)
            {
                this.service = (IDesignerHost)base.GetService(typeof(IDesignerHost));

                this.inTabDesigner = ((this.service != null) && (this.service.RootComponent == this.tabControl));
            }

            base.Initialize(component);
        }
        #endregion
    }
}
