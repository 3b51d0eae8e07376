namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// One or two aids for the DSL v5 prescription; the order matches the library's monaural/binaural flag (0 monaural, 1 binaural).
   /// </summary>
   public enum Binaural_Type
   {
      Monaural,
      Binaural
   }
}
