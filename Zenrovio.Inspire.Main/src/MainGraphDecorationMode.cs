using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Main graph decoration mode
    /// </summary>
    public enum MainGraphDecorationMode
    {
        /// <summary>
        /// A normal decoration mode.  Used when there is no special overiding mode.
        /// </summary>
        Normal,

        /// <summary>
        /// Unknown view state
        /// </summary>
        Unknown,

        /// <summary>
        /// When the view from message is being displayed,
        /// </summary>
        ViewGraphsDialog,

        /// <summary>
        /// The Speech Mapping Wizard 
        /// </summary>
        SpeechMappingWizardGraphs,

        /// <summary>
        /// A graph being used in a toolbox such as Z-curve or Rail Response
        /// </summary>
        Toolbox
    }
}
