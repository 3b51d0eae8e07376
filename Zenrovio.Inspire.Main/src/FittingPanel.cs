/*
 * Provides a transparent user control that every fitting panel builds on, holding a single
 * double-buffered content panel that fills it. Subclasses draw inside Content and override Update
 * to refresh themselves from the fitting model.
 */
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Shared.Controls.Widgets;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Base Fitting Panel
    /// </summary>
    public class FittingPanel : UserControl, IFittingPanelController, IVisualCuesMediatorProvider
    {
        private VisualCuesMediatorManager _visualCuesMediatorManager;
        /// <summary>
        /// Field initializers run before the constructor body, so Content is already set when the
        /// constructor adds it to Controls.
        /// </summary>
        protected Control _content = CreateDefaultContent();

        public FittingPanel()
        {
            this.BackColor = Color.Transparent;
            // Suspends layout while the child is added; ResumeLayout(false) resumes it without
            // forcing an immediate layout pass.
            this.SuspendLayout();
            this.Controls.Add(Content);
            this.ResumeLayout(false);
        }

        private static Control CreateDefaultContent()
        {
            Panel p = new DoubleBufferedPanel();
            p.Dock = System.Windows.Forms.DockStyle.Fill;

            return p;
        }

        public Control Content
        {
            get
            {
                return _content;
            }
        }

        /// <summary>
        /// Does nothing here; subclasses override it to react to model changes.
        /// </summary>
        public virtual void Update(FittingModel state, InspireFittingController mainController)
        {

        }

        public VisualCuesMediatorManager VisualCuesMediatorManager
        {
            get { return _visualCuesMediatorManager; }
            set { _visualCuesMediatorManager = value; }
        }
    }
}
