namespace Zenrovio.Shared.Controls.Widgets
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// This class provides the arguments to the ProvideLayoutInformation event.
    /// </summary>
    public class ProvideLayoutInformationEventArgs : EventArgs
    {
        private bool handled;
        private readonly LayoutInformationType requested;
        private readonly Control control;
        /// <summary>
        /// Stays Size.Empty unless a handler sets it.
        /// </summary>
        private Size size = Size.Empty;

        /// <summary>
        /// Constructs a new instance of the ProvideLayoutInformationEventArgs class.
        /// </summary>
        public ProvideLayoutInformationEventArgs(Control control, LayoutInformationType requested)
        {
            this.control = control;
            this.requested = requested;
        }

        /// <summary>
        /// This property returns the actual type of information requested (ie. preferred size).
        /// </summary>
        public LayoutInformationType Requested
        {
            get
            {
                return this.requested;
            }
        }

        /// <summary>
        /// This property returns the control for which layout information was requested.
        /// </summary>
        public Control Control
        {
            get
            {
                return this.control;
            }
        }

        /// <summary>
        /// This property returns the preferred size of the control as propagated by the ProvideLayoutEventHandler. Setting this
        /// property in the ProvideLayoutEventHandler will cause this value to be used.
        /// </summary>
        public Size Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.size = value;
            }
        }

        /// <summary>
        /// This property returns or sets whether or not the event was handled by the ProvideLayoutEventHandler.
        /// </summary>
        public bool Handled
        {
            // Tells the raiser whether a handler supplied Size. It is false by default.
            get
            {
                return this.handled;
            }
            set
            {
                this.handled = value;
            }
        }
    }
}
