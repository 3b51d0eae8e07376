/*
 * Binaural noise reduction contract that adds a best fit position lookup per pediatric group and
 * memory environment.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
   public interface IBinauralNoiseReductionAdjustment : INoiseReductionAdjustment, IMemorySyncronizeAdjustment, IMemoryEnvironmentDependentAdjustment, IBestFitHandlingAdjustment, IRefreshEnabledState
   {
       int GetBestFitPosition(PediatricGroup pediatricGroup, MemoryEnvironment memoryEnvironment);
       void SetPositionChangedInAFittingSession();
   }
}
