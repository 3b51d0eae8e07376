/*
 * Base for a SoundPoint provider. MEF imports supply the fitting, target and reference variable
 * providers and the parameter tracker. Derived classes supply the gain-target reader,
 * interpolation generator, feature controller, interpolator and constraint enforcer through
 * abstract factory methods. Initialize builds these in a fixed order and initializes the feature
 * controller and interpolator, while most other members forward to one of them. GetProvider is the
 * lookup that helper classes use to reach these parts by interface type.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    public abstract partial class SoundPointProviderBase : Zenrovio.Hia.Audiology.InternalProviders.ISoundPointProvider, Zenrovio.Hia.Audiology.InternalProviders.IAudiologyProvider
    {
        #region IAudiologyProvider
        /// <summary>
        /// With AllowDefault, a missing export leaves this null rather than failing composition.
        /// HasAllNeededExternalServices reports that case.
        /// </summary>
        [Import(AllowRecomposition = true, AllowDefault = true)]
        protected ISoundPointCurrentFittingVariableProvider FittingVariableProvider { get; set; }

        [Import(AllowRecomposition = true, AllowDefault = true)]
        protected ISoundPointTargetVariableProvider TargetVariableProvider { get; set; }

        [Import(AllowRecomposition = true, AllowDefault = true)]
        protected ISoundPointReferenceVariableProvider ReferenceVariableProvider { get; set; }

        /// <summary>
        /// Without AllowDefault this import is required, so composition fails when no export
        /// exists.
        /// </summary>
        [Import]
        private ISoundPointParameterTracker ParameterTracker { get; set; }

        protected ISoundPointGainTargetProvider _gainTargetProvider;
        protected IInterpolationGenerator _interpolationGenerator;
        protected ISoundPointFeatureController _featureController;
        protected IParameterValueMatrixSerializer _interpolator;
        protected IAudiologyProviderFactory _providerFactory;
        protected IInterpolationStrategy _interpolationStrategy;
        protected ISoundPointConstraintEnforcer _constraintEnforcer;
        protected HIAInstrument _hiaInstrument;

        /// <summary>
        /// Only the instrument and factory are stored here. Every other part is created in
        /// Initialize.
        /// </summary>
        protected SoundPointProviderBase(HIAInstrument instrument, IAudiologyProviderFactory inProviderFactory, ISoundPointToken featureSupportToken)
        {
            _hiaInstrument = instrument;
            _providerFactory = inProviderFactory;
        }

        /// <summary>
        /// Parts are created before GetInterpolator runs, so an interpolator that reads them
        /// through GetProvider, as SoundPointInterpolatorBase does, finds them set. The Init call
        /// reads FittingVariableProvider.CurrentMemoryIndex, so that import must already be
        /// present.
        /// </summary>
        public void Initialize()
        {
            _interpolationStrategy = new SimpleInverseDistanceWeightingInterpolationStrategy();
            _gainTargetProvider = GetGainTargetReader();
            _interpolationGenerator = CreateInterpolationGenerator(_providerFactory);
            _featureController = GetFeatureController();
            _interpolator = GetInterpolator();
            _constraintEnforcer = GetConstraintEnforcer();
            _featureController.Init(_hiaInstrument, FittingVariableProvider.CurrentMemoryIndex, IsTinnitusSoundPoint);
            _interpolator.Initialize();
        }
        #endregion

        #region SoundPoint

        public void DoFeatureChanges()
        {
            _featureController.DoFeatureChanges();
        }

        public void UndoFeatureChanges()
        {
            _featureController.UndoFeatureChanges();
        }

        
        protected abstract ISoundPointGainTargetProvider GetGainTargetReader();

        protected abstract IInterpolationGenerator CreateInterpolationGenerator(IAudiologyProviderFactory providerFactory);

        protected abstract ISoundPointFeatureController GetFeatureController();

        protected abstract IParameterValueMatrixSerializer GetInterpolator();

        protected abstract ISoundPointConstraintEnforcer GetConstraintEnforcer();

        public void DoInterpolation(double x, double y)
        {
            _interpolator.DoInterpolation(x, y);
        }

        public void UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory()
        {
            _interpolator.UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory();
        }
        #endregion

        public virtual bool IsMemoryAllowedForSoundPoint(int memIndex)
        {
            var memory = ((AudiologyInstrumentBase)_hiaInstrument).GetMemory(memIndex);
            // A memory qualifies only when it is enabled and its microphone mode is not Bypass.
            return memory.Enabled && (memory.MicMode != MicMode.Bypass);
        }

        public virtual void ApplyFirmwareExtension()
        {
        }

        /// <summary>
        /// Sets the per-parameter row count in the interpolator's matrix and the capacity of
        /// per-channel dictionaries.
        /// </summary>
        public virtual int MaxChannels { get { return 16; } }

        public virtual bool DoesProductFamilySupportSoundPoint { get { return false; } }

        public virtual string GetPresetFolder()
        {
            return "";
        }

        /// <summary>
        /// True only when all three optional imports were satisfied.
        /// </summary>
        public bool HasAllNeededExternalServices
        {
            get { return TargetVariableProvider != null && FittingVariableProvider != null && ReferenceVariableProvider != null; }
        }

        /// <summary>
        /// Matches T exactly, not by assignability, so asking for a base interface returns default.
        /// An unlisted type, or a part that Initialize has not yet set, yields null for these
        /// interface types.
        /// </summary>
        public T GetProvider<T>()
        {
            if (typeof(T) == typeof(ISoundPointCurrentFittingVariableProvider))
                return (T)(object)FittingVariableProvider;
            if (typeof(T) == typeof(ISoundPointReferenceVariableProvider))
                return (T)(object)ReferenceVariableProvider;
            if (typeof(T) == typeof(ISoundPointTargetVariableProvider))
                return (T)(object)TargetVariableProvider;
            if (typeof(T) == typeof(IInterpolationStrategy))
                return (T)(object)_interpolationStrategy;
            if (typeof(T) == typeof(IInterpolationGenerator))
                return (T)(object)_interpolationGenerator;
            if (typeof(T) == typeof(ISoundPointGainTargetProvider))
                return (T)(object)_gainTargetProvider;
            if (typeof(T) == typeof(ISoundPointParameterTracker))
                return (T)(object) ParameterTracker;
            return default(T);
        }

        /// <summary>
        /// Open ear without dual compression gives "-Open", open ear with it gives
        /// "-AverageGain-Open", and a closed fitting with it gives "-AverageGain". A closed fitting
        /// without it gives an empty suffix. Dual-compression availability is checked for the
        /// current memory.
        /// </summary>
        virtual protected string GetFolderPathSuffix()
        {
            var isOpenEar = _providerFactory.GetAudiologyProvider<IHearingAidHardwareProvider>().IsOpenEar;
            var isDualCompressionAvailable = _providerFactory.GetAudiologyProvider<Zenrovio.Hia.Audiology.InternalProviders.IDualCompressionStateProvider>().IsDualCompressionAvailable(FittingVariableProvider.CurrentMemoryIndex);

            if(isOpenEar && !isDualCompressionAvailable)
                return "-Open";
            if (isOpenEar && isDualCompressionAvailable)
                return "-AverageGain-Open";
            if (!isOpenEar && isDualCompressionAvailable)
                return "-AverageGain";
            return "";
        }
        public virtual bool IsTinnitusSoundPoint { get { return false; } }

        /// <summary>
        /// The enforcer is created in Initialize, so this requires Initialize to have run.
        /// </summary>
        public double[] EnforceRules(double[] rawParameters)
        {
            return _constraintEnforcer.Enforce(rawParameters);
        }
    }
}
