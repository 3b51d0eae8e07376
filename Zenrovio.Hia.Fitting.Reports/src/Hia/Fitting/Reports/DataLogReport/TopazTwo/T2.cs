/*
 * Builds a small fixed-layout report section that shows a table of T2 functions (volume up and
 * down, memory up and down, mute, wake) with their average daily counts. InitializeComponent
 * places the shapes and labels in inches and binds each value label to an attribute under
 * ns:t2Data in the data source. Localize then replaces the designer label texts with translated
 * strings. When the detail section formats, detail_Format tints the table unless the instrument
 * color is the default ear color, and it loads arrow bitmaps into the four pictures.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Drawing;
using System.Reflection;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    ///including the table to show T2 report details.
    /// </summary>
    public class T2 : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Set once in the constructor and read only in detail_Format, where it decides whether the
        /// table is recolored.
        /// </summary>
        private readonly Color _haInstrumentColor;
        private DataDynamics.ActiveReports.Shape shapeT2TableHeader;
        private DataDynamics.ActiveReports.Shape shapeVolumeDown;
        private DataDynamics.ActiveReports.Shape shapeVolumeUp;
        private DataDynamics.ActiveReports.Label lblT2;
        private DataDynamics.ActiveReports.Label lblVolumeDown;
        private DataDynamics.ActiveReports.Label lblVolumeUp;
        private DataDynamics.ActiveReports.Label lblVolumeUpValue;
        private DataDynamics.ActiveReports.Label lblVolumeDownValue;
        private DataDynamics.ActiveReports.Label lblMemoryDown;
        private DataDynamics.ActiveReports.Shape shapeMemoryDown;
        private DataDynamics.ActiveReports.Shape shapeMemoryUp;
        private DataDynamics.ActiveReports.Label lblMemoryUp;
        private DataDynamics.ActiveReports.Label lblMemoryUpValue;
        private DataDynamics.ActiveReports.Label lblMemoryDownValue;
        private DataDynamics.ActiveReports.Shape shapeWake;
        private DataDynamics.ActiveReports.Label lblWake;
        private DataDynamics.ActiveReports.Shape shapeMute;
        private DataDynamics.ActiveReports.Label lblMute;
        private DataDynamics.ActiveReports.Label lblMuteValue;
        private DataDynamics.ActiveReports.Label lblWakeValue;
        private DataDynamics.ActiveReports.Label lblFunction;
        private DataDynamics.ActiveReports.Shape shapeFunction;
        private DataDynamics.ActiveReports.Label lblFunctionValue;
        private DataDynamics.ActiveReports.Shape shapeT2;
        private DataDynamics.ActiveReports.Shape shapeT2Table;
        private DataDynamics.ActiveReports.Picture picture1;
        private DataDynamics.ActiveReports.Picture picture2;
        private DataDynamics.ActiveReports.Picture picture3;
        private DataDynamics.ActiveReports.Picture picture4;

        public T2(Color haInstrumentColor)
        {
            // Must run before Localize, because the labels Localize writes to are created here and
            // are null until then.
            InitializeComponent();
            Localize(this);
            _haInstrumentColor = haInstrumentColor;
        }

        /// <summary>
        /// The target argument is not used; the method always writes to this report's own labels.
        /// Both volume rows share the VolumeChange key and both memory rows share MemoryChange, so
        /// on the page only the arrow pictures tell up and down apart. lblFunctionValue gets a
        /// column heading here, not a bound value.
        /// </summary>
        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            this.lblFunction.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Function);
            this.lblMemoryDown.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MemoryChange);
            this.lblMemoryUp.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MemoryChange);
            this.lblMute.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MuteOrUnmute);
            this.lblT2.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.T2);
            this.lblVolumeDown.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.VolumeChange);
            this.lblVolumeUp.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.VolumeChange);
            this.lblWake.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Wake);
            this.lblFunctionValue.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AvgDailyCount);
        }

        /// <summary>
        /// apply HI color to table.
        /// </summary>
        private void detail_Format(object sender, EventArgs e)
        {
            // With the default ear color the frame and table shapes keep the colors set in
            // InitializeComponent.
            if (_haInstrumentColor != DataLogColors.EarColors.DefaultEar)
            {
                shapeT2.LineColor = _haInstrumentColor;
                shapeT2TableHeader.BackColor = DataLogColors.DecorationColors.TableColor;
                shapeT2Table.BackColor = DataLogColors.DecorationColors.TableBodyColor;
                shapeFunction.BackColor = DataLogColors.DecorationColors.TableColor;
            }

            // Pictures 1 and 3 get the Up arrow and 2 and 4 the Down arrow, matching their Top
            // positions of 0.47 and 0.78 (up rows) and 0.62 and 0.94 (down rows). The resource
            // name must match the embedded file exactly, or the image load fails. The images are
            // reloaded on every format event.
            picture1.Image = Image.FromStream(
                Assembly.GetExecutingAssembly().GetManifestResourceStream(
                    "Zenrovio.Hia.Fitting.Reports.Resources.Images.Up.bmp"));
            picture2.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(
                    "Zenrovio.Hia.Fitting.Reports.Resources.Images.Down.bmp"));
            picture3.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(
                    "Zenrovio.Hia.Fitting.Reports.Resources.Images.Up.bmp"));
            picture4.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(
                    "Zenrovio.Hia.Fitting.Reports.Resources.Images.Down.bmp"));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region ActiveReport Designer generated code

        /// <summary>
        /// Positions are in inches. Rows are 0.16 high, stepping from 0.43 to 1.21. Names sit at
        /// Left 0.1 and values at 0.95 with width 0.85, inside the 1.9-wide frame that PrintWidth
        /// matches.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(T2));
            this.shapeT2 = new DataDynamics.ActiveReports.Shape();
            this.shapeFunction = new DataDynamics.ActiveReports.Shape();
            this.shapeT2TableHeader = new DataDynamics.ActiveReports.Shape();
            this.shapeT2Table = new DataDynamics.ActiveReports.Shape();
            this.lblT2 = new DataDynamics.ActiveReports.Label();
            this.shapeVolumeUp = new DataDynamics.ActiveReports.Shape();
            this.shapeVolumeDown = new DataDynamics.ActiveReports.Shape();
            this.shapeMemoryUp = new DataDynamics.ActiveReports.Shape();
            this.shapeMemoryDown = new DataDynamics.ActiveReports.Shape();
            this.shapeMute = new DataDynamics.ActiveReports.Shape();
            this.shapeWake = new DataDynamics.ActiveReports.Shape();
            this.lblFunction = new DataDynamics.ActiveReports.Label();
            this.lblVolumeUp = new DataDynamics.ActiveReports.Label();
            this.lblVolumeDown = new DataDynamics.ActiveReports.Label();
            this.lblVolumeDownValue = new DataDynamics.ActiveReports.Label();
            this.lblMemoryUp = new DataDynamics.ActiveReports.Label();
            this.lblMemoryUpValue = new DataDynamics.ActiveReports.Label();
            this.lblMemoryDown = new DataDynamics.ActiveReports.Label();
            this.lblMute = new DataDynamics.ActiveReports.Label();
            this.lblWake = new DataDynamics.ActiveReports.Label();
            this.lblMemoryDownValue = new DataDynamics.ActiveReports.Label();
            this.lblMuteValue = new DataDynamics.ActiveReports.Label();
            this.lblWakeValue = new DataDynamics.ActiveReports.Label();
            this.lblVolumeUpValue = new DataDynamics.ActiveReports.Label();
            this.lblFunctionValue = new DataDynamics.ActiveReports.Label();
            this.picture1 = new DataDynamics.ActiveReports.Picture();
            this.picture2 = new DataDynamics.ActiveReports.Picture();
            this.picture3 = new DataDynamics.ActiveReports.Picture();
            this.picture4 = new DataDynamics.ActiveReports.Picture();
            ((System.ComponentModel.ISupportInitialize)(this.lblT2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFunction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVolumeUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVolumeDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVolumeDownValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryUpValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryDownValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMuteValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWakeValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVolumeUpValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFunctionValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeT2,
            this.shapeFunction,
            this.shapeT2TableHeader,
            this.shapeT2Table,
            this.lblT2,
            this.shapeVolumeUp,
            this.shapeVolumeDown,
            this.shapeMemoryUp,
            this.shapeMemoryDown,
            this.shapeMute,
            this.shapeWake,
            this.lblFunction,
            this.lblVolumeUp,
            this.lblVolumeDown,
            this.lblVolumeDownValue,
            this.lblMemoryUp,
            this.lblMemoryUpValue,
            this.lblMemoryDown,
            this.lblMute,
            this.lblWake,
            this.lblMemoryDownValue,
            this.lblMuteValue,
            this.lblWakeValue,
            this.lblVolumeUpValue,
            this.lblFunctionValue,
            this.picture1,
            this.picture2,
            this.picture3,
            this.picture4});
            this.detail.Height = 1.5F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeT2
            // 
            this.shapeT2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.shapeT2.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeT2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeT2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2.Border.RightColor = System.Drawing.Color.Black;
            this.shapeT2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2.Border.TopColor = System.Drawing.Color.Black;
            this.shapeT2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2.Height = 1.5F;
            this.shapeT2.Left = 0F;
            this.shapeT2.LineWeight = 3F;
            this.shapeT2.Name = "shapeT2";
            this.shapeT2.RoundingRadius = 25F;
            this.shapeT2.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
            this.shapeT2.Top = 0F;
            this.shapeT2.Width = 1.9F;
            // 
            // shapeFunction
            // 
            this.shapeFunction.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeFunction.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFunction.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeFunction.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFunction.Border.RightColor = System.Drawing.Color.Black;
            this.shapeFunction.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFunction.Border.TopColor = System.Drawing.Color.Black;
            this.shapeFunction.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeFunction.Height = 0.16F;
            this.shapeFunction.Left = 0.05F;
            this.shapeFunction.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeFunction.Name = "shapeFunction";
            this.shapeFunction.RoundingRadius = 9.999999F;
            this.shapeFunction.Top = 0.27F;
            this.shapeFunction.Width = 1.8F;
            // 
            // shapeT2TableHeader
            // 
            this.shapeT2TableHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeT2TableHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2TableHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeT2TableHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2TableHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeT2TableHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2TableHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeT2TableHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2TableHeader.Height = 1.09F;
            this.shapeT2TableHeader.Left = 0.05F;
            this.shapeT2TableHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeT2TableHeader.Name = "shapeT2TableHeader";
            this.shapeT2TableHeader.RoundingRadius = 9.999999F;
            this.shapeT2TableHeader.Top = 0.27F;
            this.shapeT2TableHeader.Width = 0.85F;
            // 
            // shapeT2Table
            // 
            this.shapeT2Table.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeT2Table.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2Table.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeT2Table.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2Table.Border.RightColor = System.Drawing.Color.Black;
            this.shapeT2Table.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2Table.Border.TopColor = System.Drawing.Color.Black;
            this.shapeT2Table.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeT2Table.Height = 0.94F;
            this.shapeT2Table.Left = 0.91F;
            this.shapeT2Table.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeT2Table.Name = "shapeT2Table";
            this.shapeT2Table.RoundingRadius = 9.999999F;
            this.shapeT2Table.Top = 0.43F;
            this.shapeT2Table.Width = 0.95F;
            // 
            // lblT2
            // 
            this.lblT2.Border.BottomColor = System.Drawing.Color.Black;
            this.lblT2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblT2.Border.LeftColor = System.Drawing.Color.Black;
            this.lblT2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblT2.Border.RightColor = System.Drawing.Color.Black;
            this.lblT2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblT2.Border.TopColor = System.Drawing.Color.Black;
            this.lblT2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblT2.Height = 0.16F;
            this.lblT2.HyperLink = null;
            this.lblT2.Left = 0.1F;
            this.lblT2.Name = "lblT2";
            this.lblT2.Style = "font-weight: bold; font-size: 11pt; ";
            this.lblT2.Text = "T2";
            this.lblT2.Top = 0.05F;
            this.lblT2.Width = 1.5F;
            // 
            // shapeVolumeUp
            // 
            this.shapeVolumeUp.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeVolumeUp.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVolumeUp.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeVolumeUp.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVolumeUp.Border.RightColor = System.Drawing.Color.Black;
            this.shapeVolumeUp.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVolumeUp.Border.TopColor = System.Drawing.Color.Black;
            this.shapeVolumeUp.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVolumeUp.Height = 0.16F;
            this.shapeVolumeUp.Left = 0.05F;
            this.shapeVolumeUp.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeVolumeUp.Name = "shapeVolumeUp";
            this.shapeVolumeUp.RoundingRadius = 9.999999F;
            this.shapeVolumeUp.Top = 0.43F;
            this.shapeVolumeUp.Width = 1.8F;
            // 
            // shapeVolumeDown
            // 
            this.shapeVolumeDown.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeVolumeDown.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVolumeDown.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeVolumeDown.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVolumeDown.Border.RightColor = System.Drawing.Color.Black;
            this.shapeVolumeDown.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVolumeDown.Border.TopColor = System.Drawing.Color.Black;
            this.shapeVolumeDown.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeVolumeDown.Height = 0.16F;
            this.shapeVolumeDown.Left = 0.05F;
            this.shapeVolumeDown.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeVolumeDown.Name = "shapeVolumeDown";
            this.shapeVolumeDown.RoundingRadius = 9.999999F;
            this.shapeVolumeDown.Top = 0.58F;
            this.shapeVolumeDown.Width = 1.8F;
            // 
            // shapeMemoryUp
            // 
            this.shapeMemoryUp.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeMemoryUp.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryUp.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeMemoryUp.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryUp.Border.RightColor = System.Drawing.Color.Black;
            this.shapeMemoryUp.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryUp.Border.TopColor = System.Drawing.Color.Black;
            this.shapeMemoryUp.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryUp.Height = 0.16F;
            this.shapeMemoryUp.Left = 0.05F;
            this.shapeMemoryUp.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeMemoryUp.Name = "shapeMemoryUp";
            this.shapeMemoryUp.RoundingRadius = 9.999999F;
            this.shapeMemoryUp.Top = 0.74F;
            this.shapeMemoryUp.Width = 1.8F;
            // 
            // shapeMemoryDown
            // 
            this.shapeMemoryDown.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeMemoryDown.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryDown.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeMemoryDown.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryDown.Border.RightColor = System.Drawing.Color.Black;
            this.shapeMemoryDown.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryDown.Border.TopColor = System.Drawing.Color.Black;
            this.shapeMemoryDown.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryDown.Height = 0.16F;
            this.shapeMemoryDown.Left = 0.05F;
            this.shapeMemoryDown.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeMemoryDown.Name = "shapeMemoryDown";
            this.shapeMemoryDown.RoundingRadius = 9.999999F;
            this.shapeMemoryDown.Top = 0.9F;
            this.shapeMemoryDown.Width = 1.8F;
            // 
            // shapeMute
            // 
            this.shapeMute.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeMute.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMute.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeMute.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMute.Border.RightColor = System.Drawing.Color.Black;
            this.shapeMute.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMute.Border.TopColor = System.Drawing.Color.Black;
            this.shapeMute.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMute.Height = 0.16F;
            this.shapeMute.Left = 0.05F;
            this.shapeMute.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeMute.Name = "shapeMute";
            this.shapeMute.RoundingRadius = 9.999999F;
            this.shapeMute.Top = 1.05F;
            this.shapeMute.Width = 1.8F;
            // 
            // shapeWake
            // 
            this.shapeWake.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeWake.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeWake.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeWake.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeWake.Border.RightColor = System.Drawing.Color.Black;
            this.shapeWake.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeWake.Border.TopColor = System.Drawing.Color.Black;
            this.shapeWake.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeWake.Height = 0.16F;
            this.shapeWake.Left = 0.05F;
            this.shapeWake.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeWake.Name = "shapeWake";
            this.shapeWake.RoundingRadius = 9.999999F;
            this.shapeWake.Top = 1.21F;
            this.shapeWake.Width = 1.8F;
            // 
            // lblFunction
            // 
            this.lblFunction.Border.BottomColor = System.Drawing.Color.Black;
            this.lblFunction.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFunction.Border.LeftColor = System.Drawing.Color.Black;
            this.lblFunction.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFunction.Border.RightColor = System.Drawing.Color.Black;
            this.lblFunction.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFunction.Border.TopColor = System.Drawing.Color.Black;
            this.lblFunction.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFunction.Height = 0.14F;
            this.lblFunction.HyperLink = null;
            this.lblFunction.Left = 0.1F;
            this.lblFunction.Name = "lblFunction";
            this.lblFunction.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblFunction.Text = "Function";
            this.lblFunction.Top = 0.28F;
            this.lblFunction.Width = 0.75F;
            // 
            // lblVolumeUp
            // 
            this.lblVolumeUp.Border.BottomColor = System.Drawing.Color.Black;
            this.lblVolumeUp.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeUp.Border.LeftColor = System.Drawing.Color.Black;
            this.lblVolumeUp.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeUp.Border.RightColor = System.Drawing.Color.Black;
            this.lblVolumeUp.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeUp.Border.TopColor = System.Drawing.Color.Black;
            this.lblVolumeUp.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeUp.Height = 0.14F;
            this.lblVolumeUp.HyperLink = null;
            this.lblVolumeUp.Left = 0.1F;
            this.lblVolumeUp.Name = "lblVolumeUp";
            this.lblVolumeUp.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblVolumeUp.Text = "Volume";
            this.lblVolumeUp.Top = 0.44F;
            this.lblVolumeUp.Width = 0.45F;
            // 
            // lblVolumeDown
            // 
            this.lblVolumeDown.Border.BottomColor = System.Drawing.Color.Black;
            this.lblVolumeDown.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeDown.Border.LeftColor = System.Drawing.Color.Black;
            this.lblVolumeDown.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeDown.Border.RightColor = System.Drawing.Color.Black;
            this.lblVolumeDown.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeDown.Border.TopColor = System.Drawing.Color.Black;
            this.lblVolumeDown.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeDown.Height = 0.14F;
            this.lblVolumeDown.HyperLink = null;
            this.lblVolumeDown.Left = 0.1F;
            this.lblVolumeDown.Name = "lblVolumeDown";
            this.lblVolumeDown.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblVolumeDown.Text = "Volume";
            this.lblVolumeDown.Top = 0.59F;
            this.lblVolumeDown.Width = 0.45F;
            // 
            // lblVolumeDownValue
            // 
            this.lblVolumeDownValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblVolumeDownValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeDownValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblVolumeDownValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeDownValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblVolumeDownValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeDownValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblVolumeDownValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeDownValue.DataField = "ns:t2Data//@volumeDown";
            this.lblVolumeDownValue.Height = 0.14F;
            this.lblVolumeDownValue.HyperLink = null;
            this.lblVolumeDownValue.Left = 0.95F;
            this.lblVolumeDownValue.Name = "lblVolumeDownValue";
            this.lblVolumeDownValue.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: top; ";
            this.lblVolumeDownValue.Text = "";
            this.lblVolumeDownValue.Top = 0.59F;
            this.lblVolumeDownValue.Width = 0.85F;
            // 
            // lblMemoryUp
            // 
            this.lblMemoryUp.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMemoryUp.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryUp.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMemoryUp.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryUp.Border.RightColor = System.Drawing.Color.Black;
            this.lblMemoryUp.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryUp.Border.TopColor = System.Drawing.Color.Black;
            this.lblMemoryUp.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryUp.Height = 0.14F;
            this.lblMemoryUp.HyperLink = null;
            this.lblMemoryUp.Left = 0.1F;
            this.lblMemoryUp.Name = "lblMemoryUp";
            this.lblMemoryUp.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblMemoryUp.Text = "Memory";
            this.lblMemoryUp.Top = 0.75F;
            this.lblMemoryUp.Width = 0.45F;
            // 
            // lblMemoryUpValue
            // 
            this.lblMemoryUpValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMemoryUpValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryUpValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMemoryUpValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryUpValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblMemoryUpValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryUpValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblMemoryUpValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryUpValue.DataField = "ns:t2Data//@memoryUp";
            this.lblMemoryUpValue.Height = 0.14F;
            this.lblMemoryUpValue.HyperLink = null;
            this.lblMemoryUpValue.Left = 0.95F;
            this.lblMemoryUpValue.Name = "lblMemoryUpValue";
            this.lblMemoryUpValue.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: top; ";
            this.lblMemoryUpValue.Text = "";
            this.lblMemoryUpValue.Top = 0.75F;
            this.lblMemoryUpValue.Width = 0.85F;
            // 
            // lblMemoryDown
            // 
            this.lblMemoryDown.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMemoryDown.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryDown.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMemoryDown.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryDown.Border.RightColor = System.Drawing.Color.Black;
            this.lblMemoryDown.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryDown.Border.TopColor = System.Drawing.Color.Black;
            this.lblMemoryDown.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryDown.Height = 0.14F;
            this.lblMemoryDown.HyperLink = null;
            this.lblMemoryDown.Left = 0.1F;
            this.lblMemoryDown.Name = "lblMemoryDown";
            this.lblMemoryDown.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblMemoryDown.Text = "Memory";
            this.lblMemoryDown.Top = 0.91F;
            this.lblMemoryDown.Width = 0.45F;
            // 
            // lblMute
            // 
            this.lblMute.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMute.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMute.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMute.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMute.Border.RightColor = System.Drawing.Color.Black;
            this.lblMute.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMute.Border.TopColor = System.Drawing.Color.Black;
            this.lblMute.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMute.Height = 0.14F;
            this.lblMute.HyperLink = null;
            this.lblMute.Left = 0.1F;
            this.lblMute.Name = "lblMute";
            this.lblMute.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblMute.Text = "Mute/Unmute";
            this.lblMute.Top = 1.06F;
            this.lblMute.Width = 0.75F;
            // 
            // lblWake
            // 
            this.lblWake.Border.BottomColor = System.Drawing.Color.Black;
            this.lblWake.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblWake.Border.LeftColor = System.Drawing.Color.Black;
            this.lblWake.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblWake.Border.RightColor = System.Drawing.Color.Black;
            this.lblWake.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblWake.Border.TopColor = System.Drawing.Color.Black;
            this.lblWake.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblWake.Height = 0.14F;
            this.lblWake.HyperLink = null;
            this.lblWake.Left = 0.1F;
            this.lblWake.Name = "lblWake";
            this.lblWake.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblWake.Text = "Wake";
            this.lblWake.Top = 1.22F;
            this.lblWake.Width = 0.75F;
            // 
            // lblMemoryDownValue
            // 
            this.lblMemoryDownValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMemoryDownValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryDownValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMemoryDownValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryDownValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblMemoryDownValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryDownValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblMemoryDownValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryDownValue.DataField = "ns:t2Data//@memoryDown";
            this.lblMemoryDownValue.Height = 0.14F;
            this.lblMemoryDownValue.HyperLink = null;
            this.lblMemoryDownValue.Left = 0.95F;
            this.lblMemoryDownValue.Name = "lblMemoryDownValue";
            this.lblMemoryDownValue.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lblMemoryDownValue.Text = "";
            this.lblMemoryDownValue.Top = 0.91F;
            this.lblMemoryDownValue.Width = 0.85F;
            // 
            // lblMuteValue
            // 
            this.lblMuteValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMuteValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMuteValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMuteValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMuteValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblMuteValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMuteValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblMuteValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMuteValue.DataField = "ns:t2Data//@mute";
            this.lblMuteValue.Height = 0.14F;
            this.lblMuteValue.HyperLink = null;
            this.lblMuteValue.Left = 0.95F;
            this.lblMuteValue.Name = "lblMuteValue";
            this.lblMuteValue.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lblMuteValue.Text = "";
            this.lblMuteValue.Top = 1.06F;
            this.lblMuteValue.Width = 0.85F;
            // 
            // lblWakeValue
            // 
            this.lblWakeValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblWakeValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblWakeValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblWakeValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblWakeValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblWakeValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblWakeValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblWakeValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblWakeValue.DataField = "ns:t2Data//@wake";
            this.lblWakeValue.Height = 0.14F;
            this.lblWakeValue.HyperLink = null;
            this.lblWakeValue.Left = 0.95F;
            this.lblWakeValue.Name = "lblWakeValue";
            this.lblWakeValue.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lblWakeValue.Text = "";
            this.lblWakeValue.Top = 1.22F;
            this.lblWakeValue.Width = 0.85F;
            // 
            // lblVolumeUpValue
            // 
            this.lblVolumeUpValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblVolumeUpValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeUpValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblVolumeUpValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeUpValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblVolumeUpValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeUpValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblVolumeUpValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblVolumeUpValue.DataField = "ns:t2Data//@volumeUp";
            this.lblVolumeUpValue.Height = 0.14F;
            this.lblVolumeUpValue.HyperLink = null;
            this.lblVolumeUpValue.Left = 0.95F;
            this.lblVolumeUpValue.Name = "lblVolumeUpValue";
            this.lblVolumeUpValue.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: top; ";
            this.lblVolumeUpValue.Text = "";
            this.lblVolumeUpValue.Top = 0.44F;
            this.lblVolumeUpValue.Width = 0.85F;
            // 
            // lblFunctionValue
            // 
            this.lblFunctionValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblFunctionValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFunctionValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblFunctionValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFunctionValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblFunctionValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFunctionValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblFunctionValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFunctionValue.Height = 0.14F;
            this.lblFunctionValue.HyperLink = null;
            this.lblFunctionValue.Left = 0.95F;
            this.lblFunctionValue.Name = "lblFunctionValue";
            this.lblFunctionValue.Style = "text-align: left; font-weight: bold; font-size: 7pt; vertical-align: top; ";
            this.lblFunctionValue.Text = "Avg Daily Count";
            this.lblFunctionValue.Top = 0.28F;
            this.lblFunctionValue.Width = 0.85F;
            // 
            // picture1
            // 
            this.picture1.Border.BottomColor = System.Drawing.Color.Black;
            this.picture1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture1.Border.LeftColor = System.Drawing.Color.Black;
            this.picture1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture1.Border.RightColor = System.Drawing.Color.Black;
            this.picture1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture1.Border.TopColor = System.Drawing.Color.Black;
            this.picture1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture1.Height = 0.08F;
            this.picture1.Image = null;
            this.picture1.ImageData = null;
            this.picture1.Left = 0.55F;
            this.picture1.LineWeight = 0F;
            this.picture1.Name = "picture1";
            this.picture1.Top = 0.47F;
            this.picture1.Width = 0.1F;
            // 
            // picture2
            // 
            this.picture2.Border.BottomColor = System.Drawing.Color.Black;
            this.picture2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture2.Border.LeftColor = System.Drawing.Color.Black;
            this.picture2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture2.Border.RightColor = System.Drawing.Color.Black;
            this.picture2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture2.Border.TopColor = System.Drawing.Color.Black;
            this.picture2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture2.Height = 0.08F;
            this.picture2.Image = null;
            this.picture2.ImageData = null;
            this.picture2.Left = 0.55F;
            this.picture2.LineWeight = 0F;
            this.picture2.Name = "picture2";
            this.picture2.Top = 0.62F;
            this.picture2.Width = 0.1F;
            // 
            // picture3
            // 
            this.picture3.Border.BottomColor = System.Drawing.Color.Black;
            this.picture3.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture3.Border.LeftColor = System.Drawing.Color.Black;
            this.picture3.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture3.Border.RightColor = System.Drawing.Color.Black;
            this.picture3.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture3.Border.TopColor = System.Drawing.Color.Black;
            this.picture3.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture3.Height = 0.08F;
            this.picture3.Image = null;
            this.picture3.ImageData = null;
            this.picture3.Left = 0.55F;
            this.picture3.LineWeight = 0F;
            this.picture3.Name = "picture3";
            this.picture3.Top = 0.78F;
            this.picture3.Width = 0.1F;
            // 
            // picture4
            // 
            this.picture4.Border.BottomColor = System.Drawing.Color.Black;
            this.picture4.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture4.Border.LeftColor = System.Drawing.Color.Black;
            this.picture4.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture4.Border.RightColor = System.Drawing.Color.Black;
            this.picture4.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture4.Border.TopColor = System.Drawing.Color.Black;
            this.picture4.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.picture4.Height = 0.08F;
            this.picture4.Image = null;
            this.picture4.ImageData = null;
            this.picture4.Left = 0.55F;
            this.picture4.LineWeight = 0F;
            this.picture4.Name = "picture4";
            this.picture4.Top = 0.94F;
            this.picture4.Width = 0.1F;
            // 
            // T2
            // 
            // 
            // MasterReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 1.9F;
            this.Sections.Add(this.detail);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-s" +
                        "ize: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; " +
                        "", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblT2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFunction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVolumeUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVolumeDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVolumeDownValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryUpValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryDownValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMuteValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWakeValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblVolumeUpValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFunctionValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
    }
}
