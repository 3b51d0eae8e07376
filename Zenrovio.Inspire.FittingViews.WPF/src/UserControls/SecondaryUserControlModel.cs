/*
 * Holds a named pair of string values and ear-to-ear data, with each side having its own
 * UserControlEarToEarData instance.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls
{
    public class SecondaryUserControlModel
    {
        public static readonly string TrueValue = "true";
        public static readonly string FalseValue = "false";
        public static readonly string NotAvailableValue = "n/a";

        private readonly string name;

        public SecondaryUserControlModel(string name)
        {
            this.name = name;
            // Both sides start as FalseValue; nothing here ever assigns TrueValue or
            // NotAvailableValue.
            Values = new GenericPair<string>(FalseValue, FalseValue);
            EarToEarData = new GenericPair<UserControlEarToEarData>(new UserControlEarToEarData(), new UserControlEarToEarData());
        }

        public string Name => name;

        public GenericPair<UserControlEarToEarData> EarToEarData { get; private set; }

        public GenericPair<string> Values { get; private set; }
    }
}
