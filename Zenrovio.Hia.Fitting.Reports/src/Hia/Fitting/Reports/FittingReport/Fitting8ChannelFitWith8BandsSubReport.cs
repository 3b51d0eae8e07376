/*
 * Builds a printable table with one header row of channel titles and one row per record, showing
 * the record's name and eight channel-adjustment values. InitializeComponent creates the sections
 * and controls and binds text boxes Ch1 to Ch8 to the channelAdjustment entries with IDs "0" to
 * "7". Localize then replaces the header label text with translated strings.
 */
namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    [System.Reflection.Obfuscation(Exclude = true)]
    internal partial class Fitting8ChannelFitWith8BandsSubReport : AutoSizingActiveReport, Zenrovio.Hia.Fitting.Reports.ILocalize
    {
        internal Fitting8ChannelFitWith8BandsSubReport()
        {
            InitializeComponent();
            // Localize must run after InitializeComponent, because the labels it sets are null
            // until then.
            Zenrovio.Hia.Fitting.Reports.ILocalize temp_ILocalize = this;
            temp_ILocalize.Localize(this);
        }                     
        /// <summary>
        /// Ignores target and always relabels this report's own header labels, overwriting the
        /// English text set at layout time.
        /// </summary>
        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            this.lblChannelAdjustment.Text = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DESC_ID_CHANNEL_ADJUSTMENT);
            // Label numbers run one above the data IDs: "Ch1" heads the column bound to ID "0".
            this.lblCh1.Text = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DESC_ID_FITTING_CHANNEL1);
            this.lblCh2.Text = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DESC_ID_FITTING_CHANNEL2);
            this.lblCh3.Text = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DESC_ID_FITTING_CHANNEL3);
            this.lblCh4.Text = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DESC_ID_FITTING_CHANNEL4);
            this.lblCh5.Text = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DESC_ID_FITTING_CHANNEL5);
            this.lblCh6.Text = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DESC_ID_FITTING_CHANNEL6);
            this.lblCh7.Text = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DESC_ID_FITTING_CHANNEL7);
            this.lblCh8.Text = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DESC_ID_FITTING_CHANNEL8);
        }

    }
}
