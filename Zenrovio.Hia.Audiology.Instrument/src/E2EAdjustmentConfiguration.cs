using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;


namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Specific configuration for an Ear to Ear Adjustment
    /// </summary>
    public class E2EAdjustmentConfiguration
    {
        /// <summary>
        /// Configuration for an Ear to Ear Adjustment
        /// </summary>
        /// <param name="earToEarAdjustmentName">Adjustment name</param>
        public E2EAdjustmentConfiguration(string earToEarAdjustmentName)
        {
            EarToEarAdjustmentName = earToEarAdjustmentName;
        }

        public string EarToEarAdjustmentName { get; private set; }

        /// <summary>
        /// Returns a copy, so callers cannot change the internal list.
        /// </summary>
        public EarToEarChildAdjustmentInfo[] EarToEarChildAdjustments { get { return _earToEarChildAdjustments.ToArray(); } }


        List<EarToEarChildAdjustmentInfo> _earToEarChildAdjustments = new List<EarToEarChildAdjustmentInfo>();

        /// <summary>
        /// Duplicate child entries are kept and not checked.
        /// </summary>
        public void AddEarToEarChildAdjustment(E2EAdjustmentConfiguration.EarToEarChildAdjustmentInfo earToEarChildAdjustmentInfo)
        {
            _earToEarChildAdjustments.Add(earToEarChildAdjustmentInfo);
        }


        public class EarToEarChildAdjustmentInfo
        {
            /// <summary>
            /// Configuration for an Ear to Ear Child Adjustment
            /// </summary>
            /// <param name="adjustmentName">Adjustment name</param>
            /// <param name="rightInstrumentEnabled">Is this adjustment enabled on the right instrument</param>
            /// <param name="leftInstrumentEnabled">Is this adjustment enabled on the left instrument</param>
            public EarToEarChildAdjustmentInfo(string adjustmentName, bool rightInstrumentEnabled, bool leftInstrumentEnabled)
            {
                AdjustmentName = adjustmentName;
                RightInstrumentEnabled = rightInstrumentEnabled;
                LeftInstrumentEnabled = leftInstrumentEnabled;
            }

            /// <summary>
            /// Name of the Ear to Ear adjustment there this is a child of
            /// </summary>
            public string AdjustmentName { get; private set; }

            /// <summary>
            /// Is this adjustment enabled on the left instrument
            /// </summary>
            public bool LeftInstrumentEnabled { get; private set; }

            /// <summary>
            /// Is this adjustment enabled on the right instrument
            /// </summary>
            public bool RightInstrumentEnabled { get; private set; }
        }
    }
}
