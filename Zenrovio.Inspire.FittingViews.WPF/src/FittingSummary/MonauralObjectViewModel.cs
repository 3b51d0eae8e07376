using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.WPF;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    /// <summary>
    /// A per-ear object that is to be displayed on the FittingSummary page
    /// </summary>
    public class MonauralObjectViewModel : PropertyChangedViewModel, IDisposable
    {
        /// <summary>
        /// The side that the object represents
        /// </summary>
        public Hia.Audiology.Side Side { get; private set; }

        /// <summary>
        /// Determines if this adjustment that supports up/down adjustment
        /// </summary>
        public AdjustmentSupport AdjustmentSupport { get; set; }
               
        /// <summary>
        /// Determine if this object supports image, if so than FittingSummaryObjectControl is loaded instead of NonDropDownListAdjustmentsControl
        /// </summary>
        public bool ImageSupport { get; set; }

        /// <summary>
        /// Determines if this object represents the current side
        /// </summary>
        private bool _IsSideCurrent;

        /// <summary>
        /// Determines if this object represents the current side
        /// </summary>
        public bool IsSideCurrent
        {
            // Reading the value has no side effects, so bindings may call it as often as they
            // like.
            get { return _IsSideCurrent; }
            set
            {
                // Raising only on a real change avoids needless re-renders when the current side
                // is set again to the same value.
                if (_IsSideCurrent != value)
                {
                    _IsSideCurrent = value;
                    RaisePropertyChanged(() => IsSideCurrent);
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="side">The side associated with this object</param>
        public MonauralObjectViewModel(Hia.Audiology.Side side)
        {
            // Side is fixed at construction; the private setter means it never changes afterwards,
            // so containers can key on it.
            this.Side = side;
        }

        /// <summary>
        /// Releases resources
        /// </summary>
        public virtual void Dispose()
        {
            // Nothing to release at this level; subclasses that subscribe to events override this
            // to unsubscribe.
            return;
        }
    }
}
