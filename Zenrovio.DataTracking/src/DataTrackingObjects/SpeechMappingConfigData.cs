/*
 * Records how the speech mapping display was set up: a view mode and display style as free text,
 * and five flags for which curves are shown. Every flag starts false, so no curves are shown until
 * a caller sets them.
 */
namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary>
    /// "View_Mode":"Table View",
    /// "Display_Style":"Response Levels at Threshold",
    /// "Show_Adiometric_Threshold_Curves":"",
    /// "Show_Soft_Targets_And_Response_Curves":"",
    /// "Show_Average_Targets_And_Response_Curves":"",
    /// "Show_Loud_Targets_And_Response_Curves":"",
    /// "Show_Max_output_Curves":""
    /// </summary>
    public class SpeechMappingConfigData
    {
        public SpeechMappingConfigData()
        {
            ViewMode = "";
            DisplayStyle = "";
            ShowAudiometricThresholdCurves = false;
            ShowSoftTargetsAndResponseCurves = false;
            ShowAverageTargetsAndResponseCurves = false;
            ShowLoudTargetsAndResponseCurves = false;
            ShowMaxOutputCurves = false;
        }

        /// <summary>
        /// The summary example gives values such as "Table View"; no set of allowed values is
        /// enforced here.
        /// </summary>
        public string ViewMode { get; set; }

        public string DisplayStyle { get; set; }

        /// <summary>
        /// The summary example shows the curve settings as empty strings, but each one is stored
        /// here as a bool.
        /// </summary>
        public bool ShowAudiometricThresholdCurves { get; set; }

        public bool ShowSoftTargetsAndResponseCurves { get; set; }

        public bool ShowAverageTargetsAndResponseCurves { get; set; }

        public bool ShowLoudTargetsAndResponseCurves { get; set; }

        public bool ShowMaxOutputCurves { get; set; }
    }
}
