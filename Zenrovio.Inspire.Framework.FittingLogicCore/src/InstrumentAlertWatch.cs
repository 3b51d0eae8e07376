/*
 * Computes the warning and information lists shown for a left/right pair of fitting instruments,
 * and raises AlertChanged whenever either instrument reports a connection, bind or fitting-data
 * change. Instance queries read the shared pair held in _Instruments and walk each single side
 * from Side.Both.GetSingleSideIterator. They return localized strings tagged with a Side, or a
 * boolean or Side result. Some static entry points take instruments directly, so the same checks
 * can run without an instance. The constructor subscribes to three instrument events and Dispose
 * removes exactly those, so the two must stay in step; IgnoreAlertChanged can silence
 * notifications in between.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Holds no cached alert state: every query recomputes from the current instrument data on each
    /// call, and the only mutable members are the event and IgnoreAlertChanged.
    /// </summary>
    public class InstrumentAlertWatch : IDisposable
    {
        /// <summary>
        /// Both entries must be non-null FittingInstrument objects, because the constructor and
        /// Dispose dereference each side; a missing device shows up as Instrument being null, not
        /// as a null entry.
        /// </summary>
        private readonly GenericPair<FittingInstrument> _Instruments;

        public InstrumentAlertWatch(FittingInstrument rightInstrument, FittingInstrument leftInstrument, Zenrovio.Inspire.Framework.FittingLogicCore.RealTime.RealTimeManager realtimeMgr)
        {
            _Instruments = new GenericPair<FittingInstrument>(leftInstrument, rightInstrument);
            _realtimeMgr = realtimeMgr;
            // All three instrument events funnel into RecalculateAlertEvent, so any of them leads
            // to one AlertChanged notice; Dispose must detach exactly these three.
            foreach (Side side in Side.Both.GetSingleSideIterator())
            {
                FittingInstrument inst = _Instruments.GetValue(side);
                inst.SameInstrumentConnectedChanged += RecalculateAlertEvent;
                inst.BindComplete += RecalculateAlertEvent;
                inst.FittingDataChanged += RecalculateAlertEvent;
            }
        }

        /// <summary>
        /// Lazily yields one entry per base memory index where at least one side's memory reports
        /// the given alert; nothing runs until the caller enumerates, so exceptions also surface
        /// only during enumeration.
        /// </summary>
        public IEnumerable<Tuple<Side, string>> GetInstrumentWarnings(MemoryAlert alert)
        {
            // Base memory indices are gathered across both instruments, with the right instrument
            // passed first.
            var bothGoods = MemoriesUtils.GetBaseMemoryIndicesForAllInstruments(_Instruments.GetValue(Side.Right).Instrument, _Instruments.GetValue(Side.Left).Instrument);
            foreach (var memoryIndex in bothGoods)
            {
                // Copied into a local so the lambda below captures this iteration's index.
                var memInd = memoryIndex;
                // The tests short-circuit in order: instrument present, index visible, memory
                // non-null and environment not None, and only then MemoryHasAlert, so a missing
                // memory never reaches the alert test.
                var goodSide = _Instruments.GetTrueSide((ins, side) => ins.Instrument != null && ins.Instrument.Memories.ContainsVisibleMemoryIndex(memInd) && ins.Instrument.GetMemory(memInd) != null &&
                                                                       ins.Instrument.GetMemory(memInd).MemoryEnvironment != MemoryEnvironment.None && ins.Instrument.GetMemory(memInd).MemoryHasAlert(alert));

                // A None result means neither side's memory carries the alert, so this index
                // produces nothing.
                if (goodSide != Side.None)
                {
                    // GetMemoryText handles only indices 0 to 3 and throws ArgumentException for
                    // any other, so a qualifying base index of 4 or more ends the enumeration with
                    // an exception.
                    yield return new Tuple<Side, string>(goodSide, GetMemoryText(memoryIndex));
                }
            }
        }

        // Indicator Errors (Duplicates Found)
        public IEnumerable<Tuple<Side, string>> GetIndicatorWarnings()
        {
            // Entries of (sides, memory index), kept to at most one per memory index so the same
            // memory flagged on both instruments merges into a single warning.
            var duplicateIndicatorsAndMemoryIndex = new List<Tuple<Side, int>>();

            foreach (var fitInst in _Instruments.Enumerate().Where(i => i.Instrument != null))
            {
                // Instruments in test mode are skipped. The explicit cast requires FittingMDA to
                // implement IFittingMdaV1, otherwise InvalidCastException is thrown.
                if (!((IFittingMdaV1)fitInst.Instrument.FittingMDA).AidInTestMode)
                {
                    //build a list here of all the special classes, then you can look for dups
                    var indicatorList = from inst in
                                            (from i in fitInst.Instrument.IndicatorMgr.Indicators.Values select i.Frequency as InformativeMemoryIndicatorFrequencyBase)
                                        where inst != null
                                        where inst.CurrentPresentationType == IndicatorPresentationType.Voice
                                        where !inst.IsTelephone
                                        group inst by inst.VoicePhraseUniqueID
                                            into g
                                            where g.Skip(1).Any()
                                            from dup in g
                                            select dup;

                    // The query above keeps voice-presented, non-telephone memory indicators,
                    // groups them by VoicePhraseUniqueID and keeps groups with two or more members
                    // (Skip(1).Any()). Every indicator that shares a voice phrase with another one
                    // on the same instrument is therefore returned, the first one included.
                    foreach (var dup in indicatorList)
                    {
                        var existing =
                            duplicateIndicatorsAndMemoryIndex.FirstOrDefault(w => w.Item2 == dup.MemoryIndex);
                        if (existing != null)
                        {
                            // Tuple is immutable, so the entry is removed and re-added with this
                            // instrument's side merged in. Example: the left instrument has
                            // duplicates at memory indices 0 and 2 and the right one at 0; the
                            // list ends as (left+right, 0) and (left, 2).
                            duplicateIndicatorsAndMemoryIndex.Remove(existing);
                            duplicateIndicatorsAndMemoryIndex.Add(new Tuple<Side, int>(existing.Item1.AddSide(fitInst.Side), dup.MemoryIndex));
                        }
                        else
                        {
                            duplicateIndicatorsAndMemoryIndex.Add(new Tuple<Side, int>(fitInst.Side, dup.MemoryIndex));
                        }
                    }
                }
            }

            // Sorting by memory index shows warnings in memory order, whichever instrument
            // produced them.
            foreach (var dIndicatorsAndMemoryIndex in duplicateIndicatorsAndMemoryIndex.OrderBy(w => w.Item2))
            {
                // The number shown is one-based: memory index 0 is formatted as 1.
                var indicatorInUseMessage = String.Format(UITranslator.GetString(InspireStringKeys.Label_EnvironmentMemoryNumber), (dIndicatorsAndMemoryIndex.Item2 + 1).ToString(CultureInfo.CurrentCulture));

                yield return new Tuple<Side, string>(dIndicatorsAndMemoryIndex.Item1, indicatorInUseMessage);
            }
        }

		/// <summary>
		/// Gets indicator scheme and style related warnings.  Null if everything is okay
		/// </summary>
		/// <returns></returns>
		public string GetIndicatorSchemeStyleWarnings()
		{
			// The pair is passed where an IEnumerable<FittingInstrument> is expected, so the
			// static overload enumerates both instruments.
			return GetIndicatorSchemeStyleWarnings(_Instruments);
		}

		/// <summary>
		/// Gets indicator scheme and style related warnings.  Null if everything is okay
		/// </summary>
		/// <returns></returns>
		public static string GetIndicatorSchemeStyleWarnings(IEnumerable<FittingInstrument> instruments)
		{
			// Each helper returns either null or a non-empty string.
			var w1 = GetSchemesAreDifferentWarning(instruments);
			var w2 = GetScheme1RecommendationWarning(instruments);

			// When both warnings exist they are joined with a blank line between them; otherwise
			// whichever one is non-null is returned, or null when neither applies.
			return (!String.IsNullOrEmpty(w1) && !String.IsNullOrEmpty(w2)) ? w1 + Environment.NewLine + Environment.NewLine + w2 : w1 ?? w2;
		}

		private static string GetSchemesAreDifferentWarning(IEnumerable<FittingInstrument> instruments)
		{
			// alertSide only records whether any instrument qualified; the only use made of it is
			// the comparison with None.
			Side alertSide = Side.None;
			string ttSchemeStr = String.Empty;
			var ttSchemeExists = false;
			var bcSchemeExists = false;

			foreach (var fi in instruments.Where(i => i.Instrument != null))
			{
				var style = fi.GetAdjustment("VolumeControlIndicatorStyle");

				// Only instruments whose VolumeControlIndicatorStyle adjustment is at position 1
				// are examined; the others are skipped entirely.
				if (style != null && style.Position == 1)
				{
					var indicMgr = fi.Instrument.IndicatorMgr;
					// The two scheme flags are not reset per instrument, so they accumulate over
					// both instruments and end up telling whether any examined instrument has an
					// enabled balance or tinnitus indicator.
					foreach (var bcIndicatorId in indicMgr.BalanceIndicators)
					{
						if (indicMgr.Indicators[bcIndicatorId].Enable.Position == 1)
						{
							bcSchemeExists = true;
						}
					}
					foreach (var ttIndicatorId in indicMgr.TinnitusIndicators)
					{
						if (indicMgr.Indicators[ttIndicatorId].Enable.Position == 1)
						{
							ttSchemeExists = true;
						}
					}

					// True when at least one of the two scheme kinds has an enabled indicator.
					var bothExist = bcSchemeExists | ttSchemeExists;
					if (bothExist)
					{
						alertSide = alertSide.AddSide(fi.Side);
					}
				}
			}

			if (alertSide != Side.None)
			{
				var bothSchemeStr = String.Empty;

				// With both kinds enabled, the combined text receives both scheme names as its two
				// arguments; otherwise the single scheme name is used. The result is inserted into
				// the first-line warning.
				if (bcSchemeExists & ttSchemeExists)
				{
					bothSchemeStr = string.Format(
						CultureInfo.CurrentCulture,
						UITranslator.GetString(InspireStringKeys.TinnitusScheme_Not_Displayed_Warning_Both_Schemes),
						UITranslator.GetString(InspireStringKeys.TinnitusScheme),
						UITranslator.GetString(InspireStringKeys.BalanceScheme));
				}
				else if (bcSchemeExists)
				{
					bothSchemeStr = UITranslator.GetString(InspireStringKeys.BalanceScheme);
				}
				else if (ttSchemeExists)
				{
					bothSchemeStr = UITranslator.GetString(InspireStringKeys.TinnitusScheme);
				}

				return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.TinnitusScheme_Not_Displayed_Warning_First_Line), bothSchemeStr);
			}

			return null;
		}
		private static string GetScheme1RecommendationWarning(IEnumerable<FittingInstrument> instruments)
		{
			foreach (var fi in instruments.Where(i => i.Instrument != null))
			{
				var style = fi.GetAdjustment("VolumeControlIndicatorStyle");

				if (style != null && style.Position == 1)
				{
					// Counts usable volume-control positions as steps down plus steps up plus the
					// starting step. Example: 3 down and 2 up give 6, which exceeds 5 and yields
					// the warning; 2 down and 2 up give 5, which does not.
					var vcSteps = fi.Instrument.VolumeControlManager.NumberOfUsableVCStepsDownward + fi.Instrument.VolumeControlManager.NumberOfUsableVCStepsUpward + 1;

					if (vcSteps > 5)
					{
						// Returns at the first qualifying instrument, so the text appears once
						// even when both instruments qualify.
						return UITranslator.GetString(InspireStringKeys.TinnitusScheme_Not_Displayed_Warning_Second_Line);
					}
				}
			}

			return null;
		}

        public Side GetDeviceReadRuleInequalityAlertSide()
        {
            // Returns a side only when exactly two live instruments are found and their
            // AllowedToBeReadByAnyZenrovioInspire flags differ; the result is the side whose flag
            // is true. Example: first found false and second true returns the second one's side.
            var count = 0;
            var leftDeviceReadStatus = false;
            var rightDeviceReadStatus = false;
            Side leftSide = Side.None;
            Side rightSide = Side.None;
            foreach (var s in Side.Both.GetSingleSideIterator())
            {
                var inst = _Instruments.GetValue(s);
                // Instruments not from a live source are not counted, so an offline or absent side
                // makes the method return None.
                if (inst.Instrument != null && inst.Source == FittingInstrumentSource.Live)
                {
                    count++;

                    // Here "left" and "right" mean the first and second live instrument in
                    // iteration order; the physical sides are kept in leftSide and rightSide.
                    if (count == 1)
                    {
                        var fmda = (IFittingMdaV1)inst.Instrument.FittingMDA;
                        leftDeviceReadStatus = fmda.AllowedToBeReadByAnyZenrovioInspire;
                        leftSide = s;
                    }
                    if (count == 2)
                    {
                        var fmda = (IFittingMdaV1)inst.Instrument.FittingMDA;
                        rightDeviceReadStatus = fmda.AllowedToBeReadByAnyZenrovioInspire;
                        rightSide = s;
                    }
                }
            }

            if (count == 2)
            {
                if (leftDeviceReadStatus != rightDeviceReadStatus)
                {
                    if (!leftDeviceReadStatus)
                    {
                        return rightSide;
                    }
                    return leftSide;
                }
            }

            return Side.None;
        }

        private IEnumerable<int> GetVisibleMemoriesAndCloudMemoryIndicesIfAppropriate(IAudiologyInstrument audiologyInstrument)
        {
            var memoryIndices = audiologyInstrument.Memories.GetVisibleMemoryIndices();
            // With remote cloud programming enabled, indices of custom memories loaded with user
            // settings are added. Union drops indices that are already visible, so each index
            // appears once.
            if (CloudFittingFunctions.IsRemoteCloudProgrammingSupportedAndEnabled)
            {
                memoryIndices = memoryIndices.Union(audiologyInstrument.GetAllMemories().Where(m => m.IsCustomMemoryLoadedWithUserSettings).Select(m => m.MemoryIndex));
            }

            return memoryIndices;
        }

        public List<Tuple<Side, string>> GetTinnitusStimulusInfo()
        {
            // Lists sides whose tinnitus user control is on (on this instrument, or through the
            // other side's E2E control) while no memory has the tinnitus stimulus enabled and
            // real-time polling is not running for that side.
            var tinnitusStimulusEnabledInfo = new List<Tuple<Side, string>>();
            //we want to cycle through both instruments.  This will generate a bullet for each instrument specifying what side it's on and whether settings are all left energized
            foreach (var singleSide in Side.Both.GetSingleSideIterator())
            {
                var instrument = _Instruments.GetValue(singleSide);
                var audi = instrument.Instrument;
                // CROS devices and instruments lacking either tinnitus feature are skipped.
                if (audi != null && audi.SupportsTinnitusFeature() && audi.SupportsTinnitusUserControlFeature() && audi.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Cros)
                {
                    var tinnitusUcIsOn = GetTinnitusUserControlIsOn(instrument);
                    var otherInstrumentUserControlIsOn = false;
                    // The other instrument matters only when this one's own on-device control is
                    // off. Its E2E tinnitus control flag is then taken, provided its on-device
                    // tinnitus level control is enabled.
                    if (!tinnitusUcIsOn)
                    {
                        var otherInstrument = _Instruments.GetValue(singleSide.OtherSide());
                        var otherAudi = otherInstrument.Instrument;
                        if (otherAudi != null && otherAudi.SupportsTinnitusFeature() && otherAudi.SupportsTinnitusUserControlFeature() && GetTinnitusUserControlIsOn(otherInstrument))
                        {
                            otherInstrumentUserControlIsOn = otherAudi.UserControlManager.IsE2ETinnitusControlEnabled;
                        }
                    }
                    // Equivalent to OR-ing the two flags.
                    tinnitusUcIsOn = otherInstrumentUserControlIsOn ? otherInstrumentUserControlIsOn : tinnitusUcIsOn;  //set this to true if either instruments' tinnitus UC is on
                    if (tinnitusUcIsOn)
                    {
                        var tinnitusStimEnabled = false;
                        // The scan stops at the first memory with TinnitusEnabled at position 1,
                        // so the flag ends true only if some memory has it; an empty index list
                        // leaves it false. Every listed memory must have a TinnitusEnabled
                        // adjustment for the indexer to succeed.
                        foreach (var memoryIndex in GetVisibleMemoriesAndCloudMemoryIndicesIfAppropriate(audi))
                        {
                            var tinnitusStimulusEnabled = audi.GetMemory(memoryIndex).Adjustments["TinnitusEnabled"];
                            tinnitusStimEnabled = tinnitusStimulusEnabled.Position == 1 ? true : false;
                            if (tinnitusStimEnabled)
                            {
                                break;
                            }
                        }

                        // A side under real-time polling is never listed, even when no memory has
                        // the stimulus on.
                        var isRealTimeCurrentlyPolling = _realtimeMgr.IsRealTimeCurrentlyPolling(singleSide);

                        if (tinnitusStimEnabled == false && isRealTimeCurrentlyPolling == false)
                        {
                            var sideStr = (singleSide == Side.Right) ? UITranslator.GetString(InspireStringKeys.RightLabel) : UITranslator.GetString(InspireStringKeys.LeftLabel);
                            tinnitusStimulusEnabledInfo.Add(new Tuple<Side, string>(singleSide, sideStr));
                        }
                    }
                }
            }
            return tinnitusStimulusEnabledInfo;
        }

        private static bool GetTinnitusUserControlIsOn(FittingInstrument fittingInstrument)
        {
            // Reads only the on-device tinnitus level control; callers must make sure Instrument
            // is not null first.
            return fittingInstrument.Instrument.UserControlManager.IsOnDeviceTinnitusLevelControlEnabled;
        }

        public List<Tuple<Side, string>> GetTinnitusUserControlInfo(out bool truLinkControlsAvailable)
        {
            // Lists sides that have the tinnitus stimulus enabled in some memory but no user
            // control for it: no on-device control, no E2E control from the other side, and no T2
            // enable adjustment. The out flag is reset here and updated only while sides are
            // listed.
            var tinnitusUserControlInfo = new List<Tuple<Side, string>>();
            truLinkControlsAvailable = false;
            //we want to cycle through both instruments.  This will generate a bullet for each instrument specifying what side it's on and whether settings are all left energized
            foreach (var singleSide in Side.Both.GetSingleSideIterator())
            {
                var instrument = _Instruments.GetValue(singleSide);
                var audi = instrument.Instrument;
                // An instrument is examined when its circuit supports tinnitus data logging or
                // when T2 is not enabled on its volume control.
                if (audi != null && (audi.Definition.SupportsCircuitFeature(CircuitFeatures.DataLogTinnitus) || !audi.VolumeControlManager.IsT2Enabled))
                {
                    //need to detect if stimulus is enabled.  
                    var supportsTinn = audi.SupportsTinnitusUserControlFeature();
                    if (audi.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Cros && audi.SupportsTinnitusFeature() && supportsTinn)
                    {
                        var tinnitusStimulusEnabled = false;
                        foreach (var memoryIndex in GetVisibleMemoriesAndCloudMemoryIndicesIfAppropriate(audi))
                        {
                            var tinnitusStimEnabled = audi.GetMemory(memoryIndex).Adjustments["TinnitusEnabled"];
                            tinnitusStimulusEnabled = tinnitusStimEnabled.Position == 1 ? true : false;
                            if (tinnitusStimulusEnabled)
                            {
                                break;
                            }
                        }
                        if (tinnitusStimulusEnabled)
                        {
                            var tinnitusUcIsOn = GetTinnitusUserControlIsOn(instrument);
                            if (!tinnitusUcIsOn)
                            {
                                var otherInstrument = _Instruments.GetValue(singleSide.OtherSide());
                                var otherAudi = otherInstrument.Instrument;
                                if (otherAudi != null && otherAudi.SupportsTinnitusFeature() && otherAudi.SupportsTinnitusUserControlFeature() && GetTinnitusUserControlIsOn(otherInstrument))
                                {
                                    tinnitusUcIsOn = otherAudi.UserControlManager.IsE2ETinnitusControlEnabled;
                                }
                            }
                            // As the last fallback, a T2 enable adjustment at position 1 counts as
                            // a user control.
                            if (!tinnitusUcIsOn)
                            {
                                tinnitusUcIsOn = audi.VolumeControlManager.T2EnableAdjustment != null && audi.VolumeControlManager.T2EnableAdjustment.Position == 1;
                            }
                            // Instruments that support full or onset T2 but have a potentiometer
                            // volume control are never listed.
                            bool t2isSupportedButIsPot = (audi.Definition.SupportsAudiologyFeature(AudiologyFeature.FullT2) || audi.Definition.SupportsAudiologyFeature(AudiologyFeature.OnsetT2)) && audi.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.Potentiometer;
                            if (!tinnitusUcIsOn && !t2isSupportedButIsPot)
                            {
                                var sideStr = (singleSide == Side.Right) ? UITranslator.GetString(InspireStringKeys.RightLabel) : UITranslator.GetString(InspireStringKeys.LeftLabel);
                                tinnitusUserControlInfo.Add(new Tuple<Side, string>(singleSide, sideStr));

                                var tlControl = audi.Adjustments["TruLinkEnabled"] as IExternalUserControl;

                                // The out flag turns true at the first listed side whose
                                // TruLinkEnabled control reports that tinnitus level control could
                                // be enabled, and then stays true. A later listed side that passes
                                // this product-family check sets it back to false.
                                if (audi.Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily())
                                {
                                    truLinkControlsAvailable = false;
                                }
                                else if (tlControl != null && truLinkControlsAvailable == false)
                                {
                                    truLinkControlsAvailable = tlControl.CouldTinnitusLevelControlBeEnabled;
                                }
                            }
                        }
                    }
                }
            }
            return tinnitusUserControlInfo;
        }

        public List<Tuple<Side, string>> GetBalanceControlInfo()
        {
            // Only CROS devices and NFMI receivers can produce an entry, and only when balance
            // control is enabled on this instrument or on the other-side one.
            var balanceControlInfo = new List<Tuple<Side, string>>();
            //we want to cycle through both instruments.  This will generate a bullet for each instrument specifying what side it's on and whether settings are all left energized
            foreach (var singleSide in Side.Both.GetSingleSideIterator())
            {
                var instrument = _Instruments.GetValue(singleSide);
                var audi = instrument.Instrument;
                var nfmiBalanceAvailable = audi != null && audi.IsNFMIReceiver();

                if (audi != null)
                {
                    if (audi.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros || nfmiBalanceAvailable)
                    {
                        //need to see if UC Balance is on
                        var otherAi = audi.GetOtherSideInstrument();
                        if (audi.UserControlManager.IsBalanceControlEnabled
                            || (otherAi != null && otherAi.UserControlManager.IsBalanceControlEnabled))
                        {
                            var bothMode = false;
                            // Any memory whose CrosBiCrosMode adjustment is at position 2
                            // suppresses the entry; memories without that adjustment are ignored.
                            foreach (var m in audi.Memories)
                            {
                                if (m.Adjustments[AdjustmentID.CrosBiCrosMode] != null && m.Adjustments[AdjustmentID.CrosBiCrosMode].Position == 2)
                                {
                                    bothMode = true;
                                    break;
                                }
                            }
                            if (!bothMode)
                            {
                                //either left or right.  Show bullet for each side
                                var useInstrumentSide = nfmiBalanceAvailable ? audi.Side : singleSide.OtherSide();
                                var sideStr = (useInstrumentSide == Side.Right) ? UITranslator.GetString(InspireStringKeys.RightLabel) : UITranslator.GetString(InspireStringKeys.LeftLabel);
                                balanceControlInfo.Add(new Tuple<Side, string>(useInstrumentSide, sideStr));
                            }
                        }
                    }
                }
            }
            return balanceControlInfo;
        }

        public List<Tuple<Side, string>> GetSelfLearningInfo()
        {
            var selfLearningInfo = new List<Tuple<Side, string>>();
            //we want to cycle through both instruments.  This will generate a bullet for each instrument specifying what side it's on and whether settings are all left energized
            foreach (var singleSide in Side.Both.GetSingleSideIterator())
            {
                var instrument = _Instruments.GetValue(singleSide);
                var audi = instrument.Instrument;
                // A side is listed when the device supports self learning, self-learning results
                // have been applied, and that data is not flagged invalid.
                if (audi != null && audi.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning) && instrument.SelfLearningApplied() && !instrument.IsSelfLearningDataInvalid)
                {
                    var sideStr = (singleSide == Side.Right) ? UITranslator.GetString(InspireStringKeys.RightLabel) : UITranslator.GetString(InspireStringKeys.LeftLabel);
                    selfLearningInfo.Add(new Tuple<Side, string>(singleSide, sideStr));
                }
            }
            return selfLearningInfo;
        }

        public List<Tuple<Side, string>> GetFeedbackPotentialInfo()
        {
            var feedbackPotentialInfo = new List<Tuple<Side, string>>();

            foreach (var singleSide in Side.Both.GetSingleSideIterator())
            {
                var instrument = _Instruments.GetValue(singleSide);
                var audiologyInstrument = instrument.Instrument;
                if (audiologyInstrument != null)
                {
                    MaxStableGainDataProvider msgData = null;
                    Int32 currentMemoryIndex;
                    IEnumerable<Int32> memoryIndices;

                    // v2 products don't contain MSG, plus could throw NRE at MaxStableGain.GetMaxStableGainForFrequency, therefore don't display MSG for that product
                    if (audiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.BaseMahi_3050_4)
                    {
                        // The provider answers for its current memory, so the loop below moves
                        // CurrentMemoryIndex through every editable memory.
                        msgData = instrument.MaxStableGainDataProvider;

                        if (msgData.AreMSGCurvesAvailable)
                        {
                            currentMemoryIndex = msgData.CurrentMemoryIndex;
                            memoryIndices = instrument.GetAllEditableMemories().Select(m => m.MemoryIndex);
                            foreach (var memIndex in memoryIndices)
                            {
                                msgData.CurrentMemoryIndex = memIndex;
                                // Disabled memories, phone-related memories with no microphone,
                                // and tinnitus memories with the microphone off are not checked
                                // for feedback bands.
                                if (msgData.IsMemoryEnabled &&
                                    !msgData.IsPhoneRelatedMemoryWithNoMic &&
                                    !msgData.IsTinnitusEnabledAndMicrophoneOff &&
                                    msgData.BandsWithPotentialFeedback != null &&
                                    msgData.BandsWithPotentialFeedback.Count > 0)
                                {
                                    var sideStr = (singleSide == Side.Right) ? UITranslator.GetString(InspireStringKeys.RightLabel) : UITranslator.GetString(InspireStringKeys.LeftLabel);
                                    feedbackPotentialInfo.Add(new Tuple<Side, string>(singleSide, sideStr));
                                    // One entry per side is enough, so the scan stops at the first
                                    // memory with a band at risk.
                                    break;
                                }
                            }
                            // The provider's original memory selection is restored, so later
                            // readers see the memory they had before this call.
                            msgData.CurrentMemoryIndex = currentMemoryIndex;
                        }
                    }
                }
            }

            return feedbackPotentialInfo;
        }

        public List<Tuple<Side, string>> GetMicrophoneOffT2Info(out bool t2RemoteControlTinnitusMicOff, out bool t2OnDemandTinnitusMicOff, out bool t2RemoteControlCoilMicOff, out bool t2OnDemandCoilMicOff)
        {
            return GetMicrophoneOffT2Info(
                _Instruments.GetValue(Side.Left).Instrument,
                _Instruments.GetValue(Side.Right).Instrument,
                out t2RemoteControlTinnitusMicOff, out t2OnDemandTinnitusMicOff, out t2RemoteControlCoilMicOff, out t2OnDemandCoilMicOff);
        }

        public static List<Tuple<Side, string>> GetMicrophoneOffT2Info(
            IAudiologyInstrument rightAudiologyInstrument, IAudiologyInstrument leftAudiologyInstrument,
            out bool t2RemoteControlTinnitusMicOff, out bool t2OnDemandTinnitusMicOff, out bool t2RemoteControlCoilMicOff, out bool t2OnDemandCoilMicOff,
            bool includeT2RemoteControl = true, bool includeT2OnDemand = true, bool includeTinnitus = true, bool includeCoil = true)
        {
            // Every out value is assigned before anything else because the method can return early
            // below.
            t2RemoteControlTinnitusMicOff = false;
            t2OnDemandTinnitusMicOff = false;
            t2RemoteControlCoilMicOff = false;
            t2OnDemandCoilMicOff = false;
            var warnings = new List<Tuple<Side, string>>();
            // The include flags switch whole categories off: a false flag forces the matching
            // per-side values to false.
            var rightSupportsTinnitus = rightAudiologyInstrument != null && rightAudiologyInstrument.SupportsTinnitusFeature() && includeTinnitus;
            var leftSupportsTinnitus = leftAudiologyInstrument != null && leftAudiologyInstrument.SupportsTinnitusFeature() && includeTinnitus;
            var rightIsT2RemoteControlEnabled = IsT2RemoteControlEnabled(rightAudiologyInstrument) && includeT2RemoteControl;
            var leftIsT2RemoteControlEnabled = IsT2RemoteControlEnabled(leftAudiologyInstrument) && includeT2RemoteControl;
            var rightIsT2OnDemandEnabled = IsT2OnDemandEnabled(rightAudiologyInstrument) && includeT2OnDemand;
            var leftIsT2OnDemandEnabled = IsT2OnDemandEnabled(leftAudiologyInstrument) && includeT2OnDemand;

            // A side takes part when it has a T2 mode enabled and either supports tinnitus or coil
            // checks are included.
            var rightSupportsTinnitusOrT2 = (rightSupportsTinnitus || includeCoil) && (rightIsT2RemoteControlEnabled || rightIsT2OnDemandEnabled);
            var leftSupportsTinnitusOrT2 = (leftSupportsTinnitus || includeCoil) && (leftIsT2RemoteControlEnabled || leftIsT2OnDemandEnabled);

            IEnumerable<Int32> memoryIndices;
            // With both sides taking part, the indices shared by both instruments come from
            // MemoriesUtils. Otherwise the one participating side's visible indices are used, and
            // with neither side the empty list is returned.
            if (rightSupportsTinnitusOrT2 && leftSupportsTinnitusOrT2)
            {
                memoryIndices = MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(rightAudiologyInstrument, leftAudiologyInstrument);
            }
            else if (rightSupportsTinnitusOrT2)
            {
                memoryIndices = rightAudiologyInstrument.Memories.GetVisibleMemoryIndices();
            }
            else if (leftSupportsTinnitusOrT2)
            {
                memoryIndices = leftAudiologyInstrument.Memories.GetVisibleMemoryIndices();
            }
            else
            {
                return warnings;
            }

            foreach (var memoryIndex in memoryIndices)
            {
                var rightTinnitusStimulusEnabledAndMicOff =
                    rightSupportsTinnitus && IsTinnitusStimulusEnabledAndMicOff(rightAudiologyInstrument, memoryIndex);
                var leftTinnitusStimulusEnabledAndMicOff =
                    leftSupportsTinnitus && IsTinnitusStimulusEnabledAndMicOff(leftAudiologyInstrument, memoryIndex);
                var rightCoilMemoryAndMicOff =
                    includeCoil && IsCoilMemoryAndMicOff(rightAudiologyInstrument, memoryIndex);
                var leftCoilMemoryAndMicOff =
                    includeCoil && IsCoilMemoryAndMicOff(leftAudiologyInstrument, memoryIndex);

                // Each of the four out flags is recomputed only while still false, so once any
                // memory sets one it stays true for the rest of the loop.
                if (!t2RemoteControlTinnitusMicOff)
                {
                    t2RemoteControlTinnitusMicOff = ((rightSupportsTinnitus && rightIsT2RemoteControlEnabled && rightTinnitusStimulusEnabledAndMicOff) ||
                                                     (leftSupportsTinnitus && leftIsT2RemoteControlEnabled && leftTinnitusStimulusEnabledAndMicOff));
                }
                if (!t2OnDemandTinnitusMicOff)
                {
                    t2OnDemandTinnitusMicOff = ((rightSupportsTinnitus && rightIsT2OnDemandEnabled && rightTinnitusStimulusEnabledAndMicOff) ||
                                                (leftSupportsTinnitus && leftIsT2OnDemandEnabled && leftTinnitusStimulusEnabledAndMicOff));
                }
                if (!t2RemoteControlCoilMicOff)
                {
                    t2RemoteControlCoilMicOff = ((includeCoil && rightIsT2RemoteControlEnabled && rightCoilMemoryAndMicOff) ||
                                                 (includeCoil && leftIsT2RemoteControlEnabled && leftCoilMemoryAndMicOff));
                }
                if (!t2OnDemandCoilMicOff)
                {
                    t2OnDemandCoilMicOff = ((includeCoil && rightIsT2OnDemandEnabled && rightCoilMemoryAndMicOff) ||
                                            (includeCoil && leftIsT2OnDemandEnabled && leftCoilMemoryAndMicOff));
                }

                // A memory earns a warning when a participating side has the tinnitus stimulus
                // with the microphone muted, or is a coil/E2E memory matching
                // IsCoilMemoryAndMicOff.
                var rightConditions = rightSupportsTinnitusOrT2 && (rightTinnitusStimulusEnabledAndMicOff || rightCoilMemoryAndMicOff);
                var leftConditions = leftSupportsTinnitusOrT2 && (leftTinnitusStimulusEnabledAndMicOff || leftCoilMemoryAndMicOff);

                if (rightConditions || leftConditions)
                {
                    // Side.Both is used when both sides meet the condition for this memory.
                    var whichSide = (rightConditions && leftConditions) ? Side.Both : (rightConditions) ? Side.Left : Side.Right;
                    // One warning per qualifying memory; the memory number in the text is
                    // one-based (memoryIndex + 1).
                    var warningText = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.AccordionWarnings_MicrophoneOffWhenRequired), memoryIndex + 1);
                    warnings.Add(new Tuple<Side, string>(whichSide, warningText));
                }
            }

            return warnings;
        }

        public static Boolean IsT2OnDemandEnabled(IAudiologyInstrument ai)
        {
            // False for a null instrument or when the DTMFRemoteProgrammingEnable adjustment is
            // absent; ContainsKey guards the indexer.
            return ai != null && ai.Adjustments.ContainsKey("DTMFRemoteProgrammingEnable") && ai.Adjustments["DTMFRemoteProgrammingEnable"].Position == 1;
        }

        public static Boolean IsT2RemoteControlEnabled(IAudiologyInstrument ai)
        {
            // Same pattern as IsT2OnDemandEnabled, using the DTMFVolumeControlEnabled adjustment.
            return ai != null && ai.Adjustments.ContainsKey(AdjustmentID.DTMFVolumeControlEnabled) && ai.Adjustments[AdjustmentID.DTMFVolumeControlEnabled].Position == 1;
        }

        public static Boolean GetMicrophoneMutedForAnyMemory(IAudiologyInstrument ai)
        {
            if (ai == null)
            {
                return false;
            }
            // The tinnitus feature is fetched only when it is supported; for other instruments
            // only the coil check runs.
            var tinnitusFeature = ai.SupportsTinnitusFeature() ? ai.GetFeature<ITinnitusFeature>() : null;
            foreach (var memoryIndex in ai.Memories.GetVisibleMemoryIndices())
            {
                // Unlike IsTinnitusStimulusEnabledAndMicOff, the microphone mute alone counts
                // here, whether or not the stimulus is enabled.
                var tinnitusAndMicOff = tinnitusFeature?.GetMemoryController(memoryIndex).MicrophoneMuteEnabled ?? false;
                var coilAndMicOff = IsCoilMemoryAndMicOff(ai, memoryIndex);
                if (tinnitusAndMicOff || coilAndMicOff)
                {
                    // Returns at the first visible memory that qualifies.
                    return true;
                }
            }
            return false;
        }

        private static Boolean IsTinnitusStimulusEnabledAndMicOff(IAudiologyInstrument audiologyInstrument, Int32 memoryIndex)
        {
            // Null-conditional steps make a null instrument, a missing feature or a missing memory
            // controller all yield false.
            var tinnitusFeature = audiologyInstrument?.GetFeature<ITinnitusFeature>();
            var tinnitusMemoryController = tinnitusFeature?.GetMemoryController(memoryIndex);
            if (tinnitusMemoryController != null && tinnitusMemoryController.StimulusEnabled && tinnitusMemoryController?.MicrophoneMuteEnabled == true)
            {
                return true;
            }
            return false;
        }

        private static Boolean IsCoilMemoryAndMicOff(IAudiologyInstrument audiologyInstrument, Int32 memoryIndex)
        {
            var memory = audiologyInstrument?.GetMemory(memoryIndex);
            if (memory == null)
            {
                return false;
            }
            // Two cases count: a coil or loop environment with TelecoilMicAttenuation at position
            // 4, or an E2E-type memory with E2EPhoneStreamingMicGain at position 4. ContainsKey
            // guards each indexer.
            return (memory.MemoryEnvironment.IsCoilOrLoopEnvironment() && memory.Adjustments.ContainsKey("TelecoilMicAttenuation") &&
                    memory.Adjustments["TelecoilMicAttenuation"].Position == 4) ||
                   (memory.MemoryEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.MemoriesForE2E &&
                    memory.Adjustments.ContainsKey("E2EPhoneStreamingMicGain") && memory.Adjustments["E2EPhoneStreamingMicGain"].Position == 4);
        }

      

        public List<Tuple<Side, string>> GetFirmwareUpgradeAvailableInfo()
        {
            var coms = CommunicationsMgr.CurrentManagerInstance;
            // With a null programmer the method returns null rather than an empty list, so callers
            // must handle null.
            if (coms.IsNullProgrammer())
            {
                return null;
            }

            var firmwareUpgradeAvailableInfo = new List<Tuple<Side, string>>();
            // Counts the instruments so far that reported an available or required upgrade; this
            // count drives the merging below.
            var successfullyConnectedInstCount = 0;
            //we want to cycle through both instruments.  This will generate a bullet for each instrument specifying what side if firmware is out of date
            foreach (var singleSide in Side.Both.GetSingleSideIterator())
            {
                var instrument = _Instruments.GetValue(singleSide);
                if (instrument.Instrument != null && instrument.Source == FittingInstrumentSource.Live)
                {
                    //Get the firmware info
                    var connData = coms.GetInstrumentConnectionData(singleSide);
                    var firmwareUpgradeInfo = connData.FirmwareUpgradeInfo;
                    if (firmwareUpgradeInfo != null && (firmwareUpgradeInfo.ProductUpgradeAvailable || firmwareUpgradeInfo.UpdateAvailable || firmwareUpgradeInfo.UpdateRequired))
                    {
                        var productInfo = instrument.Instrument.Definition.AudiologyInstrumentConfig;
                        var firmwareConfig = instrument.Instrument.FirmwareConfig;

                        // A product line name that resolves to null becomes an empty string, so
                        // two such instruments still compare equal.
                        var masterProductLineName = Naming.GetMasterProductLineName_FromProductLineIncludeID(productInfo.ProductLineIncludeID, firmwareConfig, productInfo.Style) ?? string.Empty;

                        // The first upgradeable side adds its entry. A second side with the same
                        // product line name replaces that entry with one Side.Both entry, and a
                        // different name adds a second entry. Example: both sides upgradeable with
                        // equal names give a single Both entry.
                        if (successfullyConnectedInstCount == 0)
                        {
                            firmwareUpgradeAvailableInfo.Add(new Tuple<Side, string>(singleSide, masterProductLineName));
                        }
                        else if (firmwareUpgradeAvailableInfo[0].Item2 == masterProductLineName)
                        {
                            firmwareUpgradeAvailableInfo.Clear();
                            firmwareUpgradeAvailableInfo.Add(new Tuple<Side, string>(Side.Both, masterProductLineName));
                        }
                        else
                        {
                            firmwareUpgradeAvailableInfo.Add(new Tuple<Side, string>(singleSide, masterProductLineName));
                        }

                        successfullyConnectedInstCount++;
                    }
                }
            }
            return firmwareUpgradeAvailableInfo;
        }

        public List<Tuple<Side, string>> GetPowerOffWarningInfo()
        {
            var powerOffWarningInfo = new List<Tuple<Side, string>>();
            foreach (var singleSide in Side.Both.GetSingleSideIterator())
            {
                var instrument = _Instruments.GetValue(singleSide);
                if (instrument.Instrument != null)
                {
                    var audiInstrument = instrument.Instrument;
                    var userControlManager = instrument.Instrument.UserControlManager;
                    // A side is listed when its circuit supports a power-down setting but the
                    // power-off user control is not enabled.
                    if (audiInstrument.Has(AudiologyFeature.CircuitPowerDownSetting) && !userControlManager.IsPowerOffEnabled)
                    {
                        var sideStr = (singleSide == Side.Right) ? UITranslator.GetString(InspireStringKeys.RightLabel) : UITranslator.GetString(InspireStringKeys.LeftLabel);
                        powerOffWarningInfo.Add(new Tuple<Side, string>(singleSide, sideStr));
                    }
                }
            }
            return powerOffWarningInfo;
        }

        /// <summary>
        /// perform checks to ensure all of the necessary elements for
        /// auto media streaming are enabled (or not)
        /// </summary>
        /// <returns></returns>
        public Boolean GetIfAutoMediaStreamingErrorsExist()
        {
            // Returns on the first side that either lacks Bluetooth streaming (false) or has
            // streaming enabled in automatic mode (the memory check result). The loop reaches the
            // other side only if neither happens.
            foreach (var singleSide in Side.Both.GetSingleSideIterator())
            {
                var instrument = _Instruments.GetValue(singleSide);
                var audiInstrument = instrument.Instrument;
                if (instrument != null && audiInstrument != null)
                {
                    if (!audiInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BluetoothStreaming))
                    {
                        return false; //no errors with media streaming because not supported.
                    }
                    var audioStreaming = instrument.GetAdjustment("AudioStreamingEnabled");
                    var audioStreamingMode = instrument.GetAdjustment("AudioStreamingMode");
                    var audioStreamingEnabled = audioStreaming != null && audioStreaming.Enabled && audioStreaming.Position == 1;
                    var audioStreamingModeIsAuto = audioStreamingMode != null && audioStreamingMode.Enabled && audioStreamingMode.Position == (int)AudioStreamingMode.Automatic;
                    if (audioStreamingEnabled && audioStreamingModeIsAuto)
                    {
                        var atLeastOneMemoryHasAudioStreaming = false;
                        foreach (var m in audiInstrument.GetAllMemories())
                        {
                            // A memory counts when it is not itself an auto-streaming memory and
                            // its AudioStreamingOverrideEnabled adjustment is at position 0. Every
                            // memory must have that adjustment for the indexer to succeed.
                            if (!m.IsAutoStreamingMemory && m.Adjustments["AudioStreamingOverrideEnabled"].Position == 0)
                            {
                                atLeastOneMemoryHasAudioStreaming = true;
                            }
                        }
                        // An error exists only when no memory counts.
                        return !atLeastOneMemoryHasAudioStreaming;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// perform checks to ensure all of the necessary elements for
        /// manual media streaming are enabled (or not)
        /// </summary>
        /// <returns></returns>
        public Boolean GetIfManualMediaStreamingErrorsExist(out bool isLightningAdapterSupported)
        {
            // The first non-null side decides: isLightningAdapterSupported reflects that side's
            // adjustment, and the method returns as soon as that side has streaming enabled in
            // manual mode.
            foreach (var singleSide in Side.Both.GetSingleSideIterator())
            {
                var instrument = _Instruments.GetValue(singleSide);
                if (instrument != null)
                {
                    var audioStreaming = instrument.GetAdjustment("AudioStreamingEnabled");
                    var audioStreamingMode = instrument.GetAdjustment("AudioStreamingMode");
                    var cellPhoneSupported = instrument.GetAdjustment(AdjustmentID.CellPhoneEntertainmentDeviceEnabled);
                    var remoteControlEnabled = instrument.GetAdjustment(AdjustmentID.RemoteControlEnabled);
                    var lightningAdapter = instrument.GetAdjustment("LightningAdapterEnabled");
                    isLightningAdapterSupported = lightningAdapter != null; 
                    var remoteControlSpecialFeature = instrument.GetAdjustment(AdjustmentID.RemoteControlSpecialFeature);
                    var audioStreamingEnabled = audioStreaming != null && audioStreaming.Enabled && audioStreaming.Position == 1;
                    var audioStreamingModeIsManual = audioStreamingMode != null && audioStreamingMode.Enabled && audioStreamingMode.Position == (int)AudioStreamingMode.Manual;
                    var remoteControlIsEnabled = remoteControlEnabled != null && remoteControlEnabled.Enabled && remoteControlEnabled.Position == 1;
                    var lightningAdapterIsEnabled = lightningAdapter != null && lightningAdapter.Enabled && lightningAdapter.Position == 1;
                    var cellPhoneIsEnabled = cellPhoneSupported != null && cellPhoneSupported.Enabled && cellPhoneSupported.Position == 1;
                    var remoteControlSpecialFeatureSupported = remoteControlSpecialFeature != null && remoteControlSpecialFeature.Enabled;
                    // Unlike the supported check on the line above, this one does not require the
                    // adjustment to be Enabled.
                    var remoteControlSpecialFeatureIsEnabled = remoteControlSpecialFeature != null && remoteControlSpecialFeature.Position == (int)RemoteControlSpecialFeature.StartStopAudioStream;
                    if (audioStreamingEnabled && audioStreamingModeIsManual)
                    {
                        // An error exists when the special feature is not available or not set to
                        // start/stop the audio stream, or when none of remote control, cell phone
                        // or lightning adapter is enabled.
                        return !remoteControlSpecialFeatureSupported || !remoteControlSpecialFeatureIsEnabled ||
                            (!remoteControlIsEnabled && !cellPhoneIsEnabled && !lightningAdapterIsEnabled);
                    }
                }
            }
            // Reached only when no side returned, so the out value must be assigned here as well.
            isLightningAdapterSupported = false;
            return false;
        }

        #region Events
        /// <summary>
        /// Raised with empty EventArgs when any subscribed instrument event fires while
        /// IgnoreAlertChanged is false.
        /// </summary>
        public event EventHandler AlertChanged;
        /// <summary>
        /// While true, instrument events produce no AlertChanged; suppressed events are not queued
        /// or replayed when it is cleared.
        /// </summary>
        public Boolean IgnoreAlertChanged { get; set; }

        /// <summary>
        /// Used only to skip sides under real-time polling in GetTinnitusStimulusInfo.
        /// </summary>
        private readonly Zenrovio.Inspire.Framework.FittingLogicCore.RealTime.RealTimeManager _realtimeMgr;

        private void RecalculateAlertEvent(object sender, EventArgs e)
        {
            if (!IgnoreAlertChanged)
            {
                OnAlertChanged();
            }
        }

        private void OnAlertChanged()
        {
            // The null check skips raising the event when it has no subscribers.
            if (AlertChanged != null)
                AlertChanged(this, new EventArgs());
        }

        #endregion

        public void Dispose()
        {
            // Removes the same three handlers the constructor added. Without this, the instruments
            // keep a reference to this object through their events.
            foreach (var singleSide in Side.Both.GetSingleSideIterator())
            {
                var instrument = _Instruments.GetValue(singleSide);
                instrument.SameInstrumentConnectedChanged -= RecalculateAlertEvent;
                instrument.BindComplete -= RecalculateAlertEvent;
                instrument.FittingDataChanged -= RecalculateAlertEvent;
            }
        }

        private string GetMemoryText(int memoryIndex)
        {
            // Maps memory indices 0 to 3 to their localized names; any other value throws
            // ArgumentException.
            switch (memoryIndex)
            {
                case 0:
                    return UITranslator.GetString(InspireStringKeys.MemoryNameM1);
                case 1:
                    return UITranslator.GetString(InspireStringKeys.MemoryNameM2);
                case 2:
                    return UITranslator.GetString(InspireStringKeys.MemoryNameM3);
                case 3:
                    return UITranslator.GetString(InspireStringKeys.MemoryNameM4);
                default:
                    throw new ArgumentException();
            }
        }
    }
}
