using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Adjustment.Common
{
   /// <summary>
   /// interface for classes that can return tapers that contain performance strings for an adjustment 
   /// </summary>
   public interface ITaperLookup<A> where A : IAdjustment
   {
      /// <summary>
      /// first method called - a proper lookup should produce a taper that contains the performance strings
      /// to return - if there is any risk of getting performance strings from the wrong taper they are not
      /// yet tied into the taper concept enough to distinguish (making the taper canread/texts as a workaround)
      /// then this function should at the very least check for any possible overrides, and return the string
      /// list of the override taper if there is one here
      /// </summary>
      /// <param name="adjustment"></param>
      /// <returns></returns>
      Taper GetAdjustmentTaper(A adjustment);

      /// <summary>
      /// by passes the typical adjustment passed in lookup strategy that looks - feature needs to be replaced/recompiled
      /// if you are trying to bypass this and would not be able to interact with the adjustment
      /// directly already
      /// </summary>
      /// <param name="adjustment"></param>
      /// <param name="name"></param>
      /// <returns></returns>
      Taper GetNamedAdjustmentTaper(A adjustment, string name);

      /// <summary>
      /// you should typically always return the textslist if you have recieved it already -
      /// even if it isn't right as this allows the instrument to compile these lists
      /// and setup the performance additionally it is the source of the OTA per the instrument
      /// </summary>
      /// <returns></returns>
      string[] FillPerformanceStringList(A adjustment, Taper taper);
   }
}
