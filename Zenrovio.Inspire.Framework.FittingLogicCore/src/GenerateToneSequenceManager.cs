/*
 * Stores a tone sequence choice for each side and builds, on first use, a command executor for
 * tone-sequence generation. The executor pairs two monaural proxies, one per side, each handed
 * this manager, which exposes the stored choice through GetToneSequence. Both sides start as
 * LeftFirstSimultaneousSmoothMask. Dispose releases the executor only if it was ever built.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	public class GenerateToneSequenceManager
	{
		private readonly FittingDataManager _FittingDataManager;
		private GenericPair<ToneSequence> _ToneSequences = new GenericPair<ToneSequence>( ToneSequence.LeftFirstSimultaneousSmoothMask, ToneSequence.LeftFirstSimultaneousSmoothMask );

		public GenerateToneSequenceManager(
			FittingDataManager fittingDataManager )
		{
			_FittingDataManager = fittingDataManager;		
		}

		private FeatureCommandExecutor _ToneSequenceGenerator;
		public FeatureCommandExecutor ToneSequenceGenerator
		{
			get
			{
				// Built on first access only, so the left and right instruments passed to the
				// executor are the ones GetInstrument returns at that moment; later instrument
				// changes do not rebuild it.
				if ( _ToneSequenceGenerator == null )
				{
					// True only when the right instrument exists and reports Tesla100; a missing
					// right instrument or inner Instrument makes the comparison false, so the
					// binaural run starts on the left.
					var isBinauralStartRight =
						_FittingDataManager.GetInstrument( Side.Right )?.Instrument?.CrosBiCrosDeviceType ==
						CrosBiCrosDeviceType.Tesla100;

					_ToneSequenceGenerator =
						new FeatureCommandExecutor( _FittingDataManager.GetInstrument( Side.Left ),
												 _FittingDataManager.GetInstrument( Side.Right ),
												 new BinauralFeatureCommandProxy(
													 new MonauralGenerateToneSequenceCommandProxy(
														 Side.Left, this ),
													 new MonauralGenerateToneSequenceCommandProxy(
														 Side.Right, this ) )
												 {IsBinauralStartedWithRightSide = isBinauralStartRight},
												 _FittingDataManager.CommServices );
							}

				return _ToneSequenceGenerator;
			}
		}

		public void SetToneSequence( Side side, ToneSequence toneSequence )
		{
			// Only a single side is stored; any other Side value throws, with the rejected value
			// in the message.
			if ( !new SideHelper( side ).IsSingleSide )
				throw new System.ArgumentOutOfRangeException( "Specified side must be Left or Right - was " + side );

			_ToneSequences.SetValue( side, toneSequence );
		}

		internal ToneSequence GetToneSequence( Side side )
		{
			return _ToneSequences.GetValue( side );
		}

		internal void Dispose()
		{
			if ( _ToneSequenceGenerator != null )
				_ToneSequenceGenerator.Dispose();
		}
	}
}
