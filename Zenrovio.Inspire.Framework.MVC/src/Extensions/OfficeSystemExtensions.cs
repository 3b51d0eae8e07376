/*
 * Finds the deserialized audiology instrument for one side of an office-system fitting. It looks
 * the fitting up in the office-system root by its token and, if that item is for the other side,
 * repeats the search on its sibling. It returns null when the input is null, when the lookup finds
 * nothing, or when the stored fitting is not a FittingStateSerializer.
 */
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.MVC.Extensions
{
    public static class OfficeSystemExtensions
    {
        public static IAudiologyInstrument GetInstrumentForSide(this IOfficeSystemFitting sessionFitting, Side side)
        {
            if(sessionFitting == null)
            {
                return null;
            }
            
            // The rest of the method works on the registry's item found by token ID, not on the
            // reference passed in.
            IOfficeSystemFitting fittingItemFound = (IOfficeSystemFitting)OfficeSystemRoot.Instance.FindExistingItem(sessionFitting.Token.TokenID);

            if (null == fittingItemFound)
            {
                return null;
            }

            if (SideUtil.GetOfficeSystemSide(side) == fittingItemFound.Side)
            {
                // The item is fetched when flagged, so that its Fitting can be read.
                if(fittingItemFound.NeedsFetch)
                {
                    fittingItemFound.Fetch();
                }
                return (fittingItemFound.Fitting as FittingStateSerializer)?.DeserializedInstrument;
            }
            else
            {
                // A null sibling ends the recursion through the null check at the top.
                return GetInstrumentForSide(fittingItemFound.Sibling, side);
            }
        }
    }
}
