/*
 * Drives a text-with-ear-icon indicator that shows per-side AFI initialized status, building on
 * AFIInitializedStatus for the left and right status strings. Visibility is computed at
 * construction from AFI support across the manager's side. The status text is pushed to the
 * control whenever the base class reports an initialized-side change or a new control is assigned.
 */
using System.Linq;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    public class AFIInitializedIndicatorControlManager : AFIInitializedStatus
    {
        private readonly FittingModel _state;
        private TextWithEarIconIndicatorControl _AFIInitializedIndicatorControl;

        /// <summary>
        /// The default control uses the themed initialized font and colour. The side is taken from
        /// the model's current side at construction time and is not updated afterwards.
        /// </summary>
        public AFIInitializedIndicatorControlManager(FittingModel state)
            : this(state, new TextWithEarIconIndicatorControl
            {
                Font = FontTheme.GetFont(ThemeFont.FeedbackInitilizedIndicator),
                ForeColor = ColorTheme.GetColor(ThemeColor.Initialized)
            })
        {
        }

        public AFIInitializedIndicatorControlManager(FittingModel state, TextWithEarIconIndicatorControl AFIInitializedIndicatorControl)
            : this(state, AFIInitializedIndicatorControl, state.CurrentSide)
        {
        }

        public AFIInitializedIndicatorControlManager(FittingModel state, TextWithEarIconIndicatorControl AFIInitializedIndicatorControl, Side side)
            : base(side)
        {
            _state = state;
            _AFIInitializedIndicatorControl = AFIInitializedIndicatorControl;

            RefreshVisibility();
        }


        /// <summary>
        /// All over SideHelper's SingleSideIterator requires every side it yields to support AFI; a
        /// single unsupported instrument hides the indicator.
        /// </summary>
        public void RefreshVisibility()
        {
            this._AFIInitializedIndicatorControl.Visible =
                new SideHelper(this.Side).SingleSideIterator.All(currentSide => IsAFISupported(_state.FittingDataManager.GetInstrument(currentSide)));
        }

        /// <summary>
        /// True only when FBC initialization is supported globally and the instrument's definition
        /// lists the AFI feature.
        /// </summary>
        private bool IsAFISupported(FittingInstrument fi)
        {
            return BirthDateManager.IsFBCInitializationSupported && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AFI);
        }

        public TextWithEarIconIndicatorControl AFIInitializedIndicatorControl
        {
            get { return _AFIInitializedIndicatorControl; }
            set
            {
                // Assigning a new control pushes the current status to it straight away, but its
                // visibility is not recomputed here.
                this._AFIInitializedIndicatorControl = value;
                RefreshFeedbackCancelInitializedControlsStatus();
            }
        }

        protected override void OnInitializedSideChanged()
        {
            base.OnInitializedSideChanged();
            RefreshFeedbackCancelInitializedControlsStatus();
        }

        /// <summary>
        /// Equal left and right strings are shown as one combined status, with neither side shown
        /// separately. Otherwise each side shows only when its string is non-empty: right "A" and
        /// left "B" shows both, while right "A" and left empty shows only the right.
        /// </summary>
        private void RefreshFeedbackCancelInitializedControlsStatus()
        {
            if (this.AFIInitializedIndicatorControl != null)
            {
                bool sidesMatch = (this._rightStatus == this._leftStatus);
                bool rightVisible = (!sidesMatch) && (this._rightStatus != string.Empty);
                bool leftVisible = (!sidesMatch) && (this._leftStatus != string.Empty);

                this.AFIInitializedIndicatorControl.Refresh(sidesMatch, this._rightStatus, rightVisible, this._rightStatus, leftVisible, this._leftStatus);
            }
        }
    }
}
