using System;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Could take significant time to reorganize library")]
    public class IndicatorStimulusAdjustmentProxy : FittingAdjustmentProxy
    {
        /// <summary>
        /// Temporary switch-off that sits on top of the wrapped adjustment's own enabled state; it
        /// never changes the device setting itself.
        /// </summary>
        private bool _TempDisabled;

        /// <summary>
        /// Constructor for the <see cref="IndicatorStimulusAdjustmentProxy"/> class.
        /// </summary>
        /// <param name="adjustment">The adjustment.</param>
        public IndicatorStimulusAdjustmentProxy(IAdjustment adjustment)
            : base(adjustment)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IndicatorStimulusAdjustmentProxy"/> is tempDisabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if tempDisabled; otherwise, <c>false</c>.
        /// </value>
        public bool TempDisabled
        {
            get
            {
                return _TempDisabled;
            }
            set
            {
                // Only a real change raises EnabledChanged, so setting the same value twice does
                // not make listeners refresh again.
                if (_TempDisabled != value)
                {
                    _TempDisabled = value;
                    OnEnabledChanged();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public override bool Enabled
        {
            get
            {
                // Enabled is true only while the wrapped adjustment is enabled and no temporary
                // switch-off is active.
                return base.Enabled && !TempDisabled;
            }
        }

        /// <summary>
        /// Event if the enabled changed
        /// </summary>
        public override event EventHandler EnabledChanged;
        /// <summary>
        /// Raises the overriding event with this proxy as sender, so listeners see the combined
        /// Enabled value rather than the base one.
        /// </summary>
        private void OnEnabledChanged()
        {
            EnabledChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
