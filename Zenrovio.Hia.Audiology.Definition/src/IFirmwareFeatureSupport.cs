using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Definition
{
  /// <summary>
  /// This is just common firmware query 'isSupported' methods.  Mostly this is used for model choosing.
  /// </summary>
  public interface IFirmwareFeatureSupport
  {
    /// <summary>
    /// These members only query feature support and do not change the instance.
    /// </summary>
    bool SupportsEvanstonFeatures { get; }
    /// <summary>
    /// Callers should use the extension method named in the attribute, because this property can
    /// return a wrong value for some products.
    /// </summary>
    [System.Obsolete("SupportsFlorenceFeatures is obsolete and will not return the correct value in all cases (The Hawk product).  The correct functionality can be found in the SupportsFlorenceFeatures() extension method on the AudiologyInstrumentDefinition")]
    bool SupportsFlorenceFeatures { get; }
    bool SupportsOrela2_5Features { get; }
    bool SupportsTatra1_2Features { get; }
    bool SupportsXanaduFeatures { get; }
  }

}
