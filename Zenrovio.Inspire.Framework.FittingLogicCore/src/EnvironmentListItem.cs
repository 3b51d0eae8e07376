/*
 * Represents one environment entry in an instrument list. It adds the EnvironmentItem it stands
 * for to the side data and per-side texts kept by InstrumentListItem, and builds its display text
 * from the side the entry supports.
 */
#region Using Directives

using System.Globalization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

#endregion

namespace Zenrovio.Inspire.Framework.FittingLogicCore {
    public class EnvironmentListItem : InstrumentListItem {
        #region constructors

        /// <summary>
        /// The side arguments and both texts go to the base class unchanged. The environment item
        /// is kept as given, with no null check.
        /// </summary>
        public EnvironmentListItem(Side selectedSide, Side supportedSide, string rightText, string leftText, EnvironmentItem environmentItem)
            : base(selectedSide, supportedSide, rightText, leftText) {
            _EnvironmentItem = environmentItem;
        }

        #endregion

        #region public properties

        public EnvironmentItem EnvironmentItem {
            get {
                return _EnvironmentItem;
            }
        }

        #endregion

        #region public members

        /// <summary>
        /// The display text follows SupportedSide. For Both, equal texts are shown once, and
        /// different texts are shown right first: right "A" and left "B" give "A/B". Left or Right
        /// shows only that side's text, and any other value gives an empty string.
        /// </summary>
        public override string ToString() {
            switch (this.SupportedSide) {
                case Side.Both:
                    if (this.LeftText == this.RightText) {
                        return this.LeftText;
                    } else {
                        return string.Format(CultureInfo.CurrentCulture, "{0}/{1}", this.RightText, this.LeftText);
                    }
                case Side.Left:
                    return this.LeftText;
                case Side.Right:
                    return this.RightText;
                default:
                    return string.Empty;
            }
        }

        #endregion

        #region private fields

        private EnvironmentItem _EnvironmentItem;

        #endregion
    }
}
