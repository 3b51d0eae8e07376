/*
 * Puts the current time behind an interface so callers can substitute its source.
 */
using System;

namespace Zenrovio.Hia.Audiology
{
   public interface ICurrentDateTimeProvider
   {
      DateTime Now { get; }
   }
}
