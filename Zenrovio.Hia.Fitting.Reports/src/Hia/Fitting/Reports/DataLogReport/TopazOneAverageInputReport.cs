/*
 * Renders one ActiveReports sub-report table of input-level percentages, one row per record and
 * grouped on the memoryID attribute, beneath a title band. The public constructor chains to the
 * private one, which builds every section and control and hooks the detail Format event. It then
 * fills the caption texts through Localize and colours the title band. During rendering, each
 * detail row's labels receive their bound attribute values. detail_Format then turns each value
 * into a percentage, or into a translated text when the value is "-1".
 */
using System;
using DataDynamics.ActiveReports;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
  /// <summary>
  /// This nested report will display the Average Input for a Topaz One DataLog
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  internal class TopazOneAverageInputReport : AutoSizingActiveReport, ILocalize
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="haInstrumentColor">Hearing Aid Instrument's color.</param>
    internal TopazOneAverageInputReport(System.Drawing.Color haInstrumentColor)
      : this()
    {
      // Localize must run after this() so the labels built by InitializeComponent exist. It writes
      // only to this report's own labels and does not use the target argument.
      this.Localize(this);

      // The title band takes the caller's instrument colour. The title text is switched to white
      // so it stays readable on that fill.
      this.shapeHeader.BackColor = haInstrumentColor;
      this.lblHeader.ForeColor = DataLogColors.TextColors.WhiteText;
    }

    /// <summary>
    /// Default Constructor.
    /// </summary>
    private TopazOneAverageInputReport()
    {
      // Creates all sections and controls and subscribes detail_Format to the detail section's
      // Format event. No field is usable before this runs.
      this.InitializeComponent();
    }

    /// <summary>
    /// This method will localize the given ActiveReport.
    /// </summary>
    /// <param name="target">ActiveReport to localize.</param>
    public void Localize(ActiveReport target)
    {
      // Only the title and the memory column caption are translated. The band captions below are
      // fixed numeric ranges that repeat the designer defaults.
      this.lblHeader.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Strings_1636981);
      this.lblMemoryID.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Strings_1636982);
      this.lbl40.Text = "<40";
      this.lbl4049.Text = "40-49";
      this.lbl5059.Text = "50-59";
      this.lbl6069.Text = "60-69";
      this.lbl7079.Text = "70-79";
      this.lbl8089.Text = "80-89";
      this.lbl90.Text = ">90";
    }

    /// <summary>
    /// This method will format the detail section.
    /// </summary>
    /// <param name="sender">Sender of this Format event.</param>
    /// <param name="e">Information about the format event.</param>
    private void detail_Format(object sender, EventArgs e)
    {
      // Format fires per detail row after binding has copied the raw attribute string into Text.
      // An exact match on "-1" is shown as the translated text. Any other value gets a percent
      // sign in the current culture, so "35" becomes "35%".
      this.lbl40value.Text = (this.lbl40value.Text != "-1")
                    ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", this.lbl40value.Text)
                    : AudiologyTranslator.GetString(AudiologyStringKeys.Strings_1637223);

      // Each of the seven value labels is converted independently, so a "-1" in one band leaves
      // the others formatted as percentages.
      this.lbl4049value.Text = (this.lbl4049value.Text != "-1")
                      ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", this.lbl4049value.Text)
                      : AudiologyTranslator.GetString(AudiologyStringKeys.Strings_1637223);

      this.lbl5059value.Text = (this.lbl5059value.Text != "-1")
                      ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", this.lbl5059value.Text)
                      : AudiologyTranslator.GetString(AudiologyStringKeys.Strings_1637223);

      this.lbl6069value.Text = (this.lbl6069value.Text != "-1")
                    ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", this.lbl6069value.Text)
                    : AudiologyTranslator.GetString(AudiologyStringKeys.Strings_1637223);

      this.lbl7079value.Text = (this.lbl7079value.Text != "-1")
                    ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", this.lbl7079value.Text)
                    : AudiologyTranslator.GetString(AudiologyStringKeys.Strings_1637223);

      this.lbl8089value.Text = (this.lbl8089value.Text != "-1")
                    ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", this.lbl8089value.Text)
                    : AudiologyTranslator.GetString(AudiologyStringKeys.Strings_1637223);

      // The last band uses the same rule, giving seven columns in all, which matches the seven
      // captions set in Localize.
      this.lbl90value.Text = (this.lbl90value.Text != "-1")
                    ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", this.lbl90value.Text)
                    : AudiologyTranslator.GetString(AudiologyStringKeys.Strings_1637223);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">True if managed resources should be disposed.</param>
    protected override void Dispose(bool disposing)
    {
      // InitializeComponent never assigns components, so it stays null here. The null check is
      // what lets Dispose(true) run without throwing.
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }

      // The base report is disposed on both paths, whether or not disposing is true.
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TopazOneAverageInputReport));
            this.shapeMemoryID = new DataDynamics.ActiveReports.Shape();
            this.lblMemoryIDValue = new DataDynamics.ActiveReports.Label();
            this.shape5080 = new DataDynamics.ActiveReports.Shape();
            this.shape80 = new DataDynamics.ActiveReports.Shape();
            this.shape50 = new DataDynamics.ActiveReports.Shape();
            this.lbl40value = new DataDynamics.ActiveReports.Label();
            this.lbl4049value = new DataDynamics.ActiveReports.Label();
            this.lbl5059value = new DataDynamics.ActiveReports.Label();
            this.shape1 = new DataDynamics.ActiveReports.Shape();
            this.shape2 = new DataDynamics.ActiveReports.Shape();
            this.shape3 = new DataDynamics.ActiveReports.Shape();
            this.shape4 = new DataDynamics.ActiveReports.Shape();
            this.lbl6069value = new DataDynamics.ActiveReports.Label();
            this.lbl7079value = new DataDynamics.ActiveReports.Label();
            this.lbl8089value = new DataDynamics.ActiveReports.Label();
            this.lbl90value = new DataDynamics.ActiveReports.Label();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.shapeMemoryIDHeader = new DataDynamics.ActiveReports.Shape();
            this.shape50Header = new DataDynamics.ActiveReports.Shape();
            this.shape5080Header = new DataDynamics.ActiveReports.Shape();
            this.shape80Header = new DataDynamics.ActiveReports.Shape();
            this.lblMemoryID = new DataDynamics.ActiveReports.Label();
            this.lbl5059 = new DataDynamics.ActiveReports.Label();
            this.lbl4049 = new DataDynamics.ActiveReports.Label();
            this.lbl40 = new DataDynamics.ActiveReports.Label();
            this.shapeHeader = new DataDynamics.ActiveReports.Shape();
            this.lblHeader = new DataDynamics.ActiveReports.Label();
            this.shape5 = new DataDynamics.ActiveReports.Shape();
            this.shape6 = new DataDynamics.ActiveReports.Shape();
            this.shape7 = new DataDynamics.ActiveReports.Shape();
            this.shape8 = new DataDynamics.ActiveReports.Shape();
            this.lbl6069 = new DataDynamics.ActiveReports.Label();
            this.lbl7079 = new DataDynamics.ActiveReports.Label();
            this.lbl8089 = new DataDynamics.ActiveReports.Label();
            this.lbl90 = new DataDynamics.ActiveReports.Label();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterCounter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryIDValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl40value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4049value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5059value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6069value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl7079value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl8089value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl90value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5059)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4049)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl40)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6069)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl7079)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl8089)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl90)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeMemoryID,
            this.lblMemoryIDValue,
            this.shape5080,
            this.shape80,
            this.shape50,
            this.lbl40value,
            this.lbl4049value,
            this.lbl5059value,
            this.shape1,
            this.shape2,
            this.shape3,
            this.shape4,
            this.lbl6069value,
            this.lbl7079value,
            this.lbl8089value,
            this.lbl90value});
            this.detail.Height = 0.16F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeMemoryID
            // 
            this.shapeMemoryID.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeMemoryID.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryID.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeMemoryID.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryID.Border.RightColor = System.Drawing.Color.Black;
            this.shapeMemoryID.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryID.Border.TopColor = System.Drawing.Color.Black;
            this.shapeMemoryID.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemoryID.Height = 0.16F;
            this.shapeMemoryID.Left = 0F;
            this.shapeMemoryID.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeMemoryID.Name = "shapeMemoryID";
            this.shapeMemoryID.RoundingRadius = 9.999999F;
            this.shapeMemoryID.Top = 0F;
            this.shapeMemoryID.Width = 0.76F;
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
            this.lblMemoryIDValue.Height = 0.12F;
            this.lblMemoryIDValue.HyperLink = null;
            this.lblMemoryIDValue.Left = 0.02F;
            this.lblMemoryIDValue.Name = "lblMemoryIDValue";
            this.lblMemoryIDValue.Style = "text-align: center; font-weight: bold; font-size: 6pt; vertical-align: middle; ";
            this.lblMemoryIDValue.Text = "";
            this.lblMemoryIDValue.Top = 0.02F;
            this.lblMemoryIDValue.Width = 0.7F;
            // 
            // shape5080
            // 
            this.shape5080.Border.BottomColor = System.Drawing.Color.Black;
            this.shape5080.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5080.Border.LeftColor = System.Drawing.Color.Black;
            this.shape5080.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5080.Border.RightColor = System.Drawing.Color.Black;
            this.shape5080.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5080.Border.TopColor = System.Drawing.Color.Black;
            this.shape5080.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5080.Height = 0.16F;
            this.shape5080.Left = 1.14F;
            this.shape5080.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape5080.Name = "shape5080";
            this.shape5080.RoundingRadius = 9.999999F;
            this.shape5080.Top = 0F;
            this.shape5080.Width = 0.38F;
            // 
            // shape80
            // 
            this.shape80.Border.BottomColor = System.Drawing.Color.Black;
            this.shape80.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape80.Border.LeftColor = System.Drawing.Color.Black;
            this.shape80.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape80.Border.RightColor = System.Drawing.Color.Black;
            this.shape80.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape80.Border.TopColor = System.Drawing.Color.Black;
            this.shape80.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape80.Height = 0.16F;
            this.shape80.Left = 1.52F;
            this.shape80.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape80.Name = "shape80";
            this.shape80.RoundingRadius = 9.999999F;
            this.shape80.Top = 0F;
            this.shape80.Width = 0.38F;
            // 
            // shape50
            // 
            this.shape50.Border.BottomColor = System.Drawing.Color.Black;
            this.shape50.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape50.Border.LeftColor = System.Drawing.Color.Black;
            this.shape50.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape50.Border.RightColor = System.Drawing.Color.Black;
            this.shape50.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape50.Border.TopColor = System.Drawing.Color.Black;
            this.shape50.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape50.Height = 0.16F;
            this.shape50.Left = 0.76F;
            this.shape50.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape50.Name = "shape50";
            this.shape50.RoundingRadius = 9.999999F;
            this.shape50.Top = 0F;
            this.shape50.Width = 0.38F;
            // 
            // lbl40value
            // 
            this.lbl40value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl40value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl40value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl40value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl40value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl40value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl40value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl40value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl40value.DataField = "ns:inputLevel//@lvl40";
            this.lbl40value.Height = 0.12F;
            this.lbl40value.HyperLink = null;
            this.lbl40value.Left = 0.78F;
            this.lbl40value.Name = "lbl40value";
            this.lbl40value.Style = "text-align: right; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lbl40value.Text = "";
            this.lbl40value.Top = 0.02F;
            this.lbl40value.Width = 0.32F;
            // 
            // lbl4049value
            // 
            this.lbl4049value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl4049value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl4049value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl4049value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl4049value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl4049value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl4049value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl4049value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl4049value.DataField = "ns:inputLevel//@lvl4049";
            this.lbl4049value.Height = 0.12F;
            this.lbl4049value.HyperLink = null;
            this.lbl4049value.Left = 1.16F;
            this.lbl4049value.Name = "lbl4049value";
            this.lbl4049value.Style = "text-align: right; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lbl4049value.Text = "";
            this.lbl4049value.Top = 0.02F;
            this.lbl4049value.Width = 0.32F;
            // 
            // lbl5059value
            // 
            this.lbl5059value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl5059value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl5059value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl5059value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl5059value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl5059value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl5059value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl5059value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl5059value.DataField = "ns:inputLevel//@lvl5059";
            this.lbl5059value.Height = 0.12F;
            this.lbl5059value.HyperLink = null;
            this.lbl5059value.Left = 1.563F;
            this.lbl5059value.Name = "lbl5059value";
            this.lbl5059value.Style = "text-align: right; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lbl5059value.Text = "";
            this.lbl5059value.Top = 0.02F;
            this.lbl5059value.Width = 0.32F;
            // 
            // shape1
            // 
            this.shape1.Border.BottomColor = System.Drawing.Color.Black;
            this.shape1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Border.LeftColor = System.Drawing.Color.Black;
            this.shape1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Border.RightColor = System.Drawing.Color.Black;
            this.shape1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Border.TopColor = System.Drawing.Color.Black;
            this.shape1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Height = 0.16F;
            this.shape1.Left = 1.9F;
            this.shape1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape1.Name = "shape1";
            this.shape1.RoundingRadius = 9.999999F;
            this.shape1.Top = 0F;
            this.shape1.Width = 0.38F;
            // 
            // shape2
            // 
            this.shape2.Border.BottomColor = System.Drawing.Color.Black;
            this.shape2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Border.LeftColor = System.Drawing.Color.Black;
            this.shape2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Border.RightColor = System.Drawing.Color.Black;
            this.shape2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Border.TopColor = System.Drawing.Color.Black;
            this.shape2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Height = 0.16F;
            this.shape2.Left = 2.66F;
            this.shape2.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape2.Name = "shape2";
            this.shape2.RoundingRadius = 9.999999F;
            this.shape2.Top = 0F;
            this.shape2.Width = 0.38F;
            // 
            // shape3
            // 
            this.shape3.Border.BottomColor = System.Drawing.Color.Black;
            this.shape3.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Border.LeftColor = System.Drawing.Color.Black;
            this.shape3.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Border.RightColor = System.Drawing.Color.Black;
            this.shape3.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Border.TopColor = System.Drawing.Color.Black;
            this.shape3.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Height = 0.16F;
            this.shape3.Left = 2.28F;
            this.shape3.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape3.Name = "shape3";
            this.shape3.RoundingRadius = 9.999999F;
            this.shape3.Top = 0F;
            this.shape3.Width = 0.38F;
            // 
            // shape4
            // 
            this.shape4.Border.BottomColor = System.Drawing.Color.Black;
            this.shape4.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape4.Border.LeftColor = System.Drawing.Color.Black;
            this.shape4.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape4.Border.RightColor = System.Drawing.Color.Black;
            this.shape4.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape4.Border.TopColor = System.Drawing.Color.Black;
            this.shape4.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape4.Height = 0.16F;
            this.shape4.Left = 3.04F;
            this.shape4.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape4.Name = "shape4";
            this.shape4.RoundingRadius = 9.999999F;
            this.shape4.Top = 0F;
            this.shape4.Width = 0.38F;
            // 
            // lbl6069value
            // 
            this.lbl6069value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl6069value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl6069value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl6069value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl6069value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl6069value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl6069value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl6069value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl6069value.DataField = "ns:inputLevel//@lvl6069";
            this.lbl6069value.Height = 0.12F;
            this.lbl6069value.HyperLink = null;
            this.lbl6069value.Left = 1.93F;
            this.lbl6069value.Name = "lbl6069value";
            this.lbl6069value.Style = "text-align: right; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lbl6069value.Text = "";
            this.lbl6069value.Top = 0.02F;
            this.lbl6069value.Width = 0.32F;
            // 
            // lbl7079value
            // 
            this.lbl7079value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl7079value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl7079value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl7079value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl7079value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl7079value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl7079value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl7079value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl7079value.DataField = "ns:inputLevel//@lvl7079";
            this.lbl7079value.Height = 0.12F;
            this.lbl7079value.HyperLink = null;
            this.lbl7079value.Left = 2.313F;
            this.lbl7079value.Name = "lbl7079value";
            this.lbl7079value.Style = "text-align: right; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lbl7079value.Text = "";
            this.lbl7079value.Top = 0.02F;
            this.lbl7079value.Width = 0.32F;
            // 
            // lbl8089value
            // 
            this.lbl8089value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl8089value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl8089value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl8089value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl8089value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl8089value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl8089value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl8089value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl8089value.DataField = "ns:inputLevel//@lvl8089";
            this.lbl8089value.Height = 0.12F;
            this.lbl8089value.HyperLink = null;
            this.lbl8089value.Left = 2.688F;
            this.lbl8089value.Name = "lbl8089value";
            this.lbl8089value.Style = "text-align: right; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lbl8089value.Text = "";
            this.lbl8089value.Top = 0.02F;
            this.lbl8089value.Width = 0.32F;
            // 
            // lbl90value
            // 
            this.lbl90value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl90value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl90value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl90value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl90value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl90value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl90value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl90value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl90value.DataField = "ns:inputLevel//@lvl90";
            this.lbl90value.Height = 0.12F;
            this.lbl90value.HyperLink = null;
            this.lbl90value.Left = 3.063F;
            this.lbl90value.Name = "lbl90value";
            this.lbl90value.Style = "text-align: right; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lbl90value.Text = "";
            this.lbl90value.Top = 0.02F;
            this.lbl90value.Width = 0.32F;
            // 
            // groupHeader
            // 
            this.groupHeader.BackColor = System.Drawing.Color.Gainsboro;
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeMemoryIDHeader,
            this.shape50Header,
            this.shape5080Header,
            this.shape80Header,
            this.lblMemoryID,
            this.lbl5059,
            this.lbl4049,
            this.lbl40,
            this.shapeHeader,
            this.lblHeader,
            this.shape5,
            this.shape6,
            this.shape7,
            this.shape8,
            this.lbl6069,
            this.lbl7079,
            this.lbl8089,
            this.lbl90});
            this.groupHeader.Height = 0.37F;
            this.groupHeader.Name = "groupHeader";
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
            this.shapeMemoryIDHeader.Height = 0.16F;
            this.shapeMemoryIDHeader.Left = 0F;
            this.shapeMemoryIDHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeMemoryIDHeader.Name = "shapeMemoryIDHeader";
            this.shapeMemoryIDHeader.RoundingRadius = 9.999999F;
            this.shapeMemoryIDHeader.Top = 0.2F;
            this.shapeMemoryIDHeader.Width = 0.76F;
            // 
            // shape50Header
            // 
            this.shape50Header.Border.BottomColor = System.Drawing.Color.Black;
            this.shape50Header.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape50Header.Border.LeftColor = System.Drawing.Color.Black;
            this.shape50Header.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape50Header.Border.RightColor = System.Drawing.Color.Black;
            this.shape50Header.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape50Header.Border.TopColor = System.Drawing.Color.Black;
            this.shape50Header.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape50Header.Height = 0.16F;
            this.shape50Header.Left = 0.76F;
            this.shape50Header.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape50Header.Name = "shape50Header";
            this.shape50Header.RoundingRadius = 9.999999F;
            this.shape50Header.Top = 0.2F;
            this.shape50Header.Width = 0.38F;
            // 
            // shape5080Header
            // 
            this.shape5080Header.Border.BottomColor = System.Drawing.Color.Black;
            this.shape5080Header.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5080Header.Border.LeftColor = System.Drawing.Color.Black;
            this.shape5080Header.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5080Header.Border.RightColor = System.Drawing.Color.Black;
            this.shape5080Header.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5080Header.Border.TopColor = System.Drawing.Color.Black;
            this.shape5080Header.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5080Header.Height = 0.16F;
            this.shape5080Header.Left = 1.14F;
            this.shape5080Header.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape5080Header.Name = "shape5080Header";
            this.shape5080Header.RoundingRadius = 9.999999F;
            this.shape5080Header.Top = 0.2F;
            this.shape5080Header.Width = 0.38F;
            // 
            // shape80Header
            // 
            this.shape80Header.Border.BottomColor = System.Drawing.Color.Black;
            this.shape80Header.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape80Header.Border.LeftColor = System.Drawing.Color.Black;
            this.shape80Header.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape80Header.Border.RightColor = System.Drawing.Color.Black;
            this.shape80Header.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape80Header.Border.TopColor = System.Drawing.Color.Black;
            this.shape80Header.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape80Header.Height = 0.16F;
            this.shape80Header.Left = 1.52F;
            this.shape80Header.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape80Header.Name = "shape80Header";
            this.shape80Header.RoundingRadius = 9.999999F;
            this.shape80Header.Top = 0.2F;
            this.shape80Header.Width = 0.38F;
            // 
            // lblMemoryID
            // 
            this.lblMemoryID.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMemoryID.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryID.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMemoryID.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryID.Border.RightColor = System.Drawing.Color.Black;
            this.lblMemoryID.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryID.Border.TopColor = System.Drawing.Color.Black;
            this.lblMemoryID.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryID.Height = 0.12F;
            this.lblMemoryID.HyperLink = null;
            this.lblMemoryID.Left = 0.02F;
            this.lblMemoryID.Name = "lblMemoryID";
            this.lblMemoryID.Style = "text-align: center; font-weight: bold; font-size: 6pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lblMemoryID.Text = "Memory";
            this.lblMemoryID.Top = 0.22F;
            this.lblMemoryID.Width = 0.72F;
            // 
            // lbl5059
            // 
            this.lbl5059.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl5059.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl5059.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl5059.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl5059.Border.RightColor = System.Drawing.Color.Black;
            this.lbl5059.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl5059.Border.TopColor = System.Drawing.Color.Black;
            this.lbl5059.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl5059.Height = 0.12F;
            this.lbl5059.HyperLink = null;
            this.lbl5059.Left = 1.563F;
            this.lbl5059.Name = "lbl5059";
            this.lbl5059.Style = "text-align: center; font-weight: bold; font-size: 6pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lbl5059.Text = "50-59";
            this.lbl5059.Top = 0.22F;
            this.lbl5059.Width = 0.32F;
            // 
            // lbl4049
            // 
            this.lbl4049.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl4049.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl4049.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl4049.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl4049.Border.RightColor = System.Drawing.Color.Black;
            this.lbl4049.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl4049.Border.TopColor = System.Drawing.Color.Black;
            this.lbl4049.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl4049.Height = 0.12F;
            this.lbl4049.HyperLink = null;
            this.lbl4049.Left = 1.16F;
            this.lbl4049.MultiLine = false;
            this.lbl4049.Name = "lbl4049";
            this.lbl4049.Style = "text-align: center; font-weight: bold; font-size: 6pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lbl4049.Text = "40-49";
            this.lbl4049.Top = 0.22F;
            this.lbl4049.Width = 0.36F;
            // 
            // lbl40
            // 
            this.lbl40.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl40.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl40.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl40.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl40.Border.RightColor = System.Drawing.Color.Black;
            this.lbl40.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl40.Border.TopColor = System.Drawing.Color.Black;
            this.lbl40.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl40.Height = 0.12F;
            this.lbl40.HyperLink = null;
            this.lbl40.Left = 0.78F;
            this.lbl40.Name = "lbl40";
            this.lbl40.Style = "text-align: center; font-weight: bold; font-size: 6pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lbl40.Text = "<40";
            this.lbl40.Top = 0.22F;
            this.lbl40.Width = 0.32F;
            // 
            // shapeHeader
            // 
            this.shapeHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Height = 0.2F;
            this.shapeHeader.Left = 0F;
            this.shapeHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeHeader.LineWeight = 2F;
            this.shapeHeader.Name = "shapeHeader";
            this.shapeHeader.RoundingRadius = 9.999999F;
            this.shapeHeader.Top = 0F;
            this.shapeHeader.Width = 3.42F;
            // 
            // lblHeader
            // 
            this.lblHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.lblHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.lblHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeader.Border.RightColor = System.Drawing.Color.Black;
            this.lblHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeader.Border.TopColor = System.Drawing.Color.Black;
            this.lblHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeader.Height = 0.1875F;
            this.lblHeader.HyperLink = null;
            this.lblHeader.Left = 0.064F;
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Style = "text-align: left; font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblHeader.Text = "Average Input (dB SPL)";
            this.lblHeader.Top = 0F;
            this.lblHeader.Width = 3.3125F;
            // 
            // shape5
            // 
            this.shape5.Border.BottomColor = System.Drawing.Color.Black;
            this.shape5.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Border.LeftColor = System.Drawing.Color.Black;
            this.shape5.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Border.RightColor = System.Drawing.Color.Black;
            this.shape5.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Border.TopColor = System.Drawing.Color.Black;
            this.shape5.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Height = 0.16F;
            this.shape5.Left = 1.9F;
            this.shape5.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape5.Name = "shape5";
            this.shape5.RoundingRadius = 9.999999F;
            this.shape5.Top = 0.2F;
            this.shape5.Width = 0.38F;
            // 
            // shape6
            // 
            this.shape6.Border.BottomColor = System.Drawing.Color.Black;
            this.shape6.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape6.Border.LeftColor = System.Drawing.Color.Black;
            this.shape6.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape6.Border.RightColor = System.Drawing.Color.Black;
            this.shape6.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape6.Border.TopColor = System.Drawing.Color.Black;
            this.shape6.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape6.Height = 0.16F;
            this.shape6.Left = 2.28F;
            this.shape6.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape6.Name = "shape6";
            this.shape6.RoundingRadius = 9.999999F;
            this.shape6.Top = 0.2F;
            this.shape6.Width = 0.38F;
            // 
            // shape7
            // 
            this.shape7.Border.BottomColor = System.Drawing.Color.Black;
            this.shape7.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape7.Border.LeftColor = System.Drawing.Color.Black;
            this.shape7.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape7.Border.RightColor = System.Drawing.Color.Black;
            this.shape7.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape7.Border.TopColor = System.Drawing.Color.Black;
            this.shape7.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape7.Height = 0.16F;
            this.shape7.Left = 2.66F;
            this.shape7.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape7.Name = "shape7";
            this.shape7.RoundingRadius = 9.999999F;
            this.shape7.Top = 0.2F;
            this.shape7.Width = 0.38F;
            // 
            // shape8
            // 
            this.shape8.Border.BottomColor = System.Drawing.Color.Black;
            this.shape8.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape8.Border.LeftColor = System.Drawing.Color.Black;
            this.shape8.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape8.Border.RightColor = System.Drawing.Color.Black;
            this.shape8.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape8.Border.TopColor = System.Drawing.Color.Black;
            this.shape8.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape8.Height = 0.16F;
            this.shape8.Left = 3.04F;
            this.shape8.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape8.Name = "shape8";
            this.shape8.RoundingRadius = 9.999999F;
            this.shape8.Top = 0.2F;
            this.shape8.Width = 0.38F;
            // 
            // lbl6069
            // 
            this.lbl6069.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl6069.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl6069.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl6069.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl6069.Border.RightColor = System.Drawing.Color.Black;
            this.lbl6069.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl6069.Border.TopColor = System.Drawing.Color.Black;
            this.lbl6069.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl6069.Height = 0.12F;
            this.lbl6069.HyperLink = null;
            this.lbl6069.Left = 1.938F;
            this.lbl6069.MultiLine = false;
            this.lbl6069.Name = "lbl6069";
            this.lbl6069.Style = "text-align: center; font-weight: bold; font-size: 6pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lbl6069.Text = "60-69";
            this.lbl6069.Top = 0.22F;
            this.lbl6069.Width = 0.36F;
            // 
            // lbl7079
            // 
            this.lbl7079.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl7079.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl7079.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl7079.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl7079.Border.RightColor = System.Drawing.Color.Black;
            this.lbl7079.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl7079.Border.TopColor = System.Drawing.Color.Black;
            this.lbl7079.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl7079.Height = 0.12F;
            this.lbl7079.HyperLink = null;
            this.lbl7079.Left = 2.313F;
            this.lbl7079.MultiLine = false;
            this.lbl7079.Name = "lbl7079";
            this.lbl7079.Style = "text-align: center; font-weight: bold; font-size: 6pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lbl7079.Text = "70-79";
            this.lbl7079.Top = 0.22F;
            this.lbl7079.Width = 0.36F;
            // 
            // lbl8089
            // 
            this.lbl8089.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl8089.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl8089.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl8089.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl8089.Border.RightColor = System.Drawing.Color.Black;
            this.lbl8089.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl8089.Border.TopColor = System.Drawing.Color.Black;
            this.lbl8089.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl8089.Height = 0.12F;
            this.lbl8089.HyperLink = null;
            this.lbl8089.Left = 2.688F;
            this.lbl8089.MultiLine = false;
            this.lbl8089.Name = "lbl8089";
            this.lbl8089.Style = "text-align: center; font-weight: bold; font-size: 6pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lbl8089.Text = "80-89";
            this.lbl8089.Top = 0.22F;
            this.lbl8089.Width = 0.36F;
            // 
            // lbl90
            // 
            this.lbl90.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl90.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl90.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl90.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl90.Border.RightColor = System.Drawing.Color.Black;
            this.lbl90.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl90.Border.TopColor = System.Drawing.Color.Black;
            this.lbl90.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lbl90.Height = 0.12F;
            this.lbl90.HyperLink = null;
            this.lbl90.Left = 3F;
            this.lbl90.MultiLine = false;
            this.lbl90.Name = "lbl90";
            this.lbl90.Style = "text-align: center; font-weight: bold; font-size: 6pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lbl90.Text = ">90";
            this.lbl90.Top = 0.22F;
            this.lbl90.Width = 0.36F;
            // 
            // groupFooter
            // 
            this.groupFooter.Height = 0F;
            this.groupFooter.Name = "groupFooter";
            // 
            // groupHeaderCounter
            // 
            this.groupHeaderCounter.DataField = "@memoryID";
            this.groupHeaderCounter.Height = 0F;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            // 
            // groupFooterCounter
            // 
            this.groupFooterCounter.Height = 0F;
            this.groupFooterCounter.Name = "groupFooterCounter";
            // 
            // Report Settings Section
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 3.42F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterCounter);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font" +
            "-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; " +
            "", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryIDValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl40value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4049value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5059value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6069value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl7079value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl8089value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl90value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5059)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4049)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl40)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6069)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl7079)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl8089)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl90)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

    }
		#endregion

    private DataDynamics.ActiveReports.GroupHeader groupHeader;
    private DataDynamics.ActiveReports.GroupFooter groupFooter;
    private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
    private DataDynamics.ActiveReports.GroupFooter groupFooterCounter;
        private DataDynamics.ActiveReports.Shape shape80Header;
        private DataDynamics.ActiveReports.Shape shape5080Header;
        private DataDynamics.ActiveReports.Shape shape50Header;
        private DataDynamics.ActiveReports.Shape shapeMemoryIDHeader;
        private DataDynamics.ActiveReports.Shape shapeHeader;
        private DataDynamics.ActiveReports.Label lblHeader;
        /// <summary>
        /// These caption labels are overwritten by Localize after construction, so editing their
        /// designer Text has no visible effect.
        /// </summary>
        private DataDynamics.ActiveReports.Label lbl40;
        private DataDynamics.ActiveReports.Label lbl4049;
        private DataDynamics.ActiveReports.Label lbl5059;
        private DataDynamics.ActiveReports.Label lblMemoryID;
        /// <summary>
        /// The detail row is laid out as a 0.76-wide memory cell followed by seven 0.38-wide band
        /// cells starting at 0.76. That gives 0.76 + 7 × 0.38 = 3.42, equal to PrintWidth and the
        /// title shape width.
        /// </summary>
        private DataDynamics.ActiveReports.Shape shapeMemoryID;
        private DataDynamics.ActiveReports.Shape shape5080;
        private DataDynamics.ActiveReports.Shape shape80;
        private DataDynamics.ActiveReports.Shape shape50;
        private DataDynamics.ActiveReports.Label lblMemoryIDValue;
        /// <summary>
        /// These value labels start empty and are filled from their DataField attributes.
        /// detail_Format then rewrites their Text, so they hold the formatted string only after
        /// Format has run.
        /// </summary>
        private DataDynamics.ActiveReports.Label lbl40value;
        private DataDynamics.ActiveReports.Label lbl4049value;
        private DataDynamics.ActiveReports.Label lbl5059value;
        private DataDynamics.ActiveReports.Shape shape1;
        private DataDynamics.ActiveReports.Shape shape2;
        private DataDynamics.ActiveReports.Shape shape3;
        private DataDynamics.ActiveReports.Shape shape4;
        private DataDynamics.ActiveReports.Shape shape5;
        private DataDynamics.ActiveReports.Shape shape6;
        private DataDynamics.ActiveReports.Shape shape7;
        private DataDynamics.ActiveReports.Shape shape8;
        private DataDynamics.ActiveReports.Label lbl6069;
        private DataDynamics.ActiveReports.Label lbl7079;
        private DataDynamics.ActiveReports.Label lbl8089;
        private DataDynamics.ActiveReports.Label lbl90;
        private DataDynamics.ActiveReports.Label lbl6069value;
        private DataDynamics.ActiveReports.Label lbl7079value;
        private DataDynamics.ActiveReports.Label lbl8089value;
        private DataDynamics.ActiveReports.Label lbl90value;
    }
}
