using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Class to display Control as transparent to way the hit tests will work.
    /// </summary>
    internal class TransparentSheet : ContainerControl
    {
        /// <summary>
        /// Value of the Forms WS_EX_TRANSPARENT constant
        /// </summary>
        private const short WS_EX_TRANSPARENT = 0x20;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransparentSheet"/> class.
        /// </summary>
        public TransparentSheet ()
        {
            // Opaque stops the background from being painted, so this control does not fill its
            // area with BackColor.
            SetStyle (ControlStyles.Opaque, true);
            this.UpdateStyles ();
            AutoScaleMode = AutoScaleMode.None;
            TabStop = false;
        }

        /// <summary>
        /// Gets the required creation parameters when the control handle is created.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_EX_TRANSPARENT makes Windows paint sibling windows below first, so with
                // Opaque set they show through.
                cp.ExStyle |= WS_EX_TRANSPARENT;

                return cp;
            }
        }
    }
}
