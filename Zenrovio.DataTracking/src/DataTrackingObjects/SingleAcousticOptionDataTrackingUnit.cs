/*
 * Pairs one acoustic option name with a recommended flag. ToString appends " - recommended" when
 * the flag is set, so "A" becomes "A - recommended".
 */
using System.Globalization;

namespace Zenrovio.DataTracking.DataTrackingObjects
{
    public class SingleAcousticOptionDataTrackingUnit
    {
        public string AcousticOption;
        public bool IsRecommended = false;

        public override string ToString()
        {
            if (this.IsRecommended)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} - recommended", AcousticOption);
            }
            else
            {
            return this.AcousticOption;
        }
    }
}
}
