/*
 * Presents a frequency adjustment and a separate on/off adjustment as a single list of positions:
 * every frequency taper entry, followed by one extra Disabled entry. Choosing the extra entry sets
 * the on/off adjustment to 0 and leaves the frequency as it is. Choosing any other entry sets it
 * to 1 and moves the frequency adjustment. Reading the position reports the extra entry whenever
 * the on/off adjustment is 0.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    public class MultiIndicatorMemoryAdjustmentProxy: MultiIndicatorStimulusAdjustmentProxy
    {
        private readonly IAdjustment _frequencyAdjustment;

        private readonly IAdjustment _enabledAdjustment;

        private readonly string[] _performanceStringList;

        private readonly string[] _toolTipList;

        private readonly Taper _taper;

        private int _position;

        /// <summary>
        /// Only the frequency adjustment is handed to the base proxy; the on/off adjustment is
        /// driven solely by Position here.
        /// </summary>
        public MultiIndicatorMemoryAdjustmentProxy(IAdjustment frequencyAdjustment,IAdjustment enabledAdjustment):base(new List<IAdjustment> { frequencyAdjustment })
        {
            _frequencyAdjustment = frequencyAdjustment;
            _enabledAdjustment = enabledAdjustment;

            List<double> frequencies = new List<double>();
            List<bool> enabledStates = new List<bool>();
            List<string> performanceStrings = new List<string>();
            List<string> toolTips = new List<string>();

            // Copies each taper value, its enabled state, performance string and tooltip by the
            // same index, so the frequency adjustment's lists must be at least as long as its
            // taper.
            for (int i = 0; i < frequencyAdjustment.Taper.Count(); i++)
            {
                frequencies.Add(frequencyAdjustment.Taper[i]);
                enabledStates.Add(frequencyAdjustment.Taper.EnabledStates[i]);
                performanceStrings.Add(frequencyAdjustment.PerformanceStringList[i]);
                toolTips.Add(frequencyAdjustment.ToolTipList[i]);
            }

            // Appends the Disabled entry: -1 as its taper value, always enabled, a translated
            // label and an empty tooltip. For example, a taper of 3 frequencies gives 4 positions:
            // 0 to 2 for the frequencies and 3 for Disabled.
            frequencies.Add(-1);
            enabledStates.Add(true);
            performanceStrings.Add(UITranslator.GetString(InspireStringKeys.Disabled));
            toolTips.Add(string.Empty);

            _taper = new Taper(frequencies);
            _taper.EnabledStates = enabledStates.ToArray();

            _performanceStringList = performanceStrings.ToArray();
            _toolTipList = toolTips.ToArray();
        }

        public override string[] PerformanceStringList
        {
            get
            {
                return _performanceStringList;
            }
        }


        public override string[] ToolTipList
        {
            get
            {
                return _toolTipList;
            }
         }

        public override Taper Taper
        {
            get
            {
                return _taper;
            }
        }

        public override int Position
        {
            get
            {
                // An on/off position of 0 means off, so the Disabled index is returned whatever
                // position the frequency adjustment holds.
                if (_enabledAdjustment.Position == 0)
                {
                    return Taper.Count - 1;
                }

                return _RealAdjustment.Position;
            }

            set
            {
                // _position is kept only to report the previous requested value in the
                // attempted-change event.
                int oldPosition = _position;
                _position = value;

                if (value == Taper.Count() - 1)
                {
                    // Each write to the on/off adjustment is skipped when it already holds the
                    // target value.
                    if (_enabledAdjustment.Position != 0)
                    {
                        _enabledAdjustment.Position = 0;    
                    }                    
                }
                else
                {
                    if (_enabledAdjustment.Position != 1)
                    {
                        _enabledAdjustment.Position = 1;
                    }

                    // The frequency is written only for non-Disabled indices, after the on/off
                    // adjustment has been switched on.
                    _RealAdjustment.Position = value;
                }

                // Raised after every set, even when nothing changed, with the requested value
                // given as both the new and the actual position.
                OnPositionChangeAttempted(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, value, value));
            }
        }
    }
}
