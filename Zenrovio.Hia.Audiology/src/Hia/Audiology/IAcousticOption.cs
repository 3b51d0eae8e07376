/*
 * Read-only view of one acoustic option, combining connector, vent, tubing, earpiece, earbud and
 * receiver kinds with numeric weighting and identifiers.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology
{
   public interface IAcousticOption
   {
      int DefaultWeighting { get; }
      Connector ConnectorType { get; }
      ModelingVent Vent { get; }
      string TubeSizeString { get; }
      AcousticPlumbingItem AcousticPlumbingItem { get;  }
      EarpieceType EarpieceType { get;  }
      EarbudType EarbudType { get; }
      RICReceiverTypeEnum RICReceiverTypeEnum { get; }
      int EngineeringInstrumentId { get; }
      /// <summary>
      /// Get-only like every member here, so consumers cannot change an option through this
      /// interface.
      /// </summary>
      bool IsOpen { get; }
   }
}
