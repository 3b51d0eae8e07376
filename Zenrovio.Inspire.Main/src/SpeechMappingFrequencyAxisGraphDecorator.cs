/*
 * Labels the frequency axis of a speech mapping graph with the frequency text and the REM stimulus
 * text. The inherited Decorate calls this override before the rest of the decoration runs.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using InspireStcl = Zenrovio.Inspire.Framework.GlobalResources.UITranslator;
using InspireStringKeys = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.Main
{
    public class SpeechMappingFrequencyAxisGraphDecorator : FrequencyAxisGraphDecorator
    {           
        public  SpeechMappingFrequencyAxisGraphDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
            : base(graphingData, side, graphControl)
        {
        }

        /// <summary>
        /// This method Updates the Values for X Axis Label
        /// </summary>
        protected override void UpdateXAxisLabelValue()
        {
            // The instrument's input stimulus is never read here, so an Ear stimulus still shows
            // the REM text.
            GraphControl.XAxis.Label.Value = InspireStcl.GetString(InspireStringKeys.AGLabelFrequency) + " - " + InspireStcl.GetString(InspireStringKeys.AGLabelInputStimuliREM);
        }
    }
}
