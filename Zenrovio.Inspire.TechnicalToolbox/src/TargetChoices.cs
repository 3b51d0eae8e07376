/*
 * Defines the fixed names of the target data choices and, on each read of TargetDataChoices,
 * builds a new collection of seven TargetChoice items in display order, each using the same string
 * as its display name and its table name.
 */
using System.Collections;


namespace Zenrovio.Inspire.TechnicalToolbox
{
    #region class TargetChoices
    public static class TargetChoices
    {
        #region Constants
        public const string GENERAL = "General";
        public const string MAXIMUM = "Maximum";
        public const string LOUD = "Loud";
        /// <summary>
        /// The display string for this constant is "Moderate", and that is the string
        /// UpdateTargetDisplay matches to pick the average curve.
        /// </summary>
        public const string AVERAGE = "Moderate";
        public const string SOFT = "Soft";
        public const string RECDCURVE = "CustomRecdCurve";
        public const string THRESHOLD = "Threshold";
     
        #endregion Constants

        #region methods
        /// <summary>
        /// Returns an ordered list of target files that we will display in the tool box.
        /// </summary>
        public static CollectionBase TargetDataChoices
        {
            get
            {
                // A fresh collection is built on every read, so each caller, such as each combo in
                // TargetPanel, gets its own TargetChoice instances.
                TargetChoicesCollection targetChoicesCollection = new TargetChoicesCollection();
                try
                {
                    targetChoicesCollection.Add(new TargetChoice(GENERAL, GENERAL));
                    targetChoicesCollection.Add(new TargetChoice(MAXIMUM, MAXIMUM));
                    targetChoicesCollection.Add(new TargetChoice(LOUD, LOUD));
                    targetChoicesCollection.Add(new TargetChoice(AVERAGE, AVERAGE));
                    targetChoicesCollection.Add(new TargetChoice(SOFT, SOFT));
                    targetChoicesCollection.Add(new TargetChoice(RECDCURVE, RECDCURVE));
                    targetChoicesCollection.Add(new TargetChoice(THRESHOLD, THRESHOLD));
                }
                catch (System.Exception exc)
                {
                    // Any exception from Add is logged and swallowed, so callers may receive a
                    // collection holding only the items added before the failure.
                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(TargetChoices)).SwallowedExceptionDebug(1, exc.Message, exc);
                }
                return targetChoicesCollection;
            }
        }

        #endregion methods
    }
    #endregion class TargetChoices
}
