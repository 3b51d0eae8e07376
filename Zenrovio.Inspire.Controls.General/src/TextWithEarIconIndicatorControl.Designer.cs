namespace Zenrovio.Inspire.Controls.General
{
	partial class TextWithEarIconIndicatorControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing ) {
            if (disposing && (components != null))
            {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.IndicatorLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.BinauralSideImagePictureBox = new System.Windows.Forms.PictureBox();
            this.RightSideImagePictureBox = new System.Windows.Forms.PictureBox();
            this.LeftSideImagePictureBox = new System.Windows.Forms.PictureBox();
            this.BinauralSideStatusLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.RightSideStatusLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.LeftSideStatusLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.IndicatorLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BinauralSideImagePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RightSideImagePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftSideImagePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // IndicatorLayoutPanel
            // 
            this.IndicatorLayoutPanel.AutoSize = true;
            this.IndicatorLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.IndicatorLayoutPanel.ColumnCount = 2;
            this.IndicatorLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.IndicatorLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.IndicatorLayoutPanel.Controls.Add(this.BinauralSideImagePictureBox, 0, 0);
            this.IndicatorLayoutPanel.Controls.Add(this.RightSideImagePictureBox, 0, 1);
            this.IndicatorLayoutPanel.Controls.Add(this.LeftSideImagePictureBox, 0, 2);
            this.IndicatorLayoutPanel.Controls.Add(this.BinauralSideStatusLabel, 1, 0);
            this.IndicatorLayoutPanel.Controls.Add(this.RightSideStatusLabel, 1, 1);
            this.IndicatorLayoutPanel.Controls.Add(this.LeftSideStatusLabel, 1, 2);
            this.IndicatorLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.IndicatorLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.IndicatorLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.IndicatorLayoutPanel.Name = "IndicatorLayoutPanel";
            this.IndicatorLayoutPanel.RowCount = 3;
            this.IndicatorLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.IndicatorLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.IndicatorLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.IndicatorLayoutPanel.Size = new System.Drawing.Size(82, 16);
            this.IndicatorLayoutPanel.TabIndex = 1;
            // 
            // BinauralSideImagePictureBox
            // 
            this.BinauralSideImagePictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.BinauralSideImagePictureBox.Location = new System.Drawing.Point(0, 0);
            this.BinauralSideImagePictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.BinauralSideImagePictureBox.Name = "BinauralSideImagePictureBox";
            this.BinauralSideImagePictureBox.Size = new System.Drawing.Size(16, 16);
            this.BinauralSideImagePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.BinauralSideImagePictureBox.TabIndex = 0;
            this.BinauralSideImagePictureBox.TabStop = false;
            // 
            // RightSideImagePictureBox
            // 
            this.RightSideImagePictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.RightSideImagePictureBox.Location = new System.Drawing.Point(0, 0);
            this.RightSideImagePictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.RightSideImagePictureBox.Name = "RightSideImagePictureBox";
            this.RightSideImagePictureBox.Size = new System.Drawing.Size(16, 16);
            this.RightSideImagePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.RightSideImagePictureBox.TabIndex = 2;
            this.RightSideImagePictureBox.TabStop = false;
            // 
            // LeftSideImagePictureBox
            // 
            this.LeftSideImagePictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.LeftSideImagePictureBox.Location = new System.Drawing.Point(16, 0);
            this.LeftSideImagePictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.LeftSideImagePictureBox.Name = "LeftSideImagePictureBox";
            this.LeftSideImagePictureBox.Size = new System.Drawing.Size(16, 16);
            this.LeftSideImagePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.LeftSideImagePictureBox.TabIndex = 4;
            this.LeftSideImagePictureBox.TabStop = false;
            // 
            // BinauralSideStatusLabel
            // 
            this.BinauralSideStatusLabel.AutoSize = true;
            this.BinauralSideStatusLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.BinauralSideStatusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BinauralSideStatusLabel.HighlightBackColor = System.Drawing.Color.White;
            this.BinauralSideStatusLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.BinauralSideStatusLabel.HighlightText = false;
            this.BinauralSideStatusLabel.Location = new System.Drawing.Point(32, 0);
            this.BinauralSideStatusLabel.Margin = new System.Windows.Forms.Padding(0);
            this.BinauralSideStatusLabel.Name = "BinauralSideStatusLabel";
            this.BinauralSideStatusLabel.Size = new System.Drawing.Size(50, 16);
            this.BinauralSideStatusLabel.TabIndex = 1;
            this.BinauralSideStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RightSideStatusLabel
            // 
            this.RightSideStatusLabel.AutoSize = true;
            this.RightSideStatusLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.RightSideStatusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RightSideStatusLabel.HighlightBackColor = System.Drawing.Color.White;
            this.RightSideStatusLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.RightSideStatusLabel.HighlightText = false;
            this.RightSideStatusLabel.Location = new System.Drawing.Point(32, 0);
            this.RightSideStatusLabel.Margin = new System.Windows.Forms.Padding(0);
            this.RightSideStatusLabel.Name = "RightSideStatusLabel";
            this.RightSideStatusLabel.Size = new System.Drawing.Size(50, 16);
            this.RightSideStatusLabel.TabIndex = 3;
            this.RightSideStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LeftSideStatusLabel
            // 
            this.LeftSideStatusLabel.AutoSize = true;
            this.LeftSideStatusLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.LeftSideStatusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LeftSideStatusLabel.HighlightBackColor = System.Drawing.Color.White;
            this.LeftSideStatusLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.LeftSideStatusLabel.HighlightText = false;
            this.LeftSideStatusLabel.Location = new System.Drawing.Point(32, 0);
            this.LeftSideStatusLabel.Margin = new System.Windows.Forms.Padding(0);
            this.LeftSideStatusLabel.Name = "LeftSideStatusLabel";
            this.LeftSideStatusLabel.Size = new System.Drawing.Size(50, 16);
            this.LeftSideStatusLabel.TabIndex = 5;
            this.LeftSideStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TextWithEarIconIndicatorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.IndicatorLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TextWithEarIconIndicatorControl";
            this.Size = new System.Drawing.Size(82, 16);
            this.IndicatorLayoutPanel.ResumeLayout(false);
            this.IndicatorLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BinauralSideImagePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RightSideImagePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftSideImagePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

        /// <summary>
        /// Table layout which hold the indictor images and actual status labels
        /// </summary>
        private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel IndicatorLayoutPanel;

        /// <summary>
        /// The picture box to hold the binaural indicator image
        /// </summary>
        private System.Windows.Forms.PictureBox BinauralSideImagePictureBox;

        /// <summary>
        /// The picture box to hold the Right side indicator image
        /// </summary>
        private System.Windows.Forms.PictureBox RightSideImagePictureBox;

        /// <summary>
        /// The picture box to hold the Left side side indicator image
        /// </summary>
        private System.Windows.Forms.PictureBox LeftSideImagePictureBox;

        /// <summary>
        /// The actual binaural side control which holds the binaural text followed by ON status
        /// </summary>
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel BinauralSideStatusLabel;

        /// <summary>
        /// The actual Right side control which holds the Right text followed by ON status
        /// </summary>
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel RightSideStatusLabel;

        /// <summary>
        /// The actual Left side control which holds the Left text followed by ON status
        /// </summary>
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel LeftSideStatusLabel;
    }
}
