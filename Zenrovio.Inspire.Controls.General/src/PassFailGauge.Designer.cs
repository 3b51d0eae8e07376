namespace Zenrovio.Inspire.Controls.General
{
	partial class PassFailGauge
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PassFailGauge));
            Dundas.Gauges.WinControl.LinearGauge linearGauge1 = new Dundas.Gauges.WinControl.LinearGauge();
            Dundas.Gauges.WinControl.LinearPointer linearPointer1 = new Dundas.Gauges.WinControl.LinearPointer();
            Dundas.Gauges.WinControl.LinearRange linearRange1 = new Dundas.Gauges.WinControl.LinearRange();
            Dundas.Gauges.WinControl.LinearRange linearRange2 = new Dundas.Gauges.WinControl.LinearRange();
            Dundas.Gauges.WinControl.LinearRange linearRange3 = new Dundas.Gauges.WinControl.LinearRange();
            Dundas.Gauges.WinControl.LinearScale linearScale1 = new Dundas.Gauges.WinControl.LinearScale();
            Dundas.Gauges.WinControl.CustomLabel customLabel1 = new Dundas.Gauges.WinControl.CustomLabel();
            Dundas.Gauges.WinControl.CustomLabel customLabel2 = new Dundas.Gauges.WinControl.CustomLabel();
            Dundas.Gauges.WinControl.CustomLabel customLabel3 = new Dundas.Gauges.WinControl.CustomLabel();
            Dundas.Gauges.WinControl.CustomLabel customLabel4 = new Dundas.Gauges.WinControl.CustomLabel();
            Dundas.Gauges.WinControl.CustomLabel customLabel5 = new Dundas.Gauges.WinControl.CustomLabel();
            Dundas.Gauges.WinControl.CustomLabel customLabel6 = new Dundas.Gauges.WinControl.CustomLabel();
            Dundas.Gauges.WinControl.CustomLabel customLabel7 = new Dundas.Gauges.WinControl.CustomLabel();
            Dundas.Gauges.WinControl.CustomLabel customLabel8 = new Dundas.Gauges.WinControl.CustomLabel();
            Dundas.Gauges.WinControl.CustomLabel customLabel9 = new Dundas.Gauges.WinControl.CustomLabel();
            Dundas.Gauges.WinControl.CustomLabel customLabel10 = new Dundas.Gauges.WinControl.CustomLabel();
            Dundas.Gauges.WinControl.CustomLabel customLabel11 = new Dundas.Gauges.WinControl.CustomLabel();

            Dundas.Gauges.WinControl.InputValue inputValue1 = new Dundas.Gauges.WinControl.InputValue();
            this.borderPanel = new Zenrovio.Shared.Controls.Widgets.RoundedCornerPanel();
            this.gaugeTableLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.failImage = new System.Windows.Forms.PictureBox();
            this.passImage = new System.Windows.Forms.PictureBox();
            this.gauge = new Dundas.Gauges.WinControl.GaugeContainer();
            this.passFailLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.borderPanel.SuspendLayout();
            this.gaugeTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.failImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gauge)).BeginInit();
            this.SuspendLayout();
            // 
            // borderPanel
            // 
            this.borderPanel.ArcSize = 15;
            this.borderPanel.AutoSize = true;
            this.borderPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.borderPanel.BackColor = System.Drawing.Color.Transparent;
            this.borderPanel.BorderColor = System.Drawing.Color.DimGray;
            this.borderPanel.BorderWidth = 2F;
            this.borderPanel.BottomMargin = 1;
            this.borderPanel.Controls.Add(this.gaugeTableLayoutPanel);
            this.borderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.borderPanel.LeftMargin = 1;
            this.borderPanel.Location = new System.Drawing.Point(0, 0);
            this.borderPanel.Margin = new System.Windows.Forms.Padding(0);
            this.borderPanel.Name = "borderPanel";
            this.borderPanel.Padding = new System.Windows.Forms.Padding(12, 6, 12, 3);
            this.borderPanel.RightMargin = 1;
            this.borderPanel.Size = new System.Drawing.Size(307, 48);
            this.borderPanel.TabIndex = 1;
            this.borderPanel.TopMargin = 1;
            // 
            // gaugeTableLayoutPanel
            // 
            this.gaugeTableLayoutPanel.AutoSize = true;
            this.gaugeTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gaugeTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.gaugeTableLayoutPanel.ColumnCount = 3;
            this.gaugeTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.gaugeTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.gaugeTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.gaugeTableLayoutPanel.Controls.Add(this.failImage, 0, 1);
            this.gaugeTableLayoutPanel.Controls.Add(this.passImage, 2, 1);
            this.gaugeTableLayoutPanel.Controls.Add(this.passFailLabel, 1, 2);
            this.gaugeTableLayoutPanel.Controls.Add(this.gauge, 1, 1);
            this.gaugeTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gaugeTableLayoutPanel.Location = new System.Drawing.Point(12, 6);
            this.gaugeTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.gaugeTableLayoutPanel.Name = "gaugeTableLayoutPanel";
            this.gaugeTableLayoutPanel.RowCount = 4;
            this.gaugeTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.gaugeTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.gaugeTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.gaugeTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.gaugeTableLayoutPanel.Size = new System.Drawing.Size(283, 39);
            this.gaugeTableLayoutPanel.TabIndex = 0;
            // 
            // failImage
            // 
            this.failImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.failImage.Image = ((System.Drawing.Image)(resources.GetObject("failImage.Image")));
            this.failImage.Location = new System.Drawing.Point(0, 2);
            this.failImage.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.failImage.Name = "failImage";
            this.failImage.Size = new System.Drawing.Size(16, 16);
            this.failImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.failImage.TabIndex = 1;
            this.failImage.TabStop = false;
            // 
            // passImage
            // 
            this.passImage.Image = ((System.Drawing.Image)(resources.GetObject("passImage.Image")));
            this.passImage.Location = new System.Drawing.Point(267, 2);
            this.passImage.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.passImage.Name = "passImage";
            this.passImage.Size = new System.Drawing.Size(16, 16);
            this.passImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.passImage.TabIndex = 2;
            this.passImage.TabStop = false;
            // 
            // gauge
            // 
            this.gauge.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gauge.BackColor = System.Drawing.Color.Transparent;
            this.gauge.BackFrame.FrameShape = Dundas.Gauges.WinControl.BackFrameShape.Rectangular;
            this.gauge.BackFrame.FrameStyle = Dundas.Gauges.WinControl.BackFrameStyle.None;
            this.gauge.InternalBackgroundPaint = false;
            linearGauge1.BackFrame.FrameShape = Dundas.Gauges.WinControl.BackFrameShape.Rectangular;
            linearGauge1.BackFrame.FrameStyle = Dundas.Gauges.WinControl.BackFrameStyle.None;
            linearGauge1.BackFrame.FrameWidth = 0F;
            linearGauge1.Location.X = 0F;
            linearGauge1.Location.Y = 0F;
            linearGauge1.Name = "Default";
            linearGauge1.Orientation = Dundas.Gauges.WinControl.GaugeOrientation.Horizontal;
            linearPointer1.BorderWidth = 0;
            linearPointer1.DistanceFromScale = 1F;
            linearPointer1.FillColor = System.Drawing.Color.Black;
            linearPointer1.FillGradientType = Dundas.Gauges.WinControl.GradientType.None;
            linearPointer1.MarkerLength = 45F;
            linearPointer1.Name = "Default";
            linearPointer1.ShadowOffset = 0F;
            linearPointer1.ThermometerBackColor = System.Drawing.Color.Empty;
            linearPointer1.ThermometerBackGradientEndColor = System.Drawing.Color.Empty;
            linearPointer1.Value = 100D;
            linearPointer1.Width = 45F;
            linearGauge1.Pointers.Add(linearPointer1);
            linearRange1.BorderColor = System.Drawing.Color.DarkGray;
            linearRange1.DistanceFromScale = 15F;
            linearRange1.EndValue = 31.666667D;
            linearRange1.EndWidth = 65F;
            linearRange1.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(78)))), ((int)(((byte)(82)))));
            linearRange1.FillGradientType = Dundas.Gauges.WinControl.RangeGradientType.None;
            linearRange1.Name = "Range1";
            linearRange1.Placement = Dundas.Gauges.WinControl.Placement.Outside;
            linearRange1.StartValue = -5D;
            linearRange1.StartWidth = 65F;
            linearRange2.BorderColor = System.Drawing.Color.DarkGray;
            linearRange2.DistanceFromScale = 15F;
            linearRange2.EndValue = 68.333333D;
            linearRange2.EndWidth = 65F;
            linearRange2.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(64)))));
            linearRange2.FillGradientType = Dundas.Gauges.WinControl.RangeGradientType.None;
            linearRange2.Name = "Range2";
            linearRange2.Placement = Dundas.Gauges.WinControl.Placement.Outside;
            linearRange2.StartValue = 31.666667D;
            linearRange2.StartWidth = 65F;
            linearRange3.BorderColor = System.Drawing.Color.DarkGray;
            linearRange3.DistanceFromScale = 15F;
            linearRange3.EndValue = 105D;
            linearRange3.EndWidth = 65F;
            linearRange3.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(210)))), ((int)(((byte)(108)))));
            linearRange3.FillGradientType = Dundas.Gauges.WinControl.RangeGradientType.None;
            linearRange3.Name = "Range3";
            linearRange3.Placement = Dundas.Gauges.WinControl.Placement.Outside;
            linearRange3.StartValue = 68.333333D;
            linearRange3.StartWidth = 65F;
            linearGauge1.Ranges.Add(linearRange1);
            linearGauge1.Ranges.Add(linearRange2);
            linearGauge1.Ranges.Add(linearRange3);
            customLabel1.Name = "CustomLabel1";
            customLabel1.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel1.TickMarkStyle.BorderWidth = 0;
            customLabel1.TickMarkStyle.DistanceFromScale = 20F;
            customLabel1.TickMarkStyle.EnableGradient = false;
            customLabel1.TickMarkStyle.FillColor = System.Drawing.Color.Black;
            customLabel1.TickMarkStyle.Length = 35F;
            customLabel1.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Triangle;
            customLabel1.TickMarkStyle.Width = 10F;
            customLabel2.Name = "CustomLabel2";
            customLabel2.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel2.TickMarkStyle.BorderWidth = 0;
            customLabel2.TickMarkStyle.DistanceFromScale = 20F;
            customLabel2.TickMarkStyle.EnableGradient = false;
            customLabel2.TickMarkStyle.FillColor = System.Drawing.Color.Black;
            customLabel2.TickMarkStyle.Length = 35F;
            customLabel2.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Triangle;
            customLabel2.TickMarkStyle.Width = 10F;
            customLabel2.Value = 50D;
            customLabel3.Name = "CustomLabel3";
            customLabel3.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel3.TickMarkStyle.BorderWidth = 0;
            customLabel3.TickMarkStyle.DistanceFromScale = 20F;
            customLabel3.TickMarkStyle.EnableGradient = false;
            customLabel3.TickMarkStyle.FillColor = System.Drawing.Color.Black;
            customLabel3.TickMarkStyle.Length = 35F;
            customLabel3.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Triangle;
            customLabel3.TickMarkStyle.Width = 10F;
            customLabel3.Value = 100D;
            customLabel4.Name = "CustomLabel4";
            customLabel4.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel4.TickMarkStyle.BorderWidth = 0;
            customLabel4.TickMarkStyle.DistanceFromScale = 20F;
            customLabel4.TickMarkStyle.EnableGradient = false;
            customLabel4.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel4.TickMarkStyle.Length = 20F;
            customLabel4.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Triangle;
            customLabel4.TickMarkStyle.Width = 5F;
            customLabel4.Value = 10D;
            customLabel5.Name = "CustomLabel5";
            customLabel5.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel5.TickMarkStyle.BorderWidth = 0;
            customLabel5.TickMarkStyle.DistanceFromScale = 20F;
            customLabel5.TickMarkStyle.EnableGradient = false;
            customLabel5.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel5.TickMarkStyle.Length = 20F;
            customLabel5.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Triangle;
            customLabel5.TickMarkStyle.Width = 5F;
            customLabel5.Value = 20D;
            customLabel6.Name = "CustomLabel6";
            customLabel6.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel6.TickMarkStyle.BorderWidth = 0;
            customLabel6.TickMarkStyle.DistanceFromScale = 20F;
            customLabel6.TickMarkStyle.EnableGradient = false;
            customLabel6.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel6.TickMarkStyle.Length = 20F;
            customLabel6.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Triangle;
            customLabel6.TickMarkStyle.Width = 5F;
            customLabel6.Value = 30D;
            customLabel7.Name = "CustomLabel7";
            customLabel7.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel7.TickMarkStyle.BorderWidth = 0;
            customLabel7.TickMarkStyle.DistanceFromScale = 20F;
            customLabel7.TickMarkStyle.EnableGradient = false;
            customLabel7.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel7.TickMarkStyle.Length = 20F;
            customLabel7.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Triangle;
            customLabel7.TickMarkStyle.Width = 5F;
            customLabel7.Value = 40D;
            customLabel8.Name = "CustomLabel8";
            customLabel8.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel8.TickMarkStyle.BorderWidth = 0;
            customLabel8.TickMarkStyle.DistanceFromScale = 20F;
            customLabel8.TickMarkStyle.EnableGradient = false;
            customLabel8.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel8.TickMarkStyle.Length = 20F;
            customLabel8.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Triangle;
            customLabel8.TickMarkStyle.Width = 5F;
            customLabel8.Value = 60D;
            customLabel9.Name = "CustomLabel9";
            customLabel9.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel9.TickMarkStyle.BorderWidth = 0;
            customLabel9.TickMarkStyle.DistanceFromScale = 20F;
            customLabel9.TickMarkStyle.EnableGradient = false;
            customLabel9.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel9.TickMarkStyle.Length = 20F;
            customLabel9.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Triangle;
            customLabel9.TickMarkStyle.Width = 5F;
            customLabel9.Value = 70D;
            customLabel10.Name = "CustomLabel10";
            customLabel10.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel10.TickMarkStyle.BorderWidth = 0;
            customLabel10.TickMarkStyle.DistanceFromScale = 20F;
            customLabel10.TickMarkStyle.EnableGradient = false;
            customLabel10.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel10.TickMarkStyle.Length = 20F;
            customLabel10.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Triangle;
            customLabel10.TickMarkStyle.Width = 5F;
            customLabel10.Value = 80D;
            customLabel11.Name = "CustomLabel11";
            customLabel11.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel11.TickMarkStyle.BorderWidth = 0;
            customLabel11.TickMarkStyle.DistanceFromScale = 20F;
            customLabel11.TickMarkStyle.EnableGradient = false;
            customLabel11.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel11.TickMarkStyle.Length = 20F;
            customLabel11.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Triangle;
            customLabel11.TickMarkStyle.Width = 5F;
            customLabel11.Value = 90D;
            linearScale1.CustomLabels.Add(customLabel1);
            linearScale1.CustomLabels.Add(customLabel2);
            linearScale1.CustomLabels.Add(customLabel3);
            linearScale1.CustomLabels.Add(customLabel4);
            linearScale1.CustomLabels.Add(customLabel5);
            linearScale1.CustomLabels.Add(customLabel6);
            linearScale1.CustomLabels.Add(customLabel7);
            linearScale1.CustomLabels.Add(customLabel8);
            linearScale1.CustomLabels.Add(customLabel9);
            linearScale1.CustomLabels.Add(customLabel10);
            linearScale1.CustomLabels.Add(customLabel11);
            linearScale1.EndMargin = 0.5F;
            linearScale1.LabelStyle.Visible = false;
            linearScale1.MajorTickMark.BorderColor = System.Drawing.Color.Black;
            linearScale1.MajorTickMark.BorderWidth = 0;
            linearScale1.MajorTickMark.EnableGradient = false;
            linearScale1.MajorTickMark.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            linearScale1.MajorTickMark.Interval = 50D;
            linearScale1.MajorTickMark.Length = 30F;
            linearScale1.MajorTickMark.Visible = false;
            linearScale1.MajorTickMark.Width = 5F;
            linearScale1.Maximum = 105D;
            linearScale1.Minimum = -5D;
            linearScale1.MinimumPin.BorderWidth = 2;
            linearScale1.MinorTickMark.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            linearScale1.MinorTickMark.BorderWidth = 0;
            linearScale1.MinorTickMark.EnableGradient = false;
            linearScale1.MinorTickMark.FillColor = System.Drawing.Color.Black;
            linearScale1.MinorTickMark.Interval = 10D;
            linearScale1.MinorTickMark.Length = 20F;
            linearScale1.MinorTickMark.Visible = false;
            linearScale1.MinorTickMark.Width = 4F;
            linearScale1.Name = "Default";
            linearScale1.StartMargin = 0.5F;
            linearScale1.Width = 0F;
            linearGauge1.Scales.Add(linearScale1);
            linearGauge1.Size.Height = 100F;
            linearGauge1.Size.Width = 100F;
            this.gauge.LinearGauges.Add(linearGauge1);
            this.gauge.Location = new System.Drawing.Point(18, 1);
            this.gauge.Margin = new System.Windows.Forms.Padding(2, 1, 2, 0);
            this.gauge.Name = "gauge";
            this.gauge.Size = new System.Drawing.Size(247, 24);
            this.gauge.TabIndex = 0;
            inputValue1.Name = "Default";
            this.gauge.Values.Add(inputValue1);
            // 
            // passFailLabel
            // 
            this.passFailLabel.AutoSize = true;
            this.passFailLabel.BackColor = System.Drawing.Color.Transparent;
            this.passFailLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.passFailLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.passFailLabel.Font = new System.Drawing.Font("Arial", 8F);
            this.passFailLabel.HighlightBackColor = System.Drawing.Color.White;
            this.passFailLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.passFailLabel.HighlightText = false;
            this.passFailLabel.Location = new System.Drawing.Point(18, 25);
            this.passFailLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.passFailLabel.Name = "passFailLabel";
            this.passFailLabel.Size = new System.Drawing.Size(247, 14);
            this.passFailLabel.TabIndex = 3;
            this.passFailLabel.Text = "performing to baseline";
            this.passFailLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // PassFailGauge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.borderPanel);
            this.Name = "PassFailGauge";
            this.Size = new System.Drawing.Size(307, 48);
            this.borderPanel.ResumeLayout(false);
            this.borderPanel.PerformLayout();
            this.gaugeTableLayoutPanel.ResumeLayout(false);
            this.gaugeTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.failImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gauge)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		#endregion

		private Zenrovio.Shared.Controls.Widgets.RoundedCornerPanel borderPanel;
		private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel gaugeTableLayoutPanel;
		private Dundas.Gauges.WinControl.GaugeContainer gauge;
		private System.Windows.Forms.PictureBox failImage;
		private System.Windows.Forms.PictureBox passImage;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel passFailLabel;

	}
}
