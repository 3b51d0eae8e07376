/*
 * Declares an audiogram item that exposes its data as an XmlDocument and raises
 * AudiogramChangedEvent through its own delegate type.
 */
using System.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemAudiogram : IOfficeSystemBaseItem, IOfficeSystemCommon
  {
    /// <summary>
    /// Audiogram has been changed !!! 
    /// </summary>
    event AudiogramChangedEventHandler AudiogramChangedEvent;

    XmlDocument AudiogramXml { get; }
  }
}
