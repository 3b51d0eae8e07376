/*
 * Caches tokens and infos keyed by an action id, and records each cached object so it points back
 * to this context. CacheActionInfo stores the info and then its token under the same id. It
 * associates the info and its parent and sibling tokens. Dispose marks the context disposed and
 * sets every associated object's CacheContext to null. After that, every public lookup or cache
 * call throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem
{
  public class SerializationCacheContext : IDisposable
  {
    private bool _disposed;

    private Dictionary<object, IOfficeSystemToken> ActionTokenCache { get; } = new Dictionary<object, IOfficeSystemToken>();
    
    private Dictionary<object, OfficeSystemInfo> ActionInfoCache { get; } = new Dictionary<object, OfficeSystemInfo>();

    /// <summary>
    /// Duplicates are kept, so an object associated twice is listed twice and only gets its context
    /// nulled twice.
    /// </summary>
    private List<ISerializationCacheable> AssociatedCacheables { get; } = new List<ISerializationCacheable>();

    public bool TryGetTokenByActionId(object uniqueActionId, out IOfficeSystemToken token)
    {
      if (_disposed)
      {
        throw new ObjectDisposedException(nameof(SerializationCacheContext));
      }
      return ActionTokenCache.TryGetValue(uniqueActionId, out token);
    }

    public bool TryGetInfoByActionId(object uniqueActionId, out OfficeSystemInfo info)
    {
      if (_disposed)
      {
        throw new ObjectDisposedException(nameof(SerializationCacheContext));
      }
      return ActionInfoCache.TryGetValue(uniqueActionId, out info);
    }

    public void CacheActionToken(object uniqueActionId, IOfficeSystemToken token)
    {
      if (_disposed)
      {
        throw new ObjectDisposedException(nameof(SerializationCacheContext));
      }
      // An existing id is overwritten; a null id makes the dictionary indexer throw
      // ArgumentNullException.
      ActionTokenCache[uniqueActionId] = token;
      Associate(token);
    }

    public void CacheActionInfo(object uniqueActionId, OfficeSystemInfo info)
    {
      if (_disposed)
      {
        throw new ObjectDisposedException(nameof(SerializationCacheContext));
      }
      ActionInfoCache[uniqueActionId] = info;
      // A null info still stores a null token under this id, so TryGetTokenByActionId then returns
      // true with a null token.
      CacheActionToken(uniqueActionId, info?.Token);

      if (info != null)
      {
        Associate(info);
        Associate(info.ParentToken);
        Associate(info.SiblingToken);
      }
    }

    private void Associate(ISerializationCacheable cacheableObj)
    {
      if (cacheableObj == null) return;
      AssociatedCacheables.Add(cacheableObj);
      cacheableObj.CacheContext = this;
    }

    public void Dispose()
    {
      Dispose(true);
    }

    protected virtual void Dispose(bool isDisposing)
    {
      // A second Dispose finds _disposed set and does nothing.
      if (isDisposing && !_disposed)
      {
        _disposed = true;
        foreach (var cacheable in AssociatedCacheables)
        {
          cacheable.CacheContext = null;
        }
      }
    }
  }
}
