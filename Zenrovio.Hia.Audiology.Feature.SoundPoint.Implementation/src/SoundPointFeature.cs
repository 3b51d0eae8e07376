using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Implementation
{
    [Export(typeof(ISoundPointFeature))]
    class SoundPointFeature : ISoundPointFeature
    {
        #region private properties

        [Import]
        protected IAudiologyProviderFactory ProviderFactory { get; set; }

        /// <summary>
        /// Resolved from the factory on each access, never cached; every member below throws a
        /// NullReferenceException if the factory has no such provider.
        /// </summary>
        private ISoundPointCompressionProvider SoundPointProvider => ProviderFactory.GetAudiologyProvider<ISoundPointCompressionProvider>();

        /// <summary>
        /// Same per-access lookup for the reserve gain provider, which no member of this class
        /// reads.
        /// </summary>
        private IReserveGainProvider ReserveGainProvider => ProviderFactory.GetAudiologyProvider<IReserveGainProvider>();
       
        #endregion
        
        #region Public method 

        /// <summary>
        /// Method to initialize the sound point interpolator.
        /// </summary>
        public virtual void InitializeInterpolator()
        {
            SoundPointProvider.Initialize();
        }

        /// <summary>
        /// Set the application state so that it is ready to create a sound point programming session.
        /// </summary>
        public void DoSoundPointFeatureChanges()
        {
            // Pairs with UndoSoundPointFeatureChanges, which backs out what this call sets up.
            SoundPointProvider.DoFeatureChanges();
        }

        /// <summary>
        /// Back out of the changes done by DoSoundPointFeatureChanges().
        /// </summary>
        public void UndoSoundPointFeatureChanges()
        {
            SoundPointProvider.UndoFeatureChanges();
        }

        /// <summary>
        /// Do interpolation for the sound point programming session.
        /// </summary>
        /// <param name="xMapPosition">X axis map position (between 0 and 1)</param>
        /// <param name="yMapPosition">Y axis map position (between 0 and 1)</param>
        public void DoInterpolation(double xMapPosition, double yMapPosition)
        {
            // The map coordinates are passed through unchanged; the documented range of 0 to 1 is
            // not checked here.
            SoundPointProvider.DoInterpolation(xMapPosition, yMapPosition);
        }

        /// <summary>
        /// Determines if the product family permits the use of the particular memory for sound point.
        /// </summary>
        /// <param name="memIndex">Memory index to be considered.</param>
        /// <returns>Returns true if sound point is allowed in that particular memory. Returns false otherwise.</returns>
        public bool IsMemoryAllowedForSoundPoint(int memIndex)
        {
            return SoundPointProvider.IsMemoryAllowedForSoundPoint(memIndex);
        }
               
        /// <summary>
        /// Invokes an update of the subjective space adjustments for the model of the current memory.
        /// </summary>
        public void UpdateAudiologyModelsForSubjectiveSpace()
        {
            // Acts only on the model of the current memory, so the intended memory must be
            // selected before calling.
            SoundPointProvider.UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory();
        }
        
        /// <summary>
        /// Reflects the parameters setup in subjective space to the adjustments.
        /// </summary>
        public void ReflectSubjectiveSpaceParametersToAdjustments()
        {
            // Like the update above, this touches only the current memory.
            SoundPointProvider.ReflectSubjectiveSpaceParametersToAdjustmentsInCurrentMemory();
        }
        
        /// <summary>
        /// Returns the list of parameters tracked in the session for sound point.
        /// </summary>
        public ObservableCollection<ISoundPointParameterView> TrackedParameters
        {
            get
            {
                // The collection comes from a tracker looked up through the provider on each read,
                // so listeners attached to an earlier result may stop seeing changes if the
                // tracker's collection is replaced.
                return SoundPointProvider.GetProvider<ISoundPointParameterTracker>().TrackedParameters;
            }
        }

        /// <summary>
        /// Get the gain targets in the session for sound point.
        /// </summary>
        public ObservableCollection<ISoundPointGainTargetView> GainTargets
        {
            get
            {
                // Same per-read lookup as TrackedParameters, here through the gain target
                // provider.
                return SoundPointProvider.GetProvider<ISoundPointGainTargetProvider>().GainTargets;
            }
        }
        #endregion
    }
}
