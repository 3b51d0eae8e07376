namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// SDK releases in release order; the value is compared with the minor version of this assembly.
   /// </summary>
   public enum SDKVersionEnum
   {
      Charleston,
      Cumberland,
      Denver,
   }
}
