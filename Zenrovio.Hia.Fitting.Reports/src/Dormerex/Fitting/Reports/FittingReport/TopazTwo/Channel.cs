/*
 * Renders a channel-adjustment table as an ActiveReports subreport bound to an XML data source,
 * with a header row of per-channel frequencies and one detail row per XML node showing that node's
 * name and per-channel values. The designer setup in the constructor wires up the ReportStart and
 * detail Format handlers. At report start the first node is parsed to fix the channel count, the
 * row height and the header captions, and then every control is built in code. Each detail Format
 * then parses the current node and fills those controls, finding them by the names given when they
 * were built.
 */
using System.Drawing;
using System.Globalization;
using DataDynamics.ActiveReports.DataSources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
    public class Channel : AutoSizingActiveReport
    {
		/// <summary>
		/// The new modifier hides same-named members of AutoSizingActiveReport, so these sizes (in
		/// inches, like PrintWidth 7.4) are seen only by code in this class, while base-class code
		/// keeps reading its own members.
		/// </summary>
		private new float		_adjustWidth		= 1.54f;
		private new float		_printWidth			= 7.4f;
		/// <summary>
		/// This is only a default, because ReportStart replaces it with the channel count of the
		/// first XML node before the layout is built.
		/// </summary>
		private new int			_numberOfChannels	= 16;
		/// <summary>
		/// Row height for both the header and the detail section; it stays 0.13, matching the
		/// designer heights, unless ReportStart recomputes it.
		/// </summary>
		private new float		_height				= 0.13f;
		/// <summary>
		/// Total height to be shared by the header row and all detail rows when ReportStart
		/// recomputes the row height.
		/// </summary>
		private new float		_channelsHeight		= 0.8125f;
		/// <summary>
		/// Parsed from the first XML node in ReportStart; InitializeLayout reads its frequencies
		/// for the column captions, so it must be set before the layout is built.
		/// </summary>
		private Schemas.ChannelsAdjustmentElement _channel;
		/// <summary>
		/// Compared against 3 in ReportStart to decide whether rows shrink to fit inside
		/// _channelsHeight.
		/// </summary>
		private int				_enableMemoryNumber;

	    public Channel(int enableMemoryNumber)
	    {
		    // InitializeComponent creates the sections and hooks up the event handlers; the layout
		    // itself waits for ReportStart, when the data source can be read.
		    InitializeComponent();
			_enableMemoryNumber	= enableMemoryNumber;
		}

		/// <summary>
		/// Builds the left-hand name column and one column per channel in both the group header and
		/// the detail section, all sized from _height, so call it only after _channel,
		/// _numberOfChannels and _height are final.
		/// </summary>
		private void InitializeLayout() 
		{
			// Gray block behind the header caption; it is added before the label so the label
			// draws on top of it.
			DataDynamics.ActiveReports.Shape channelMasterHeader = new DataDynamics.ActiveReports.Shape();
			groupHeader1.Controls.Add(channelMasterHeader);
			channelMasterHeader.BackColor = System.Drawing.Color.LightGray;
			channelMasterHeader.Border.BottomColor = System.Drawing.Color.Black;
			channelMasterHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			channelMasterHeader.Border.LeftColor = System.Drawing.Color.Black;
			channelMasterHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			channelMasterHeader.Border.RightColor = System.Drawing.Color.Black;
			channelMasterHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			channelMasterHeader.Border.TopColor = System.Drawing.Color.Black;
			channelMasterHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			channelMasterHeader.Location = new PointF(0.0F,0.0F);
			channelMasterHeader.Size = new SizeF(_adjustWidth,_height);

			DataDynamics.ActiveReports.Shape channelMasterDetail = new DataDynamics.ActiveReports.Shape();
			detail.Controls.Add(channelMasterDetail);
			channelMasterDetail.BackColor = System.Drawing.Color.LightGray;
			channelMasterDetail.Border.BottomColor = System.Drawing.Color.Black;
			channelMasterDetail.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			channelMasterDetail.Border.LeftColor = System.Drawing.Color.Black;
			channelMasterDetail.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			channelMasterDetail.Border.RightColor = System.Drawing.Color.Black;
			channelMasterDetail.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			channelMasterDetail.Border.TopColor = System.Drawing.Color.Black;
			channelMasterDetail.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			channelMasterDetail.Location = new PointF(0.0F, 0.0F);
		    channelMasterDetail.Size = new SizeF(_adjustWidth, _height);

			DataDynamics.ActiveReports.Label lblChannelAdjustment = new DataDynamics.ActiveReports.Label();
			groupHeader1.Controls.Add(lblChannelAdjustment);
			lblChannelAdjustment.Font		= new System.Drawing.Font("Arial", 6F);
			lblChannelAdjustment.HyperLink	= null;
			lblChannelAdjustment.Location	= new PointF(0.0F,0.0F);
			lblChannelAdjustment.Name		= "lblChannelAdjustment";
			lblChannelAdjustment.Size = new SizeF(_adjustWidth,_height);
			lblChannelAdjustment.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ChannelAdjustmentTextHtmlString);
			lblChannelAdjustment.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;

			DataDynamics.ActiveReports.Label lblChannelAdjustmentValue = new DataDynamics.ActiveReports.Label();
			detail.Controls.Add(lblChannelAdjustmentValue);
			lblChannelAdjustmentValue.Font			= new System.Drawing.Font("Arial", 6F);
			lblChannelAdjustmentValue.HyperLink		= null;
			lblChannelAdjustmentValue.Location		= new PointF(0.0F,0.0F);
			lblChannelAdjustmentValue.Name			= "lblChannelAdjustmentValue";
			lblChannelAdjustmentValue.Size			= new SizeF(_adjustWidth,_height);
			lblChannelAdjustmentValue.Text			= null;
			lblChannelAdjustmentValue.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;

			// The channel columns share the width left after the name column: with 16 channels,
			// (7.4 - 1.54) / 16 = 0.36625 each.
			SizeF headerChannelSize = new SizeF((float)((_printWidth-_adjustWidth)/_numberOfChannels),_height);
			for (int i=0; i<_numberOfChannels; i++)
			{
				// Column i starts right after the name column: for i = 2 with 16 channels, x =
				// 1.54 + 2 * 0.36625 = 2.2725.
				PointF pointHeaderChannel	= new PointF(channelMasterHeader.Location.X+channelMasterHeader.Size.Width+(headerChannelSize.Width)*i,0.0F);
				DataDynamics.ActiveReports.Shape channelHeader = new DataDynamics.ActiveReports.Shape();
				groupHeader1.Controls.Add(channelHeader);
				channelHeader.BackColor = System.Drawing.Color.LightGray;
				channelHeader.Border.BottomColor = System.Drawing.Color.Black;
				channelHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
				channelHeader.Border.LeftColor = System.Drawing.Color.Black;
				channelHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
				channelHeader.Border.RightColor = System.Drawing.Color.Black;
				channelHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
				channelHeader.Border.TopColor = System.Drawing.Color.Black;
				channelHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
				channelHeader.Location = pointHeaderChannel;
				channelHeader.Size = headerChannelSize;

				DataDynamics.ActiveReports.Shape channelDetail = new DataDynamics.ActiveReports.Shape();
				detail.Controls.Add(channelDetail);
				channelDetail.Border.BottomColor = System.Drawing.Color.Black;
				channelDetail.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
				channelDetail.Border.LeftColor = System.Drawing.Color.Black;
				channelDetail.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
				channelDetail.Border.RightColor = System.Drawing.Color.Black;
				channelDetail.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
				channelDetail.Border.TopColor = System.Drawing.Color.Black;
				channelDetail.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
				// Detail cells are transparent, so only the name column keeps the gray background
				// on data rows.
				channelDetail.BackColor = System.Drawing.Color.Transparent;
				channelDetail.Location = pointHeaderChannel;
				channelDetail.Size = headerChannelSize;

				DataDynamics.ActiveReports.Label lblHeaderChannel = new DataDynamics.ActiveReports.Label();
				groupHeader1.Controls.Add(lblHeaderChannel);
				lblHeaderChannel.Font				= new System.Drawing.Font("Arial", 6F);
				lblHeaderChannel.VerticalAlignment	= DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
				lblHeaderChannel.Alignment			= DataDynamics.ActiveReports.TextAlignment.Center;
				lblHeaderChannel.HyperLink			= null;
				lblHeaderChannel.Location			= pointHeaderChannel;
				lblHeaderChannel.Name				= "lblHeaderChannel"+i.ToString(CultureInfo.InvariantCulture);
				lblHeaderChannel.Size				= headerChannelSize;
				// Captions come from the first node only, so every row is shown under those
				// frequencies.
				lblHeaderChannel.Text				= _channel.channelAdjustment[i].Frequency;

				DataDynamics.ActiveReports.TextBox txtDetailChannel = new DataDynamics.ActiveReports.TextBox();
				detail.Controls.Add(txtDetailChannel);
				txtDetailChannel.VerticalAlignment	= DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
				txtDetailChannel.Alignment			= DataDynamics.ActiveReports.TextAlignment.Center;
				txtDetailChannel.Font				= new System.Drawing.Font("Arial", 6F);
				txtDetailChannel.Location			= pointHeaderChannel;
				// detail_Format finds this cell by the index suffix, and the invariant culture
				// keeps the name free of culture-specific digits.
				txtDetailChannel.Name				= "txtDetailChannel"+i.ToString(CultureInfo.InvariantCulture);
				txtDetailChannel.OutputFormat		= null;
				txtDetailChannel.Size				= headerChannelSize;
				txtDetailChannel.Text				= null;
			}
		}

        /// <summary>
        /// Runs once before any row is formatted: it reads the first node, sizes the rows and then
        /// builds the controls.
        /// </summary>
        private void TopazOneChannelSubReport_ReportStart(object sender, System.EventArgs e)
        {
            _channel = SerializationUtils.GetChannelsSpecificInfo(((XMLDataSource)DataSource).NodeList[0].OuterXml);
			// Every later loop over columns, in both layout and formatting, uses this count taken
			// from the first node.
			_numberOfChannels = _channel.channelAdjustment.Length;
			int nodeCount = ((XMLDataSource)DataSource).NodeList.Count;
			if (_enableMemoryNumber>3)
			{
				// The extra 1 in the divisor reserves a row for the header: with 4 nodes, 0.8125 /
				// 5 = 0.1625 per row.
				_height = (_channelsHeight/(nodeCount+1));
				detail.Height = _height;
				groupHeader1.Height = _height;
			}
			// This must follow the height change, because every control is sized from _height when
			// it is created.
			InitializeLayout();
        }

        /// <summary>
        /// Called for each detail row; it re-parses the node at the data source's current position
        /// and writes its name and per-channel values into the controls built at report start.
        /// </summary>
        private void detail_Format(object sender, System.EventArgs e)
        {
			Schemas.ChannelsAdjustmentElement channel = SerializationUtils.GetChannelsSpecificInfo(((XMLDataSource)DataSource).NodeList[((XMLDataSource)DataSource).CurrentPosition].OuterXml);
			for (int i=0; i<_numberOfChannels; i++)
			{
				// A node with a null id, name or adjustment list is not written into this row's
				// controls by this handler.
				if (channel.id!=null && channel.name!=null && channel.channelAdjustment!=null)
				{
					// Looked up by the name set in InitializeLayout, so renaming the control there
					// makes this lookup and cast fail.
					DataDynamics.ActiveReports.Label lblChannelAdjustmentValue = (DataDynamics.ActiveReports.Label)detail.Controls["lblChannelAdjustmentValue"];
					lblChannelAdjustmentValue.Text = channel.name;
					DataDynamics.ActiveReports.TextBox txtDetailChannel = (DataDynamics.ActiveReports.TextBox)detail.Controls["txtDetailChannel"+i.ToString(CultureInfo.InvariantCulture)];
					txtDetailChannel.Text = channel.channelAdjustment[i].Value;
				}
			}
		}

        #region ActiveReport Designer generated code


        #region " ActiveReports Designer generated code "

        /// <summary>
        /// Only forwards to the base report's disposal.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }

        //NOTE: The following procedure is required by the ActiveReports Designer
        //It can be modified using the ActiveReports Designer.
        //Do not modify it using the code editor.
        private void InitializeComponent()
        {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Channel));
			this.groupHeader1 = new DataDynamics.ActiveReports.GroupHeader();
			this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.detail.CanGrow = false;
			this.detail.ColumnSpacing = 0F;
			this.detail.Height = 0.13F;
			this.detail.Name = "detail";
			this.detail.Format += new System.EventHandler(this.detail_Format);
			this.groupHeader1.CanGrow = false;
			this.groupHeader1.Height = 0.13F;
			this.groupHeader1.Name = "groupHeader1";
			this.groupFooter1.Height = 0F;
			this.groupFooter1.Name = "groupFooter1";
			this.groupFooter1.Visible = false;
			this.MasterReport = false;
			this.PageSettings.PaperHeight = 11F;
			this.PageSettings.PaperWidth = 8.5F;
			this.PrintWidth = 7.4F;
			this.Sections.Add(this.groupHeader1);
			this.Sections.Add(this.detail);
			this.Sections.Add(this.groupFooter1);
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: norma" +
						"l; font-size: 10pt; color: Black; ", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: " +
						"italic; ", "Heading2", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
			this.ReportStart += new System.EventHandler(this.TopazOneChannelSubReport_ReportStart);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		#endregion

		#endregion

        /// <summary>
        /// Created in InitializeComponent; the header holds the frequency captions, while the
        /// footer has zero height and is hidden.
        /// </summary>
        private DataDynamics.ActiveReports.GroupHeader groupHeader1;
		private DataDynamics.ActiveReports.GroupFooter groupFooter1;
	}
}
