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
      NORMAL = 14
   }
}
