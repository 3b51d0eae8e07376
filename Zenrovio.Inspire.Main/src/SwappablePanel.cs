using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Main.FittingControllers;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// A panel that will display a single control that (when set) docks
    /// in full fill mode. It supports being swapped out with another
    /// control, regardless of whether or not it's currently visible.
    /// </summary>
    public class SwappablePanel
        : DoubleBufferedPanel, IFittingPanelController
    {
        bool _swappingContent;
        protected bool SwappingContent
        {
            get { return _swappingContent; }
            set { _swappingContent = value; }
        }
        /// <summary>
        /// Gets or sets the current control displayed in this panel.
        /// </summary>
        [DefaultValue(null)]
        public Control Content
        {
            get
            {
                if (Controls.Count > 0)
                    return Controls[0];
                else
                    return null;
            }

            set
            {
                // A null value throws here, before the current content is removed.
                value.Dock = DockStyle.Fill;

                // SwappingContent is true only during the clear and add, so subclass handlers can
                // tell a swap apart from other control changes.
                SwappingContent = true;
                SuspendLayout();
                // Clear removes the old control without disposing it, so the previous content can
                // be swapped back in later.
                Controls.Clear();
                Controls.Add(value);
                ResumeLayout();
                SwappingContent = false;
            }
        }

        /// <summary>
        /// If the hosted content implements <see cref="IFittingPanelController"/>
        /// then call content.Update() with the given Fitting Model.
        /// </summary>
        /// <param name="state">The fitting model passed on to the content.</param>
        /// <param name="mainController">The controller passed on to the content.</param>
        public virtual void Update(FittingModel state, InspireFittingController mainController)
        {
            // Content that does not implement IFittingPanelController, or an empty panel, receives
            // no update.
            IFittingPanelController myContent = Content as IFittingPanelController;
            if (myContent != null)
            {
                myContent.Update(state, mainController);
            }
        }
    }
}
