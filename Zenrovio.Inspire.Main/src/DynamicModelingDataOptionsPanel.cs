/*
 * Builds a one-row panel with a colour swatch, a "name (units)" title and twelve checkboxes, four
 * levels (soft, avg, loud, max) for each of left, right and both. Callers hand curves to the panel
 * through write-only properties, and each curve is stored in the Tag of its single-side checkbox.
 * Toggling a single-side box sets that curve's Visible flag. Toggling a "both" box copies its
 * state onto the two matching side boxes. Each side box stays disabled until a curve is assigned
 * to it, and each "both" box stays disabled until both of its sides have one.
 */
namespace Zenrovio.Inspire.Main
{
    using Zenrovio.Graphing.GraphControl;
    using Label = System.Windows.Forms.Label;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// User control for showing or hiding the left, right and both-side curves.
    /// </summary>
    public class DynamicModelingDataOptionsPanel : UserControl
    {
        #region Constructor
        /// <summary>
        /// Title shows as "name (units)", for example "Gain (dB)". All checkboxes start disabled
        /// until a curve is assigned to them.
        /// </summary>
        public DynamicModelingDataOptionsPanel(String name, String units, Color color)
        {
            // InitializeComponent must run first, because it creates every control that the
            // following lines dereference.
            InitializeComponent();
            // Concatenating a null string yields an empty string, so a null name with units "dB"
            // gives " (dB)" rather than an exception.
            this.lblTitle.Text = name + " (" + units +")";
            this.pnlColorSample.BackColor = color;


            // The chained assignment evaluates right to left, so all twelve boxes receive the same
            // false.
            this.chkRightMax.Enabled = this.chkRightLoud.Enabled = this.chkRightAvg.Enabled = this.chkRightSoft.Enabled = 
                this.chkLeftMax.Enabled = this.chkLeftLoud.Enabled = this.chkLeftAvg.Enabled = this.chkLeftSoft.Enabled = 
                this.chkBothMax.Enabled = this.chkBothLoud.Enabled = this.chkBothAvg.Enabled = this.chkBothSoft.Enabled = false;

            // Every single-side checkbox shares one handler that mirrors its Checked state onto
            // the Visible flag of the curve kept in its Tag.
            this.chkLeftSoft.CheckedChanged += new EventHandler(chk_CheckedChanged);
            this.chkLeftAvg.CheckedChanged += new EventHandler(chk_CheckedChanged);
            this.chkLeftLoud.CheckedChanged += new EventHandler(chk_CheckedChanged);
            this.chkLeftMax.CheckedChanged += new EventHandler(chk_CheckedChanged);

            // The right-side boxes use the same shared handler, so the handler tells the boxes
            // apart only through their Tag.
            this.chkRightSoft.CheckedChanged += new EventHandler(chk_CheckedChanged);
            this.chkRightAvg.CheckedChanged += new EventHandler(chk_CheckedChanged);
            this.chkRightLoud.CheckedChanged += new EventHandler(chk_CheckedChanged);
            this.chkRightMax.CheckedChanged += new EventHandler(chk_CheckedChanged);

            // Each "both" checkbox pushes its state onto the matching left and right checkboxes,
            // and those in turn update their curves.
            this.chkBothSoft.CheckedChanged += new EventHandler(chkBothSoft_CheckedChanged);
            this.chkBothAvg.CheckedChanged += new EventHandler(chkBothAvg_CheckedChanged);
            this.chkBothLoud.CheckedChanged += new EventHandler(chkBothLoud_CheckedChanged);
            this.chkBothMax.CheckedChanged += new EventHandler(chkBothMax_CheckedChanged);

            
        }
        #endregion Constructor

        /// <summary>
        /// The property is write-only, and the curve lives only in the checkbox Tag. Assigning
        /// again replaces the Tag, and the earlier curve no longer follows the box.
        /// </summary>
        public Curve LeftSoftCurve
        {
            set
            {
                // The Tag must be set before Checked, because checking raises CheckedChanged,
                // which reads the Tag to show the curve.
                this.chkLeftSoft.Tag = value;
                // Checked is set before Enabled because the assignment is right-associative, and
                // setting Checked in code works on a disabled box. A box that was unchecked fires
                // CheckedChanged here, which makes the new curve visible.
                this.chkLeftSoft.Enabled = this.chkLeftSoft.Checked = true;
                // The "both" box is enabled only once both sides have a curve for this level;
                // whichever side arrives second turns it on.
                if (this.chkRightSoft.Enabled)
                {
                    // Checking the "both" box runs its handler, which assigns true to the left and
                    // right boxes. Both are already checked, so no further events follow. Example:
                    // LeftSoftCurve is set first, RightSoftCurve is still disabled, and "both"
                    // stays off. Then RightSoftCurve is set, sees left enabled, and turns "both"
                    // on.
                    this.chkBothSoft.Enabled = this.chkBothSoft.Checked = true;
                }
            }
        }

