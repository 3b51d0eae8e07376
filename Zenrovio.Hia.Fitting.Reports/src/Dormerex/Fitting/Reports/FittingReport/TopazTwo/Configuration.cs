/*
 * Lays out a subreport whose rows bind the type and value attributes of each node in an XML data
 * source, with a grey block behind the type column and the value to its right. Rows group on the
 * uniqueID attribute under a zero-height header and footer. When the report starts, the row height
 * is chosen from the node count.
 */
using DataDynamics.ActiveReports.DataSources;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
    /// <summary>
    /// Subreport listing configuration settings as type/value rows. Rows are compressed when the
    /// list is long.
    /// </summary>
    public class Configuration : AutoSizingActiveReport
    {
        public Configuration()
        {
            // This call also hooks ReportStart, so the row sizing runs only after this constructor
            // has run.
            InitializeComponent();
        }

        /// <summary>
        /// This is the total height shared by all rows once more than ten settings are shown.
        /// </summary>
        private const float height = 1.4f;

        #region ActiveReport Designer generated code

        /// <summary>
        /// Groups rows on the uniqueID attribute; its zero height adds no visible space.
        /// </summary>
        private DataDynamics.ActiveReports.GroupHeader		groupHeaderCounter;
		private DataDynamics.ActiveReports.GroupFooter		groupFooter1;
        private DataDynamics.ActiveReports.Label lblNodeTitle;
        private DataDynamics.ActiveReports.Shape shapeRight;
        private DataDynamics.ActiveReports.Shape shapeLeft;
        private DataDynamics.ActiveReports.TextBox txtNodeValue;

        #region " ActiveReports Designer generated code "
        private void Configuration_ReportStart(object sender, System.EventArgs e)
        {
			// The cast throws unless the report is bound to an XMLDataSource.
			int nodeCount = ((XMLDataSource)DataSource).NodeList.Count;
			// Ten or fewer rows keep the designer height of 0.13 in. For example, 14 nodes gives
			// 1.4 / 14 = 0.1 in per row.
			if (nodeCount>10)
			{
				// The section and every control in it get the same height, so the shapes and text
				// stay aligned within the shrunken row.
				detail.Height 		= lblNodeTitle.Height 		= shapeLeft.Height 		= shapeRight.Height 		= txtNodeValue.Height 		= (height/nodeCount);
			}
		}

        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
		}

        //NOTE: The following procedure is required by the ActiveReports Designer
        //It can be modified using the ActiveReports Designer.
        //Do not modify it using the code editor.
        private void InitializeComponent()
        {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Configuration));
			this.shapeRight = new DataDynamics.ActiveReports.Shape();
			this.shapeLeft = new DataDynamics.ActiveReports.Shape();
			this.txtNodeValue = new DataDynamics.ActiveReports.TextBox();
			this.lblNodeTitle = new DataDynamics.ActiveReports.Label();
			this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
			this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
			((System.ComponentModel.ISupportInitialize)(this.txtNodeValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblNodeTitle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.detail.CanGrow = false;
			this.detail.ColumnSpacing = 0F;
			this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
						this.shapeRight,
						this.shapeLeft,
						this.txtNodeValue,
						this.lblNodeTitle});
			this.detail.Height = 0.13F;
			this.detail.Name = "detail";
			// 
			// shapeRight
			// 
			this.shapeRight.Border.BottomColor = System.Drawing.Color.Black;
			this.shapeRight.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeRight.Border.LeftColor = System.Drawing.Color.Black;
			this.shapeRight.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeRight.Border.RightColor = System.Drawing.Color.Black;
			this.shapeRight.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeRight.Border.TopColor = System.Drawing.Color.Black;
			this.shapeRight.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeRight.Height = 0.13F;
			this.shapeRight.Left = 2.1F;
			this.shapeRight.Name = "shapeRight";
			this.shapeRight.RoundingRadius = 9.999999F;
			this.shapeRight.Top = 0F;
			this.shapeRight.Width = 2.3F;
			// 
			// shapeLeft
			// 
			this.shapeLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
			this.shapeLeft.Border.BottomColor = System.Drawing.Color.Black;
			this.shapeLeft.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeLeft.Border.LeftColor = System.Drawing.Color.Black;
			this.shapeLeft.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeLeft.Border.RightColor = System.Drawing.Color.Black;
			this.shapeLeft.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeLeft.Border.TopColor = System.Drawing.Color.Black;
			this.shapeLeft.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeLeft.Height = 0.13F;
			this.shapeLeft.Left = 0F;
			this.shapeLeft.Name = "shapeLeft";
			this.shapeLeft.RoundingRadius = 9.999999F;
			this.shapeLeft.Top = 0F;
			this.shapeLeft.Width = 2.1F;
			// 
			// txtNodeValue
			// 
			this.txtNodeValue.Border.BottomColor = System.Drawing.Color.Black;
			this.txtNodeValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.txtNodeValue.Border.LeftColor = System.Drawing.Color.Black;
			this.txtNodeValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.txtNodeValue.Border.RightColor = System.Drawing.Color.Black;
			this.txtNodeValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.txtNodeValue.Border.TopColor = System.Drawing.Color.Black;
			this.txtNodeValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.txtNodeValue.DataField = "@value";
			this.txtNodeValue.Height = 0.13F;
			this.txtNodeValue.Left = 2.15F;
			this.txtNodeValue.MultiLine = false;
			this.txtNodeValue.Name = "txtNodeValue";
			this.txtNodeValue.Style = "font-size: 6pt; white-space: nowrap; vertical-align: middle; ";
			this.txtNodeValue.Text = null;
			this.txtNodeValue.Top = 0F;
			this.txtNodeValue.Width = 2.2F;
			// 
			// lblNodeTitle
			// 
			this.lblNodeTitle.Border.BottomColor = System.Drawing.Color.Black;
			this.lblNodeTitle.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblNodeTitle.Border.LeftColor = System.Drawing.Color.Black;
			this.lblNodeTitle.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblNodeTitle.Border.RightColor = System.Drawing.Color.Black;
			this.lblNodeTitle.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblNodeTitle.Border.TopColor = System.Drawing.Color.Black;
			this.lblNodeTitle.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblNodeTitle.DataField = "@type";
			this.lblNodeTitle.Height = 0.13F;
			this.lblNodeTitle.HyperLink = null;
			this.lblNodeTitle.Left = 0.05F;
			this.lblNodeTitle.MultiLine = false;
			this.lblNodeTitle.Name = "lblNodeTitle";
			this.lblNodeTitle.Style = "font-size: 6pt; white-space: nowrap; vertical-align: middle; ";
			this.lblNodeTitle.Text = "";
			this.lblNodeTitle.Top = 0F;
			this.lblNodeTitle.Width = 2F;
			// 
			// groupHeaderCounter
			// 
			this.groupHeaderCounter.DataField = "@uniqueID";
			this.groupHeaderCounter.Height = 0F;
			this.groupHeaderCounter.Name = "groupHeaderCounter";
			// 
			// groupFooter1
			// 
			this.groupFooter1.Height = 0F;
			this.groupFooter1.Name = "groupFooter1";
			// 
			// Configuration
			// 
			this.MasterReport = false;
			this.PageSettings.PaperHeight = 11F;
			this.PageSettings.PaperWidth = 8.5F;
			this.PrintWidth = 4.4F;
			this.Sections.Add(this.groupHeaderCounter);
			this.Sections.Add(this.detail);
			this.Sections.Add(this.groupFooter1);
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: norma" +
						"l; font-size: 10pt; color: Black; ", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: " +
						"italic; ", "Heading2", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
			this.ReportStart += new System.EventHandler(this.Configuration_ReportStart);
			((System.ComponentModel.ISupportInitialize)(this.txtNodeValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblNodeTitle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		#endregion

		#endregion

    }
}
