// Stand-in for the native DSL m[i/o] prescription library (commercial, native), which no registry serves: its enums, with only the members the wrapper names.
namespace DSL
{
    public enum Transducer_Type { }
    public enum Hearing_Aid_Style { }
    public enum Client_Type { }
    public enum Binaural_Type { }
    public enum Circuit_Type { }
    public enum Verification_Format { }
    public enum Program_Type { }
    public enum Acoustic_Transform_Procedures { }
    public enum Verification_Signal { }

    /// <summary>
    /// Values as the product's own mirror of this enum (Zenrovio.Dormerex.Audiology.Acoustic_Transform_Type).
    /// </summary>
    public enum Acoustic_Transform_Type
    {
        RECD = 0,
        REDD = 1,
        REUG = 2,
        Direct_RECD = 3
    }

    /// <summary>
    /// How threshold values were measured.
    /// </summary>
    public enum Threshold_Type
    {
        Hearing = 0,
        Binanural_earphone = 1,
        Monaural_earphone = 2
    }
}
