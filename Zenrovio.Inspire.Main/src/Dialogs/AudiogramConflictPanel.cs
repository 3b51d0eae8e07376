/*
 * Builds a Windows Forms panel that shows one ear's audiogram values in two tables: one from the
 * hearing aid audiogram and one from the fitting audiogram. The constructor does all the work. It
 * runs the designer setup, switches the shared theme style and reads the header colors, then takes
 * the air-conduction, UCL and bone curves for the given side from both audiograms. After that it
 * fills the captions with translated text, colors the frequency headers and fills eleven frequency
 * columns per row. Every data cell gets its text from one static helper, which turns a curve point
 * into a number string or a blank.
 */
using System;
using System.Drawing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;

namespace Zenrovio.Inspire.Main.Dialogs
{
    using Zenrovio.Hia.Audiology;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Panel that presents a conflict when it comes to
    /// keeping the fitting audiogram to the HA audiogram
    /// </summary>
    public partial class AudiogramConflictPanel : UserControl
    {
        #region Constants

        /// <summary>
        /// Color used on the header's background (if the conflict is for the right side).
        /// </summary>
        private readonly Color RIGHT_HEADER_COLOR;

        /// <summary>
        /// Color used on the header's background (if the conflict is for the left side)
        /// </summary>
        private readonly Color LEFT_HEADER_COLOR;

        #endregion
        #region Members

        /// <summary>
        /// Audiogram from the HA
        /// </summary>
        private AudiogramCurve hearingAidACCurve = null;
        /// <summary>
        /// UCL curve for the conflict side, taken from the hearing aid audiogram in the
        /// constructor; it stays null if that audiogram returns no curve, and then every UCL cell
        /// in the hearing aid table is blank.
        /// </summary>
        private AudiogramCurve hearingAidUCLCurve = null;
        /// <summary>
        /// Bone threshold curve from the hearing aid audiogram for the same side; it feeds the BCL
        /// row of the hearing aid table, and a null value leaves that row blank.
        /// </summary>
        private AudiogramCurve hearingAidBCLCurve = null;

        /// <summary>
        /// Audiogram from the current audiogram
        /// </summary>
        private AudiogramCurve fittingAidACCurve = null;
        /// <summary>
        /// UCL curve from the fitting audiogram for the conflict side; it is read once in the
        /// constructor and used only by PopulateFTAudiogramInformation.
        /// </summary>
        private AudiogramCurve fittingAidUCLCurve = null;
        /// <summary>
        /// Bone threshold curve from the fitting audiogram; it fills the BCL row of the fitting
        /// table, and a null value leaves every cell in that row empty.
        /// </summary>
        private AudiogramCurve fittingAidBCLCurve = null;

        /// <summary>
        /// The ear (Right ar Left) used for teh feedback conflict
        /// </summary>
        private Side side;
        #endregion

