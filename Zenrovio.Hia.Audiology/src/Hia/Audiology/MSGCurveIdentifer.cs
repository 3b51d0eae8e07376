/*
 * Curve identifiers 0 to 5; each On member is even, its Off partner odd.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum MSGCurveIdentifer
   {
      MSGCurveOmniOn = 0,
      MSGCurveOmniOff = 1,
      MSGCurveDirectionalOn = 2,
      MSGCurveDirectionalOff = 3,
      MSGCurveHFDirectionalOn = 4,
      MSGCurveHFDirectionalOff = 5,

   }
}
