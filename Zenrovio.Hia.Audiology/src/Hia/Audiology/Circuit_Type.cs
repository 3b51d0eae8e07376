namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// The DSL v5 circuit the prescription is for: linear or wide dynamic range compression. Values follow declaration order starting at zero.
   /// </summary>
   public enum Circuit_Type
   {
      Linear,
      WDRC
   }
}
