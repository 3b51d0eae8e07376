namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Values follow declaration order starting at zero.
   /// </summary>
   public enum Transducer_Type
   {
      INSERT_TIP,
      INSERT_EARMOLD,
      ABR_TIP,
      ABR_EARMOLD,
      TDH,
      LS0,
      LS45,
      LS90,
      RE_SPL,
      CIC_v5,
      ER11_v5,
      IIC_v5,
      IIC_v54,
      UCL_Measurement,
      NORMAL = 14,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        ER3A_ABR = 15,
        ER3A_ABR_Reverse = 16,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Bone_Cond = 17,
        DT50002 = 18,
        DT50012 = 19,
        InsertPhones = 20,
        RadioEar = 21,
        SennheiserHDA200 = 22,
        TDH39 = 23,
        TDH49 = 24,
        TDH50 = 25,
        // Names that Zenrovio.Inspire.Main uses.
        // The DSL preferences' insert-earphone and ABR types (the preference table's numbers, ABR being 2 and 3)
        // and the sound-field angles are the members above.
        DIRECT_ABR_EARMOLD = ABR_EARMOLD,
        DIRECT_ABR_TIP = ABR_TIP,
        DIRECT_EARPHONE_EARMOLD = INSERT_EARMOLD,
        DIRECT_EARPHONE_TIP = INSERT_TIP,
        DIRECT_INSERT_PHONE = 30,
        DIRECT_REAL_EAR = 31,
        SOUNDFIELD_0 = LS0,
        SOUNDFIELD_45 = LS45,
        SOUNDFIELD_90 = LS90,
    }
}
