using Dundas.Gauges.WinControl;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.Controls
{
    public class UserControlPassFailGauge : System.Windows.Forms.UserControl
    {
        private System.Drawing.Drawing2D.LinearGradientMode _controlGradientMode;

        private System.Drawing.Color _controlFirstGradientColor = System.Drawing.Color.White;
        private System.Drawing.Color _controlLastGradientColor = System.Drawing.Color.White;

        private System.ComponentModel.IContainer components = null;

        private GaugeContainer gauge;
        private System.Windows.Forms.Padding m_scalePadding = new System.Windows.Forms.Padding(10);
        private string m_descriptionText = "Description";

        public UserControlPassFailGauge()
        {
            InitializeComponent();
        }

        protected override void OnResize(System.EventArgs e)
        {
            if ((this.Height >= 40) && (this.Width >= 150))
            {
                base.OnResize(e);
            }
            else
            {
                if (this.Width >= 150)
                {
                    Size = new System.Drawing.Size(this.Width, 40);
                }
                else if (this.Height >= 40)
                {
                    Size = new System.Drawing.Size(150, this.Height);
                }
                else
                {
                    Size = new System.Drawing.Size(150, 40);
                }
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (System.Drawing.Drawing2D.GraphicsPath controlBorderPath = new System.Drawing.Drawing2D.GraphicsPath())
            {
                System.Drawing.Rectangle borderDrawingBox = new System.Drawing.Rectangle(this.ClientRectangle.X + 1, this.ClientRectangle.Y + 1, this.ClientRectangle.Width - 2, this.ClientRectangle.Height - 2);
                int arcLength = borderDrawingBox.Height / 4 > 30 ? 30 : borderDrawingBox.Height / 4;
                controlBorderPath.AddArc(new System.Drawing.Rectangle(borderDrawingBox.X, borderDrawingBox.Y, arcLength, arcLength), 180, 90);
                controlBorderPath.AddLine(borderDrawingBox.X + arcLength, borderDrawingBox.Y, borderDrawingBox.Width - arcLength, borderDrawingBox.Y);
                controlBorderPath.AddArc(new System.Drawing.Rectangle(borderDrawingBox.Width - arcLength, borderDrawingBox.Y, arcLength, arcLength), 360 - 90, 90);
                controlBorderPath.AddLine(borderDrawingBox.Width, borderDrawingBox.Y + arcLength, borderDrawingBox.Width, borderDrawingBox.Height - arcLength);
                controlBorderPath.AddArc(new System.Drawing.Rectangle(borderDrawingBox.Width - arcLength, borderDrawingBox.Height - arcLength, arcLength, arcLength), 0, 90);
                controlBorderPath.AddLine(borderDrawingBox.Width - arcLength, borderDrawingBox.Height, borderDrawingBox.X + arcLength, borderDrawingBox.Height);
                controlBorderPath.AddArc(new System.Drawing.Rectangle(borderDrawingBox.X, borderDrawingBox.Height - arcLength, arcLength, arcLength), 90, 90);
                controlBorderPath.AddLine(borderDrawingBox.X, borderDrawingBox.Height - arcLength, borderDrawingBox.X, (int)(borderDrawingBox.Y + .5 * arcLength));

                e.Graphics.FillPath(new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle, _controlLastGradientColor, _controlFirstGradientColor, _controlGradientMode), controlBorderPath);
                e.Graphics.DrawPath(new System.Drawing.Pen(System.Drawing.Brushes.DimGray, 2), controlBorderPath);
            }

            System.Drawing.Font descriptionFont = new System.Drawing.Font("Arial", 7F, System.Drawing.FontStyle.Bold);
            System.Drawing.Brush descriptionBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0xff, 0x50, 0x50, 0x50));
            System.Drawing.SizeF descriptionSize = e.Graphics.MeasureString(DescriptionText, descriptionFont);
            System.Drawing.RectangleF dispPosition = new System.Drawing.RectangleF(ScalePadding.Left, 30, this.Width - ScalePadding.Right, this.Height - ScalePadding.Bottom);
            float txtStartPosition = dispPosition.Width * ((float)PassFailPercent / 100F) - descriptionSize.Width / 2F - 1;
            float txtEndPosition = dispPosition.Width * ((float)PassFailPercent / 100F) + descriptionSize.Width / 2F + 1;
            System.Drawing.RectangleF textboxPosition;

            if ((txtStartPosition >= ScalePadding.Left))
            {
                if (txtEndPosition <= dispPosition.Width - ScalePadding.Right)
                {
                    textboxPosition = new System.Drawing.RectangleF(txtStartPosition, dispPosition.Y, dispPosition.Width, dispPosition.Height);
                }
                else
                {
                    textboxPosition = new System.Drawing.RectangleF(dispPosition.Width - descriptionSize.Width - 1, dispPosition.Y, descriptionSize.Width, dispPosition.Height);
                }
            }
            else if (txtStartPosition < ScalePadding.Left)
            {
                textboxPosition = new System.Drawing.RectangleF(dispPosition.X, dispPosition.Y, descriptionSize.Width, dispPosition.Height);
            }
            else if (txtEndPosition > dispPosition.Width - ScalePadding.Right)
            {
                textboxPosition = new System.Drawing.RectangleF(dispPosition.Width - descriptionSize.Width - 1, dispPosition.Y, descriptionSize.Width, dispPosition.Height);
            }
            else
            {
                textboxPosition = new System.Drawing.RectangleF(0, 0, 0, 0);
            }
            e.Graphics.DrawString(DescriptionText, descriptionFont, descriptionBrush, textboxPosition);
        }

        [System.ComponentModel.Category("Self Diagnostics")]
        public string DescriptionText
        {
            get { return m_descriptionText; }
            set
            {
                m_descriptionText = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Self Diagnostics")]
        public double PassFailPercent
        {
            get { return gauge.LinearGauges["Default"].Pointers["Default"].Value; }
            set
            {
                if (gauge.LinearGauges["Default"].Pointers["Default"].Value != value)
                {
                    if (value < 0)
                    {
                        gauge.LinearGauges["Default"].Pointers["Default"].Value = 0;
                    }
                    else if (value > 100)
                    {
                        gauge.LinearGauges["Default"].Pointers["Default"].Value = 100;
                    }
                    else
                    {
                        gauge.LinearGauges["Default"].Pointers["Default"].Value = value;
                    }
                    Invalidate();
                }
            }
        }

        [System.ComponentModel.Category("Control Construction")]
        public System.Windows.Forms.Padding ScalePadding
        {
            get { return m_scalePadding; }
            set
            {
                m_scalePadding = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Control Construction")]
        public System.Drawing.Color ControlFirstGradientColor
        {
            get { return _controlFirstGradientColor; }
            set
            {
                _controlFirstGradientColor = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Control Construction")]
        public System.Drawing.Color ControlLastGradientColor
        {
            get { return _controlLastGradientColor; }
            set
            {
                _controlLastGradientColor = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Control Construction")]
        public System.Drawing.Drawing2D.LinearGradientMode ControlGradientMode
        {
            get { return _controlGradientMode; }
            set
            {
                _controlGradientMode = value;
                Invalidate();
            }
        }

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            LinearGauge linearGauge1 = new LinearGauge();
            LinearPointer linearPointer1 = new LinearPointer();
            LinearRange linearRange1 = new LinearRange();
            LinearRange linearRange2 = new LinearRange();
            LinearRange linearRange3 = new LinearRange();
            LinearScale linearScale1 = new LinearScale();
            CustomLabel customLabel1 = new CustomLabel();
            CustomLabel customLabel2 = new CustomLabel();
            CustomLabel customLabel3 = new CustomLabel();
            CustomLabel customLabel4 = new CustomLabel();
            CustomLabel customLabel5 = new CustomLabel();
            CustomLabel customLabel6 = new CustomLabel();
            CustomLabel customLabel7 = new CustomLabel();
            CustomLabel customLabel8 = new CustomLabel();
            CustomLabel customLabel9 = new CustomLabel();
            CustomLabel customLabel10 = new CustomLabel();
            CustomLabel customLabel11 = new CustomLabel();
            InputValue inputValue1 = new InputValue();
            this.gauge = new GaugeContainer();
            ((System.ComponentModel.ISupportInitialize)(this.gauge)).BeginInit();
            this.SuspendLayout();
            // 
            // gauge
            // 
            this.gauge.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gauge.BackColor = System.Drawing.Color.White;
            this.gauge.BackFrame.FrameShape = Dundas.Gauges.WinControl.BackFrameShape.Circular;
            this.gauge.BackFrame.FrameStyle = Dundas.Gauges.WinControl.BackFrameStyle.None;
            linearGauge1.BackFrame.FrameWidth = 0F;
            linearGauge1.BackFrame.FrameShape = Dundas.Gauges.WinControl.BackFrameShape.Circular;
            linearGauge1.BackFrame.FrameStyle = Dundas.Gauges.WinControl.BackFrameStyle.None;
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
            linearPointer1.Value = 100;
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
            customLabel1.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Rectangle;
            customLabel1.TickMarkStyle.Width = 10F;
            customLabel2.Name = "CustomLabel2";
            customLabel2.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel2.TickMarkStyle.BorderWidth = 0;
            customLabel2.TickMarkStyle.DistanceFromScale = 20F;
            customLabel2.TickMarkStyle.EnableGradient = false;
            customLabel2.TickMarkStyle.FillColor = System.Drawing.Color.Black;
            customLabel2.TickMarkStyle.Length = 35F;
            customLabel2.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Rectangle;
            customLabel2.TickMarkStyle.Width = 10F;
            customLabel2.Value = 50D;
            customLabel3.Name = "CustomLabel3";
            customLabel3.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel3.TickMarkStyle.BorderWidth = 0;
            customLabel3.TickMarkStyle.DistanceFromScale = 20F;
            customLabel3.TickMarkStyle.EnableGradient = false;
            customLabel3.TickMarkStyle.FillColor = System.Drawing.Color.Black;
            customLabel3.TickMarkStyle.Length = 35F;
            customLabel3.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Rectangle;
            customLabel3.TickMarkStyle.Width = 10F;
            customLabel3.Value = 100D;
            customLabel4.Name = "CustomLabel4";
            customLabel4.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel4.TickMarkStyle.BorderWidth = 0;
            customLabel4.TickMarkStyle.DistanceFromScale = 20F;
            customLabel4.TickMarkStyle.EnableGradient = false;
            customLabel4.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel4.TickMarkStyle.Length = 20F;
            customLabel4.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Rectangle;
            customLabel4.TickMarkStyle.Width = 5F;
            customLabel4.Value = 10D;
            customLabel5.Name = "CustomLabel5";
            customLabel5.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel5.TickMarkStyle.BorderWidth = 0;
            customLabel5.TickMarkStyle.DistanceFromScale = 20F;
            customLabel5.TickMarkStyle.EnableGradient = false;
            customLabel5.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel5.TickMarkStyle.Length = 20F;
            customLabel5.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Rectangle;
            customLabel5.TickMarkStyle.Width = 5F;
            customLabel5.Value = 20D;
            customLabel6.Name = "CustomLabel6";
            customLabel6.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel6.TickMarkStyle.BorderWidth = 0;
            customLabel6.TickMarkStyle.DistanceFromScale = 20F;
            customLabel6.TickMarkStyle.EnableGradient = false;
            customLabel6.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel6.TickMarkStyle.Length = 20F;
            customLabel6.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Rectangle;
            customLabel6.TickMarkStyle.Width = 5F;
            customLabel6.Value = 30D;
            customLabel7.Name = "CustomLabel7";
            customLabel7.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel7.TickMarkStyle.BorderWidth = 0;
            customLabel7.TickMarkStyle.DistanceFromScale = 20F;
            customLabel7.TickMarkStyle.EnableGradient = false;
            customLabel7.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel7.TickMarkStyle.Length = 20F;
            customLabel7.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Rectangle;
            customLabel7.TickMarkStyle.Width = 5F;
            customLabel7.Value = 40D;
            customLabel8.Name = "CustomLabel8";
            customLabel8.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel8.TickMarkStyle.BorderWidth = 0;
            customLabel8.TickMarkStyle.DistanceFromScale = 20F;
            customLabel8.TickMarkStyle.EnableGradient = false;
            customLabel8.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel8.TickMarkStyle.Length = 20F;
            customLabel8.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Rectangle;
            customLabel8.TickMarkStyle.Width = 5F;
            customLabel8.Value = 60D;
            customLabel9.Name = "CustomLabel9";
            customLabel9.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel9.TickMarkStyle.BorderWidth = 0;
            customLabel9.TickMarkStyle.DistanceFromScale = 20F;
            customLabel9.TickMarkStyle.EnableGradient = false;
            customLabel9.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel9.TickMarkStyle.Length = 20F;
            customLabel9.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Rectangle;
            customLabel9.TickMarkStyle.Width = 5F;
            customLabel9.Value = 70D;
            customLabel10.Name = "CustomLabel10";
            customLabel10.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel10.TickMarkStyle.BorderWidth = 0;
            customLabel10.TickMarkStyle.DistanceFromScale = 20F;
            customLabel10.TickMarkStyle.EnableGradient = false;
            customLabel10.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel10.TickMarkStyle.Length = 20F;
            customLabel10.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Rectangle;
            customLabel10.TickMarkStyle.Width = 5F;
            customLabel10.Value = 80D;
            customLabel11.Name = "CustomLabel11";
            customLabel11.TickMarkStyle.BorderColor = System.Drawing.Color.Black;
            customLabel11.TickMarkStyle.BorderWidth = 0;
            customLabel11.TickMarkStyle.DistanceFromScale = 20F;
            customLabel11.TickMarkStyle.EnableGradient = false;
            customLabel11.TickMarkStyle.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            customLabel11.TickMarkStyle.Length = 20F;
            customLabel11.TickMarkStyle.Shape = Dundas.Gauges.WinControl.MarkerStyle.Rectangle;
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
            this.gauge.Location = new System.Drawing.Point(10, 10);
            this.gauge.Margin = new System.Windows.Forms.Padding(2, 2, 2, 0);
            this.gauge.Name = "gauge";
            this.gauge.Size = new System.Drawing.Size(340, 20);
            this.gauge.TabIndex = 1;
            inputValue1.Name = "Default";
            this.gauge.Values.Add(inputValue1);
            // 
            // UserControlPassFailGauge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.gauge);
            this.DoubleBuffered = true;
            this.Name = "UserControlPassFailGauge";
            this.Size = new System.Drawing.Size(360, 50);
            ((System.ComponentModel.ISupportInitialize)(this.gauge)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
