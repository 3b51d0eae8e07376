/*
 * Supplies fixed sample rows to the indicator sounds control in design mode, so the layout can be
 * previewed without fitted instruments. It passes a pair of null instruments to the base
 * constructor, with volume supported and tinnitus not. It overrides IndicatorSoundsItems with
 * hard-coded English captions in the base class's five-row order: maximum, one step below maximum,
 * start/home, one step above minimum, minimum. No enabled-state flags are set, so every row keeps
 * its false defaults.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// IndicatorSoundsControlViewModelDesignInstance is the presentation model for
    /// IndicatorSoundsControl used in Design mode.
    /// </summary>
    public class IndicatorSoundsControlViewModelDesignInstance : IndicatorSoundsControlViewModel
    {
        /// <summary>
        /// Separate from the base class's private field of the same name; nothing here assigns it,
        /// so it stays false and each ternary below picks its non-Tesla text, while
        /// GetIndicatorTemplateName still reads the base field.
        /// </summary>
        private readonly bool _isTeslaInstrument;

        /// <summary>
        /// Both instruments are null, so EitherInstrumentHasAdjustmentSetToPosition on this
        /// instance finds no adjustment and returns false.
        /// </summary>
        public IndicatorSoundsControlViewModelDesignInstance()
            : base(new GenericPair<FittingInstrument>(null, null), true, false)
        {
        }

        /// <summary>
        /// Rebuilt on every read, with no translator lookups or adjustment checks.
        /// </summary>
        public override IEnumerable<IndicatorSoundsItem> IndicatorSoundsItems
        {
            get
            {
                var maximum = new IndicatorSoundsItem
                {
                    PositionDescription = "Maximum",
                    IndicatorTemplateNames = Enumerable.Repeat(GetIndicatorTemplateName(), 5),
                    IndicatorDescription = _isTeslaInstrument ? "5 beeps" : "5 WARBLES + LIMIT TONE",
                };

                var onceRemovedFromMaximum = new IndicatorSoundsItem()
                {
                    PositionDescription = null,
                    IndicatorTemplateNames = _isTeslaInstrument ? ClickIndicatorTemplateNameEnumerable : Enumerable.Repeat(GetIndicatorTemplateName(), 4),
                    IndicatorDescription = _isTeslaInstrument ? "click" : "4 WARBLES",
                    IndicatorDescriptionTemplateNameOverride = _isTeslaInstrument ? ClickTextStyleName : null
                };

                var startHome = new IndicatorSoundsItem
                {
                    PositionDescription = "Start/Home",
                    IndicatorTemplateNames = Enumerable.Repeat(GetIndicatorTemplateName(), 3),
                    IndicatorDescription = _isTeslaInstrument ? "3 beeps" : "3 WARBLES",
                };

                var onceRemovedFromMinimum = new IndicatorSoundsItem()
                {
                    PositionDescription = null,
                    IndicatorTemplateNames = _isTeslaInstrument ? ClickIndicatorTemplateNameEnumerable : Enumerable.Repeat(GetIndicatorTemplateName(), 2),
                    IndicatorDescription = _isTeslaInstrument ? "click" : "2 WARBLES",
                    IndicatorDescriptionTemplateNameOverride = _isTeslaInstrument ? ClickTextStyleName : null
                };

                var minimum = new IndicatorSoundsItem
                {
                    PositionDescription = "Minimum",
                    IndicatorTemplateNames = _isTeslaInstrument ? Enumerable.Repeat("longToneTemplate", 1) : Enumerable.Repeat(GetIndicatorTemplateName(), 1),
                    IndicatorDescription = _isTeslaInstrument ? "1 long beep" : "1 WARBLE + LIMIT TONE",
                };

                // Same top-to-bottom order as the base class list.
                return new List<IndicatorSoundsItem>() { maximum, onceRemovedFromMaximum, startHome, onceRemovedFromMinimum, minimum };
            }
        }
    }
}
