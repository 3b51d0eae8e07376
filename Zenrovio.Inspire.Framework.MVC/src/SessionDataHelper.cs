/*
 * Instance wrapper implementing ISessionDataHelper. Its two GetSessionItems overloads forward
 * their arguments unchanged to the static OfficeSystemUtil methods, so callers can depend on the
 * interface instead. The returned sequences stay lazy, and the client is fetched only once
 * enumeration begins.
 */
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Class SessionDataHelper.
    /// </summary>
    public class SessionDataHelper : Zenrovio.Inspire.Framework.MVC.ISessionDataHelper
    {
        /// <summary>
        /// Gets the session items.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>IEnumerable&lt;ISessionData&gt;.</returns>
        public System.Collections.Generic.IEnumerable<Zenrovio.Inspire.Framework.MVC.ISessionData> GetSessionItems(FilterItem filter)
        {
            return Zenrovio.Inspire.Framework.MVC.OfficeSystemUtil.GetSessionItems(filter);
        }

        public System.Collections.Generic.IEnumerable<Zenrovio.Inspire.Framework.MVC.ISessionData> GetSessionItems(FilterItemWithConnectedInstruments filter, IAid rightAid, IAid leftAid,
            bool isSwapFit)
        {
            return Zenrovio.Inspire.Framework.MVC.OfficeSystemUtil.GetSessionItems(filter, rightAid, leftAid, isSwapFit);
        }
    }
}
