/*
 * Shows one display option as a check box with a legend swatch painted to its right, and keeps the
 * box's Checked and Enabled state in step with a DisplayOptionAdapter in both directions.
 * Initialize binds the adapter once; until then nothing is painted beyond the base control. After
 * binding, the panel owns the adapter: Dispose unsubscribes from it and disposes it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    /// <summary>
    /// A simple user control that will display a checkbox widget along with the legend swatch.
    /// </summary>
    public class SingleRealTimeDisplayOptionPanel : UserControl
    {
        /// <summary>
        /// Width kept free for the swatch. OnSizeChanged gives the check box the rest, and OnPaint
        /// draws the swatch from the box's right edge. For example, a 270-wide panel gets a
        /// 230-wide box and a swatch from x 230 to 270.
        /// </summary>
        private const int LegendGraphicWidth = 40;

        #region Constructor & Destructor

        private AntiAliasCheckBox chkDisplayOption;
        
        public SingleRealTimeDisplayOptionPanel()
        {
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Before Initialize there is no adapter, so only the base control paints.
            if(_DisplayOptionAdapter != null)
            {
                this._DisplayOptionAdapter.LegendGraphicsHelper.DrawLegendGraphic(e.Graphics, new Rectangle(chkDisplayOption.Right, 
                    0, LegendGraphicWidth, Height));
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Updates controls based on the provided adapter.
        /// </summary>
        /// <param name="displayOptionAdapter"></param>
        public void Initialize(DisplayOptionAdapter displayOptionAdapter)
        {
            // Only the first adapter is bound. Later calls return without rebinding or resyncing
            // the check box.
            if(_Initialized)
            {
                return;
            }

            _Initialized = true;
            this._DisplayOptionAdapter = displayOptionAdapter;

            _DisplayOptionAdapter.CheckedChanged += RealTimeDisplayOptionAdapter_CheckedChanged;
            _DisplayOptionAdapter.EnabledChanged += RealTimeDisplayOptionAdapter_EnabledChanged;

            chkDisplayOption.Text = displayOptionAdapter.Text;
            // The handler is detached while the adapter's value is loaded, so loading it is not
            // written back to the adapter.
            chkDisplayOption.CheckedChanged -= chkDisplayOption_CheckedChanged;
            chkDisplayOption.Checked = displayOptionAdapter.Checked;
            chkDisplayOption.CheckedChanged += chkDisplayOption_CheckedChanged;
            chkDisplayOption.Enabled = displayOptionAdapter.Enabled;
            // Repaints so OnPaint can draw the swatch now that an adapter is set.
            this.Invalidate();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_DisplayOptionAdapter != null)
                {
                    // Handlers are removed before the adapter is disposed, so it holds no
                    // references back to this panel.
                    _DisplayOptionAdapter.CheckedChanged -= RealTimeDisplayOptionAdapter_CheckedChanged;
                    _DisplayOptionAdapter.EnabledChanged -= RealTimeDisplayOptionAdapter_EnabledChanged;
                    _DisplayOptionAdapter.Dispose();
                    _DisplayOptionAdapter = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Event Handlers

        private void RealTimeDisplayOptionAdapter_EnabledChanged(object sender, EventArgs e)
        {
            chkDisplayOption.Enabled = _DisplayOptionAdapter.Enabled;
        }

        /// <summary>
        /// Fires when the data changes and updates the display accordingly.
        /// </summary>
        private void RealTimeDisplayOptionAdapter_CheckedChanged(object sender, EventArgs e)
        {
            // Detaching stops this update from being echoed back into the adapter by the check box
            // handler.
            chkDisplayOption.CheckedChanged -= chkDisplayOption_CheckedChanged;
            chkDisplayOption.Checked = this._DisplayOptionAdapter.Checked;
            chkDisplayOption.CheckedChanged += chkDisplayOption_CheckedChanged;
        }

        /// <summary>
        /// Fires if the user changes whether or not the category is being
        /// turned on or off.  We forward the value to the underlying data.
        /// </summary>
        private void chkDisplayOption_CheckedChanged(object sender, EventArgs e)
        {
            // The adapter's handler is detached while the user's choice is pushed, so the
            // resulting CheckedChanged does not reset the check box.
            _DisplayOptionAdapter.CheckedChanged -= RealTimeDisplayOptionAdapter_CheckedChanged;
            this._DisplayOptionAdapter.Checked = chkDisplayOption.Checked;
            _DisplayOptionAdapter.CheckedChanged += RealTimeDisplayOptionAdapter_CheckedChanged;
        }

        /// <summary>
        /// Fires when the control is resized
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Keeps the LegendGraphicWidth strip free on the right for the swatch.
            chkDisplayOption.Width = this.Width - LegendGraphicWidth;
            base.OnSizeChanged(e);
        }

        #endregion

        #region Data

        private DisplayOptionAdapter _DisplayOptionAdapter = null;
        private bool _Initialized = false;
        private IContainer components;
        #endregion

        private void InitializeComponent()
        {
            this.chkDisplayOption = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.SuspendLayout();
            // 
            // chkDisplayOption
            // 
            this.chkDisplayOption.Dock = System.Windows.Forms.DockStyle.None;
            this.chkDisplayOption.Location = new System.Drawing.Point(0, 0);
            this.chkDisplayOption.Name = "chkDisplayOption";
            this.chkDisplayOption.Size = new System.Drawing.Size(215, 22);
            this.chkDisplayOption.TabIndex = 0;
            this.chkDisplayOption.Text = "checkBox1";
            this.chkDisplayOption.UseVisualStyleBackColor = true;
            this.chkDisplayOption.CheckedChanged += new System.EventHandler(this.chkDisplayOption_CheckedChanged);
            this.chkDisplayOption.AutoSize = false;
            this.chkDisplayOption.AutoEllipsis = true;
            // 
            // SingleRealTimeDisplayOptionPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.chkDisplayOption);
            this.DoubleBuffered = true;
            this.Name = "SingleRealTimeDisplayOptionPanel";
            this.Size = new System.Drawing.Size(270, 22);
            this.ResumeLayout(false);

        }
    }
}
