/*
 * Builds frequency-dependent input spectra (speech, music, wind and plain noise) as Curve objects
 * and converts level curves between third-octave and 100 Hz band representations. One hardcoded
 * table of per-frequency dB offsets drives both conversion directions: it is added when going from
 * third-octave to 100 Hz, and its negation is used going back. Reference spectra are stored at 70
 * dB overall and shifted by (inputLevel - 70) dB to reach a requested level. Several results are
 * cached lazily, some in static fields and some per instance, mostly under the shared
 * m_conversionLock. Many outputs are resampled onto the provider's
 * Audiometric100HzThirdOctaveCurveFrequencies through SpectralConverter, extending past both ends
 * of the source data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology {
	/// <summary>
	///     Provides various corrections to input levels, output levels, gains, etc
	/// </summary>
	public class TatraCorrections {
		/// <summary>
		/// Supplies the frequency grids that shape every instance result: CurveFrequencies and
		/// FrequencyCount for the 100 Hz spectra, Audiometric100HzThirdOctaveCurveFrequencies for
		/// resampled curves, and FirmwareBandwidth for the music checks.
		/// </summary>
		private readonly IFrequencySetProvider _frequencySetProvider;

		/// <summary>
		/// Per-instance cache of the Byrne 100 Hz speech spectrum at 70 dB overall. It is built
		/// once from the 50 dB table plus 20 dB, and it is read and written only under the static
		/// m_conversionLock.
		/// </summary>
		private Curve _AverageByrneLTASSSpeechSpectrum100hz100pointCurve;

		/// <summary>
		///     provides the ability to perform frequency dependent corrections to input,output, gains, etc
		/// </summary>
		/// <param name="frequencySetProvider"></param>
		public TatraCorrections(IFrequencySetProvider frequencySetProvider) {
			_frequencySetProvider = frequencySetProvider;
		}

		/// <summary>
		/// Corrections to 60 dB input speech applied to the DSL5.  This is how the user should
		/// see CIC measurements using Hearsime with an audiogram target applied as the input stimuli.
		/// These corrections will be applied to the outputs being measured based on the first fit
		/// frequency.
		/// </summary>
		public static Curve CICForDSL5 => new Curve(new[] {
			200, 250, 315, 400, 500, 630, 750,
			800, 1000, 1250, 1500, 1600, 2000, 2500,
			3000, 3150, 4000, 5000, 6000, 6300, 8000
		}, new[]{
			2.900, 1.900, 5.017, 3.490, 4.000, 4.877, 5.200,
			5.713, 5.800, 4.644, 6.100, 7.494, 6.100, 6.451,
			6.600, 7.682, 7.700, 6.367, 8.400, 8.900, 7.900
		});

		/// <summary>
		/// Guards the two conversion tables and the static speech caches. Several methods take this
		/// lock and then call other methods that take it again. That works because a C# lock is
		/// re-entrant on the same thread.
		/// </summary>
		private static readonly object m_conversionLock = new object();

		/// <summary>
		///     Corrections for transferring a Curve in a 3rd octave representation down to a Curve in a 100hz representation.  For
		///     example, a curve might look like 200hz,1khz,2khz,4khz.  The correction table returned from this method would
		///     correct that curve to look like
		///     100hz,200hz,300hz,400hz,500hz,600hz,700hz,800hz,900hz,1khz,1.1khz,1.2khz,...1.9khz,2khz,....3.9khz,4.0khz,...etc.
		/// </summary>
		private static readonly Curve m_thirdOctaveTo100HzBandwidthConversion = new Curve(80);

		/// <summary>
		///     Corrections for transferring a Curve in a 100hz representation down to a Curve in a 3rd octave representation.  For
		///     example, a curve might look like
		///     100hz,200hz,300hz,400hz,500hz,600hz,700hz,800hz,900hz,1khz,1.1khz,1.2khz,...1.9khz,2khz,....3.9khz,4.0khz,...etc. The
		///     correction table returned from this method would correct that curve to look like
		///     200hz,1khz,2khz,4khz.
		/// </summary>
		private static readonly Curve m_100HzToThirdOctaveBandwidthConversion = new Curve(80);

		/// <summary>
		/// Static cache of narrow-band speech offsets. It stays empty until GetSpeechNarrowBand
		/// replaces it. Because it is static but filled from an instance's provider, the frequency
		/// set of whichever instance fills it first applies to every later caller.
		/// </summary>
		private static Curve m_speechOffsetsForTargetNarrowChannel = new Curve(88);
		/// <summary>
		/// Separate lock for the narrow-band cache, so filling it never contends with
		/// m_conversionLock.
		/// </summary>
		private static readonly object m_speechOffsetsForTargetNarrowChannel_Lock = new object();


		/// <summary>
		/// When interpolating we need to remove some 3rd octave frequencies because they interfere with getting good results
		/// when doing interpolation.  So the array frequencies specified here are those that will be removed from the curve
		/// before doing the interpolation.
		/// </summary>
		private static readonly int[] _keysToRemoveFromThirdOctave = {125, 160, 250, 315, 630, 1250, 3150};

		/// <summary>
		/// Resamples the input's values onto the provider's audiometric third-octave frequency set,
		/// extending below and above the input's own frequency range. A new Curve is returned and
		/// the input's data is only read through copied arrays.
		/// </summary>
		public Curve ExtrapolateToFull3rdOctave(Curve input) {
			var interpolated = SpectralConverter.ConvertFrequencySet(input.Keys.ToArray(), input.Values.ToArray(),
				_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies, ExtendBelowOption.True,
				ExtendAboveOption.True);
			return new Curve(_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies, interpolated);
		}

		/// <summary>
		/// Shifts the 70 dB third-octave Byrne speech spectrum to inputLevel and then resamples it
		/// onto the audiometric set. For example, inputLevel 65 lowers every band by 5 dB before
		/// the resampling.
		/// </summary>
		public Curve GetSpeechLTASSInThirdOctaves(int inputLevel) {
			var speech = GetLTASSIn3rdOctaveFrom100Hz(inputLevel, _frequencySetProvider);
			return ExtrapolateToFull3rdOctave(speech);
		}

		/// <summary>
		/// Maps only three levels. 50 gives speech, built with this instance's provider. 65 gives
		/// the soft music spectrum and 80 the loud one, both built with the passed provider. Any
		/// other level throws.
		/// </summary>
		internal Curve MusicSpectrumInThirdOctaves(int inputLevel, IFrequencySetProvider frequencySetProvider) {
			switch (inputLevel) {
				case 50:
					return GetSpeechLTASSInThirdOctaves(inputLevel);
				case 65:
					return MusicSoftSpectrumThirdOctave(frequencySetProvider);
				case 80:
					return MusicLoudSpectrumThirdOctave(frequencySetProvider);
				default:
					throw new NotSupportedException("Music spectrum not support for input level " + inputLevel);
			}
		}

		/// <summary>
		/// Per-instance cache of the loud music spectrum in third octaves. The provider passed on
		/// the first call decides its content for every later call on this instance.
		/// </summary>
		private Curve _musicLoudSpectrumThirdOctave;

		/// <summary>
		/// Per-instance cache of the soft music spectrum in third octaves. The provider from the
		/// first call fixes it in the same way.
		/// </summary>
		private Curve _musicSoftSpectrumThirdOctave;


		/// <summary>
		/// On first use it resamples the 100 Hz-to-third-octave offset table onto the loud music
		/// curve's own frequencies and combines it with that curve. Later calls return the same
		/// cached Curve object rather than a clone.
		/// </summary>
		private Curve MusicLoudSpectrumThirdOctave(IFrequencySetProvider frequencySetProvider) {
			if (_musicLoudSpectrumThirdOctave == null) {
				var musicSpectrum100Hz = MusicLoudSpectrum100Hz(frequencySetProvider);
				// The offset table reaches 10000 Hz in 100 Hz steps. Resampling it onto the music
				// curve's keys lines each offset up with a music value before the two are
				// combined.
				var transfer = Curve.SpectralConvert(Get100HzToThirdOctaveBandwidthConversionTransferFunction(),
					musicSpectrum100Hz.Keys.ToArray());
				_musicLoudSpectrumThirdOctave = transfer.AddCurve(musicSpectrum100Hz);
			}
			return _musicLoudSpectrumThirdOctave;
		}

		/// <summary>
		/// Same steps as the loud variant, using the soft music 100 Hz spectrum. The first result
		/// is kept and returned as the same object on every later call.
		/// </summary>
		private Curve MusicSoftSpectrumThirdOctave(IFrequencySetProvider frequencySetProvider) {
			if (_musicSoftSpectrumThirdOctave == null) {
				var musicSpectrum100Hz = MusicSoftSpectrum100Hz(frequencySetProvider);
				var transfer = Curve.SpectralConvert(Get100HzToThirdOctaveBandwidthConversionTransferFunction(),
					musicSpectrum100Hz.Keys.ToArray());
				_musicSoftSpectrumThirdOctave = transfer.AddCurve(musicSpectrum100Hz);
			}
			return _musicSoftSpectrumThirdOctave;
		}

		/// <summary>
		/// Fills the shared forward table on first use and treats an empty table as "not yet
		/// built". It returns the static Curve itself, so any change a caller makes to it also
		/// alters every later conversion.
		/// </summary>
		public static Curve GetThirdOctaveTo100HzBandwidthConversionTransferFunction() {
            lock (m_conversionLock) {
				if (m_thirdOctaveTo100HzBandwidthConversion.Count <= 0) {
					SetThirdOctaveTo100HzBandwidthConversionData();
				}
				return m_thirdOctaveTo100HzBandwidthConversion;
            }
        }

		/// <summary>
		/// Builds the reverse table by negating each forward entry. For example, the forward value
		/// of -3.632 dB at 1000 Hz becomes +3.632 dB. The forward table is filled first if needed,
		/// and the whole check runs under the lock so that two threads cannot both populate it.
		/// </summary>
		public static Curve Get100HzToThirdOctaveBandwidthConversionTransferFunction() {
			lock (m_conversionLock) {
				if (m_100HzToThirdOctaveBandwidthConversion.Count <= 0) {
					if (m_thirdOctaveTo100HzBandwidthConversion.Count <= 0) {
						SetThirdOctaveTo100HzBandwidthConversionData();
					}
					foreach (var key in m_thirdOctaveTo100HzBandwidthConversion.Keys) {
						m_100HzToThirdOctaveBandwidthConversion.Add(key, -m_thirdOctaveTo100HzBandwidthConversion[key]);
					}
				}
				return m_100HzToThirdOctaveBandwidthConversion;
			}
		}

		/// <summary>
		/// The DSL5 average speech table is a 70 dB reference. Each of its 17 values is shifted by
		/// (inputLevel - 70) and the result is interpolated onto the audiometric set. For example,
		/// at inputLevel 55 the 1000 Hz value 55.0 becomes 40.0.
		/// </summary>
		public Curve GetSpeechForDSL5(int inputLevel) {
			// These 17 frequencies must stay in the same order as the keys of
			// AverageSpeechForDSL5, because its values are paired with them by position.
			var speechCurveFrequencies = new[] {
				200, 250, 315, 400, 500, 630, 800,
				1000, 1250, 1600, 2000, 2500, 3150,
				4000, 5000, 6300, 8000
			};
			// Values are copied into a new array, so the shift below changes only this local
			// array. AverageSpeechForDSL5 is rebuilt on every read anyway.
			var speechValues = AverageSpeechForDSL5.Values.ToArray();
			for (var i = 0; i < AverageSpeechForDSL5.Count; i++) {
				speechValues[i] += (inputLevel - 70);
			}
			var interpolated = SpectralConverter.ConvertFrequencySet(speechCurveFrequencies, speechValues,
				_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies, ExtendBelowOption.True, ExtendAboveOption.True);
			var output = new Curve(_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies, interpolated);
			return output;
		}

		/// <summary>
		/// The 10,000 hz speech spectrum fully interpolated
		/// </summary>
		public Curve AverageSpeechSpectrum10K100Hz50DbCurve {
			// Builds a new Curve on every read. Only the first FrequencyCount table values are
			// used, and they are paired in order with the provider's CurveFrequencies, so a
			// provider with fewer frequencies simply gets a shorter prefix of the table.
			get {
				// equates to the Byrne 1994 LTASS in 100hz bands @ 50 dbspl input
				var average10KSpeechSpectrumValues = new[] {
					41.8679985, 42.26800003, 42.16677755,
					42.46799928, 41.46800154, 39.43677747,
					36.82415923, 34.16800143, 32.03171062,
					30.0679996, 29.36901283, 28.69605863,
					28.06612134, 27.48091847, 26.91543703,
					26.36799979, 25.22144127,
					24.12614393, 23.07656074, 22.06799984,
					21.73680949, 21.41172528, 21.09220147,
					20.77776504, 20.46799994, 20.09338415,
					19.72809494, 19.36952692, 19.01813963,
					18.67344439, 18.33500185, 18.0298935,
					17.75832088, 17.49036342, 17.22675478,
					16.9682467, 16.71261621, 16.51765668,
					16.21317589, 15.9679997, 15.74627614,
					15.52748549, 15.31149149, 15.09816229,
					14.88738167, 14.67903449, 14.47301835,
					14.26923442, 14.06759024, 13.86799967,
					13.77386367, 13.68005869, 13.58757532,
					13.49439883, 13.40152073, 13.30892754,
					13.21661043, 13.12455988, 13.03276682,
					12.94122195, 12.84991789, 12.75884652,
					12.66799998, 12.5694468, 12.47250581,
					12.37516046, 12.27839184, 12.18218231,
					12.08651567, 11.99137735, 11.89775133,
					11.8036232, 11.70998025, 11.6168077,
					11.52409434, 11.43282771, 11.3409965,
					11.24958777, 11.15859246, 11.06800008,
					11.06801789, 10.97694652, 10.88609998,
					10.7875468, 10.69060581, 10.59326046,
					10.49649184, 10.40028231, 10.30461567,
					10.20947735, 10.11585133, 10.0217232,
					9.928080249, 9.834907699, 9.742194343,
					9.650927711, 9.559096504, 9.467687774,
					9.376692463, 9.286100078
				};

				// cut off the unusable 100hz frequencies (>3k in 44/48 hz) 
				Curve averageSpeech = new Curve(_frequencySetProvider.FrequencyCount);
				// Assigns by position: the first table value goes to the first of
				// CurveFrequencies, the second to the second, and so on.
				averageSpeech.TransferValuesIn(_frequencySetProvider.CurveFrequencies,
					average10KSpeechSpectrumValues.Take(_frequencySetProvider.FrequencyCount).ToArray());

				return averageSpeech;
			}
		}

		/// <summary>
		/// Rebuilt on every read, so callers get a fresh Curve that they may change freely. There
		/// are 17 keys and 17 values, paired by position.
		/// </summary>
		public static Curve AverageSpeechForDSL5 {

			get {
				var keys = new[] {
					200, 250, 315, 400, 500, 630, 800,
					1000, 1250, 1600, 2000, 2500, 3150,
					4000, 5000, 6300, 8000
				};
				// The Curve is created with all 17 keys already present. The loop below only fills
				// in their values.
				var averageSpeech = new Curve(keys);
				var values = new[] { 55.0, 60.0, 57.0, 61.0, 62.0, 59.0, 56.5, 55.0, 54.5, 52.0, 49.0, 48.0, 46.5, 46.0, 44.0, 45.5, 45.5 };
				int i = 0;
				foreach (var key in keys) {
					// For example, the first pass sets key 200 to 55.0 and the last sets key 8000
					// to 45.5.
					averageSpeech[key] = values[i];
					i++;
				}
				return averageSpeech;
			}
		}

		/// <summary>
		/// Picks the DSL v5 100 Hz spectrum when the formula is Dslio5Rule and the Byrne spectrum
		/// for any other formula, then shifts it by (level - 70). For example, level 80 adds 10 dB.
		/// Both sources hand back clones, so the shift never reaches their caches.
		/// </summary>
		public Curve SpeechSpectrumHundredHzSpecificOverallInput(InputStimuliSpectrumType inputStimuliSpectrumType, double level,
			FittingFormula fittingFormula, IFrequencySetProvider frequencySetProvider) {
			Curve USed;
			if (fittingFormula == FittingFormula.Dslio5Rule) {
				USed = DSLv5SpeechSpectrumHundredHz70dBOverall();
			}
			else {
				USed = SpeechSpectrumHundredHz70dBOverall(inputStimuliSpectrumType, frequencySetProvider);
			}
			USed.AddCurve(level - 70);
			return USed;
		}

		private Curve _musicSoftSpectrum100Hz;

		/// <summary>
		/// Caches the soft music 100 Hz curve on this instance. If the builder throws, nothing is
		/// stored and the next call tries again.
		/// </summary>
		private Curve MusicSoftSpectrum100Hz(IFrequencySetProvider frequencySetProvider) {
			return _musicSoftSpectrum100Hz ?? (_musicSoftSpectrum100Hz = LazyInitMusicSoftSpectrum100Hz(frequencySetProvider));
		}

		/// <summary>
		/// Accepts only a provider whose FirmwareBandwidth is 10000 and throws otherwise. It loads
		/// the named soft music input for the provider's CurveFrequencies and resamples it onto
		/// those same frequencies.
		/// </summary>
		private static Curve LazyInitMusicSoftSpectrum100Hz(IFrequencySetProvider frequencySetProvider) {
			if (frequencySetProvider.FirmwareBandwidth != 10000) {
				throw new NotSupportedException("MECO Music spectrum only implemented for 10 kHz bandwidth.");
			}
			var softinput = new CurveData().GetMusicInput("MusicSoftSpectrum100Hz", frequencySetProvider.CurveFrequencies);
			var musicSoftSpectrum100HzResult = Curve.SpectralConvert(softinput, frequencySetProvider.CurveFrequencies);
			return musicSoftSpectrum100HzResult;
		}

		private Curve _musicLoudSpectrum100Hz;

		/// <summary>
		/// Same caching pattern as the soft music spectrum: the result is kept per instance and a
		/// throwing builder leaves the cache empty.
		/// </summary>
		private Curve MusicLoudSpectrum100Hz(IFrequencySetProvider frequencySetProvider) {
			return _musicLoudSpectrum100Hz ?? (_musicLoudSpectrum100Hz = LazyInitMusicLoudSpectrum100Hz(frequencySetProvider));
		}

		/// <summary>
		/// Same bandwidth precondition as the soft spectrum: only a FirmwareBandwidth of 10000 is
		/// accepted. The named loud music input is loaded and resampled onto CurveFrequencies.
		/// </summary>
		private static Curve LazyInitMusicLoudSpectrum100Hz(IFrequencySetProvider frequencySetProvider) {
			if (frequencySetProvider.FirmwareBandwidth != 10000) {
				throw new NotSupportedException("MECO Music spectrum only implemented for 10 kHz bandwidth");
			}
			var loudInput = new CurveData().GetMusicInput("MusicLoudSpectrum100Hz", frequencySetProvider.CurveFrequencies);
			var musicLoudSpectrum100HzResult = Curve.SpectralConvert(loudInput, frequencySetProvider.CurveFrequencies);
			return musicLoudSpectrum100HzResult;
		}

		/// <summary>
		/// At level 50 this returns the Byrne speech spectrum at 50 dB. Because Greener is not
		/// Dslio5Rule, the Byrne branch is taken. Levels 65 and 80 return the cached music curves
		/// themselves rather than copies. Any other level throws.
		/// </summary>
		internal Curve MusicSpectrumHundredHz(int inputLevel, IFrequencySetProvider frequencySetProvider) {
			switch (inputLevel) {
				case 50:
					return SpeechSpectrumHundredHzSpecificOverallInput(InputStimuliSpectrumType.Bryne, inputLevel, FittingFormula.Greener, frequencySetProvider);
				case 65:
					return MusicSoftSpectrum100Hz(frequencySetProvider);
				case 80:
					return MusicLoudSpectrum100Hz(frequencySetProvider);
				default:
					throw new NotSupportedException("Music spectrum not support for input level " + inputLevel);
			}
		}

		/// <summary>
		/// Static cache of the DSL v5 speech spectrum on the 100 Hz grid at 70 dB overall. It is
		/// shared by all instances and filled under m_conversionLock.
		/// </summary>
		private static Curve _DSLv5SpeechSpectrum100hz = null;

		/// <summary>
		/// Places the 17 DSL5 third-octave values onto the 100 Hz grid from 100 to 8000 Hz and
		/// interpolates the grid points in between. It then drops the keys that are off the grid
		/// and adds the third-octave-to-100 Hz offsets. For example, at 1000 Hz the result is 55.0
		/// + (-3.632) = 51.368. Callers always receive a clone.
		/// </summary>
		public static Curve DSLv5SpeechSpectrumHundredHz70dBOverall() {
			lock (m_conversionLock) {
				if (_DSLv5SpeechSpectrum100hz == null) {
					var average_speechthird = AverageSpeechForDSL5;
					_DSLv5SpeechSpectrum100hz = new Curve(GetHighResolutionFrequencies);

					foreach (var index in average_speechthird.Keys) {
						// The DSL5 keys 250, 315, 630, 1250 and 3150 are not on the 100 Hz grid,
						// so they are inserted here. The placeholder value is overwritten by the
						// very next statement.
						if (!_DSLv5SpeechSpectrum100hz.ContainsKey(index)) {
							_DSLv5SpeechSpectrum100hz.Add(index, -32767.0);
						}

						_DSLv5SpeechSpectrum100hz[index] = average_speechthird[index];
					}

					// This must run before the removal below. The off-grid DSL5 points serve as
					// anchors for the grid values lying between them.
					_DSLv5SpeechSpectrum100hz.InterpolateMissingUsingLog10();
					//Remove values that would have a problem for conversion
					foreach (var key in _keysToRemoveFromThirdOctave) {
						// Leaves only 100 Hz grid keys, so the bandwidth offsets below line up
						// one-to-one with the curve's frequencies.
						_DSLv5SpeechSpectrum100hz.Remove(key);
					}

					// Offsets are added only where the curve has the key. The table runs to 10000
					// Hz but this curve ends at 8000 Hz, so entries from 8100 Hz upward are
					// skipped.
					var transfer = GetThirdOctaveTo100HzBandwidthConversionTransferFunction();
					foreach (var key in m_thirdOctaveTo100HzBandwidthConversion.Keys) {
						if (_DSLv5SpeechSpectrum100hz.ContainsKey(key)) {
							_DSLv5SpeechSpectrum100hz[key] += transfer[key];
						}
					}
				}
				return _DSLv5SpeechSpectrum100hz.CloneCurve();
			}
		}

		/// <summary>
		/// Accepts only the Byrne type. The cached curve is the 50 dB Byrne table raised by 20 dB,
		/// which gives the 70 dB overall reference. Each call returns a clone, so callers may shift
		/// the result without touching the cache.
		/// </summary>
		public Curve SpeechSpectrumHundredHz70dBOverall(InputStimuliSpectrumType type, IFrequencySetProvider frequencySetProvider) {
			//NOTE: Currently the only Spectrum Available is the Byrne speech spectrum so changes will be
			//required here if the Nabelek 1982 average speech or other average speech is used in the future
			if (type != InputStimuliSpectrumType.Bryne) {
				throw new AudiologyException("We only currently support the Byrne LTASS");
			}
			lock (m_conversionLock) {
				if (_AverageByrneLTASSSpeechSpectrum100hz100pointCurve == null) {
					var byrne = AverageSpeechSpectrum10K100Hz50DbCurve.CloneCurve();
					_AverageByrneLTASSSpeechSpectrum100hz100pointCurve = byrne.AddCurve(20.0);
				}
				return _AverageByrneLTASSSpeechSpectrum100hz100pointCurve.CloneCurve();
			}
		}

		/// <summary>
		/// Adds the narrow-band offset at each frequency present in both curves, skipping entries
		/// equal to -32767.0. The passed curve is changed in place, and that same instance is
		/// returned.
		/// </summary>
		public Curve CorrectSpeechToSinusoid(Curve curve) {
			var speechOffsetsForTargetNarrowChannelcurve = GetSpeechNarrowBand();

			foreach (var frequency in curve) {
				if (speechOffsetsForTargetNarrowChannelcurve.ContainsKey(frequency) &&
					(curve[frequency] != -32767.0)) {
					curve[frequency] += speechOffsetsForTargetNarrowChannelcurve[frequency];
				}
			}

			return curve;
		}

		/// <summary>
		/// On first use it interpolates the narrow-band correction table onto this instance's
		/// audiometric frequency set and stores the result statically. The stored Curve itself is
		/// returned, not a copy.
		/// </summary>
		public Curve GetSpeechNarrowBand() {
			lock (m_speechOffsetsForTargetNarrowChannel_Lock) {
				if (m_speechOffsetsForTargetNarrowChannel.Count <= 0) {
					var high_resolution = Corrections.NarrowBandCorrections.Table;
					// The speech narrow band correction's frequencies don't match exactly the high resolution curve frequencies
					// We need to average or interpolate or snap in order to match frequencies
					var interpolated = SpectralConverter.ConvertFrequencySet(
						high_resolution.Keys.ToArray(),
						high_resolution.Values.ToArray(),
						_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies, ExtendBelowOption.True, ExtendAboveOption.True);
					// Replaces the initial empty placeholder curve with one keyed by the
					// audiometric frequencies. The next statement fills those keys with the
					// interpolated values.
					m_speechOffsetsForTargetNarrowChannel = new Curve(_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies);
					m_speechOffsetsForTargetNarrowChannel.TransferValuesIn(_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies,
						interpolated);
				}
				return m_speechOffsetsForTargetNarrowChannel;
			}
		}

		/// <summary>
		/// Resamples the given curve onto the audiometric frequency set by interpolating and
		/// extending at both ends. It applies no bandwidth offset from the conversion tables, only
		/// the resampling.
		/// </summary>
		public Curve TransferCurveFromThirdOctaveTo100hz(Curve thirdOctaveCurve) {
			var output = new Curve(_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies);
			var interpolateed = SpectralConverter.ConvertFrequencySet(thirdOctaveCurve.Keys.ToArray(), thirdOctaveCurve.Values.ToArray(),
				_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies, ExtendBelowOption.True, ExtendAboveOption.True);
			output.TransferValuesIn(
				_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies, interpolateed);
			return output;
		}

		/// <summary>
		/// Returns Speech for every formula.
		/// </summary>
		public static InputStimulus TargetMatchInputStimulusForFittingFormula(FittingFormula fittingFormula) {
			return InputStimulus.Speech;
		}

		/// <summary>
		/// A fixed 300 Hz floor, independent of any provider or formula.
		/// </summary>
		public static int LowestFrequencyUsedForTargetMatch() {
			return 300;
		}

		/// <summary>
		/// Convert all curves in this list to the high resolution frequencies.  This should only
		/// be used at the end of the process after all calculations have been done.
		/// </summary>
		/// <param name="curves"></param>
		/// <param name="frequencies"></param>
		/// <returns></returns>
		public static Curve[] ConvertTargetsToHighResolution(Curve[] curves, int[] frequencies) {
			// Each element of the caller's array is replaced by its converted curve. The array is
			// modified in place, and that same array is returned.
			for (var i = 0; i < curves.Length; i++) {
				curves[i] = Curve.SpectralConvert(curves[i], frequencies, ExtensionMethod.ConvertToHighRes);
			}
			return curves;
		}

		/// <summary>
		/// Builds a new 100-value noise spectrum and pairs it by position with the provider's
		/// CurveFrequencies, starting at 50.0 and falling gently to 43.3.
		/// </summary>
		public Curve GetDefaultNoiseInputSpectrum() {
			var denoiseSpectrumValues = new[] {
				50.0, 49.0, 48.4, 48.0, 47.7,
				47.4, 47.2, 47.0, 46.8, 46.7,
				46.5, 46.4, 46.3, 46.2, 46.1,
				46.0, 45.9, 45.8, 45.7, 45.7,
				45.6, 45.5, 45.5, 45.4, 45.3,
				45.3, 45.2, 45.2, 45.1, 45.1,
				45.0, 45.0, 44.9, 44.9, 44.9,
				44.8, 44.8, 44.7, 44.7, 44.7,
				44.6, 44.6, 44.6, 44.5, 44.5,
				44.5, 44.4, 44.4, 44.4, 44.3,
				44.3, 44.3, 44.3, 44.2, 44.2,
				44.2, 44.1, 44.1, 44.1, 44.1,
				44.0, 44.0, 44.0, 44.0, 44.0,
				43.9, 43.9, 43.9, 43.9, 43.8,
				43.8, 43.8, 43.8, 43.8, 43.7,
				43.7, 43.7, 43.7, 43.7, 43.7,
				43.6, 43.6, 43.6, 43.6, 43.6,
				43.6, 43.5, 43.5, 43.5, 43.5,
				43.5, 43.5, 43.4, 43.4, 43.4,
				43.4, 43.4, 43.4, 43.3, 43.3
			};

			return new Curve(_frequencySetProvider.CurveFrequencies, denoiseSpectrumValues);
		}

		/// <summary>
		/// Uses the same 100 base values as the default noise spectrum, with an offset added to
		/// each entry. The first two entries get +37.7, the third +39.3, the fourth +40.9 and every
		/// later one +42.0. For example, the first value is 50.0 + 37.7 = 87.7.
		/// </summary>
		public Curve GetDirectionalWindNoiseNoiseInputSpectrum() {
			var directionalWindSpectrumValues = new[] {
				50.0 + 37.7, 49.0 + 37.7, 48.4 + 39.3,
				48.0 + 40.9, 47.7 + 42.0, 47.4 + 42.0,
				47.2 + 42.0, 47.0 + 42.0, 46.8 + 42.0,
				46.7 + 42.0, 46.5 + 42.0, 46.4 + 42.0,
				46.3 + 42.0, 46.2 + 42.0, 46.1 + 42.0,
				46.0 + 42.0, 45.9 + 42.0, 45.8 + 42.0,
				45.7 + 42.0, 45.7 + 42.0, 45.6 + 42.0,
				45.5 + 42.0, 45.5 + 42.0, 45.4 + 42.0,
				45.3 + 42.0, 45.3 + 42.0, 45.2 + 42.0,
				45.2 + 42.0, 45.1 + 42.0, 45.1 + 42.0,
				45.0 + 42.0, 45.0 + 42.0, 44.9 + 42.0,
				44.9 + 42.0, 44.9 + 42.0, 44.8 + 42.0,
				44.8 + 42.0, 44.7 + 42.0, 44.7 + 42.0,
				44.7 + 42.0, 44.6 + 42.0, 44.6 + 42.0,
				44.6 + 42.0, 44.5 + 42.0, 44.5 + 42.0,
				44.5 + 42.0, 44.4 + 42.0, 44.4 + 42.0,
				44.4 + 42.0, 44.3 + 42.0, 44.3 + 42.0,
				44.3 + 42.0, 44.3 + 42.0, 44.2 + 42.0,
				44.2 + 42.0, 44.2 + 42.0, 44.1 + 42.0,
				44.1 + 42.0, 44.1 + 42.0, 44.1 + 42.0,
				44.0 + 42.0, 44.0 + 42.0, 44.0 + 42.0,
				44.0 + 42.0, 44.0 + 42.0, 43.9 + 42.0,
				43.9 + 42.0, 43.9 + 42.0, 43.9 + 42.0,
				43.8 + 42.0, 43.8 + 42.0, 43.8 + 42.0,
				43.8 + 42.0, 43.8 + 42.0, 43.7 + 42.0,
				43.7 + 42.0, 43.7 + 42.0, 43.7 + 42.0,
				43.7 + 42.0, 43.7 + 42.0, 43.6 + 42.0,
				43.6 + 42.0, 43.6 + 42.0, 43.6 + 42.0,
				43.6 + 42.0, 43.6 + 42.0, 43.5 + 42.0,
				43.5 + 42.0, 43.5 + 42.0, 43.5 + 42.0,
				43.5 + 42.0, 43.5 + 42.0, 43.4 + 42.0,
				43.4 + 42.0, 43.4 + 42.0, 43.4 + 42.0,
				43.4 + 42.0, 43.4 + 42.0, 43.3 + 42.0,
				43.3 + 42.0
			};

			return new Curve(_frequencySetProvider.CurveFrequencies, directionalWindSpectrumValues);
		}

		/// <summary>
		/// Takes a clone of the 70 dB third-octave speech spectrum and shifts it by (inputLevel -
		/// 70). For example, inputLevel 50 lowers every band by 20 dB.
		/// </summary>
		internal Curve GetLTASSIn3rdOctaveFrom100Hz(int inputLevel, IFrequencySetProvider frequencySetProvider) {
			var speech = SpeechSpectrum3rdOctave70dBOverall(frequencySetProvider);
			speech = speech.AddCurve(inputLevel - 70);
			return speech;
		}

		/// <summary>
		/// Static cache of the Byrne speech spectrum converted to third-octave levels at 70 dB
		/// overall. It is filled once under m_conversionLock.
		/// </summary>
		private static Curve _speechSpectrum3rdOctaveCurve = null;

		/// <summary>
		/// On first use it takes the 70 dB Byrne 100 Hz spectrum, resamples the reverse offset
		/// table onto its keys and combines the two. At 1000 Hz, for example, +3.632 dB is applied.
		/// It returns a clone, so callers cannot alter the cache.
		/// </summary>
		private Curve SpeechSpectrum3rdOctave70dBOverall(IFrequencySetProvider frequencySetProvider) {
			lock (m_conversionLock) {
				if (_speechSpectrum3rdOctaveCurve == null) {
					var speechSpectrumHundredHz70DBOverall = SpeechSpectrumHundredHz70dBOverall(InputStimuliSpectrumType.Bryne,
						frequencySetProvider);
					var things = Get100HzToThirdOctaveBandwidthConversionTransferFunction();
					var thisA =
						Curve.SpectralConvert(things, speechSpectrumHundredHz70DBOverall.Keys.ToArray());
					_speechSpectrum3rdOctaveCurve = speechSpectrumHundredHz70DBOverall.AddCurve(thisA);
				}
				return _speechSpectrum3rdOctaveCurve.CloneCurve();
			}
		}

		/// <summary>
		/// Adds exactly 100 entries, from 100 Hz to 10000 Hz in 100 Hz steps, giving each frequency
		/// its dB offset for the third-octave-to-100 Hz direction. Callers invoke it only while the
		/// table is empty, because filling it twice would add the same keys again.
		/// </summary>
		private static void SetThirdOctaveTo100HzBandwidthConversionData() {
			lock (m_conversionLock) {
				m_thirdOctaveTo100HzBandwidthConversion.Add(100, 6.368);
				m_thirdOctaveTo100HzBandwidthConversion.Add(200, 3.368);
				m_thirdOctaveTo100HzBandwidthConversion.Add(300, 1.499);
				m_thirdOctaveTo100HzBandwidthConversion.Add(400, 0.368);
				m_thirdOctaveTo100HzBandwidthConversion.Add(500, -0.632);
				m_thirdOctaveTo100HzBandwidthConversion.Add(600, -1.401);
				m_thirdOctaveTo100HzBandwidthConversion.Add(700, -2.044);
				m_thirdOctaveTo100HzBandwidthConversion.Add(800, -2.632);
				m_thirdOctaveTo100HzBandwidthConversion.Add(900, -3.132);
				m_thirdOctaveTo100HzBandwidthConversion.Add(1000, -3.632);
				m_thirdOctaveTo100HzBandwidthConversion.Add(1100, -4.032);
				m_thirdOctaveTo100HzBandwidthConversion.Add(1200, -4.432);
				m_thirdOctaveTo100HzBandwidthConversion.Add(1300, -4.775);
				m_thirdOctaveTo100HzBandwidthConversion.Add(1400, -5.060);
				m_thirdOctaveTo100HzBandwidthConversion.Add(1500, -5.346);
				m_thirdOctaveTo100HzBandwidthConversion.Add(1600, -5.632);
				m_thirdOctaveTo100HzBandwidthConversion.Add(1700, -5.882);
				m_thirdOctaveTo100HzBandwidthConversion.Add(1800, -6.132);
				m_thirdOctaveTo100HzBandwidthConversion.Add(1900, -6.382);
				m_thirdOctaveTo100HzBandwidthConversion.Add(2000, -6.632);
				m_thirdOctaveTo100HzBandwidthConversion.Add(2100, -6.832);
				m_thirdOctaveTo100HzBandwidthConversion.Add(2200, -7.032);
				m_thirdOctaveTo100HzBandwidthConversion.Add(2300, -7.232);
				m_thirdOctaveTo100HzBandwidthConversion.Add(2400, -7.432);
				m_thirdOctaveTo100HzBandwidthConversion.Add(2500, -7.632);
				m_thirdOctaveTo100HzBandwidthConversion.Add(2600, -7.786);
				m_thirdOctaveTo100HzBandwidthConversion.Add(2700, -7.939);
				m_thirdOctaveTo100HzBandwidthConversion.Add(2800, -8.093);
				m_thirdOctaveTo100HzBandwidthConversion.Add(2900, -8.247);
				m_thirdOctaveTo100HzBandwidthConversion.Add(3000, -8.401);
				m_thirdOctaveTo100HzBandwidthConversion.Add(3100, -8.555);
				m_thirdOctaveTo100HzBandwidthConversion.Add(3200, -8.691);
				m_thirdOctaveTo100HzBandwidthConversion.Add(3300, -8.808);
				m_thirdOctaveTo100HzBandwidthConversion.Add(3400, -8.926);
				m_thirdOctaveTo100HzBandwidthConversion.Add(3500, -9.044);
				m_thirdOctaveTo100HzBandwidthConversion.Add(3600, -9.161);
				m_thirdOctaveTo100HzBandwidthConversion.Add(3700, -9.279);
				m_thirdOctaveTo100HzBandwidthConversion.Add(3800, -9.340);
				m_thirdOctaveTo100HzBandwidthConversion.Add(3900, -9.514);
				m_thirdOctaveTo100HzBandwidthConversion.Add(4000, -9.632);
				m_thirdOctaveTo100HzBandwidthConversion.Add(4100, -9.732);
				m_thirdOctaveTo100HzBandwidthConversion.Add(4200, -9.832);
				m_thirdOctaveTo100HzBandwidthConversion.Add(4300, -9.932);
				m_thirdOctaveTo100HzBandwidthConversion.Add(4400, -10.032);
				m_thirdOctaveTo100HzBandwidthConversion.Add(4500, -10.132);
				m_thirdOctaveTo100HzBandwidthConversion.Add(4600, -10.232);
				m_thirdOctaveTo100HzBandwidthConversion.Add(4700, -10.332);
				m_thirdOctaveTo100HzBandwidthConversion.Add(4800, -10.432);
				m_thirdOctaveTo100HzBandwidthConversion.Add(4900, -10.532);
				m_thirdOctaveTo100HzBandwidthConversion.Add(5000, -10.632);
				m_thirdOctaveTo100HzBandwidthConversion.Add(5100, -10.709);
				m_thirdOctaveTo100HzBandwidthConversion.Add(5200, -10.786);
				m_thirdOctaveTo100HzBandwidthConversion.Add(5300, -10.862);
				m_thirdOctaveTo100HzBandwidthConversion.Add(5400, -10.939);
				m_thirdOctaveTo100HzBandwidthConversion.Add(5500, -11.016);
				m_thirdOctaveTo100HzBandwidthConversion.Add(5600, -11.093);
				m_thirdOctaveTo100HzBandwidthConversion.Add(5700, -11.170);
				m_thirdOctaveTo100HzBandwidthConversion.Add(5800, -11.247);
				m_thirdOctaveTo100HzBandwidthConversion.Add(5900, -11.324);
				m_thirdOctaveTo100HzBandwidthConversion.Add(6000, -11.401);
				m_thirdOctaveTo100HzBandwidthConversion.Add(6100, -11.478);
				m_thirdOctaveTo100HzBandwidthConversion.Add(6200, -11.555);
				m_thirdOctaveTo100HzBandwidthConversion.Add(6300, -11.632);
				m_thirdOctaveTo100HzBandwidthConversion.Add(6400, -11.691);
				m_thirdOctaveTo100HzBandwidthConversion.Add(6500, -11.749);
				m_thirdOctaveTo100HzBandwidthConversion.Add(6600, -11.808);
				m_thirdOctaveTo100HzBandwidthConversion.Add(6700, -11.867);
				m_thirdOctaveTo100HzBandwidthConversion.Add(6800, -11.926);
				m_thirdOctaveTo100HzBandwidthConversion.Add(6900, -11.985);
				m_thirdOctaveTo100HzBandwidthConversion.Add(7000, -12.044);
				m_thirdOctaveTo100HzBandwidthConversion.Add(7100, -12.102);
				m_thirdOctaveTo100HzBandwidthConversion.Add(7200, -12.161);
				m_thirdOctaveTo100HzBandwidthConversion.Add(7300, -12.220);
				m_thirdOctaveTo100HzBandwidthConversion.Add(7400, -12.279);
				m_thirdOctaveTo100HzBandwidthConversion.Add(7500, -12.338);
				m_thirdOctaveTo100HzBandwidthConversion.Add(7600, -12.396);
				m_thirdOctaveTo100HzBandwidthConversion.Add(7700, -12.455);
				m_thirdOctaveTo100HzBandwidthConversion.Add(7800, -12.514);
				m_thirdOctaveTo100HzBandwidthConversion.Add(7900, -12.573);
				m_thirdOctaveTo100HzBandwidthConversion.Add(8000, -12.632);
				m_thirdOctaveTo100HzBandwidthConversion.Add(8100, -12.68944988);
				m_thirdOctaveTo100HzBandwidthConversion.Add(8200, -12.7426395);
				m_thirdOctaveTo100HzBandwidthConversion.Add(8300, -12.79518439);
				m_thirdOctaveTo100HzBandwidthConversion.Add(8400, -12.84709998);
				m_thirdOctaveTo100HzBandwidthConversion.Add(8500, -12.89840117);
				m_thirdOctaveTo100HzBandwidthConversion.Add(8600, -12.94910233);
				m_thirdOctaveTo100HzBandwidthConversion.Add(8700, -12.99921734);
				m_thirdOctaveTo100HzBandwidthConversion.Add(8800, -13.04875960);
				m_thirdOctaveTo100HzBandwidthConversion.Add(8900, -13.09774204);
				m_thirdOctaveTo100HzBandwidthConversion.Add(9000, -13.14617718);
				m_thirdOctaveTo100HzBandwidthConversion.Add(9100, -13.19407711);
				m_thirdOctaveTo100HzBandwidthConversion.Add(9200, -13.24145354);
				m_thirdOctaveTo100HzBandwidthConversion.Add(9300, -13.28831778);
				m_thirdOctaveTo100HzBandwidthConversion.Add(9400, -13.33468079);
				m_thirdOctaveTo100HzBandwidthConversion.Add(9500, -13.38055318);
				m_thirdOctaveTo100HzBandwidthConversion.Add(9600, -13.42594521);
				m_thirdOctaveTo100HzBandwidthConversion.Add(9700, -13.47086686);
				m_thirdOctaveTo100HzBandwidthConversion.Add(9800, -13.51532776);
				m_thirdOctaveTo100HzBandwidthConversion.Add(9900, -13.55933728);
				m_thirdOctaveTo100HzBandwidthConversion.Add(10000, -13.60290448);
			}
		}

		/// <summary>
		/// Returns a new array of 80 frequencies, 100 to 8000 Hz in 100 Hz steps. It is the grid on
		/// which the DSL v5 100 Hz spectrum is built.
		/// </summary>
		private static int[] GetHighResolutionFrequencies {
			get {
				var targetCurveFrequencies = new[] {
					100, 200, 300, 400, 500, 600, 700, 800,
					900, 1000, 1100, 1200, 1300, 1400, 1500,
					1600, 1700, 1800, 1900, 2000, 2100, 2200,
					2300, 2400, 2500, 2600, 2700, 2800, 2900,
					3000, 3100, 3200, 3300, 3400, 3500, 3600,
					3700, 3800, 3900, 4000, 4100, 4200, 4300,
					4400, 4500, 4600, 4700, 4800, 4900, 5000,
					5100, 5200, 5300, 5400, 5500, 5600, 5700,
					5800, 5900, 6000, 6100, 6200, 6300, 6400,
					6500, 6600, 6700, 6800, 6900, 7000, 7100,
					7200, 7300, 7400, 7500, 7600, 7700, 7800,
					7900, 8000
				};
				return targetCurveFrequencies;
			}
		}
	}
}
