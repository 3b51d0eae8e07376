/*
 * Lays out a feature table for a data-log report in ActiveReports: a header row of translated
 * column titles and four channel headings, then one detail row per XML feature node, with most
 * cells bound to node attributes. At report start, one row height is taken from the number of
 * nodes and applied to every detail control. Each time the group header is rendered, the next node
 * is picked by a running counter and the four channel labels are filled from its child nodes
 * through GetChannelValue. The constructor calls InitializeComponent before Localize, because
 * Localize writes into labels that InitializeComponent creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using DataDynamics.ActiveReports.Document;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
	public class Features4Channels : AutoSizingActiveReport, ILocalize
	{
		private readonly string voiceIqLabel;
		/// <summary>
		/// Total detail height, in hundredths, shared among all feature rows; 68 gives 0.68 for the
		/// whole table body.
		/// </summary>
		const int height = 68;
		/// <summary>
		/// Zero-based index of the node whose channel values the next group header render shows;
		/// groupHeader_Format advances it.
		/// </summary>
		int featureNumber;

		private DataDynamics.ActiveReports.ReportHeader reportHeader1;
		private ReportFooter reportFooter1;
		private Label lblSoundClass;
		private GroupHeader groupHeader;
		private GroupFooter groupFooter1;
		private Label lblSoundClassValue;
		private Shape shapeSoundClass;
		private Label lblSetting;
		private Shape shapeSetting;
		private Label lblActive;
		private Shape shapeActive;
		private Label lblVCChange;
		private Shape shapeVCChange;
		private Shape shapeSpeechPurified;
		private Label lblSpeechPurified;
		private Shape shapeSoundClassValue;
		private Shape shapeActiveValue;
		private Shape shapeVCChangeValue;
		private Shape shapeSettingValue;
		private Shape shapeSpeechPurifiedValue;
		private Label lblSettingValue;
		private Label lblActiveValue;
		private Label lblVCChangeValue;
		private Label lblSpeechPurifiedValue;
		private Shape shapeHeader;
		private Line line1;
		private Line line2;
		private Line line3;
		private Line line4;
		private Label lblHeader1;
		private Label lblHeader2;
		private Label lblHeader3;
		private Label lblHeader4;
		private Line line12;
		private Line line13;
		private Line line14;
		private Label lblGainAdaptationValue1;
		private Label lblGainAdaptationValue2;
		private Label lblGainAdaptationValue3;
		private Label lblGainAdaptationValue4;
		private Shape shape2;

		public Features4Channels(string voiceIqLabel)
		{
			this.voiceIqLabel = voiceIqLabel;
			InitializeComponent();
			// Runs after InitializeComponent so the labels exist, and replaces header texts set
			// there.
			Localize(this);
			reportHeader1.BackColor = DecorationColors.TableColor;
			this.detail.BackColor = DecorationColors.TableBodyColor;
		}

		/// <summary>
		/// The target argument is not read; the labels of this instance are always the ones
		/// updated.
		/// </summary>
		public void Localize(ActiveReport target)
		{
			lblActive.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportFeatureActive);
			lblSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportFeatureSetting);
			lblSoundClass.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportFeatureSoundClass);
			// This header comes from the constructor argument, not the translator.
			lblSpeechPurified.Text = voiceIqLabel;
			lblVCChange.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportFeatureVolumeControlDescription);
		}

		private void Features_ReportStart(object sender, EventArgs e)
		{
			// The cast throws InvalidCastException unless an XMLDataSource has been assigned
			// before the report runs.
			XmlNodeList features = ((XMLDataSource)DataSource).NodeList;
			int numFeatures = features.Count;

			// Integer division runs before scaling: 3 features give 68 / 3 = 22, so 0.22 per row.
			// With no features the whole height is used as for a single row.
			float bandHeight = height / Math.Max(numFeatures, 1) * 0.01f;

			// Every detail control gets the same height so row cells and dividers stay aligned.
			lblSoundClassValue.Height = lblActiveValue.Height = lblSettingValue.Height = lblVCChangeValue.Height = lblSpeechPurifiedValue.Height = bandHeight;
			shapeSoundClassValue.Height = shapeActiveValue.Height = shapeSettingValue.Height = shapeVCChangeValue.Height = shapeSpeechPurifiedValue.Height = bandHeight;

			// The detail section has only these three dividers, at the same x positions as line1
			// to line3 in the header; the header's line4 at 5.3 has no detail counterpart.
			line12.Height = line13.Height = line14.Height = bandHeight;

			lblGainAdaptationValue1.Height = lblGainAdaptationValue2.Height = lblGainAdaptationValue3.Height = lblGainAdaptationValue4.Height = bandHeight;
			// shape2 is the background cell behind all four channel values, so it must stretch
			// with them.
			shape2.Height = bandHeight;

			detail.Height = bandHeight;
		}

		private void groupHeader_Format(object sender, EventArgs e)
		{
			XmlNodeList featureNodeList = ((XMLDataSource)DataSource).NodeList;
			// Rows are matched to data nodes by counting group header renders, not by key. The
			// counter is never reset. Past the end the indexer returns null and the channel labels
			// keep their previous text.
			XmlNode featureNode = featureNodeList[featureNumber];
			if (featureNode != null)
			{
				lblGainAdaptationValue1.Text = GetChannelValue(featureNode, 0);
				lblGainAdaptationValue2.Text = GetChannelValue(featureNode, 1);
				lblGainAdaptationValue3.Text = GetChannelValue(featureNode, 2);
				lblGainAdaptationValue4.Text = GetChannelValue(featureNode, 3);
			}
			featureNumber++;
		}

		/// <summary>
		/// Formats one channel value as a whole number, or the translated "not available" text when
		/// the child node is missing or NaN.
		/// </summary>
		private string GetChannelValue(XmlNode featureNode, int channelNumber)
		{
			// Channels are read by child position, so the first child fills channel 1 and the
			// fourth fills channel 4; a node with two children shows the not-available text for
			// channels 3 and 4.
			XmlNode channelNode = featureNode.ChildNodes[channelNumber];
			if (channelNode != null)
			{
				// Non-numeric or empty text throws FormatException.
				double channelValue = Convert.ToDouble(channelNode.InnerText, CultureInfo.InvariantCulture);
				if (!double.IsNaN(channelValue))
				{
					// Midpoints round away from zero: 2.5 gives 3 and -2.5 gives -3. Values
					// outside Int32 range, infinity included, throw OverflowException.
					return Convert.ToInt32(Math.Round(channelValue, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);
				}
			}
			return AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportNotAvailable);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets all four sides to no line, so the colours have no effect while the style stays
		/// None.
		/// </summary>
		private static void ClearBorder(ARControl control)
		{
			control.Border.BottomColor = Color.Black;
			control.Border.BottomStyle = BorderLineStyle.None;
			control.Border.LeftColor = Color.Black;
			control.Border.LeftStyle = BorderLineStyle.None;
			control.Border.RightColor = Color.Black;
			control.Border.RightStyle = BorderLineStyle.None;
			control.Border.TopColor = Color.Black;
			control.Border.TopStyle = BorderLineStyle.None;
		}

		/// <summary>
		/// Coordinates are in inches on an 8.5 by 11 page. Each header shape and its detail
		/// counterpart share Left and Width (Setting sits at 0.9 with width 0.45 in both), so
		/// moving a column means moving it in both sections. The group header and footer have zero
		/// height and only provide the Format hook.
		/// </summary>
		private void InitializeComponent()
		{
			lblGainAdaptationValue4 = new Label();
			shape2 = new Shape();
			lblGainAdaptationValue3 = new Label();
			lblGainAdaptationValue2 = new Label();
			lblGainAdaptationValue1 = new Label();
			lblVCChangeValue = new Label();
			lblSpeechPurifiedValue = new Label();
			lblSettingValue = new Label();
			lblActiveValue = new Label();
			lblSoundClassValue = new Label();
			shapeSoundClassValue = new Shape();
			shapeActiveValue = new Shape();
			shapeVCChangeValue = new Shape();
			shapeSettingValue = new Shape();
			shapeSpeechPurifiedValue = new Shape();
			line12 = new Line();
			line13 = new Line();
			line14 = new Line();
			reportHeader1 = new DataDynamics.ActiveReports.ReportHeader();
			lblHeader3 = new Label();
			lblHeader4 = new Label();
			shapeHeader = new Shape();
			shapeSoundClass = new Shape();
			lblSoundClass = new Label();
			lblSetting = new Label();
			shapeSetting = new Shape();
			lblActive = new Label();
			shapeActive = new Shape();
			lblVCChange = new Label();
			shapeVCChange = new Shape();
			shapeSpeechPurified = new Shape();
			lblSpeechPurified = new Label();
			line1 = new Line();
			line2 = new Line();
			line3 = new Line();
			line4 = new Line();
			lblHeader1 = new Label();
			lblHeader2 = new Label();
			reportFooter1 = new ReportFooter();
			groupHeader = new GroupHeader();
			groupFooter1 = new GroupFooter();
			((ISupportInitialize)lblGainAdaptationValue4).BeginInit();
			((ISupportInitialize)lblGainAdaptationValue3).BeginInit();
			((ISupportInitialize)lblGainAdaptationValue2).BeginInit();
			((ISupportInitialize)lblGainAdaptationValue1).BeginInit();
			((ISupportInitialize)lblVCChangeValue).BeginInit();
			((ISupportInitialize)lblSpeechPurifiedValue).BeginInit();
			((ISupportInitialize)lblSettingValue).BeginInit();
			((ISupportInitialize)lblActiveValue).BeginInit();
			((ISupportInitialize)lblSoundClassValue).BeginInit();
			((ISupportInitialize)lblHeader3).BeginInit();
			((ISupportInitialize)lblHeader4).BeginInit();
			((ISupportInitialize)lblSoundClass).BeginInit();
			((ISupportInitialize)lblSetting).BeginInit();
			((ISupportInitialize)lblActive).BeginInit();
			((ISupportInitialize)lblVCChange).BeginInit();
			((ISupportInitialize)lblSpeechPurified).BeginInit();
			((ISupportInitialize)lblHeader1).BeginInit();
			((ISupportInitialize)lblHeader2).BeginInit();
			((ISupportInitialize)this).BeginInit();

			// detail
			detail.ColumnSpacing = 0f;
			detail.Controls.AddRange(new ARControl[]
			{
				lblGainAdaptationValue4, shape2, lblGainAdaptationValue3, lblGainAdaptationValue2, lblGainAdaptationValue1,
				lblVCChangeValue, lblSpeechPurifiedValue, lblSettingValue, lblActiveValue, lblSoundClassValue,
				shapeSoundClassValue, shapeActiveValue, shapeVCChangeValue, shapeSettingValue, shapeSpeechPurifiedValue,
				line12, line13, line14
			});
			detail.Height = 0.1458333f;
			detail.Name = "detail";

			// lblGainAdaptationValue4
			ClearBorder(lblGainAdaptationValue4);
			lblGainAdaptationValue4.Height = 0.15f;
			lblGainAdaptationValue4.HyperLink = null;
			lblGainAdaptationValue4.Left = 4.9f;
			lblGainAdaptationValue4.Name = "lblGainAdaptationValue4";
			lblGainAdaptationValue4.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblGainAdaptationValue4.Text = "";
			lblGainAdaptationValue4.Top = 0f;
			lblGainAdaptationValue4.Width = 0.3f;

			// shape2
			ClearBorder(shape2);
			shape2.Height = 0.15f;
			shape2.Left = 3.45f;
			shape2.Name = "shape2";
			shape2.RoundingRadius = 9.999999f;
			shape2.Top = 0f;
			shape2.Width = 3.83f;

			// lblGainAdaptationValue3
			ClearBorder(lblGainAdaptationValue3);
			lblGainAdaptationValue3.Height = 0.15f;
			lblGainAdaptationValue3.HyperLink = null;
			lblGainAdaptationValue3.Left = 4.4f;
			lblGainAdaptationValue3.Name = "lblGainAdaptationValue3";
			lblGainAdaptationValue3.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblGainAdaptationValue3.Text = "";
			lblGainAdaptationValue3.Top = 0f;
			lblGainAdaptationValue3.Width = 0.3f;

			// lblGainAdaptationValue2
			ClearBorder(lblGainAdaptationValue2);
			lblGainAdaptationValue2.Height = 0.15f;
			lblGainAdaptationValue2.HyperLink = null;
			lblGainAdaptationValue2.Left = 3.95f;
			lblGainAdaptationValue2.Name = "lblGainAdaptationValue2";
			lblGainAdaptationValue2.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblGainAdaptationValue2.Text = "";
			lblGainAdaptationValue2.Top = 0f;
			lblGainAdaptationValue2.Width = 0.3f;

			// lblGainAdaptationValue1
			ClearBorder(lblGainAdaptationValue1);
			lblGainAdaptationValue1.Height = 0.15f;
			lblGainAdaptationValue1.HyperLink = null;
			lblGainAdaptationValue1.Left = 3.52f;
			lblGainAdaptationValue1.Name = "lblGainAdaptationValue1";
			lblGainAdaptationValue1.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblGainAdaptationValue1.Text = "";
			lblGainAdaptationValue1.Top = 0f;
			lblGainAdaptationValue1.Width = 0.25f;

			// lblVCChangeValue
			ClearBorder(lblVCChangeValue);
			lblVCChangeValue.DataField = "@volumeControlChange";
			lblVCChangeValue.Height = 0.15f;
			lblVCChangeValue.HyperLink = null;
			lblVCChangeValue.Left = 1.85f;
			lblVCChangeValue.Name = "lblVCChangeValue";
			lblVCChangeValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
			lblVCChangeValue.Text = "";
			lblVCChangeValue.Top = 0f;
			lblVCChangeValue.Width = 0.6f;

			// lblSpeechPurifiedValue
			ClearBorder(lblSpeechPurifiedValue);
			lblSpeechPurifiedValue.DataField = "@speechPurified";
			lblSpeechPurifiedValue.Height = 0.15f;
			lblSpeechPurifiedValue.HyperLink = null;
			lblSpeechPurifiedValue.Left = 2.55f;
			lblSpeechPurifiedValue.Name = "lblSpeechPurifiedValue";
			lblSpeechPurifiedValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
			lblSpeechPurifiedValue.Text = "";
			lblSpeechPurifiedValue.Top = 0f;
			lblSpeechPurifiedValue.Width = 0.85f;

			// lblSettingValue
			ClearBorder(lblSettingValue);
			lblSettingValue.DataField = "@setting";
			lblSettingValue.Height = 0.15f;
			lblSettingValue.HyperLink = null;
			lblSettingValue.Left = 0.95f;
			lblSettingValue.Name = "lblSettingValue";
			lblSettingValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
			lblSettingValue.Text = "";
			lblSettingValue.Top = 0f;
			lblSettingValue.Width = 0.35f;

			// lblActiveValue
			ClearBorder(lblActiveValue);
			lblActiveValue.DataField = "@activeValue";
			lblActiveValue.Height = 0.15f;
			lblActiveValue.HyperLink = null;
			lblActiveValue.Left = 1.375f;
			lblActiveValue.Name = "lblActiveValue";
			lblActiveValue.Style = "ddo-char-set: 1; text-align: center; font-size: 6.5pt; ";
			lblActiveValue.Text = "";
			lblActiveValue.Top = 0f;
			lblActiveValue.Width = 0.4f;

			// lblSoundClassValue
			ClearBorder(lblSoundClassValue);
			lblSoundClassValue.DataField = "@featureName";
			lblSoundClassValue.Height = 0.15f;
			lblSoundClassValue.HyperLink = null;
			lblSoundClassValue.Left = 0.05f;
			lblSoundClassValue.Name = "lblSoundClassValue";
			lblSoundClassValue.Style = "text-align: left; font-size: 6.5pt; ";
			lblSoundClassValue.Text = "";
			lblSoundClassValue.Top = 0f;
			lblSoundClassValue.Width = 0.85f;

			// shapeSoundClassValue
			ClearBorder(shapeSoundClassValue);
			shapeSoundClassValue.Height = 0.15f;
			shapeSoundClassValue.Left = 0f;
			shapeSoundClassValue.Name = "shapeSoundClassValue";
			shapeSoundClassValue.RoundingRadius = 9.999999f;
			shapeSoundClassValue.Top = 0f;
			shapeSoundClassValue.Width = 0.9f;

			// shapeActiveValue
			ClearBorder(shapeActiveValue);
			shapeActiveValue.Height = 0.15f;
			shapeActiveValue.Left = 1.34f;
			shapeActiveValue.Name = "shapeActiveValue";
			shapeActiveValue.RoundingRadius = 9.999999f;
			shapeActiveValue.Top = 0f;
			shapeActiveValue.Width = 0.46f;

			// shapeVCChangeValue
			ClearBorder(shapeVCChangeValue);
			shapeVCChangeValue.Height = 0.15f;
			shapeVCChangeValue.Left = 1.8f;
			shapeVCChangeValue.Name = "shapeVCChangeValue";
			shapeVCChangeValue.RoundingRadius = 9.999999f;
			shapeVCChangeValue.Top = 0f;
			shapeVCChangeValue.Width = 0.7f;

			// shapeSettingValue
			ClearBorder(shapeSettingValue);
			shapeSettingValue.Height = 0.15f;
			shapeSettingValue.Left = 0.9f;
			shapeSettingValue.Name = "shapeSettingValue";
			shapeSettingValue.RoundingRadius = 9.999999f;
			shapeSettingValue.Top = 0f;
			shapeSettingValue.Width = 0.45f;

			// shapeSpeechPurifiedValue
			ClearBorder(shapeSpeechPurifiedValue);
			shapeSpeechPurifiedValue.Height = 0.15f;
			shapeSpeechPurifiedValue.Left = 2.5f;
			shapeSpeechPurifiedValue.Name = "shapeSpeechPurifiedValue";
			shapeSpeechPurifiedValue.RoundingRadius = 9.999999f;
			shapeSpeechPurifiedValue.Top = 0f;
			shapeSpeechPurifiedValue.Width = 0.95f;

			// line12
			ClearBorder(line12);
			line12.Height = 0.15f;
			line12.Left = 3.85f;
			line12.LineWeight = 1f;
			line12.Name = "line12";
			line12.Top = 0f;
			line12.Width = 0f;
			line12.X1 = 3.85f;
			line12.X2 = 3.85f;
			line12.Y1 = 0f;
			line12.Y2 = 0.15f;

			// line13
			ClearBorder(line13);
			line13.Height = 0.15f;
			line13.Left = 4.3f;
			line13.LineWeight = 1f;
			line13.Name = "line13";
			line13.Top = 0f;
			line13.Width = 0f;
			line13.X1 = 4.3f;
			line13.X2 = 4.3f;
			line13.Y1 = 0f;
			line13.Y2 = 0.15f;

			// line14
			ClearBorder(line14);
			line14.Height = 0.15f;
			line14.Left = 4.8f;
			line14.LineWeight = 1f;
			line14.Name = "line14";
			line14.Top = 0f;
			line14.Width = 0f;
			line14.X1 = 4.8f;
			line14.X2 = 4.8f;
			line14.Y1 = 0f;
			line14.Y2 = 0.15f;

			// reportHeader1
			reportHeader1.Controls.AddRange(new ARControl[]
			{
				lblHeader3, lblHeader4, shapeHeader, shapeSoundClass, lblSoundClass, lblSetting, shapeSetting,
				lblActive, shapeActive, lblVCChange, shapeVCChange, shapeSpeechPurified, lblSpeechPurified,
				line1, line2, line3, lblHeader1, lblHeader2
			});
			reportHeader1.Height = 0.15f;
			reportHeader1.Name = "reportHeader1";

			// lblHeader3
			ClearBorder(lblHeader3);
			lblHeader3.Height = 0.13f;
			lblHeader3.HyperLink = null;
			lblHeader3.Left = 4.4f;
			lblHeader3.Name = "lblHeader3";
			lblHeader3.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblHeader3.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportChannel3);
			lblHeader3.Top = 0.01f;
			lblHeader3.Width = 0.3f;

			// lblHeader4
			ClearBorder(lblHeader4);
			lblHeader4.Height = 0.13f;
			lblHeader4.HyperLink = null;
			lblHeader4.Left = 4.9f;
			lblHeader4.Name = "lblHeader4";
			lblHeader4.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblHeader4.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportChannel4);
			lblHeader4.Top = 0.01f;
			lblHeader4.Width = 0.3f;

			// shapeHeader
			ClearBorder(shapeHeader);
			shapeHeader.Height = 0.15f;
			shapeHeader.Left = 3.45f;
			shapeHeader.Name = "shapeHeader";
			shapeHeader.RoundingRadius = 9.999999f;
			shapeHeader.Top = 0f;
			shapeHeader.Width = 3.84f;

			// shapeSoundClass
			ClearBorder(shapeSoundClass);
			shapeSoundClass.Height = 0.15f;
			shapeSoundClass.Left = 0f;
			shapeSoundClass.Name = "shapeSoundClass";
			shapeSoundClass.RoundingRadius = 9.999999f;
			shapeSoundClass.Top = 0f;
			shapeSoundClass.Width = 0.9f;

			// lblSoundClass
			ClearBorder(lblSoundClass);
			lblSoundClass.Height = 0.13f;
			lblSoundClass.HyperLink = null;
			lblSoundClass.Left = 0.05f;
			lblSoundClass.Name = "lblSoundClass";
			lblSoundClass.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblSoundClass.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportDataLogSoundClass);
			lblSoundClass.Top = 0.01f;
			lblSoundClass.Width = 0.85f;

			// lblSetting
			ClearBorder(lblSetting);
			lblSetting.Height = 0.13f;
			lblSetting.HyperLink = null;
			lblSetting.Left = 0.92f;
			lblSetting.Name = "lblSetting";
			lblSetting.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportDataLogSetting);
			lblSetting.Top = 0.01f;
			lblSetting.Width = 0.43f;

			// shapeSetting
			ClearBorder(shapeSetting);
			shapeSetting.Height = 0.15f;
			shapeSetting.Left = 0.9f;
			shapeSetting.Name = "shapeSetting";
			shapeSetting.RoundingRadius = 9.999999f;
			shapeSetting.Top = 0f;
			shapeSetting.Width = 0.45f;

			// lblActive
			ClearBorder(lblActive);
			lblActive.Height = 0.13f;
			lblActive.HyperLink = null;
			lblActive.Left = 1.37f;
			lblActive.Name = "lblActive";
			lblActive.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblActive.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportDataLogActive);
			lblActive.Top = 0.01f;
			lblActive.Width = 0.4f;

			// shapeActive
			ClearBorder(shapeActive);
			shapeActive.Height = 0.15f;
			shapeActive.Left = 1.34f;
			shapeActive.Name = "shapeActive";
			shapeActive.RoundingRadius = 9.999999f;
			shapeActive.Top = 0f;
			shapeActive.Width = 0.46f;

			// lblVCChange
			ClearBorder(lblVCChange);
			lblVCChange.Height = 0.13f;
			lblVCChange.HyperLink = null;
			lblVCChange.Left = 1.82f;
			lblVCChange.Name = "lblVCChange";
			lblVCChange.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblVCChange.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportFeatureVolumeControlDescription);
			lblVCChange.Top = 0.01f;
			lblVCChange.Width = 0.65f;

			// shapeVCChange
			ClearBorder(shapeVCChange);
			shapeVCChange.Height = 0.15f;
			shapeVCChange.Left = 1.8f;
			shapeVCChange.Name = "shapeVCChange";
			shapeVCChange.RoundingRadius = 9.999999f;
			shapeVCChange.Top = 0f;
			shapeVCChange.Width = 0.7f;

			// shapeSpeechPurified
			ClearBorder(shapeSpeechPurified);
			shapeSpeechPurified.Height = 0.15f;
			shapeSpeechPurified.Left = 2.5f;
			shapeSpeechPurified.Name = "shapeSpeechPurified";
			shapeSpeechPurified.RoundingRadius = 9.999999f;
			shapeSpeechPurified.Top = 0f;
			shapeSpeechPurified.Width = 0.95f;

			// lblSpeechPurified
			ClearBorder(lblSpeechPurified);
			lblSpeechPurified.Height = 0.13f;
			lblSpeechPurified.HyperLink = null;
			lblSpeechPurified.Left = 2.52f;
			lblSpeechPurified.Name = "lblSpeechPurified";
			lblSpeechPurified.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblSpeechPurified.Text = "";
			lblSpeechPurified.Top = 0.01f;
			lblSpeechPurified.Width = 0.9f;

			// line1
			ClearBorder(line1);
			line1.Height = 0.15f;
			line1.Left = 3.85f;
			line1.LineWeight = 1f;
			line1.Name = "line1";
			line1.Top = 0f;
			line1.Width = 0f;
			line1.X1 = 3.85f;
			line1.X2 = 3.85f;
			line1.Y1 = 0f;
			line1.Y2 = 0.15f;

			// line2
			ClearBorder(line2);
			line2.Height = 0.15f;
			line2.Left = 4.3f;
			line2.LineWeight = 1f;
			line2.Name = "line2";
			line2.Top = 0f;
			line2.Width = 0f;
			line2.X1 = 4.3f;
			line2.X2 = 4.3f;
			line2.Y1 = 0f;
			line2.Y2 = 0.15f;

			// line3
			ClearBorder(line3);
			line3.Height = 0.15f;
			line3.Left = 4.8f;
			line3.LineWeight = 1f;
			line3.Name = "line3";
			line3.Top = 0f;
			line3.Width = 0f;
			line3.X1 = 4.8f;
			line3.X2 = 4.8f;
			line3.Y1 = 0f;
			line3.Y2 = 0.15f;

			// line4
			ClearBorder(line4);
			line4.Height = 0.15f;
			line4.Left = 5.3f;
			line4.LineWeight = 1f;
			line4.Name = "line4";
			line4.Top = 0f;
			line4.Width = 0f;
			line4.X1 = 5.3f;
			line4.X2 = 5.3f;
			line4.Y1 = 0f;
			line4.Y2 = 0.15f;

			// lblHeader1
			ClearBorder(lblHeader1);
			lblHeader1.Height = 0.13f;
			lblHeader1.HyperLink = null;
			lblHeader1.Left = 3.52f;
			lblHeader1.Name = "lblHeader1";
			lblHeader1.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblHeader1.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportChannel1);
			lblHeader1.Top = 0.01f;
			lblHeader1.Width = 0.25f;

			// lblHeader2
			ClearBorder(lblHeader2);
			lblHeader2.Height = 0.13f;
			lblHeader2.HyperLink = null;
			lblHeader2.Left = 3.95f;
			lblHeader2.Name = "lblHeader2";
			lblHeader2.Style = "ddo-char-set: 1; font-weight: bold; font-size: 6.5pt; ";
			lblHeader2.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FittingReportChannel2);
			lblHeader2.Top = 0.01f;
			lblHeader2.Width = 0.3f;

			// reportFooter1
			reportFooter1.Height = 0f;
			reportFooter1.Name = "reportFooter1";

			// groupHeader
			groupHeader.DataField = "@featureType";
			groupHeader.Height = 0f;
			groupHeader.Name = "groupHeader";
			groupHeader.Format += new EventHandler(groupHeader_Format);

			// groupFooter1
			groupFooter1.Height = 0f;
			groupFooter1.Name = "groupFooter1";

			// Features4Channels
			MasterReport = false;
			PageSettings.PaperHeight = 11f;
			PageSettings.PaperWidth = 8.5f;
			PrintWidth = 7.300001f;
			Sections.Add(reportHeader1);
			Sections.Add(groupHeader);
			Sections.Add(detail);
			Sections.Add(groupFooter1);
			Sections.Add(reportFooter1);
			StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
			StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
			StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
			StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
			ReportStart += new EventHandler(Features_ReportStart);

			((ISupportInitialize)lblGainAdaptationValue4).EndInit();
			((ISupportInitialize)lblGainAdaptationValue3).EndInit();
			((ISupportInitialize)lblGainAdaptationValue2).EndInit();
			((ISupportInitialize)lblGainAdaptationValue1).EndInit();
			((ISupportInitialize)lblVCChangeValue).EndInit();
			((ISupportInitialize)lblSpeechPurifiedValue).EndInit();
			((ISupportInitialize)lblSettingValue).EndInit();
			((ISupportInitialize)lblActiveValue).EndInit();
			((ISupportInitialize)lblSoundClassValue).EndInit();
			((ISupportInitialize)lblHeader3).EndInit();
			((ISupportInitialize)lblHeader4).EndInit();
			((ISupportInitialize)lblSoundClass).EndInit();
			((ISupportInitialize)lblSetting).EndInit();
			((ISupportInitialize)lblActive).EndInit();
			((ISupportInitialize)lblVCChange).EndInit();
			((ISupportInitialize)lblSpeechPurified).EndInit();
			((ISupportInitialize)lblHeader1).EndInit();
			((ISupportInitialize)lblHeader2).EndInit();
			((ISupportInitialize)this).EndInit();
		}
	}
}
