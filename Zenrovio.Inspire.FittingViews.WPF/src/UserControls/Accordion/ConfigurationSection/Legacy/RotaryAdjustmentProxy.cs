/*
 * Folds a rotary gesture adjustment into an on/off adjustment: proxy position 0 stands for
 * underlying position 0 and proxy position 1 for underlying position 2, and underlying position 1
 * is never exposed.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// This proxy represents the rotary switch as a two-position adjustment.
    /// </summary>
    internal class RotaryAdjustmentProxy : FittingAdjustmentProxy
    {
        private readonly IGestureAdjustment _rotate;

        public override int Position
        {
            // Reads the function, not the number: only MemoryIncrease gives 1, and every other
            // function gives 0.
            get { return _rotate.PositionAsUserControlFunction != UserControlFunction.MemoryIncrease ? 0 : 1; }
            // Value 1 is written as underlying 2; any other value, including out-of-range ones,
            // becomes 0.
            set { base.Position = value == 1 ? 2 : 0; }
        }

        /// <summary>
        /// Same flag as the taper's second point, underlying state 2.
        /// </summary>
        public override bool Enabled {  get { return _rotate.Taper.EnabledStates[2]; } }

        /// <summary>
        /// Override the Taper Property to have a 2 point taper.
        /// </summary>
        public override Taper Taper
        {
            get
            {
                // Picks underlying states 0 and 2 to match the position mapping in the setter.
                var newTaper = new Taper(new double[] { 0, 1 });
                newTaper.EnabledStates = new[] { _rotate.Taper.EnabledStates[0], _rotate.Taper.EnabledStates[2] };
                return newTaper;
            }
        }

        public override string[] PerformanceStringList
        {
            get
            {
                return new[]
                {
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ConfigurationPage_RotaryPerformanceString_SoundPointOff_Text),
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ConfigurationPage_RotaryPerformanceString_SoundPointOn_Text)
                };
            }
        }

        /// <summary>
        /// Position is 0 or 1, indexing the off and on strings in that order.
        /// </summary>
        public override string PerformanceString { get { return PerformanceStringList[Position]; } }


        public RotaryAdjustmentProxy(IAdjustment rotate)
            : base(rotate)
        {
            _rotate = rotate as IGestureAdjustment;
        }
    }
}