        /// <summary>
        /// Same pattern for the avg level, paired with chkRightAvg.
        /// </summary>
        public Curve LeftAvgCurve
        {
            set
            {
                this.chkLeftAvg.Tag = value;
                this.chkLeftAvg.Enabled = this.chkLeftAvg.Checked = true;
                if (this.chkRightAvg.Enabled)
                {
                    this.chkBothAvg.Enabled = this.chkBothAvg.Checked = true;
                }
            }
        }

        /// <summary>
        /// Same pattern for the loud level, paired with chkRightLoud.
        /// </summary>
        public Curve LeftLoudCurve
        {
            set
            {
                this.chkLeftLoud.Tag = value;
                this.chkLeftLoud.Enabled = this.chkLeftLoud.Checked = true;
                if (this.chkRightLoud.Enabled)
                {
                    this.chkBothLoud.Enabled = this.chkBothLoud.Checked = true;
                }
            }
        }

        /// <summary>
        /// Same pattern for the max level, paired with chkRightMax.
        /// </summary>
        public Curve LeftMaxCurve
        {
            set
            {
                this.chkLeftMax.Tag = value;
                this.chkLeftMax.Enabled = this.chkLeftMax.Checked = true;
                if (this.chkRightMax.Enabled)
                {
                    this.chkBothMax.Enabled = this.chkBothMax.Checked = true;
                }
            }
        }
        
        /// <summary>
        /// Mirror of LeftSoftCurve; the "both" box is enabled here when the left side already has a
        /// curve.
        /// </summary>
        public Curve RightSoftCurve
        {
            set
            {
                this.chkRightSoft.Tag = value;
                // Same ordering rule as the left setters: assign the Tag first so the check event
                // finds the curve.
                this.chkRightSoft.Enabled = this.chkRightSoft.Checked = true;
                if (this.chkLeftSoft.Enabled)
                {
                    this.chkBothSoft.Enabled = this.chkBothSoft.Checked = true;
                }
            }
        }

        /// <summary>
        /// Mirror of LeftAvgCurve, checking chkLeftAvg before enabling chkBothAvg.
        /// </summary>
        public Curve RightAvgCurve
        {
            set
            {
                this.chkRightAvg.Tag = value;
                this.chkRightAvg.Enabled = this.chkRightAvg.Checked = true;
                if (this.chkLeftAvg.Enabled)
                {
                    this.chkBothAvg.Enabled = this.chkBothAvg.Checked = true;
                }
            }
        }

        /// <summary>
        /// Mirror of LeftLoudCurve, checking chkLeftLoud before enabling chkBothLoud.
        /// </summary>
        public Curve RightLoudCurve
        {
            set
            {
                this.chkRightLoud.Tag = value;
                this.chkRightLoud.Enabled = this.chkRightLoud.Checked = true;
                if (this.chkLeftLoud.Enabled)
                {
                    this.chkBothLoud.Enabled = this.chkBothLoud.Checked = true;
                }
            }
        }

        /// <summary>
        /// Mirror of LeftMaxCurve, checking chkLeftMax before enabling chkBothMax.
        /// </summary>
        public Curve RightMaxCurve
        {
            set
            {
                this.chkRightMax.Tag = value;
                this.chkRightMax.Enabled = this.chkRightMax.Checked = true;
                if (this.chkLeftMax.Enabled)
                {
                    this.chkBothMax.Enabled = this.chkBothMax.Checked = true;
                }
            }
        }

        #region Event Handling

        #region General checkbox event handling

        /// <summary>
        /// Shared by all eight single-side boxes. It never touches the "both" boxes, so a change on
        /// one side does not flow back to them.
        /// </summary>
        void chk_CheckedChanged(object sender, EventArgs e)
        {
            if (sender != null && sender is CheckBox)
            {
                CheckBox chk = sender as CheckBox;
                // Checkboxes with no curve assigned are ignored, so toggling an empty slot changes
                // nothing.
                if (chk.Tag is Curve)
                {
                    Curve relatedCurve = chk.Tag as Curve;
                    
                    if (relatedCurve != null)
                    {
                        // Visible tracks Checked directly, so the curve's visibility always equals
                        // the box state at the moment of the last change.
                        relatedCurve.Visible = chk.Checked;
                    }
                }
            }
        }
        
        #endregion General checkbox event handling

        #region Both checkbox event handling

        /// <summary>
        /// The sync runs one way only. Example: all soft boxes are checked and the user unchecks
        /// left. "Both" stays checked. Unchecking "both" then sets right to false, which hides the
        /// right curve, while left raises no event because it is already false.
        /// </summary>
        private void chkBothSoft_CheckedChanged(object sender, EventArgs e)
        {
            // Assigning the same value to a box that is already in that state raises no event, so
            // only sides that actually change update their curves.
            this.chkLeftSoft.Checked = this.chkRightSoft.Checked = this.chkBothSoft.Checked;
        }

