namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    // The DSL i/o v4 settings that the user preferences (Zenrovio.Inspire.Framework.UserPreferencesLogicCore) store as plain int codes and hand back
    // cast to these types. No caller names a member, so none is declared: a value is the code itself.

    /// <summary>DSL i/o transducer type code.</summary>
    public enum DSLTransducerEnum { }

    /// <summary>DSL i/o HL to SPL transform code.</summary>
    public enum DSLHLToSPLTransformEnum { }

    /// <summary>DSL i/o hearing aid (real ear to 2cc coupler) transform code.</summary>
    public enum DSLHearingAidTransformEnum { }

    /// <summary>DSL i/o maximum output code.</summary>
    public enum DSLMaxOutEnum { }

    /// <summary>DSL i/o speech spectrum code.</summary>
    public enum DSLSpeechSpectrumEnum { }

    /// <summary>DSL i/o prescription (hearing aid circuit) type code.</summary>
    public enum DSLPrescriptionType { }
}
