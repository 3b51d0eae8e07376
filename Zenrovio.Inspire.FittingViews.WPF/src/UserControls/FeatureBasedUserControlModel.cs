/*
 * Holds a named pair of gesture functions and ear-to-ear data. The constructor starts both
 * gestures as Disabled and gives each side its own UserControlEarToEarData instance, so changing
 * one side leaves the other side as it was.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls
{
    public class FeatureBasedUserControlModel
    {
        private readonly string name;

        public FeatureBasedUserControlModel(string name)
        {
            this.name = name;
            Gestures = new GenericPair<UserControlFunction>(UserControlFunction.Disabled, UserControlFunction.Disabled);
            EarToEarData = new GenericPair<UserControlEarToEarData>(new UserControlEarToEarData(), new UserControlEarToEarData());
        }

        public string Name => name;

        public GenericPair<UserControlEarToEarData> EarToEarData { get; private set; }

        public GenericPair<UserControlFunction> Gestures { get; private set; }
    }
}