        #region Windows designer generated items

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The labels below are created by InitializeComponent. Prefix HA marks the hearing aid
        /// table and FT the fitting table. HEAD_ labels are the colored frequency headers, and the
        /// AC, UCL and BCL labels with a frequency suffix are the data cells that the Populate
        /// methods fill.
        /// </summary>
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblSideCaption;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblUserMessage;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AudiogramFrequency;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblLEGEND;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_FORMULA;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_FORMULA;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEADER;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEADER;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_125;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_250;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_750;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_1000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_1500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_2000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_3000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_4000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_6000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_HEAD_8000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC_125;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC_250;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL_125;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL_250;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL_750;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL_500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC_750;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC_500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL_3000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL_2000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC_3000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC_2000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL_1500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL_1000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC_1500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC_1000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL_8000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC_8000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL_6000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_UCL_4000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC_6000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_AC_4000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL_8000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC_8000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL_6000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL_4000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC_6000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC_4000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL_3000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL_2000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC_3000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC_2000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL_1500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL_1000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC_1500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC_1000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL_750;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL_500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC_750;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC_500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL_250;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL_125;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC_250;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC_125;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEAD_8000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEAD_6000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEAD_4000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEAD_3000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEAD_2000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEAD_1500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEAD_1000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEAD_750;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEAD_500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEAD_250;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_HEAD_125;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_UCL;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AC;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_AudiogramFrequency;
        /// <summary>
        /// Shows the ear icon; SetHeaderColor picks the right or left image to match the conflict
        /// side.
        /// </summary>
        private System.Windows.Forms.PictureBox pictEarIcon;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL_8000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL_6000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL_4000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL_3000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL_2000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL_1500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL_1000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL_750;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL_500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL_250;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL_125;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblHA_BCL;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL_8000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL_6000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL_4000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL_3000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL_2000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL_1500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL_1000;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL_750;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL_500;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL_250;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblFT_BCL_125;
        private ControlThemeProvider controlThemeProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the panel
        /// </summary>
        /// <param name="conflictSide">
        /// The feedback conflict side. (Both is not valid)
        /// </param>
        /// <param name="hearingAidAudiogram">
        /// The hearing aid audidogram
        /// </param>
        public AudiogramConflictPanel(Side conflictSide, Audiogram hearingAidAudiogram, bool bHAIsInSitu, string haFittingFormula, Audiogram fittingAudiogram)
        {
            // initialize the designer
            this.InitializeComponent();

            // Sets the style on the shared ThemeDataManager instance, so the change reaches beyond
            // this panel. It must come before the two color lookups below so that those colors are
            // resolved under the blue style.
            ThemeDataManager.Instance.CurrentThemeStyle = ThemeStyle.Blue;
            // The readonly header colors can only be assigned here in the constructor. They are
            // read after the theme style is set and before SetHeaderColor uses them.
            RIGHT_HEADER_COLOR = ColorTheme.GetColor(ThemeColor.Crimson);
            LEFT_HEADER_COLOR = ColorTheme.GetColor(ThemeColor.MediumSlateBlue);
            // get the corresponding audiogram curves
            this.hearingAidACCurve = hearingAidAudiogram.GetATLCurve(conflictSide);
            // All six curve lookups run before the side is checked in the switch below. A null
            // audiogram therefore fails here, and a side other than Right or Left reaches these
            // calls before the exception is thrown.
            this.hearingAidUCLCurve = hearingAidAudiogram.GetUCLCurve(conflictSide);
            this.hearingAidBCLCurve = hearingAidAudiogram.GetBoneThresholdCurve(conflictSide);

            // get the corresponding audiogram curves
            this.fittingAidACCurve = fittingAudiogram.GetATLCurve(conflictSide);
            // The fitting audiogram is queried with the same side as the hearing aid audiogram, so
            // both tables always describe the same ear.
            this.fittingAidUCLCurve = fittingAudiogram.GetUCLCurve(conflictSide);
            this.fittingAidBCLCurve = fittingAudiogram.GetBoneThresholdCurve(conflictSide);

            // Records the side passed in; the header coloring below gets the side as a parameter
            // rather than from this field.
            this.side = conflictSide;

            // populate the information
            this.lblHA_HEADER.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FBC_HEARING_AID_STATIONARY_AIDED);
            // The two table headers come from translated strings, so their wording follows the
            // current UI language rather than anything in the audiograms.
            this.lblFT_HEADER.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FBC_CURRENT_AIDED_THRESHOLD);
            this.lblHA_HEAD_FORMULA.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FBC_FITTING_FORMULA);
            // The user message is fixed text from the translator; it does not depend on the side,
            // the formula or the values shown.
            this.lblUserMessage.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FBC_FITTING_AUDIOGRAM_AND_FITTING_FORMULA_INCONSISTENT_WITH_CALIBRATION_RESULTS);

            // Font and fore color are set on the panel itself, so child labels that do not set
            // their own values take them from the panel.
            this.Font = FontTheme.GetFont(ThemeFont.Arial10Regular);
            this.ForeColor = ColorTheme.GetColor(ThemeColor.Black);

            // Only Right and Left are accepted. Any other side, such as Both, ends construction
            // with an exception whose message is a translated string.
            switch (conflictSide)
            {
                case Side.Right:
                this.lblSideCaption.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FBC_RIGHT_AID);

                break;

                case Side.Left:
                this.lblSideCaption.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FBC_LEFT_AID);
                break;

                default:
                // Throwing here means no panel is built for an unsupported side, so SetHeaderColor
                // is never reached with such a side from this constructor.
                throw new Exception(UITranslator.GetString(InspireStringEnums.InspireStringKeys.SERIAL_FBC_ERRORS_PANEL_PICT_ERROR));
            }

            // The formula name is shown as given; a null or empty string just leaves the label
            // blank.
            this.lblHA_FORMULA.Text = haFittingFormula;

            this.lblHA_AudiogramFrequency.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HEARING_AID_OPTIONS_TERM_FREQUENCY);
            this.lblHA_AC.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HEARING_AID_OPTIONS_TERM_AC);
            this.lblHA_UCL.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HEARING_AID_OPTIONS_TERM_UCL);

            this.lblHA_BCL.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HEARING_AID_OPTIONS_TERM_BCL);

            // For an in-situ hearing aid, "* " is put in front of the three hearing aid row
            // captions only; the fitting table captions are left unmarked. For example, "AC"
            // becomes "* AC".
            if (bHAIsInSitu)
            {
                // This prepends to the text assigned just above, so the translated caption must
                // already be in place or only the marker would show.
                this.lblHA_AC.Text = "* " + this.lblHA_AC.Text;
                this.lblHA_UCL.Text = "* " + this.lblHA_UCL.Text;
                this.lblHA_BCL.Text = "* " + this.lblHA_BCL.Text;
            }
            
            // The fitting table uses the same translation keys as the hearing aid table, so the
            // row captions of both tables always match apart from the in-situ marker.
            this.lblFT_AudiogramFrequency.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HEARING_AID_OPTIONS_TERM_FREQUENCY);
            this.lblFT_AC.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HEARING_AID_OPTIONS_TERM_AC);
            this.lblFT_UCL.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HEARING_AID_OPTIONS_TERM_UCL);

            this.lblFT_BCL.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HEARING_AID_OPTIONS_TERM_BCL);

            // The legend is set whether or not the hearing aid is in situ, so it is shown even
            // when no row carries the asterisk.
            this.lblLEGEND.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FBC_IN_SITU_AC_UCL_UNITS_IN_HL);


            // set up the header's color scheme.
            this.SetHeaderColor(conflictSide);

            // populate the audiogram information
            this.PopulateHAAudiogramInformation();
            // The hearing aid table is filled first and the fitting table second; the two calls
            // share no state apart from the curve fields, so their order does not change the
            // result.
            this.PopulateFTAudiogramInformation();           
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This sets up the color scheme for the panel's header
        /// </summary>
        /// <param name="conflictSide"></param>
        private void SetHeaderColor(Side conflictSide)
        {
            // Transparent is the fallback. For a side other than Right or Left, the headers keep a
            // transparent background and no ear image is set.
            Color theColor = Color.Transparent;

            // Each case sets both the header color and the matching ear image, so the icon and the
            // header color always agree on the side.
            switch (conflictSide)
            {
                case Side.Right:
                theColor = this.RIGHT_HEADER_COLOR;
                // Images come from the ThemeManager instance by fixed keys, one for each side.
                pictEarIcon.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.Zenrovio_R16x27);
                break;

                case Side.Left:
                pictEarIcon.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.Zenrovio_L16x27);
                theColor = this.LEFT_HEADER_COLOR;
                break;
            }

            // In the hearing aid table, the formula header and the eleven frequency headers get
            // the side color.
            this.lblHA_HEAD_FORMULA.BackColor = theColor;
            this.lblHA_HEAD_125.BackColor = theColor;
            this.lblHA_HEAD_250.BackColor = theColor;
            this.lblHA_HEAD_500.BackColor = theColor;
            this.lblHA_HEAD_750.BackColor = theColor;
            this.lblHA_HEAD_1000.BackColor = theColor;
            this.lblHA_HEAD_1500.BackColor = theColor;
            this.lblHA_HEAD_2000.BackColor = theColor;
            this.lblHA_HEAD_3000.BackColor = theColor;
            this.lblHA_HEAD_4000.BackColor = theColor;
            this.lblHA_HEAD_6000.BackColor = theColor;
            this.lblHA_HEAD_8000.BackColor = theColor;

            // The fitting table has no formula column, so only its eleven frequency headers are
            // colored. They get the same color as the hearing aid headers, so both tables show the
            // same side.
            this.lblFT_HEAD_125.BackColor = theColor;
            this.lblFT_HEAD_250.BackColor = theColor;
            this.lblFT_HEAD_500.BackColor = theColor;
            this.lblFT_HEAD_750.BackColor = theColor;
            this.lblFT_HEAD_1000.BackColor = theColor;
            this.lblFT_HEAD_1500.BackColor = theColor;
            this.lblFT_HEAD_2000.BackColor = theColor;
            this.lblFT_HEAD_3000.BackColor = theColor;
            this.lblFT_HEAD_4000.BackColor = theColor;
            this.lblFT_HEAD_6000.BackColor = theColor;
            this.lblFT_HEAD_8000.BackColor = theColor;
        }

        private void PrependAsterisk()
        {
        }
        
        /// <summary>
        /// Populates all the hearing aid audiogram information
        /// </summary>
        private void PopulateHAAudiogramInformation()
        {
            // Each row asks for the same eleven frequencies, from 125 to 8000 Hz. A frequency
            // missing from the curve gives a blank cell rather than an error, so curves with fewer
            // points still fill the grid.
            this.lblHA_AC_125.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidACCurve, 125);
            this.lblHA_AC_250.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidACCurve, 250);
            this.lblHA_AC_500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidACCurve, 500);
            this.lblHA_AC_750.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidACCurve, 750);
            this.lblHA_AC_1000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidACCurve, 1000);
            this.lblHA_AC_1500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidACCurve, 1500);
            this.lblHA_AC_2000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidACCurve, 2000);
            this.lblHA_AC_3000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidACCurve, 3000);
            this.lblHA_AC_4000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidACCurve, 4000);
            this.lblHA_AC_6000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidACCurve, 6000);
            this.lblHA_AC_8000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidACCurve, 8000);

            // UCL row: same frequencies and the same blank-on-missing rule as the AC row, taken
            // from the hearing aid UCL curve.
            this.lblHA_UCL_125.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidUCLCurve, 125);
            this.lblHA_UCL_250.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidUCLCurve, 250);
            this.lblHA_UCL_500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidUCLCurve, 500);
            this.lblHA_UCL_750.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidUCLCurve, 750);
            this.lblHA_UCL_1000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidUCLCurve, 1000);
            this.lblHA_UCL_1500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidUCLCurve, 1500);
            this.lblHA_UCL_2000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidUCLCurve, 2000);
            this.lblHA_UCL_3000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidUCLCurve, 3000);
            this.lblHA_UCL_4000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidUCLCurve, 4000);
            this.lblHA_UCL_6000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidUCLCurve, 6000);
            this.lblHA_UCL_8000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidUCLCurve, 8000);

            // BCL row, taken from the hearing aid bone threshold curve; if that curve is null, all
            // eleven cells come back empty.
            this.lblHA_BCL_125.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidBCLCurve, 125);
            this.lblHA_BCL_250.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidBCLCurve, 250);
            this.lblHA_BCL_500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidBCLCurve, 500);
            this.lblHA_BCL_750.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidBCLCurve, 750);
            this.lblHA_BCL_1000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidBCLCurve, 1000);
            this.lblHA_BCL_1500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidBCLCurve, 1500);
            this.lblHA_BCL_2000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidBCLCurve, 2000);
            this.lblHA_BCL_3000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidBCLCurve, 3000);
            this.lblHA_BCL_4000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidBCLCurve, 4000);
            this.lblHA_BCL_6000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidBCLCurve, 6000);
            this.lblHA_BCL_8000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.hearingAidBCLCurve, 8000);
        }

        /// <summary>
        /// Populates all the hearing fitting audiogram information
        /// </summary>
        private void PopulateFTAudiogramInformation()
        {
            // The fitting table is filled in the same way as the hearing aid table, but from the
            // fitting audiogram's curves, so the two grids line up column by column for
            // comparison.
            this.lblFT_AC_125.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidACCurve, 125);
            this.lblFT_AC_250.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidACCurve, 250);
            this.lblFT_AC_500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidACCurve, 500);
            this.lblFT_AC_750.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidACCurve, 750);
            this.lblFT_AC_1000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidACCurve, 1000);
            this.lblFT_AC_1500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidACCurve, 1500);
            this.lblFT_AC_2000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidACCurve, 2000);
            this.lblFT_AC_3000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidACCurve, 3000);
            this.lblFT_AC_4000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidACCurve, 4000);
            this.lblFT_AC_6000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidACCurve, 6000);
            this.lblFT_AC_8000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidACCurve, 8000);

            // UCL row of the fitting table, one cell per frequency, from the fitting UCL curve.
            this.lblFT_UCL_125.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidUCLCurve, 125);
            this.lblFT_UCL_250.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidUCLCurve, 250);
            this.lblFT_UCL_500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidUCLCurve, 500);
            this.lblFT_UCL_750.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidUCLCurve, 750);
            this.lblFT_UCL_1000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidUCLCurve, 1000);
            this.lblFT_UCL_1500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidUCLCurve, 1500);
            this.lblFT_UCL_2000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidUCLCurve, 2000);
            this.lblFT_UCL_3000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidUCLCurve, 3000);
            this.lblFT_UCL_4000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidUCLCurve, 4000);
            this.lblFT_UCL_6000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidUCLCurve, 6000);
            this.lblFT_UCL_8000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidUCLCurve, 8000);

            // BCL row of the fitting table; a null bone curve leaves it entirely blank, as in the
            // hearing aid table.
            this.lblFT_BCL_125.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidBCLCurve, 125);
            this.lblFT_BCL_250.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidBCLCurve, 250);
            this.lblFT_BCL_500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidBCLCurve, 500);
            this.lblFT_BCL_750.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidBCLCurve, 750);
            this.lblFT_BCL_1000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidBCLCurve, 1000);
            this.lblFT_BCL_1500.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidBCLCurve, 1500);
            this.lblFT_BCL_2000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidBCLCurve, 2000);
            this.lblFT_BCL_3000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidBCLCurve, 3000);
            this.lblFT_BCL_4000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidBCLCurve, 4000);
            this.lblFT_BCL_6000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidBCLCurve, 6000);
            this.lblFT_BCL_8000.Text = AudiogramConflictPanel.GetAudiogramPointValue(this.fittingAidBCLCurve, 8000);
        }

        /// <summary>
        /// Retrieves the corresponding audiogram value given the curve and the frequency data. If the value is
        /// not found, an empty string is returned. If the value is -1, it's assumed that the audiogram point is
        /// missing and therefore an empty string is returned.
        /// </summary>
        /// <param name="curve">
        /// The audiogram curve to query
        /// </param>
        /// <param name="frequency">
        /// The frequency to get
        /// </param>
        /// <returns>
        /// The audiogram point value in string-format, or an empty string.
        /// </returns>
        private static string GetAudiogramPointValue(AudiogramCurve curve, int frequency)
        {
            // A null curve is allowed and gives a blank cell, so a missing curve never stops the
            // panel from being built.
            if (curve == null)
            {
                return string.Empty;
            }

            AudiogramPoint pointValue;
            // The frequency in Hz is the lookup key. For example, asking for 750 on a curve with
            // no 750 point returns an empty string.
            if (!curve.TryGetValue(frequency, out pointValue))
            {
                return string.Empty;
            }

            // A value of -1 marks an absent point and shows as blank. This check comes before the
            // NR check, so an NR point with value -1 is also blank.
            if (pointValue.Value == -1)
            {
                return string.Empty;
            }

            // Points of type NR are not printed as a bare number; they go through a translated
            // format string instead.
            if (pointValue.AudiogramPointType == AudiogramPointType.NR)
            {
                // The point value is passed as the single format argument, so the translated
                // pattern decides where the number appears and which text surrounds it.
                return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.AUDIOGRAM_NR_FORMAT), pointValue.Value);
            }

            // Ordinary points are printed with the current culture, so any digit grouping or
            // decimal separator follows the user's regional settings.
            return Convert.ToString(pointValue.Value, System.Globalization.CultureInfo.CurrentCulture);
        }
        #endregion

        #region CleanUp

        /// <summary>
        /// Standard dispose pattern: managed resources are released only when disposing is true,
        /// that is, when Dispose is called explicitly and not from the finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components may be null when the designer added no components, so it is checked
                // before it is disposed.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            // The base call always runs last and in both cases, so the UserControl releases its
            // own handle and child controls whatever the value of disposing.
            base.Dispose(disposing);
        }
        #endregion


    }
}