        /// <summary>
        /// Same one-way sync for the avg level.
        /// </summary>
        private void chkBothAvg_CheckedChanged(object sender, EventArgs e)
        {
            this.chkLeftAvg.Checked = this.chkRightAvg.Checked = this.chkBothAvg.Checked;
        }

        /// <summary>
        /// Same one-way sync for the loud level.
        /// </summary>
        private void chkBothLoud_CheckedChanged(object sender, EventArgs e)
        {
            this.chkLeftLoud.Checked = this.chkRightLoud.Checked = this.chkBothLoud.Checked;
        }

        /// <summary>
        /// Same one-way sync for the max level.
        /// </summary>
        private void chkBothMax_CheckedChanged(object sender, EventArgs e)
        {
            this.chkLeftMax.Checked = this.chkRightMax.Checked = this.chkBothMax.Checked;
        }

        #endregion Both checkbox event handling

        #endregion Event Handling

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null and this branch is
            // skipped unless something else fills it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The base call disposes the child controls added to Controls. The curves held in the
            // Tags are not disposed here.
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region InitializeComponent

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkRightSoft = new System.Windows.Forms.CheckBox();
            this.chkRightAvg = new System.Windows.Forms.CheckBox();
            this.chkRightLoud = new System.Windows.Forms.CheckBox();
            this.chkRightMax = new System.Windows.Forms.CheckBox();
            this.chkBothMax = new System.Windows.Forms.CheckBox();
            this.chkBothLoud = new System.Windows.Forms.CheckBox();
            this.chkBothAvg = new System.Windows.Forms.CheckBox();
            this.chkBothSoft = new System.Windows.Forms.CheckBox();
            this.chkLeftMax = new System.Windows.Forms.CheckBox();
            this.chkLeftLoud = new System.Windows.Forms.CheckBox();
            this.chkLeftAvg = new System.Windows.Forms.CheckBox();
            this.chkLeftSoft = new System.Windows.Forms.CheckBox();
            this.pnlColorSample = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // chkRightSoft
            // 
            this.chkRightSoft.AutoSize = true;
            this.chkRightSoft.Location = new System.Drawing.Point(259, 8);
            this.chkRightSoft.Name = "chkRightSoft";
            this.chkRightSoft.Size = new System.Drawing.Size(15, 14);
            this.chkRightSoft.TabIndex = 0;
            this.chkRightSoft.UseVisualStyleBackColor = true;
            // 
            // chkRightAvg
            // 
            this.chkRightAvg.AutoSize = true;
            this.chkRightAvg.Location = new System.Drawing.Point(276, 8);
            this.chkRightAvg.Name = "chkRightAvg";
            this.chkRightAvg.Size = new System.Drawing.Size(15, 14);
            this.chkRightAvg.TabIndex = 1;
            this.chkRightAvg.UseVisualStyleBackColor = true;
            // 
            // chkRightLoud
            // 
            this.chkRightLoud.AutoSize = true;
            this.chkRightLoud.Location = new System.Drawing.Point(293, 8);
            this.chkRightLoud.Name = "chkRightLoud";
            this.chkRightLoud.Size = new System.Drawing.Size(15, 14);
            this.chkRightLoud.TabIndex = 2;
            this.chkRightLoud.UseVisualStyleBackColor = true;
            // 
            // chkRightMax
            // 
            this.chkRightMax.AutoSize = true;
            this.chkRightMax.Location = new System.Drawing.Point(310, 8);
            this.chkRightMax.Name = "chkRightMax";
            this.chkRightMax.Size = new System.Drawing.Size(15, 14);
            this.chkRightMax.TabIndex = 3;
            this.chkRightMax.UseVisualStyleBackColor = true;
            // 
            // chkBothMax
            // 
            this.chkBothMax.AutoSize = true;
            this.chkBothMax.Location = new System.Drawing.Point(392, 8);
            this.chkBothMax.Name = "chkBothMax";
            this.chkBothMax.Size = new System.Drawing.Size(15, 14);
            this.chkBothMax.TabIndex = 7;
            this.chkBothMax.UseVisualStyleBackColor = true;
            // 
            // chkBothLoud
            // 
            this.chkBothLoud.AutoSize = true;
            this.chkBothLoud.Location = new System.Drawing.Point(375, 8);
            this.chkBothLoud.Name = "chkBothLoud";
            this.chkBothLoud.Size = new System.Drawing.Size(15, 14);
            this.chkBothLoud.TabIndex = 6;
            this.chkBothLoud.UseVisualStyleBackColor = true;
            // 
            // chkBothAvg
            // 
            this.chkBothAvg.AutoSize = true;
            this.chkBothAvg.Location = new System.Drawing.Point(358, 8);
            this.chkBothAvg.Name = "chkBothAvg";
            this.chkBothAvg.Size = new System.Drawing.Size(15, 14);
            this.chkBothAvg.TabIndex = 5;
            this.chkBothAvg.UseVisualStyleBackColor = true;
            // 
            // chkBothSoft
            // 
            this.chkBothSoft.AutoSize = true;
            this.chkBothSoft.Location = new System.Drawing.Point(341, 8);
            this.chkBothSoft.Name = "chkBothSoft";
            this.chkBothSoft.Size = new System.Drawing.Size(15, 14);
            this.chkBothSoft.TabIndex = 4;
            this.chkBothSoft.UseVisualStyleBackColor = true;
            // 
            // chkLeftMax
            // 
            this.chkLeftMax.AutoSize = true;
            this.chkLeftMax.Location = new System.Drawing.Point(474, 8);
            this.chkLeftMax.Name = "chkLeftMax";
            this.chkLeftMax.Size = new System.Drawing.Size(15, 14);
            this.chkLeftMax.TabIndex = 11;
            this.chkLeftMax.UseVisualStyleBackColor = true;
            // 
            // chkLeftLoud
            // 
            this.chkLeftLoud.AutoSize = true;
            this.chkLeftLoud.Location = new System.Drawing.Point(457, 8);
            this.chkLeftLoud.Name = "chkLeftLoud";
            this.chkLeftLoud.Size = new System.Drawing.Size(15, 14);
            this.chkLeftLoud.TabIndex = 10;
            this.chkLeftLoud.UseVisualStyleBackColor = true;
            // 
            // chkLeftAvg
            // 
            this.chkLeftAvg.AutoSize = true;
            this.chkLeftAvg.Location = new System.Drawing.Point(440, 8);
            this.chkLeftAvg.Name = "chkLeftAvg";
            this.chkLeftAvg.Size = new System.Drawing.Size(15, 14);
            this.chkLeftAvg.TabIndex = 9;
            this.chkLeftAvg.UseVisualStyleBackColor = true;
            // 
            // chkLeftSoft
            // 
            this.chkLeftSoft.AutoSize = true;
            this.chkLeftSoft.Location = new System.Drawing.Point(423, 8);
            this.chkLeftSoft.Name = "chkLeftSoft";
            this.chkLeftSoft.Size = new System.Drawing.Size(15, 14);
            this.chkLeftSoft.TabIndex = 8;
            this.chkLeftSoft.UseVisualStyleBackColor = true;
            // 
            // pnlColorSample
            // 
            this.pnlColorSample.BackColor = System.Drawing.Color.White;
            this.pnlColorSample.Location = new System.Drawing.Point(12, 8);
            this.pnlColorSample.Name = "pnlColorSample";
            this.pnlColorSample.Size = new System.Drawing.Size(15, 15);
            this.pnlColorSample.TabIndex = 13;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(32, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(39, 13);
            this.lblTitle.TabIndex = 12;
            this.lblTitle.Text = "[name]";
            // 
            // DynamicModelingDataOptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlColorSample);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.chkLeftMax);
            this.Controls.Add(this.chkLeftLoud);
            this.Controls.Add(this.chkLeftAvg);
            this.Controls.Add(this.chkLeftSoft);
            this.Controls.Add(this.chkBothMax);
            this.Controls.Add(this.chkBothLoud);
            this.Controls.Add(this.chkBothAvg);
            this.Controls.Add(this.chkBothSoft);
            this.Controls.Add(this.chkRightMax);
            this.Controls.Add(this.chkRightLoud);
            this.Controls.Add(this.chkRightAvg);
            this.Controls.Add(this.chkRightSoft);
            this.Name = "DynamicModelingDataOptionsPanel";
            this.Size = new System.Drawing.Size(510, 30);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion InitializeComponent

        #region Member vars
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The twelve boxes are laid out left to right on screen as right, both, left, at x
        /// 259–325, 341–407 and 423–489, with tab order 0–11 in that order.
        /// </summary>
        private CheckBox chkRightSoft;
        private CheckBox chkRightAvg;
        private CheckBox chkRightLoud;
        private CheckBox chkRightMax;
        private CheckBox chkBothMax;
        private CheckBox chkBothLoud;
        private CheckBox chkBothAvg;
        private CheckBox chkBothSoft;
        private CheckBox chkLeftMax;
        private CheckBox chkLeftLoud;
        private CheckBox chkLeftAvg;
        private CheckBox chkLeftSoft;
        /// <summary>
        /// The swatch shows the colour passed to the constructor; its designer default of white is
        /// overwritten there.
        /// </summary>
        private Panel pnlColorSample;
        private Label lblTitle;
        #endregion Member vars

    }
}
