using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using InspireStcl = Zenrovio.Inspire.Framework.GlobalResources.UITranslator;
using InspireStringKeys = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// This Decorator class updates Frequency Axis Graph related items.
    /// </summary>
    public class FrequencyAxisGraphDecorator : GraphDecoratorBase
    {
        /// <summary>
        /// Class Contructor
        /// </summary>
        /// <param name="graphingData">Graphing Data</param>
        /// <param name="side">Side</param>
        /// <param name="graphControl">Graph Control</param>
        public FrequencyAxisGraphDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
            : base(graphingData, side, graphControl)
        {
        }
        
        /// <summary>
        /// This method decorates the Graph and displays the Label
        /// </summary>
        protected override void Decorate()
        {
            // The label is set before the base decoration runs, so the base pass draws the current
            // stimulus text rather than the previous one.
            UpdateXAxisLabelValue();
            base.Decorate();
        }

        /// <summary>
        /// This method Updates the Values for X Axis Label
        /// </summary>
        protected virtual void UpdateXAxisLabelValue()
        { 
            // Any stimulus other than Ear or REM leaves this empty, so the label ends in
            // "Frequency - " with nothing after the dash.
            string inputStimulus = string.Empty;
            switch (GraphingData.Instrument.Model.InputStimulus)
            {
                case InputStimulus.Ear:
                    inputStimulus = InspireStcl.GetString(InspireStringKeys.AGLabelInputStimuliEar);
                    break;
                case InputStimulus.REM:
            		inputStimulus = InspireStcl.GetString(InspireStringKeys.AGLabelInputStimuliREM);
                    break;
            }

            // The label is rebuilt from the model on every decoration, so a changed input stimulus
            // shows up on the next redraw.
            GraphControl.XAxis.Label.Value = InspireStcl.GetString(InspireStringKeys.AGLabelFrequency) + " - " + inputStimulus;
        }
    }
}
