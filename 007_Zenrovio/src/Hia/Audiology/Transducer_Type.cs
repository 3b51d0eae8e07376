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
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        ER3A_ABR = 15,
        ER3A_ABR_Reverse = 16,
        // Named by the fitting views (123) of another version of the program; no file gives their numbers.
        Bone_Cond = 17,
        DT50002 = 18,
        DT50012 = 19,
        InsertPhones = 20,
        RadioEar = 21,
        SennheiserHDA200 = 22,
        TDH39 = 23,
        TDH49 = 24,
        TDH50 = 25,
        // Other-version names that 063 uses; no file gives their meaning or values.
        DIRECT_ABR_EARMOLD = 26,
        DIRECT_ABR_TIP = 27,
        DIRECT_EARPHONE_EARMOLD = 28,
        DIRECT_EARPHONE_TIP = 29,
        DIRECT_INSERT_PHONE = 30,
        DIRECT_REAL_EAR = 31,
        SOUNDFIELD_0 = 32,
        SOUNDFIELD_45 = 33,
        SOUNDFIELD_90 = 34,
    }
}
