/*
 * Converts between the instrument's stimulus shapes (pure-tone arrays, Broadband16/24/80/100
 * stimuli, SortedList<int, double> and ModelElement arrays) using integer frequency as the shared
 * key. To flatten a stimulus, each band's or tone's Frequency() is paired with its value. To
 * rebuild one, each key is mapped back to a band position through Broadband() or Broadband100(),
 * and the value is written into a freshly constructed stimulus. Pure-tone extraction keeps keys
 * that pass Is100HzFrequency and can report the rejected keys, in the same int[] form the
 * extraFrequencies overloads take. The 16→80 and 24→100 conversions place the coarse values,
 * interpolate the gaps linearly and can add a level correction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common {
    /// <summary>
    /// Class ConversionExtensions.
    /// </summary>
    public static class ConversionExtensions {
        /// <summary>
        /// To the model element.
        /// </summary>
        /// <param name="puretoneValues">The puretone values.</param>
        /// <returns>IEnumerable&lt;ModelElement&gt;.</returns>
        public static IEnumerable<ModelElement> ToModelElement(this IEnumerable<PuretoneStimulus> puretoneValues) {
            // This is an iterator method, so nothing runs until the result is enumerated. A null
            // sequence therefore fails on the first MoveNext, not at the call. The source is
            // re-read on every enumeration.
            foreach (var value in puretoneValues)
                yield return new ModelElement(value.Tone.Frequency(), value.Value);
        }

        /// <summary>
        /// To the model element array.
        /// </summary>
        /// <param name="puretoneValues">The puretone values.</param>
        /// <returns>ModelElement[].</returns>
        public static ModelElement[] ToModelElementArray(this PuretoneStimulus[] puretoneValues) {
            // Each output slot i takes the tone frequency as Key and the stimulus value as Value,
            // keeping input order. An empty input yields an empty array.
            var modelElements = new ModelElement[puretoneValues.Length];
            for (var i = 0; i < puretoneValues.Length; i++) {
                modelElements[i].Key = puretoneValues[i].Tone.Frequency();
                modelElements[i].Value = puretoneValues[i].Value;
            }

            return modelElements;
        }

        /// <summary>
        /// To the model element array.
        /// </summary>
        /// <param name="puretoneValues">The puretone values.</param>
        /// <param name="extraFrequencies">The extra frequencies.</param>
        /// <returns>ModelElement[].</returns>
        public static ModelElement[] ToModelElementArray(this PuretoneStimulus[] puretoneValues, int[] extraFrequencies) {
            // A null extraFrequencies counts as length zero, so null and an empty array take the
            // same path below.
            var extraFrequenciesLen = extraFrequencies?.Length ?? 0;
            var frequencies = new int[puretoneValues.Length];
            var data = new double[puretoneValues.Length];

            // The original tones are split into parallel frequency and value arrays. These are
            // kept in input order and passed unsorted as the source set for the conversion call.
            for (var i = 0; i < puretoneValues.Length; i++) {
                var value = puretoneValues[i].Tone.Frequency();
                frequencies[i] = value;
                data[i] = puretoneValues[i].Value;
            }
            // The extra keys and the original frequencies are merged and sorted into one target
            // set. A duplicate frequency appears twice. Example: tones at 1000 and 2000 with
            // extras {1500} give targets {1000, 1500, 2000}.
            if (extraFrequenciesLen > 0 && extraFrequencies != null) {
                var allFrequencies = new int[puretoneValues.Length + extraFrequenciesLen ];
                frequencies.CopyTo(allFrequencies, 0);
                extraFrequencies.CopyTo(allFrequencies, frequencies.Length);
                Array.Sort(allFrequencies);
                // The original frequency/value pairs are the source, allFrequencies is the target,
                // and Linear is passed for both extension arguments. The returned values are read
                // by position, so values[i] is paired with allFrequencies[i].
                var values = Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(frequencies, data, allFrequencies, ExtensionMethod.Linear, ExtensionMethod.Linear);
                var modelElements = new ModelElement[allFrequencies.Length];
                for (var i = 0; i < modelElements.Length; i++) {
                    modelElements[i].Key = allFrequencies[i];
                    modelElements[i].Value = values[i];
                }
                return modelElements;
            } else {
                // This branch is reached only when extraFrequenciesLen is 0, because a positive
                // length already implies a non-null array. The array size therefore equals
                // puretoneValues.Length, and the result matches the single-argument overload.
                var modelElements = new ModelElement[puretoneValues.Length + extraFrequenciesLen];
                for (var i = 0; i < modelElements.Length; i++) {
                    modelElements[i].Key = puretoneValues[i].Tone.Frequency();
                    modelElements[i].Value = puretoneValues[i].Value;
                }
                return modelElements;
            }
        }

        /// <summary>
        /// To the model element.
        /// </summary>
        /// <param name="puretoneValues">The puretone values.</param>
        /// <returns>IEnumerable&lt;ModelElement&gt;.</returns>
        public static IEnumerable<ModelElement> ToModelElement(this IEnumerable<PuretoneTo10KHzStimulus> puretoneValues) {
            // The Select projection is also deferred and re-evaluated on each enumeration, unlike
            // the array overloads below.
            return puretoneValues.Select(value => new ModelElement(value.Tone.Frequency(), value.Value));
        }

        /// <summary>
        /// To the model element array.
        /// </summary>
        /// <param name="puretoneValues">The puretone values.</param>
        /// <returns>ModelElement[].</returns>
        public static ModelElement[] ToModelElementArray(this PuretoneTo10KHzStimulus[] puretoneValues) {
            var modelElements = new ModelElement[puretoneValues.Length];
            for (var i = 0; i < puretoneValues.Length; i++) {
                modelElements[i].Key = puretoneValues[i].Tone.Frequency();
                modelElements[i].Value = puretoneValues[i].Value;
            }

            return modelElements;
        }

        /// <summary>
        /// To the model element array.
        /// </summary>
        /// <param name="puretoneValues">The puretone values.</param>
        /// <param name="extraFrequencies">The extra frequencies.</param>
        /// <returns>ModelElement[].</returns>
        public static ModelElement[] ToModelElementArray(this PuretoneTo10KHzStimulus[] puretoneValues, int[] extraFrequencies) {
            // The logic matches the PuretoneStimulus overload above, applied to
            // PuretoneTo10KHzStimulus tones. A null extraFrequencies is again treated as empty.
            var extraFrequenciesLen = extraFrequencies?.Length ?? 0;
            var frequencies = new int[puretoneValues.Length];
            var data = new double[puretoneValues.Length];

            for (var i = 0; i < puretoneValues.Length; i++) {
                var value = puretoneValues[i].Tone.Frequency();
                frequencies[i] = value;
                data[i] = puretoneValues[i].Value;
            }
            // A positive length already guarantees a non-null array, so the null test adds no
            // further case. When extras exist, the original and extra frequencies are merged and
            // sorted, and values are requested at every merged frequency.
            if (extraFrequenciesLen > 0 && extraFrequencies != null) {
                var allFrequencies = new int[puretoneValues.Length + extraFrequenciesLen ];
                frequencies.CopyTo(allFrequencies, 0);
                extraFrequencies.CopyTo(allFrequencies, frequencies.Length);
                Array.Sort(allFrequencies);
                var values = Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(frequencies, data, allFrequencies, ExtensionMethod.Linear, ExtensionMethod.Linear);
                var modelElements = new ModelElement[allFrequencies.Length];
                for (var i = 0; i < modelElements.Length; i++) {
                    modelElements[i].Key = allFrequencies[i];
                    modelElements[i].Value = values[i];
                }
                return modelElements;
            } else {
                // Here extraFrequenciesLen is always 0, so the loop stays within puretoneValues.
                var modelElements = new ModelElement[puretoneValues.Length + extraFrequenciesLen];
                for (var i = 0; i < modelElements.Length; i++) {
                    modelElements[i].Key = puretoneValues[i].Tone.Frequency();
                    modelElements[i].Value = puretoneValues[i].Value;
                }
                return modelElements;
            }
        }

        // =================================
        // Getting Broadband80Stimulus from the return of ModelElements
        // =================================

        /// <summary>
        /// To the broadband80 stimulus.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Broadband80Stimulus.</returns>
        public static Broadband80Stimulus ToBroadband80Stimulus(this ModelElement[] input) {
            // A parameterless Broadband80Stimulus starts with every value at zero, so bins that no
            // key maps to stay 0. Each Key is turned into a bin position by Broadband() and cast
            // to int. If two keys land in the same bin, the later element in array order
            // overwrites the earlier one.
            var broadband80 = new Broadband80Stimulus();
            var data = broadband80.Data;
            for (var i = 0; i < input.Length; i++)
                data[(int)input[i].Key.Broadband()] = (float) input[i].Value;
            return broadband80;
        }

        /// <summary>
        /// To the broadband80 stimulus.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Broadband80Stimulus.</returns>
        public static Broadband80Stimulus ToBroadband80Stimulus(this SortedList<int, double> input) {
            var broadband80 = new Broadband80Stimulus();
            var data = broadband80.Data;
            // A SortedList enumerates in ascending key order. When several keys map to one bin,
            // the value of the highest such key is the one kept. Values are narrowed from double
            // to float.
            foreach (var kvp in input)
                data[(int)kvp.Key.Broadband()] = (float) kvp.Value;
            return broadband80;
        }

        /// <summary>
        /// To the broadband100 stimulus.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Broadband100Stimulus.</returns>
        public static Broadband100Stimulus ToBroadband100Stimulus(this ModelElement[] input) {
            // The same placement as ToBroadband80Stimulus, but through Broadband100() into the
            // 100-band data. A later element overwrites an earlier one that maps to the same bin.
            var broadband100 = new Broadband100Stimulus();
            var data = broadband100.Data;
            for (var i = 0; i < input.Length; i++)
                data[(int)input[i].Key.Broadband100()] = (float) input[i].Value;
            return broadband100;
        }

        /// <summary>
        /// To the broadband100 stimulus.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Broadband100Stimulus.</returns>
        public static Broadband100Stimulus ToBroadband100Stimulus(this SortedList<int, double> input) {
            var broadband100 = new Broadband100Stimulus();
            var data = broadband100.Data;
            foreach (var kvp in input)
                data[(int)kvp.Key.Broadband100()] = (float) kvp.Value;
            return broadband100;
        }

        /// <summary>
        /// Channel Freqencies for 16 Broadband
        /// </summary>
        private static readonly IList<int> ChannelFrequencies16 = new List<int>(Enumerator<Broadband16>.Values.Select(value => value.Frequency()));

        /// <summary>
        /// Channel Frequencies for 24 Broadband
        /// </summary>
        private static readonly IList<int> ChannelFrequencies24 = new List<int>(Enumerator<Broadband24>.Values.Select(value => value.Frequency()));

        /// <summary>
        /// To the broadband16 stimulus.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Broadband16Stimulus.</returns>
        public static Broadband16Stimulus ToBroadband16Stimulus(this SortedList<int, double> input) {
            // Positions come from Broadband() on the key, the same mapping used for the 80-band
            // conversion, and index the 16-band Data array.
            var broadband16 = new Broadband16Stimulus();
            var data = broadband16.Data;
            foreach (var kvp in input)
                data[(int)kvp.Key.Broadband()] = (float) kvp.Value;
            return broadband16;
        }

        /// <summary>
        /// To the broadband24 stimulus.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Broadband24Stimulus.</returns>
        public static Broadband24Stimulus ToBroadband24Stimulus(this SortedList<int, double> input) {
            // As with the 16-band version, Broadband() on each key chooses the slot in the 24-band
            // Data.
            var broadband24 = new Broadband24Stimulus();
            var data = broadband24.Data;
            foreach (var kvp in input)
                data[(int)kvp.Key.Broadband()] = (float) kvp.Value;
            return broadband24;
        }
        /// <summary>
        /// To the model element array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>ModelElement[].</returns>
        public static ModelElement[] ToModelElementArray(this SortedList<int, double> input) {
            // The output follows the SortedList's ascending key order, so the array comes out
            // sorted by frequency.
            var modelElement = new ModelElement[input.Count];
            var cnt = 0;
            foreach (var element in input) {
                modelElement[cnt].Key = element.Key;
                modelElement[cnt].Value = element.Value;
                cnt++;
            }

            return modelElement;
        }

        /// <summary>
        /// To the sorted list.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>SortedList&lt;System.Int32, System.Double&gt;.</returns>
        public static SortedList<int, double> ToSortedList(this ModelElement[] input) {
            // SortedList.Add throws ArgumentException on a repeated key. An input with two
            // elements of the same frequency fails rather than keeping either value.
            var result = new SortedList<int, double>();
            for (var i = 0 ; i < input.Length ; i++)
            {
                result.Add(input[i].Key, input[i].Value);
            }
            return result;
        }
        /// <summary>
        /// To the model element array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="requestedFrequencies">The requested frequencies.</param>
        /// <returns>ModelElement[].</returns>
        public static ModelElement[] ToModelElementArray(this Broadband80Stimulus input, ModelElement[] requestedFrequencies = null) {
            ModelElement[] modelElement;
            float[] data;
            int cnt;
            // Without requested frequencies, every Broadband80 bin is emitted in enum order, with
            // its Frequency() as Key and its stored value as Value.
            if (requestedFrequencies == null) {
                modelElement = new ModelElement[Enumerator<Broadband80>.Length];
                data = input.Data;
                for (cnt = 0; cnt < Enumerator<Broadband80>.Length; cnt++) {
                    modelElement[cnt].Key = ((Broadband80) cnt).Frequency();
                    modelElement[cnt].Value = data[cnt];
                }

                return modelElement;
            } else {
                // With requested frequencies, only their Keys are used and their Values are
                // ignored. Each output takes the stimulus value of the bin that Key.Broadband()
                // maps that frequency to, so several requested keys can read the same bin.
                var returnElement = new ModelElement[requestedFrequencies.Length];
                for (var i = 0; i < requestedFrequencies.Length; i++) {
                    returnElement[i].Key = requestedFrequencies[i].Key;
                    returnElement[i].Value = input[(int)returnElement[i].Key.Broadband()];
                }
                return returnElement;
            }
              
        }

        /// <summary>
        /// To the model element array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="requestedFrequencies">The requested frequencies.</param>
        /// <returns>ModelElement[].</returns>
        public static ModelElement[] ToModelElementArray(this Broadband100Stimulus input, ModelElement[] requestedFrequencies = null) {
            ModelElement[] modelElement;
            float[] data;
            int cnt;
            // This is the Broadband100 counterpart of the method above. A null request lists all
            // bins; otherwise each requested Key is looked up through Broadband100().
            if (requestedFrequencies == null) {
                modelElement = new ModelElement[Enumerator<Broadband100>.Length];
                data = input.Data;
                for (cnt = 0; cnt < Enumerator<Broadband100>.Length; cnt++) {
                    modelElement[cnt].Key = ((Broadband100) cnt).Frequency();
                    modelElement[cnt].Value = data[cnt];
                }

                return modelElement;
            } else {
                var returnElement = new ModelElement[requestedFrequencies.Length];
                for (var i = 0; i < requestedFrequencies.Length; i++) {
                    returnElement[i].Key = requestedFrequencies[i].Key;
                    returnElement[i].Value = input[(int)returnElement[i].Key.Broadband100()];
                }
                return returnElement;
            }               
        }

        /// <summary>
        /// To the model element array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>ModelElement[].</returns>
        public static ModelElement[] ToModelElementArray(this Broadband16Stimulus input) {
            // Every Broadband16 bin is emitted in enum order. There is no requested-frequency
            // option for this shape.
            var modelElement = new ModelElement[Enumerator<Broadband16>.Length];
            var data = input.Data;
            for (var cnt = 0; cnt < Enumerator<Broadband16>.Length; cnt++) {
                modelElement[cnt].Key = ((Broadband16) cnt).Frequency();
                modelElement[cnt].Value = data[cnt];
            }

            return modelElement;
        }

        /// <summary>
        /// To the model element array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>ModelElement[].</returns>
        public static ModelElement[] ToModelElementArray(this Broadband24Stimulus input) {
            // Every Broadband24 bin is emitted in enum order, with its Frequency() from the
            // Broadband24 table.
            var modelElement = new ModelElement[Enumerator<Broadband24>.Length];
            var data = input.Data;
            for (var cnt = 0; cnt < Enumerator<Broadband24>.Length; cnt++) {
                modelElement[cnt].Key = ((Broadband24) cnt).Frequency();
                modelElement[cnt].Value = data[cnt];
            }

            return modelElement;
        }
        /// <summary>
        /// To the model element array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>ModelElement[].</returns>
        public static ModelElement[] ToModelElementArray(this PuretoneStimulus input) {
            // A single tone becomes a one-element array, so it can feed the same array-based paths
            // as the multi-tone overloads.
            return new[]{new ModelElement(input.Tone.Frequency(), input.Value)};
        }

        /// <summary>
        /// To the model element array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>ModelElement[].</returns>
        public static ModelElement[] ToModelElementArray(this PuretoneTo10KHzStimulus input) {
            return new[]{new ModelElement(input.Tone.Frequency(), input.Value)};
        }

        /// <summary>
        /// To the puretone stimulus array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>PuretoneStimulus[].</returns>
        public static PuretoneStimulus[] ToPuretoneStimulusArray(this ModelElement[] input) {
            // Elements whose Key fails Is100HzFrequency are dropped silently. Use the ref overload
            // below to learn which keys were dropped. Values are narrowed from double to float.
            var result = new List<PuretoneStimulus>();
            foreach (var element in input) {
                if (element.Key.Is100HzFrequency()) {
                    result.Add(new PuretoneStimulus(element.Key.PureTone(), (float) element.Value));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// To the puretone to10 khz stimulus array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>PuretoneTo10KHzStimulus[].</returns>
        public static PuretoneTo10KHzStimulus[] ToPuretoneTo10KHzStimulusArray(this ModelElement[] input) {
            // The same filter as ToPuretoneStimulusArray, converting accepted keys with
            // PureToneTo10KHz().
            var result = new List<PuretoneTo10KHzStimulus>();
            foreach (var element in input) {
                if (element.Key.Is100HzFrequency()) {
                    result.Add(new PuretoneTo10KHzStimulus(element.Key.PureToneTo10KHz(), (float) element.Value));
                }
            }
            return result.ToArray();
        }


        /// <summary>
        /// To the puretone stimulus array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="strippedFrequencies">The stripped frequencies.</param>
        /// <returns>PuretoneStimulus[].</returns>
        public static PuretoneStimulus[] ToPuretoneStimulusArray(this ModelElement[] input, ref int[] strippedFrequencies) {
            // The incoming value of strippedFrequencies is never read; it is always overwritten.
            // It is ref only in signature, so callers must still initialise it.
            var nonHertzValues = new List<int>();
            var result = new List<PuretoneStimulus>();

            foreach (var element in input) {
                if (!element.Key.Is100HzFrequency()) {
                    nonHertzValues.Add(element.Key);
                } else {
                    result.Add(new PuretoneStimulus(element.Key.PureTone(), (float) element.Value));
                }
            }
            // The result is null when every key was accepted, otherwise the rejected keys in input
            // order. This null-or-values shape can be passed straight to the extraFrequencies
            // parameter of ToModelElementArray, which treats null as no extras.
            strippedFrequencies = nonHertzValues.Count == 0 ? null : nonHertzValues.ToArray();
            return result.ToArray();

        }

        /// <summary>
        /// To the puretone to10 khz stimulus array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="strippedFrequencies">The stripped frequencies.</param>
        /// <returns>PuretoneTo10KHzStimulus[].</returns>
        public static PuretoneTo10KHzStimulus[] ToPuretoneTo10KHzStimulusArray(this ModelElement[] input, ref int[] strippedFrequencies) {
            // This mirrors the PuretoneStimulus version. Rejected keys are collected, and accepted
            // ones become PuretoneTo10KHzStimulus entries.
            var nonHertzValues = new List<int>();
            var result = new List<PuretoneTo10KHzStimulus>();

            foreach (var element in input) {
                if (!element.Key.Is100HzFrequency()) {
                    nonHertzValues.Add(element.Key);
                } else {
                    result.Add(new PuretoneTo10KHzStimulus(element.Key.PureToneTo10KHz(), (float) element.Value));
                }
            }
            // As above, the result is null when nothing was rejected, so a caller can tell "no
            // extras" apart from an empty array.
            strippedFrequencies = nonHertzValues.Count == 0 ? null : nonHertzValues.ToArray();
            return result.ToArray();

        }

        /// <summary>
        /// To the sorted list.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>SortedList&lt;System.Int32, System.Double&gt;.</returns>
        public static SortedList<int, double> ToSortedList(this Broadband80Stimulus input) {
            // One entry is added per Broadband80 value, keyed by its Frequency(). If two band
            // values shared a frequency, Add would throw ArgumentException.
            var result = new SortedList<int, double>();
            var data = input.Data;
            foreach (var value in Enumerator<Broadband80>.Values) {
                result.Add(value.Frequency(), data[(int)value]);
            }
            return result;
        }

        /// <summary>
        /// To the sorted list.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>SortedList&lt;System.Int32, System.Double&gt;.</returns>
        public static SortedList<int, double> ToSortedList(this Broadband16Stimulus input) {
            // The same as the 80-band version. The SortedList reorders entries by frequency
            // regardless of enum order.
            var result = new SortedList<int, double>();
            var data = input.Data;
            foreach (var value in Enumerator<Broadband16>.Values) {
                result.Add(value.Frequency(), data[(int)value]);
            }
            return result;
        }

        /// <summary>
        /// To the sorted list.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>SortedList&lt;System.Int32, System.Double&gt;.</returns>
        public static SortedList<int, double> ToSortedList(this PuretoneStimulus[] input) {
            // Two tones with the same Frequency() make Add throw, so each tone frequency may occur
            // at most once in the input.
            var result = new SortedList<int, double>();
            foreach (var element in input)
                result.Add(element.Tone.Frequency(), element.Value);
            return result;
        }

        /// <summary>
        /// Converts a BroadbandData16 into BroadbandData80
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        public static Broadband80Stimulus ToBroadband80(this Broadband16Stimulus input, bool correct = true) {
            // The first and last enumerated Broadband16 values set the edges. Every 80-band bin
            // whose frequency lies outside their frequencies is filled by copying the nearest edge
            // value, a flat hold.
            var minFrequency = Enumerator<Broadband16>.Values.First();
            var maxFrequency = Enumerator<Broadband16>.Values.Last();

            var data16 = input.Data;

            var result = new Broadband80Stimulus();
            var dataOut = result.Data;

            // The placement loop must run before the fill loop, because the interpolation reads
            // the placed channel values back out of dataOut.
            foreach (var value in Enumerator<Broadband16>.Values)
            {
                dataOut[(int)(value.Frequency().Broadband())] = data16[(int)value];
            }

            foreach (var value in Enumerator<Broadband80>.Values)
            {
                // Below the first channel frequency, the bin takes the lowest 16-band value
                // unchanged.
                if (value.Frequency() < minFrequency.Frequency())
                {
                    dataOut[(int)value] = data16[(int)minFrequency];
                    continue;
                }
                // Above the last channel frequency, the bin takes the highest 16-band value
                // unchanged.
                if (value.Frequency() > maxFrequency.Frequency())
                {
                    dataOut[(int)value] = data16[(int)maxFrequency];
                    continue;
                }
                // Bins that sit exactly on a channel frequency keep their placed value. Only the
                // gaps between channels are interpolated.
                if (!ChannelFrequencies16.Contains(value.Frequency()))
                {
                    // Both searches step in 100 Hz increments until they hit a channel frequency.
                    // They end only if the bin frequency and a channel frequency lie on the same
                    // 100 grid; the edge checks above keep them between the first and last
                    // channel.
                    var upper = value.Frequency();
                    while (!ChannelFrequencies16.Contains(upper))
                        upper += 100;

                    var lower = value.Frequency();
                    while (!ChannelFrequencies16.Contains(lower))
                        lower -= 100;

                    // The fraction is the bin's distance above the lower channel, divided by the
                    // channel spacing. It always lies strictly between 0 and 1, because the
                    // exact-channel case was skipped.
                    var fraction = ((float) (value.Frequency() - lower))/((float) (upper - lower));

                    // Lower and upper are channel frequencies, so the values read here are placed
                    // values and never earlier interpolation results. The order of this loop
                    // therefore does not matter.
                    dataOut[(int)value] = (1- fraction) * dataOut[(int)(lower.Broadband())] + fraction * dataOut[(int)(upper.Broadband())];
                }
            }

            // The same offset, 10·log10(16/80) for lengths 16 and 80, or about −6.99, is added to
            // every bin, including the edge copies. Interpolation weights sum to 1, so applying it
            // afterwards equals interpolating already-offset values.
            if (correct)
                foreach (var value in Enumerator<Broadband80>.Values)
                    dataOut[(int)value] += (float)10 * (float)Math.Log10((float)Enumerator<Broadband16>.Length/(float)Enumerator<Broadband80>.Length);

            return result;
        }

        /// <summary>
        /// To the broadband100.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="correct">if set to <c>true</c> [correct].</param>
        /// <returns>Broadband100Stimulus.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Zenrovio.StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Reviewed")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        public static Broadband100Stimulus ToBroadband100(this Broadband24Stimulus input, bool correct = true) {
            // The first and last enumerated Broadband24 values give the edge frequencies used by
            // the flat hold below and above the channel range.
            var minFrequency = Enumerator<Broadband24>.Values.First();
            var maxFrequency = Enumerator<Broadband24>.Values.Last();

            // The target vector is already all zeros at this point, so we only have to modify the 24 frequency points.
            var data24 = input.Data;

            var result = new Broadband100Stimulus();
            var dataOut = result.Data;

            foreach (var value in Enumerator<Broadband24>.Values)
            {
                // Same placement step as for the 16-band conversion but with Broadband100() on the
                // frequency, indexing a Broadband100 array.
                dataOut[(int)value.Frequency().Broadband100()] = data24[(int)value];
            }

            // Each Broadband100 bin is handled in one of four ways. It holds the low edge value,
            // holds the high edge value, keeps its placed channel value, or is interpolated
            // between neighbouring channels.
            foreach (var value in Enumerator<Broadband100>.Values) {
                if (value.Frequency() < minFrequency.Frequency()) {
                    dataOut[(int)value] = data24[(int)minFrequency];
                    continue;
                }
                if (value.Frequency() > maxFrequency.Frequency()) {
                    dataOut[(int) value] = data24[(int)maxFrequency];
                    continue;
                }
                // ChannelFrequencies24 holds the Frequency() of each Broadband24 value, drawn from
                // the Broadband24Extensions table. Contains therefore tests whether a 100-band
                // frequency is exactly a 24-band channel.
                var channelFrequencies24 = ChannelFrequencies24;
                if (!channelFrequencies24.Contains(value.Frequency())) {
                    // The search moves by 100 Hz steps. Example with channels at 2300 and 2700: a
                    // bin at 2400 steps up to 2700 and down to 2300.
                    var upper = value.Frequency();
                    while (!channelFrequencies24.Contains(upper))
                        upper += 100;

                    var lower = value.Frequency();
                    while (!channelFrequencies24.Contains(lower))
                        lower -= 100;

                    // Continuing the example, the fraction is (2400 − 2300) / (2700 − 2300) =
                    // 0.25. The bin then receives 0.75 × v(2300) + 0.25 × v(2700).
                    var fraction = ((float)(value.Frequency() - lower)) / ((float)(upper - lower));

                    dataOut[(int)value] = (1 - fraction) * dataOut[(int)(lower.Broadband100())] + fraction * dataOut[(int)(upper.Broadband100())];
                }
            }

            // With lengths 24 and 100 the added constant is 10·log10(0.24), about −6.20. Pass
            // correct = false to keep the raw channel levels.
            if (correct)
                foreach (var value in Enumerator<Broadband100>.Values)
                    dataOut[(int)value] += (float) 10 * (float) Math.Log10((float) Enumerator<Broadband24>.Length/(float) Enumerator<Broadband100>.Length);

            return result;
        }
    }
}
