namespace Zenrovio.Inspire.TechnicalToolbox
{
    partial class AudiologyPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.scGridSplitter = new System.Windows.Forms.SplitContainer();
            this.scRightLog = new System.Windows.Forms.SplitContainer();
            this.dgvRightGrid = new System.Windows.Forms.DataGridView();
            this.chkRightShowChanges = new System.Windows.Forms.CheckBox();
            this.lblRightFilter = new System.Windows.Forms.Label();
            this.txtRightFilter = new System.Windows.Forms.TextBox();
            this.cboRight = new System.Windows.Forms.ComboBox();
            this.txtRightLogBox = new System.Windows.Forms.TextBox();
            this.btnRightClearLogWindow = new System.Windows.Forms.Button();
            this.scLeftLog = new System.Windows.Forms.SplitContainer();
            this.dgvLeftGrid = new System.Windows.Forms.DataGridView();
            this.chkLeftShowChanges = new System.Windows.Forms.CheckBox();
            this.lblLeftFilter = new System.Windows.Forms.Label();
            this.txtLeftFilter = new System.Windows.Forms.TextBox();
            this.cboLeft = new System.Windows.Forms.ComboBox();
            this.txtLeftLogBox = new System.Windows.Forms.TextBox();
            this.btnLeftClearLogWindow = new System.Windows.Forms.Button();
            this.cbEnableLogRight = new System.Windows.Forms.CheckBox();
            this.cbEnableLogLeft = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.scGridSplitter)).BeginInit();
            this.scGridSplitter.Panel1.SuspendLayout();
            this.scGridSplitter.Panel2.SuspendLayout();
            this.scGridSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scRightLog)).BeginInit();
            this.scRightLog.Panel1.SuspendLayout();
            this.scRightLog.Panel2.SuspendLayout();
            this.scRightLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRightGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.scLeftLog)).BeginInit();
            this.scLeftLog.Panel1.SuspendLayout();
            this.scLeftLog.Panel2.SuspendLayout();
            this.scLeftLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLeftGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // scGridSplitter
            // 
            this.scGridSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scGridSplitter.Location = new System.Drawing.Point(0, 0);
            this.scGridSplitter.Name = "scGridSplitter";
            // 
            // scGridSplitter.Panel1
            // 
            this.scGridSplitter.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(230)))));
            this.scGridSplitter.Panel1.Controls.Add(this.scRightLog);
            // 
            // scGridSplitter.Panel2
            // 
            this.scGridSplitter.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(253)))));
            this.scGridSplitter.Panel2.Controls.Add(this.scLeftLog);
            this.scGridSplitter.Size = new System.Drawing.Size(915, 615);
            this.scGridSplitter.SplitterDistance = 464;
            this.scGridSplitter.TabIndex = 0;
            // 
            // scRightLog
            // 
            this.scRightLog.BackColor = System.Drawing.Color.Red;
            this.scRightLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scRightLog.Location = new System.Drawing.Point(0, 0);
            this.scRightLog.Name = "scRightLog";
            this.scRightLog.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // scRightLog.Panel1
            // 
            this.scRightLog.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(230)))));
            this.scRightLog.Panel1.Controls.Add(this.dgvRightGrid);
            this.scRightLog.Panel1.Controls.Add(this.chkRightShowChanges);
            this.scRightLog.Panel1.Controls.Add(this.lblRightFilter);
            this.scRightLog.Panel1.Controls.Add(this.txtRightFilter);
            this.scRightLog.Panel1.Controls.Add(this.cboRight);
            // 
            // scRightLog.Panel2
            // 
            this.scRightLog.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(230)))));
            this.scRightLog.Panel2.Controls.Add(this.cbEnableLogRight);
            this.scRightLog.Panel2.Controls.Add(this.txtRightLogBox);
            this.scRightLog.Panel2.Controls.Add(this.btnRightClearLogWindow);
            this.scRightLog.Size = new System.Drawing.Size(464, 615);
            this.scRightLog.SplitterDistance = 450;
            this.scRightLog.TabIndex = 0;
            // 
            // dgvRightGrid
            // 
            this.dgvRightGrid.AllowUserToAddRows = false;
            this.dgvRightGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvRightGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvRightGrid.Location = new System.Drawing.Point(3, 84);
            this.dgvRightGrid.Name = "dgvRightGrid";
            this.dgvRightGrid.Size = new System.Drawing.Size(457, 363);
            this.dgvRightGrid.TabIndex = 4;
            this.dgvRightGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvRightGrid_CellMouseClick);
            // 
            // chkRightShowChanges
            // 
            this.chkRightShowChanges.AutoSize = true;
            this.chkRightShowChanges.Location = new System.Drawing.Point(3, 61);
            this.chkRightShowChanges.Name = "chkRightShowChanges";
            this.chkRightShowChanges.Size = new System.Drawing.Size(122, 17);
            this.chkRightShowChanges.TabIndex = 3;
            this.chkRightShowChanges.Text = "Show Only Changes";
            this.chkRightShowChanges.UseVisualStyleBackColor = true;
            this.chkRightShowChanges.CheckedChanged += new System.EventHandler(this.chkRightShowChanges_CheckedChanged);
            // 
            // lblRightFilter
            // 
            this.lblRightFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRightFilter.AutoSize = true;
            this.lblRightFilter.Location = new System.Drawing.Point(231, 36);
            this.lblRightFilter.Name = "lblRightFilter";
            this.lblRightFilter.Size = new System.Drawing.Size(62, 13);
            this.lblRightFilter.TabIndex = 2;
            this.lblRightFilter.Text = "Filter Value:";
            // 
            // txtRightFilter
            // 
            this.txtRightFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRightFilter.Location = new System.Drawing.Point(299, 32);
            this.txtRightFilter.Name = "txtRightFilter";
            this.txtRightFilter.Size = new System.Drawing.Size(161, 20);
            this.txtRightFilter.TabIndex = 1;
            this.txtRightFilter.TextChanged += new System.EventHandler(this.txtRightFilter_TextChanged);
            // 
            // cboRight
            // 
            this.cboRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cboRight.FormattingEnabled = true;
            this.cboRight.Location = new System.Drawing.Point(299, 4);
            this.cboRight.Name = "cboRight";
            this.cboRight.Size = new System.Drawing.Size(162, 21);
            this.cboRight.TabIndex = 0;
            // 
            // txtRightLogBox
            // 
            this.txtRightLogBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRightLogBox.Location = new System.Drawing.Point(3, 32);
            this.txtRightLogBox.Multiline = true;
            this.txtRightLogBox.Name = "txtRightLogBox";
            this.txtRightLogBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtRightLogBox.Size = new System.Drawing.Size(457, 126);
            this.txtRightLogBox.TabIndex = 1;
            this.txtRightLogBox.WordWrap = false;
            // 
            // btnRightClearLogWindow
            // 
            this.btnRightClearLogWindow.Location = new System.Drawing.Point(3, 3);
            this.btnRightClearLogWindow.Name = "btnRightClearLogWindow";
            this.btnRightClearLogWindow.Size = new System.Drawing.Size(75, 23);
            this.btnRightClearLogWindow.TabIndex = 0;
            this.btnRightClearLogWindow.Text = "Clear";
            this.btnRightClearLogWindow.UseVisualStyleBackColor = true;
            this.btnRightClearLogWindow.Click += new System.EventHandler(this.btnRightClearLogWindow_Click);
            // 
            // scLeftLog
            // 
            this.scLeftLog.BackColor = System.Drawing.Color.Blue;
            this.scLeftLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scLeftLog.Location = new System.Drawing.Point(0, 0);
            this.scLeftLog.Name = "scLeftLog";
            this.scLeftLog.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // scLeftLog.Panel1
            // 
            this.scLeftLog.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(253)))));
            this.scLeftLog.Panel1.Controls.Add(this.dgvLeftGrid);
            this.scLeftLog.Panel1.Controls.Add(this.chkLeftShowChanges);
            this.scLeftLog.Panel1.Controls.Add(this.lblLeftFilter);
            this.scLeftLog.Panel1.Controls.Add(this.txtLeftFilter);
            this.scLeftLog.Panel1.Controls.Add(this.cboLeft);
            // 
            // scLeftLog.Panel2
            // 
            this.scLeftLog.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(253)))));
            this.scLeftLog.Panel2.Controls.Add(this.cbEnableLogLeft);
            this.scLeftLog.Panel2.Controls.Add(this.txtLeftLogBox);
            this.scLeftLog.Panel2.Controls.Add(this.btnLeftClearLogWindow);
            this.scLeftLog.Size = new System.Drawing.Size(447, 615);
            this.scLeftLog.SplitterDistance = 450;
            this.scLeftLog.TabIndex = 0;
            // 
            // dgvLeftGrid
            // 
            this.dgvLeftGrid.AllowUserToAddRows = false;
            this.dgvLeftGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvLeftGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvLeftGrid.Location = new System.Drawing.Point(3, 84);
            this.dgvLeftGrid.Name = "dgvLeftGrid";
            this.dgvLeftGrid.Size = new System.Drawing.Size(440, 363);
            this.dgvLeftGrid.TabIndex = 5;
            this.dgvLeftGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvLeftGrid_CellMouseClick);
            // 
            // chkLeftShowChanges
            // 
            this.chkLeftShowChanges.AutoSize = true;
            this.chkLeftShowChanges.Location = new System.Drawing.Point(3, 61);
            this.chkLeftShowChanges.Name = "chkLeftShowChanges";
            this.chkLeftShowChanges.Size = new System.Drawing.Size(122, 17);
            this.chkLeftShowChanges.TabIndex = 4;
            this.chkLeftShowChanges.Text = "Show Only Changes";
            this.chkLeftShowChanges.UseVisualStyleBackColor = true;
            this.chkLeftShowChanges.CheckedChanged += new System.EventHandler(this.chkLeftShowChanges_CheckedChanged);
            // 
            // lblLeftFilter
            // 
            this.lblLeftFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLeftFilter.AutoSize = true;
            this.lblLeftFilter.Location = new System.Drawing.Point(214, 36);
            this.lblLeftFilter.Name = "lblLeftFilter";
            this.lblLeftFilter.Size = new System.Drawing.Size(62, 13);
            this.lblLeftFilter.TabIndex = 3;
            this.lblLeftFilter.Text = "Filter Value:";
            // 
            // txtLeftFilter
            // 
            this.txtLeftFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLeftFilter.Location = new System.Drawing.Point(282, 32);
            this.txtLeftFilter.Name = "txtLeftFilter";
            this.txtLeftFilter.Size = new System.Drawing.Size(161, 20);
            this.txtLeftFilter.TabIndex = 2;
            this.txtLeftFilter.TextChanged += new System.EventHandler(this.txtLeftFilter_TextChanged);
            // 
            // cboLeft
            // 
            this.cboLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cboLeft.FormattingEnabled = true;
            this.cboLeft.Location = new System.Drawing.Point(282, 4);
            this.cboLeft.Name = "cboLeft";
            this.cboLeft.Size = new System.Drawing.Size(162, 21);
            this.cboLeft.TabIndex = 0;
            // 
            // txtLeftLogBox
            // 
            this.txtLeftLogBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLeftLogBox.Location = new System.Drawing.Point(3, 32);
            this.txtLeftLogBox.Multiline = true;
            this.txtLeftLogBox.Name = "txtLeftLogBox";
            this.txtLeftLogBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLeftLogBox.Size = new System.Drawing.Size(440, 126);
            this.txtLeftLogBox.TabIndex = 2;
            this.txtLeftLogBox.WordWrap = false;
            // 
            // btnLeftClearLogWindow
            // 
            this.btnLeftClearLogWindow.Location = new System.Drawing.Point(3, 3);
            this.btnLeftClearLogWindow.Name = "btnLeftClearLogWindow";
            this.btnLeftClearLogWindow.Size = new System.Drawing.Size(75, 23);
            this.btnLeftClearLogWindow.TabIndex = 1;
            this.btnLeftClearLogWindow.Text = "Clear";
            this.btnLeftClearLogWindow.UseVisualStyleBackColor = true;
            this.btnLeftClearLogWindow.Click += new System.EventHandler(this.btnLeftClearLogWindow_Click);
            // 
            // cbEnableLogRight
            // 
            this.cbEnableLogRight.AutoSize = true;
            this.cbEnableLogRight.Location = new System.Drawing.Point(84, 9);
            this.cbEnableLogRight.Name = "cbEnableLogRight";
            this.cbEnableLogRight.Size = new System.Drawing.Size(140, 17);
            this.cbEnableLogRight.TabIndex = 5;
            this.cbEnableLogRight.Text = "Enable Position Logging";
            this.cbEnableLogRight.UseVisualStyleBackColor = true;
            // 
            // cbEnableLogLeft
            // 
            this.cbEnableLogLeft.AutoSize = true;
            this.cbEnableLogLeft.Location = new System.Drawing.Point(84, 9);
            this.cbEnableLogLeft.Name = "cbEnableLogLeft";
            this.cbEnableLogLeft.Size = new System.Drawing.Size(140, 17);
            this.cbEnableLogLeft.TabIndex = 6;
            this.cbEnableLogLeft.Text = "Enable Position Logging";
            this.cbEnableLogLeft.UseVisualStyleBackColor = true;
            // 
            // AudiologyPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.scGridSplitter);
            this.Name = "AudiologyPanel";
            this.Size = new System.Drawing.Size(915, 615);
            this.scGridSplitter.Panel1.ResumeLayout(false);
            this.scGridSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scGridSplitter)).EndInit();
            this.scGridSplitter.ResumeLayout(false);
            this.scRightLog.Panel1.ResumeLayout(false);
            this.scRightLog.Panel1.PerformLayout();
            this.scRightLog.Panel2.ResumeLayout(false);
            this.scRightLog.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scRightLog)).EndInit();
            this.scRightLog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRightGrid)).EndInit();
            this.scLeftLog.Panel1.ResumeLayout(false);
            this.scLeftLog.Panel1.PerformLayout();
            this.scLeftLog.Panel2.ResumeLayout(false);
            this.scLeftLog.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scLeftLog)).EndInit();
            this.scLeftLog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvLeftGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion


        private System.Windows.Forms.SplitContainer scGridSplitter;
        private System.Windows.Forms.SplitContainer scRightLog;
        private System.Windows.Forms.SplitContainer scLeftLog;
        private System.Windows.Forms.ComboBox cboRight;
        private System.Windows.Forms.ComboBox cboLeft;
        private System.Windows.Forms.DataGridView dgvRightGrid;
        private System.Windows.Forms.CheckBox chkRightShowChanges;
        private System.Windows.Forms.Label lblRightFilter;
        private System.Windows.Forms.TextBox txtRightFilter;
        private System.Windows.Forms.CheckBox chkLeftShowChanges;
        private System.Windows.Forms.Label lblLeftFilter;
        private System.Windows.Forms.TextBox txtLeftFilter;
        private System.Windows.Forms.DataGridView dgvLeftGrid;
        private System.Windows.Forms.Button btnRightClearLogWindow;
        private System.Windows.Forms.TextBox txtRightLogBox;
        private System.Windows.Forms.TextBox txtLeftLogBox;
        private System.Windows.Forms.Button btnLeftClearLogWindow;
        private System.Windows.Forms.CheckBox cbEnableLogRight;
        private System.Windows.Forms.CheckBox cbEnableLogLeft;
    }
}
