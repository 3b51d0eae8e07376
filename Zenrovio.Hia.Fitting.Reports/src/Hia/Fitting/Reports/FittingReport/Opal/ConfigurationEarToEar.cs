/*
 * Lays out one ear-to-ear configuration row of a fitting report. The constructor stores the row
 * counts, builds the controls and sets the translated title. When the report starts, the row is
 * either collapsed or sized to an equal share of the detail height.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.Opal
{
   
    public partial class ConfigurationEarToEar
    {
        /// <summary>
        /// The constructor replaces these defaults before any layout runs.
        /// </summary>
        private int _totalRows = 13;
        private int _earToEarRows = 1;

        public ConfigurationEarToEar(int totalRows, int earToEarRows) : base()
        {
            _totalRows = totalRows;
            _earToEarRows = earToEarRows;
            InitializeComponent();
            this.Localize(this);
        }

        private void ConfigurationEarToEar_ReportStart(object sender, System.EventArgs e)
        {
            int numberOfNodes = ((DataDynamics.ActiveReports.DataSources.XMLDataSource)this.DataSource).NodeList.Count;            
            
            // A zero count collapses the band and all its controls to zero height, so the row
            // takes no space.
            if (_earToEarRows == 0)  //hide
            {
                detail.Height = shapeLeft.Height = shapeRight.Height = lblEarToEar.Height = shapeTitle.Height = lblNodeTitle.Height = txtNodeValue.Height = 0f;            
            }
            else  //show
            {
                // Each row gets an equal share of the height; with 13 total rows, every control is
                // one thirteenth of DETAIL_HEIGHT.
                float fColumnHeight = DETAIL_HEIGHT / (float)_totalRows;
                detail.Height = shapeLeft.Height = shapeRight.Height = lblEarToEar.Height = shapeTitle.Height = lblNodeTitle.Height = txtNodeValue.Height = fColumnHeight;                           
            }            
        }

        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            this.lblEarToEar.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.REPORT_EAR_TO_EAR_TITLE);
        }

        protected override void Dispose(bool disposing)
        {            
            base.Dispose(disposing);            
        }        
    }
}
