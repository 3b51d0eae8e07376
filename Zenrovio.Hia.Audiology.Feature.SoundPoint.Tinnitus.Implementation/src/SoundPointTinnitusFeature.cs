/*
 * Exposes the tinnitus SoundPoint feature through MEF as a thin facade, where every public member
 * forwards to a tinnitus SoundPoint provider obtained from the injected audiology provider
 * factory. The factory is the only stored state. The provider is looked up again on each call, so
 * the feature never keeps a reference to it.
 */
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;

namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Tinnitus.Implementation
{
    [Export(typeof(ISoundPointTinnitusFeature))]
    internal class SoundPointTinnitusFeature : ISoundPointTinnitusFeature
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundPointTinnitusFeature" /> class.
        /// </summary>
        /// <param name="providerFactory">The audiology provider factory.</param>
        /// <param name="featureGateway">The feature gateway.</param>
        [ImportingConstructor]
        private SoundPointTinnitusFeature(IAudiologyProviderFactory providerFactory, IFeatureGateway featureGateway)
        {
            // Only the factory is kept, and the provider is resolved on demand through
            // SoundPointProvider.
            ProviderFactory = providerFactory;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Initializes interpolator.
        /// </summary>
        public void InitializeInterpolator()
        {
            SoundPointProvider.Initialize();
        }

        public void DoSoundPointFeatureChanges()
        {
            SoundPointProvider.DoFeatureChanges();
        }

        public void UndoSoundPointFeatureChanges()
        {
            SoundPointProvider.UndoFeatureChanges();
        }

        /// <summary>
        /// Both map coordinates are passed through unchanged, and no range check happens here.
        /// </summary>
        public void DoInterpolation(double xMapPosition, double yMapPosition)
        {
            SoundPointProvider.DoInterpolation(xMapPosition, yMapPosition);
        }

        #endregion

        #region Properties

        private IAudiologyProviderFactory ProviderFactory { get; set; }

        /// <summary>
        /// Requests the tinnitus-specific provider but exposes it through the general SoundPoint
        /// interface, so every member here uses only shared SoundPoint operations; each read
        /// performs a fresh factory lookup.
        /// </summary>
        private ISoundPointProvider SoundPointProvider
        {
            get { return ProviderFactory.GetAudiologyProvider<ISoundPointTinnitusProvider>(); }
        }
        #endregion

        public void UpdateAudiologyModelsForSubjectiveSpace()
        {
            SoundPointProvider.UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory();
        }

        public void ReflectSubjectiveSpaceParametersToAdjustments()
        {
            SoundPointProvider.ReflectSubjectiveSpaceParametersToAdjustmentsInCurrentMemory();
        }

        public ObservableCollection<ISoundPointParameterView> TrackedParameters
        {
            // Every read resolves the provider and then its parameter tracker sub-provider before
            // returning the tracker's collection.
            get { return SoundPointProvider.GetProvider<ISoundPointParameterTracker>().TrackedParameters; }
        }

        public ObservableCollection<ISoundPointGainTargetView> GainTargets
        {
            // Like TrackedParameters, this resolves the provider and then its gain target
            // sub-provider on every read.
            get { return SoundPointProvider.GetProvider<ISoundPointGainTargetProvider>().GainTargets; }
        }

        public bool IsMemoryAllowedForSoundPoint(int memIndex)
        {
            // The memory index goes to the provider as given, with no bounds check in this class.
            return SoundPointProvider.IsMemoryAllowedForSoundPoint(memIndex);
        }
    }
}
