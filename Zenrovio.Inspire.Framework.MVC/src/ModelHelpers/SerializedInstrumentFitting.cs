/*
 * Starts a live fitting from a serialized instrument string. It deserializes the instrument, exits
 * the current session, builds a binaural condition with only the instrument's own side filled,
 * begins the fitting and opens QuickFit. A CancelException from any step ends the call silently.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
    public static class SerializedInstrumentFitting
    {
        public static void StartNewFitting(string serializedData)
        {
            try
            {
                IAudiologyInstrument ai = AudiologyInstrumentBuilder.Deserialize(serializedData, true);

                AppController.Instance.ExitSession();

                IFittingMdaV1 fittingMda = (IFittingMdaV1)ai.FittingMDA;

                // Both sides start null, so the side not named by the instrument's fitting MDA
                // stays null in the binaural condition.
                GenericPair<MonauralFittingCondition> conditions = new GenericPair<MonauralFittingCondition>(null, null);
                conditions.SetValue(fittingMda.Side, new SerializedInstrumentFittingCondition(ai, fittingMda.Side, fittingMda.GetAudiogramCopy(true), fittingMda.AudiogramThresholdSource));

                // Values are read right first, then left, in the order the constructor takes them.
                BinauralFittingCondition binauralCondition = new BinauralFittingCondition(conditions.GetValue(Side.Right), conditions.GetValue(Side.Left));

                AppController.Instance.BeginNewLiveFitting(binauralCondition);
                AppController.Instance.NavigateToFitting(FittingViewType.QuickFit);
            }
            catch (CancelException) { }
        }
    }
}
