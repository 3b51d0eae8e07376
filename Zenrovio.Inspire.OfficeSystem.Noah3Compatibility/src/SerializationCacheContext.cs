/*
 * Per-action cache of deserialized tokens and infos, keyed by the action identifier object.
 * Caching a key again replaces its value, and a stored null still counts as found by the TryGet
 * methods.
 */
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    public class SerializationCacheContext
    {
        public Dictionary<object, OfficeSystemInfo> ActionInfos { get; set; } = new Dictionary<object, OfficeSystemInfo>();
        public Dictionary<object, IOfficeSystemToken> ActionTokens { get; set; } = new Dictionary<object, IOfficeSystemToken>();

        public void CacheActionInfo(object actionId, OfficeSystemInfo info) => ActionInfos[actionId] = info;

        public void CacheActionToken(object actionId, IOfficeSystemToken token) => ActionTokens[actionId] = token;

        /// <summary>
        /// On a miss, TryGetValue returns false and sets info to null.
        /// </summary>
        public bool TryGetInfoByActionId(object actionId, ref OfficeSystemInfo info) => ActionInfos.TryGetValue(actionId, out info);

        public bool TryGetTokenByActionId(object actionId, ref IOfficeSystemToken token) => ActionTokens.TryGetValue(actionId, out token);
    }
}
