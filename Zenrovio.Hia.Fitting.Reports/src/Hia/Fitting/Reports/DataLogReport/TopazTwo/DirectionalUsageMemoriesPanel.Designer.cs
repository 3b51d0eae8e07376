using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    [System.Reflection.Obfuscation(Exclude = true)]
    class DirectionalUsageMemoriesPanel : AutoSizingActiveReport, ILocalize
    {
        private System.ComponentModel.IContainer components = null;

        public DirectionalUsageMemoriesPanel()
        {
            InitializeComponent();
            Localize(this);

            // Recolorize
            groupHeader.BackColor = DataLogColors.DecorationColors.TableColor;
            detail.BackColor = DataLogColors.DecorationColors.TableBodyColor;
        }

        public void Localize(ActiveReport target)
        {
            lblMemoryIDHeader.Text = Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ReportGroupMemory);
            lblOmniHeader.Text = Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ReportGroupMemoryOmni);
            lblDirectionalHeader.Text = Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ReportGroupMemoryDirectional);
            lblSettingsHeader.Text = Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ReportGroupMemorySettings);
        }

        private int _memoriesCount = 4;
        private int _maxMemoriesCount = 4;
        private float _baseLabelHeight = 0.12f;
        private float _baseHeight = 0.16f;
        private float _baseWidth = 2.8f;
        private float _labelOffset = 0.02f;

        private void SetElementsPositions()
        {
            _memoriesCount = ((DataDynamics.ActiveReports.DataSources.XMLDataSource)DataSource).NodeList.Count;

            float newHeight = (float)_maxMemoriesCount * _baseHeight / _memoriesCount;

            detail.Height = newHeight;
            PrintWidth = _baseWidth;

            _labelOffset = 0.5f * (newHeight - _baseLabelHeight);
            lblMemoryIDValue.Location = new System.Drawing.PointF(lblMemoryIDValue.Location.X, _labelOffset);
            lblOmniValue.Location = new System.Drawing.PointF(lblOmniValue.Location.X, _labelOffset);
            lblDirectionalValue.Location = new System.Drawing.PointF(lblDirectionalValue.Location.X, _labelOffset);
            lblSettingsValue.Location = new System.Drawing.PointF(lblSettingsValue.Location.X, _labelOffset);

            shapeMemory.Size = new System.Drawing.SizeF(shapeMemory.Size.Width, newHeight);
            shapeOmni.Size = new System.Drawing.SizeF(shapeOmni.Size.Width, newHeight);
            shapeDirect.Size = new System.Drawing.SizeF(shapeDirect.Size.Width, newHeight);
            shapeSettings.Size = new System.Drawing.SizeF(shapeSettings.Size.Width, newHeight);
        }

        private void TweakTextOutput()
        {
            lblOmniValue.Text = lblOmniValue.Text != byte.MaxValue.ToString(System.Globalization.CultureInfo.CurrentCulture) ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", lblOmniValue.Text) :
                                 Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ReportNA);

            lblDirectionalValue.Text = lblDirectionalValue.Text != byte.MaxValue.ToString(System.Globalization.CultureInfo.CurrentCulture) ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", lblDirectionalValue.Text) :
                                        Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ReportNA);
        }

        private void detail_Format(object sender, System.EventArgs e)
        {
            SetElementsPositions();
            TweakTextOutput();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region ActiveReport Designer generated code

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DirectionalUsageMemoriesPanel));
            this.shapeSettings = new DataDynamics.ActiveReports.Shape();
            this.lblSettingsValue = new DataDynamics.ActiveReports.Label();
            this.shapeMemory = new DataDynamics.ActiveReports.Shape();
            this.lblMemoryIDValue = new DataDynamics.ActiveReports.Label();
            this.shapeDirect = new DataDynamics.ActiveReports.Shape();
            this.lblDirectionalValue = new DataDynamics.ActiveReports.Label();
            this.shapeOmni = new DataDynamics.ActiveReports.Shape();
            this.lblOmniValue = new DataDynamics.ActiveReports.Label();
            this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterCounter = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.shapeSettingsHeader = new DataDynamics.ActiveReports.Shape();
            this.lblSettingsHeader = new DataDynamics.ActiveReports.Label();
            this.shapeDirectionalHeader = new DataDynamics.ActiveReports.Shape();
            this.lblDirectionalHeader = new DataDynamics.ActiveReports.Label();
            this.shapeMemoryIDHeader = new DataDynamics.ActiveReports.Shape();
            this.lblMemoryIDHeader = new DataDynamics.ActiveReports.Label();
            this.shapeOmniHeader = new DataDynamics.ActiveReports.Shape();
            this.lblOmniHeader = new DataDynamics.ActiveReports.Label();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingsValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryIDValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDirectionalValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOmniValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingsHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDirectionalHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryIDHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOmniHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.CanGrow = false;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeSettings,
            this.lblSettingsValue,
            this.shapeMemory,
            this.lblMemoryIDValue,
            this.shapeDirect,
            this.lblDirectionalValue,
            this.shapeOmni,
            this.lblOmniValue});
            this.detail.Height = 0.16F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeSettings
            // 
            this.shapeSettings.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSettings.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSettings.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSettings.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSettings.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSettings.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSettings.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSettings.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSettings.Height = 0.2F;
            this.shapeSettings.Left = 2.05F;
            this.shapeSettings.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeSettings.Name = "shapeSettings";
            this.shapeSettings.RoundingRadius = 9.999999F;
            this.shapeSettings.Top = 0F;
            this.shapeSettings.Width = 0.75F;
            // 
            // lblSettingsValue
            // 
            this.lblSettingsValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSettingsValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingsValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSettingsValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingsValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblSettingsValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingsValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblSettingsValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingsValue.DataField = "ns:settings";
            this.lblSettingsValue.Height = 0.14F;
            this.lblSettingsValue.HyperLink = null;
            this.lblSettingsValue.Left = 2.1F;
            this.lblSettingsValue.Name = "lblSettingsValue";
            this.lblSettingsValue.Style = "text-align: right; font-weight: normal; font-size: 7pt; white-space: nowrap; ver" +
    "tical-align: middle; ";
            this.lblSettingsValue.Text = "";
            this.lblSettingsValue.Top = 0.01F;
            this.lblSettingsValue.Width = 0.65F;
            // 
            // shapeMemory
            // 
            this.shapeMemory.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Border.RightColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Border.TopColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Height = 0.2F;
            this.shapeMemory.Left = 0F;
            this.shapeMemory.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeMemory.Name = "shapeMemory";
            this.shapeMemory.RoundingRadius = 9.999999F;
            this.shapeMemory.Top = 0F;
            this.shapeMemory.Width = 0.8F;
            // 
            // lblMemoryIDValue
            // 
            this.lblMemoryIDValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMemoryIDValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryIDValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMemoryIDValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryIDValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblMemoryIDValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryIDValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblMemoryIDValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryIDValue.DataField = "@memoryID";
            this.lblMemoryIDValue.Height = 0.14F;
            this.lblMemoryIDValue.HyperLink = null;
            this.lblMemoryIDValue.Left = 0.05F;
            this.lblMemoryIDValue.Name = "lblMemoryIDValue";
            this.lblMemoryIDValue.Style = "text-align: center; font-weight: normal; font-size: 7pt; white-space: nowrap; ver" +
    "tical-align: middle; ";
            this.lblMemoryIDValue.Text = "";
            this.lblMemoryIDValue.Top = 0.01F;
            this.lblMemoryIDValue.Width = 0.7F;
            // 
            // shapeDirect
            // 
            this.shapeDirect.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeDirect.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirect.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeDirect.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirect.Border.RightColor = System.Drawing.Color.Black;
            this.shapeDirect.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirect.Border.TopColor = System.Drawing.Color.Black;
            this.shapeDirect.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirect.Height = 0.2F;
            this.shapeDirect.Left = 1.3F;
            this.shapeDirect.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeDirect.Name = "shapeDirect";
            this.shapeDirect.RoundingRadius = 9.999999F;
            this.shapeDirect.Top = 0F;
            this.shapeDirect.Width = 0.76F;
            // 
            // lblDirectionalValue
            // 
            this.lblDirectionalValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblDirectionalValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblDirectionalValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblDirectionalValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblDirectionalValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblDirectionalValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblDirectionalValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblDirectionalValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblDirectionalValue.DataField = "ns:directionalValue";
            this.lblDirectionalValue.Height = 0.14F;
            this.lblDirectionalValue.HyperLink = null;
            this.lblDirectionalValue.Left = 1.35F;
            this.lblDirectionalValue.Name = "lblDirectionalValue";
            this.lblDirectionalValue.Style = "text-align: right; font-weight: normal; font-size: 7pt; white-space: nowrap; ver" +
    "tical-align: middle; ";
            this.lblDirectionalValue.Text = "";
            this.lblDirectionalValue.Top = 0.01F;
            this.lblDirectionalValue.Width = 0.65F;
            // 
            // shapeOmni
            // 
            this.shapeOmni.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeOmni.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeOmni.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeOmni.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeOmni.Border.RightColor = System.Drawing.Color.Black;
            this.shapeOmni.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeOmni.Border.TopColor = System.Drawing.Color.Black;
            this.shapeOmni.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeOmni.Height = 0.2F;
            this.shapeOmni.Left = 0.8F;
            this.shapeOmni.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeOmni.Name = "shapeOmni";
            this.shapeOmni.RoundingRadius = 9.999999F;
            this.shapeOmni.Top = 0F;
            this.shapeOmni.Width = 0.5F;
            // 
            // lblOmniValue
            // 
            this.lblOmniValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblOmniValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblOmniValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblOmniValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblOmniValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblOmniValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblOmniValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblOmniValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblOmniValue.DataField = "ns:omniValue";
            this.lblOmniValue.Height = 0.14F;
            this.lblOmniValue.HyperLink = null;
            this.lblOmniValue.Left = 0.85F;
            this.lblOmniValue.Name = "lblOmniValue";
            this.lblOmniValue.Style = "text-align: right; font-weight: normal; font-size: 7pt; white-space: nowrap; ver" +
    "tical-align: middle; ";
            this.lblOmniValue.Text = "";
            this.lblOmniValue.Top = 0.01F;
            this.lblOmniValue.Width = 0.4F;
            // 
            // groupHeaderCounter
            // 
            this.groupHeaderCounter.DataField = "@memoryID";
            this.groupHeaderCounter.Height = 0F;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            // 
            // groupFooterCounter
            // 
            this.groupFooterCounter.CanGrow = false;
            this.groupFooterCounter.Height = 0F;
            this.groupFooterCounter.Name = "groupFooterCounter";
            // 
            // groupHeader
            // 
            this.groupHeader.CanGrow = false;
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeSettingsHeader,
            this.lblSettingsHeader,
            this.shapeDirectionalHeader,
            this.lblDirectionalHeader,
            this.shapeMemoryIDHeader,
            this.lblMemoryIDHeader,
            this.shapeOmniHeader,
            this.lblOmniHeader});
            this.groupHeader.Height = 0.16F;
            this.groupHeader.Name = "groupHeader";
            // 
            // shapeSettingsHeader
            // 
            this.shapeSettingsHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSettingsHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSettingsHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSettingsHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSettingsHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSettingsHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSettingsHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSettingsHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSettingsHeader.Height = 0.2F;
            this.shapeSettingsHeader.Left = 2.05F;
            this.shapeSettingsHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeSettingsHeader.Name = "shapeSettingsHeader";
            this.shapeSettingsHeader.RoundingRadius = 9.999999F;
            this.shapeSettingsHeader.Top = 0F;
            this.shapeSettingsHeader.Width = 0.75F;
            // 
            // lblSettingsHeader
            // 
            this.lblSettingsHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSettingsHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingsHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSettingsHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingsHeader.Border.RightColor = System.Drawing.Color.Black;
            this.lblSettingsHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingsHeader.Border.TopColor = System.Drawing.Color.Black;
            this.lblSettingsHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingsHeader.Height = 0.14F;
            this.lblSettingsHeader.HyperLink = null;
            this.lblSettingsHeader.Left = 2.1F;
            this.lblSettingsHeader.Name = "lblSettingsHeader";
            this.lblSettingsHeader.Style = "text-align: right; font-weight: bold; font-size: 7pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lblSettingsHeader.Text = "";
            this.lblSettingsHeader.Top = 0.01F;
            this.lblSettingsHeader.Width = 0.65F;
            // 
            // shapeDirectionalHeader
            // 
            this.shapeDirectionalHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeDirectionalHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirectionalHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeDirectionalHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirectionalHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeDirectionalHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirectionalHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeDirectionalHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeDirectionalHeader.Height = 0.2F;
            this.shapeDirectionalHeader.Left = 1.3F;
            this.shapeDirectionalHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeDirectionalHeader.Name = "shapeDirectionalHeader";
            this.shapeDirectionalHeader.RoundingRadius = 9.999999F;
            this.shapeDirectionalHeader.Top = 0F;
            this.shapeDirectionalHeader.Width = 0.76F;
            // 
            // lblDirectionalHeader
            // 
            this.lblDirectionalHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.lblDirectionalHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblDirectionalHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.lblDirectionalHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblDirectionalHeader.Border.RightColor = System.Drawing.Color.Black;
            this.lblDirectionalHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblDirectionalHeader.Border.TopColor = System.Drawing.Color.Black;
            this.lblDirectionalHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblDirectionalHeader.Height = 0.14F;
            this.lblDirectionalHeader.HyperLink = null;
            this.lblDirectionalHeader.Left = 1.35F;
            this.lblDirectionalHeader.Name = "lblDirectionalHeader";
            this.lblDirectionalHeader.Style = "text-align: right; font-weight: bold; font-size: 7pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lblDirectionalHeader.Text = "";
            this.lblDirectionalHeader.Top = 0.01F;
            this.lblDirectionalHeader.Width = 0.65F;
            // 
            // shapeMemoryIDHeader
            // 
            this.shapeMemoryIDHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeMemoryIDHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryIDHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeMemoryIDHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryIDHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeMemoryIDHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryIDHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeMemoryIDHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryIDHeader.Height = 0.2F;
            this.shapeMemoryIDHeader.Left = 0F;
            this.shapeMemoryIDHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeMemoryIDHeader.Name = "shapeMemoryIDHeader";
            this.shapeMemoryIDHeader.RoundingRadius = 9.999999F;
            this.shapeMemoryIDHeader.Top = 0F;
            this.shapeMemoryIDHeader.Width = 0.8F;
            // 
            // lblMemoryIDHeader
            // 
            this.lblMemoryIDHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMemoryIDHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryIDHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMemoryIDHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryIDHeader.Border.RightColor = System.Drawing.Color.Black;
            this.lblMemoryIDHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryIDHeader.Border.TopColor = System.Drawing.Color.Black;
            this.lblMemoryIDHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryIDHeader.Height = 0.14F;
            this.lblMemoryIDHeader.HyperLink = null;
            this.lblMemoryIDHeader.Left = 0.05F;
            this.lblMemoryIDHeader.Name = "lblMemoryIDHeader";
            this.lblMemoryIDHeader.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lblMemoryIDHeader.Text = "";
            this.lblMemoryIDHeader.Top = 0.01F;
            this.lblMemoryIDHeader.Width = 0.7F;
            // 
            // shapeOmniHeader
            // 
            this.shapeOmniHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeOmniHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeOmniHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeOmniHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeOmniHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeOmniHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeOmniHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeOmniHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeOmniHeader.Height = 0.2F;
            this.shapeOmniHeader.Left = 0.8F;
            this.shapeOmniHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeOmniHeader.Name = "shapeOmniHeader";
            this.shapeOmniHeader.RoundingRadius = 9.999999F;
            this.shapeOmniHeader.Top = 0F;
            this.shapeOmniHeader.Width = 0.5F;
            // 
            // lblOmniHeader
            // 
            this.lblOmniHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.lblOmniHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblOmniHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.lblOmniHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblOmniHeader.Border.RightColor = System.Drawing.Color.Black;
            this.lblOmniHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblOmniHeader.Border.TopColor = System.Drawing.Color.Black;
            this.lblOmniHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblOmniHeader.Height = 0.14F;
            this.lblOmniHeader.HyperLink = null;
            this.lblOmniHeader.Left = 0.85F;
            this.lblOmniHeader.Name = "lblOmniHeader";
            this.lblOmniHeader.Style = "text-align: right; font-weight: bold; font-size: 7pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lblOmniHeader.Text = "";
            this.lblOmniHeader.Top = 0.01F;
            this.lblOmniHeader.Width = 0.4F;
            // 
            // groupFooter
            // 
            this.groupFooter.CanGrow = false;
            this.groupFooter.Height = 0F;
            this.groupFooter.Name = "groupFooter";
            // 
            // DirectionalUsageMemoriesPanel
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 2.8F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterCounter);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingsValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryIDValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDirectionalValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOmniValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingsHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDirectionalHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryIDHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOmniHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
        private DataDynamics.ActiveReports.GroupFooter groupFooterCounter;
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.Shape shapeSettings;
        private DataDynamics.ActiveReports.Shape shapeDirect;
        private DataDynamics.ActiveReports.Shape shapeOmni;
        private DataDynamics.ActiveReports.Shape shapeMemory;
        private DataDynamics.ActiveReports.Label lblOmniValue;
        private DataDynamics.ActiveReports.Label lblDirectionalValue;
        private DataDynamics.ActiveReports.Label lblSettingsValue;
        private DataDynamics.ActiveReports.Label lblMemoryIDValue;
        private DataDynamics.ActiveReports.Shape shapeSettingsHeader;
        private DataDynamics.ActiveReports.Shape shapeDirectionalHeader;
        private DataDynamics.ActiveReports.Shape shapeOmniHeader;
        private DataDynamics.ActiveReports.Shape shapeMemoryIDHeader;
        private DataDynamics.ActiveReports.Label lblOmniHeader;
        private DataDynamics.ActiveReports.Label lblDirectionalHeader;
        private DataDynamics.ActiveReports.Label lblSettingsHeader;
        private DataDynamics.ActiveReports.Label lblMemoryIDHeader;
    }
}
