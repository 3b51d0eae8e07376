/*
 * Exported through MEF as the compression provider for Tesla instruments, this mobile subclass
 * rebuilds its working objects on every Initialize call and then starts a mobile-specific
 * interpolator. Each of the three Initialize overloads first runs CommonInit, then hands the same
 * arguments to the new interpolator, so the overload taking saved matrices passes those matrices
 * straight through.
 */
using System.ComponentModel.Composition;
using System.Threading;

using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InternalProviders;
using System;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	[Export(typeof(IAudiologyInstrumentProvider<Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.TeslaInstrument>))]
	internal class MobileTeslaSoundPointCompressionProvider : TeslaSoundPointCompressionProvider, ISoundPointMobileCompressionProvider
	{
		[ImportingConstructor]
		public MobileTeslaSoundPointCompressionProvider(HIAInstrument instrument,
														IAudiologyProviderFactory inProviderFactory,
					   SoundPointFeatureSupportToken featureSupportToken)
			: base(instrument, inProviderFactory, featureSupportToken)
		{
		}

		public override void Initialize()
		{
			CommonInit();
			// Must follow CommonInit, which has just assigned a new _interpolator.
			_interpolator.Initialize();
		}

		public override void Initialize(CancellationToken cancellationToken, IProgress<int> progress)
		{
			CommonInit();
			_interpolator.Initialize(cancellationToken, progress);
		}

		public override void Initialize(IRetrievedMatrices savedMatrices)
		{
			CommonInit();
			_interpolator.Initialize(savedMatrices);
		}

		/// <summary>
		/// Replaces each collaborator field on every call, so a repeated Initialize never reuses an
		/// earlier interpolator; the feature controller is set up last, with the current memory
		/// index and tinnitus flag.
		/// </summary>
		private void CommonInit()
		{
			_interpolationStrategy = new SimpleInverseDistanceWeightingInterpolationStrategy();
			_gainTargetProvider = GetGainTargetReader();
			_interpolationGenerator = CreateInterpolationGenerator(_providerFactory);

			_featureController = GetFeatureController();
			_interpolator = new MobileTeslaSoundPointInterpolator(_hiaInstrument, _providerFactory, this);
			_constraintEnforcer = GetConstraintEnforcer();
			_featureController.Init(_hiaInstrument, FittingVariableProvider.CurrentMemoryIndex, IsTinnitusSoundPoint);
		}
	}
}
