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
        ER3A_ABR_Reverse = 16
    }
}
