using System;
using System.Collections.Generic;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Display text and classification helpers for audiology enums. All display text comes from
    /// AudiologyTranslator, so the result follows the active translation.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Each listed value maps to a translated heading. Any other value throws
        /// ArgumentOutOfRangeException, so a new EarpieceType member needs a case here.
        /// </summary>
        public static string GetCatString(this EarpieceType earpiece)
        {
            switch (earpiece)
            {
                case EarpieceType.Unknown:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.HeadingEarpieceUnknown);

                case EarpieceType.Earbud:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.HeadingEarpieceEarbud);

                case EarpieceType.Earmold:
                    // Earmold uses the general earpiece heading, not an earmold-specific key.
                    return AudiologyTranslator.GetString(AudiologyStringKeys.HeadingEarpiece);

                case EarpieceType.CustomAP:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.HeadingEarpieceCustomAP);

                case EarpieceType.CustomHR:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.HeadingEarpieceCustomHR);
            }

            throw new ArgumentOutOfRangeException("earpiece", earpiece, null);
        }


        /// <summary>
        /// As GetCatString for earmold but changes the type for BTE Thin Tube.  Modified to check for number of vents of BTE Earmold for thin tube
        /// </summary>
        /// <returns>The name of the earpiece</returns>
        public static string GetCatStringForBTEThinTube(this EarpieceType earpiece)
        {
            // Only Earmold gets the thin-tube wording. Other types fall back to GetCatString, so
            // unlisted values still throw.
            if (earpiece == EarpieceType.Earmold)
            {
                return AudiologyTranslator.GetString(AudiologyStringKeys.EarmoldForBTEThinTube);
            }
            else
            {
                return GetCatString(earpiece);
            }
        }

        /// <summary>
        /// As GetCatString for earmold but changes the type for RIC. Modified to check for number of vents of earmold for RIC Stock
        /// </summary>
        /// <returns>The type of earmold as a string</returns>
        public static string GetCatStringForRICStock(this EarpieceType earpiece)
        {
            // Only Earmold gets the RIC Stock wording. Other types go to GetCatString and keep its
            // throwing behavior.
            if (earpiece == EarpieceType.Earmold)
            {
                return AudiologyTranslator.GetString(AudiologyStringKeys.EarmoldForRICStock);
            }
            else
            {
                return GetCatString(earpiece);
            }
        }

        /// <summary>
        /// Unlisted earbud values throw, matching the earpiece overload.
        /// </summary>
        public static string GetCatString(this EarbudType earbud)
        {
            switch (earbud)
            {
                case EarbudType.Unknown:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.UnknownEarbud);

                case EarbudType.Open:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.OpenEarbud);

                case EarbudType.Sleeve:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.SleeveEarbud);

                case EarbudType.Power:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.PowerEarbud);

                case EarbudType.Occluded:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.OccludedEarbud);
            }

            throw new ArgumentOutOfRangeException("earbud", earbud, null);
        }

        /// <summary>
        /// Returns the string for Modeling Vent
        /// </summary>
        /// <param name="v">Modeling Vent</param>
        /// <param name="showMeasurements">if set to <c>true</c> [showMeasurements] (incorrect value in Translations, do not have further room to translate).</param>
        /// <returns>the string for Modeling Vent if string matches else empty string</returns>
        public static string GetCatString(this ModelingVent v, bool showMeasurements = false)
        {
            // Unlike the earpiece and earbud overloads, an unlisted vent returns an empty string
            // instead of throwing.
            switch (v)
            {
                case ModelingVent.Occluded: return showMeasurements ? AudiologyTranslator.GetString(AudiologyStringKeys.OccludedAndMeasurements) : AudiologyTranslator.GetString(AudiologyStringKeys.HeadingEarModelingOccluded);
                case ModelingVent.Small: return showMeasurements ? AudiologyTranslator.GetString(AudiologyStringKeys.Smallmm34AndMeasurements) : AudiologyTranslator.GetString(AudiologyStringKeys.HeadingEarModelingSmall);
                case ModelingVent.Medium: return showMeasurements ? AudiologyTranslator.GetString(AudiologyStringKeys.Mediummm3NoMeasurements) : AudiologyTranslator.GetString(AudiologyStringKeys.HeadingEarModelingMedium);
                case ModelingVent.Large: return showMeasurements ? AudiologyTranslator.GetString(AudiologyStringKeys.Largemm45AndMeasurements) : AudiologyTranslator.GetString(AudiologyStringKeys.HeadingEarModelingLarge);
                // Open returns the same vented heading whether or not showMeasurements is set.
                case ModelingVent.Open: return AudiologyTranslator.GetString(AudiologyStringKeys.HeadingEarModelingVented);
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Returns the string for a connector BTE Type
        /// </summary>
        /// <param name="c">Returns the string for connector</param>
        /// <returns>the string for connector if string matches else empty string</returns>
        public static string GetCatString(this Connector c)
        {
            // An unlisted connector returns an empty string, so callers must handle empty text.
            switch (c)
            {
                case Connector.Earhook: return AudiologyTranslator.GetString(AudiologyStringKeys.HeadingBteEarHook);
                case Connector.ThinTube: return AudiologyTranslator.GetString(AudiologyStringKeys.HeadingBteThinTube);
                case Connector.PediatricEarhook: return AudiologyTranslator.GetString(AudiologyStringKeys.HeadingBteEarHookForPediatric);
                default: return string.Empty;
            }
        }

        public static bool IsOpen(this ModelingVent vent)
        {
            if (vent == ModelingVent.Open) { return true; }
            return false;
        }

        public static bool IsOpen(this EarbudType earbud)
        {
            // Sleeve counts as open together with Open. Power, Occluded and Unknown do not.
            if (earbud == EarbudType.Open || earbud == EarbudType.Sleeve)
            {
                return true;
            }
            return false;
        }

        #region SideUtilities

        public static bool IsSideIncluded(this Side thisSide, Side compareSide)
        {
            // Each call builds a fresh SideHelper from the value, so thisSide itself is never
            // changed.
            return (new SideHelper(thisSide).IsSideIncluded(compareSide));
        }

        public static bool IsSingleSide(this Side thisSide)
        {
            return (new SideHelper(thisSide).IsSingleSide);
        }

        /// <summary>
        /// Given the original <see cref="Side" />, adds another <see cref="Side" />. The <paramref name="newSide" /> can
        /// be a single or binaural <see cref="Side" />, and will not alter the binaural status of the original <see cref="Side" />.
        /// This method is not evaluated in place. The returned <see cref="Side" /> is a copy of the original, with the updated value.
        /// </summary>
        /// <param name="thisSide" />
        /// <param name="newSide"></param>
        /// <returns>Copy of the original side with the new side included</returns>
        public static Side AddSide(this Side thisSide, Side newSide)
        {
            // Side is a value type, so this only edits the helper's copy. Callers must use the
            // returned value.
            var sideHelper = new SideHelper(thisSide);
            sideHelper.Add(newSide);
            return sideHelper.Side;
        }

        /// <summary>
        /// Given the original <see cref="Side" />, removes the new <see cref="Side" />. The <paramref name="newSide" /> can
        /// be a single or binaural <see cref="Side" />, and will not alter the binaural status of the original <see cref="Side" />.
        /// This method is not evaluated in place. The returned <see cref="Side" /> is a copy of the original, with the updated value.
        /// </summary>
        /// <param name="thisSide" />
        /// <param name="newSide"></param>
        /// <returns>Copy of the original side with the new side removed</returns>
        public static Side RemoveSide(this Side thisSide, Side newSide)
        {
            // As with AddSide, only the returned value carries the removal.
            var sideHelper = new SideHelper(thisSide);
            sideHelper.Remove(newSide);
            return sideHelper.Side;
        }

        /// <summary>
        /// Provides a way to iterate over a existing <see cref="Side" /> in a single side manner.
        /// For example a binaural <see cref="Side" /> will yield a <see cref="Side.Right" /> and a
        /// <see cref="Side.Left" />.
        /// </summary>
        /// <param name="thisside" />
        /// <returns>an <see cref="IEnumerable{Side}" />, which provides a way to iterate over the specified <see cref="Side" /></returns>
        public static IEnumerable<Side> GetSingleSideIterator(this Side thisside)
        {
            return (new SideHelper(thisside).SingleSideIterator);
        }

        /// <summary>
        /// Provides the opposite side of a single sided value, and throws an exception if error is indicated 
        /// </summary>
        /// <param name="side">The Single side</param>
        /// <returns>Right if Left, else Left if Right.</returns>
        /// <exception cref="System.Exception"> GetOppositeSide is an invalid call for side {0} if  side == None or Both provided </exception>
        public static Side GetOppositeSide(this Side side)
        {
            // Only Right and Left are accepted. Every other value throws a plain Exception, which
            // an ArgumentException handler will not catch.
            if (side != Side.Right && side != Side.Left) 
            {
                throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "GetOppositeSide is an invalid call for side {0}", side));
            }

            return (side == Side.Right) ? Side.Left : Side.Right;
        }

        /// <summary>
        /// Provides the opposite side of a single sided value. Does NOT throw and erorr, as GetOppositeSide(this Side).
        /// </summary>
        /// <param name="thisSide">The Single side</param>
        /// <returns>Right if Left, else Left if Right, and None if Invalid</returns>
        public static Side OtherSide(this Side thisSide)
        {
            // Never throws. Anything other than a single side gives None, which callers must check
            // for.
            switch (thisSide)
            {
                case Side.Right:
                    return Side.Left;
                case Side.Left:
                    return Side.Right;
                default:
                    return Side.None;
            }
        }

        /// <summary>
        /// Provides a string representation of the <see cref="Side" />.
        /// </summary>
        /// <param name="thisSide">this side - probably prefered over extension method OtherSide unless asking for invalid value, with different wording </param>
        /// <param name="useEachSideIfBinaural">if the side is binaural, determines if the string should say "binaural" or 'right and left" </param>
        /// <returns>A string representation of the <see cref="Side" />.</returns>
        public static string GetSideString(this Side thisSide, bool useEachSideIfBinaural)
        {
            // These strings are fixed English and not translated, unlike the GetCatString results.
            // Values other than the three listed give an empty string.
            switch (thisSide)
            {
                case Side.Binaural:
                    return !useEachSideIfBinaural ? "Binaural" : "Right and Left";

                case Side.Left:
                    return "Left";

                case Side.Right:
                    return "Right";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A convenience method to call an action and pass each <see cref="Side" /> (if Binaural then right then left).
        /// If single side action is only called once.
        /// </summary>
        /// <param name="thisside" />
        /// <param name="doForSide" />
        public static void DoForApplicableSides(this Side thisside, Action<Side> doForSide)
        {
            // The action runs once for each single side the iterator yields, in the iterator's
            // order.
            foreach (Side side in thisside.GetSingleSideIterator())
            {
                doForSide(side);
            }
        }

        /// <summary>
        /// For a binaural side, determines if a predicate is true for only one of side, or for any side.
        /// </summary>
        /// <param name="thisside" />
        /// <param name="predicate" /> - predicate that returns true/false for provided side, and works on single sides (use GetsingleSideIterator).
        /// <returns> true or false </returns>
        public static bool DoesIncludedSideExist(this Side thisside, Predicate<Side> predicate)
        {
            // Stops at the first side whose predicate is true. Later sides are not evaluated, so
            // side effects in the predicate may not run for every side. No sides gives false.
            foreach (var side in thisside.GetSingleSideIterator())
            {
                if (predicate(side))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region MemoryEnvironmentUtility

        /// <summary>
        /// Helper method to determine if the given <see cref="MemoryEnvironmentType"/> is one of the
        /// offsetting types (Telephone Offsets, Receive Stream From Acoustic Mic Offsets, Receive Stream From Non Acoustic Mic Offets).
        /// </summary>
        /// <param name="type">The type of environment to check.</param>
        /// <returns>True if the offset type was one of the offsetting types.</returns>
        public static bool IsOffsetEnvironment(this MemoryEnvironmentType type)
        {
            // GetMemoryEnvironmentType maps every ReceiveStreaming environment, including all
            // mic-level variants, to ReceiveStreamingOffsets, so all of them count here.
            return type == MemoryEnvironmentType.ReceiveStreamingOffsets || type == MemoryEnvironmentType.TelephoneOffsets;
        }

        /// <summary>
        /// Helper method to determine if the given <see cref="MemoryEnvironment"/> is one of the
        /// acoustic types.
        /// </summary>
        /// <param name="type">The type of environment to check.</param>
        /// <returns>True if the passed in <see cref="MemoryEnvironment"/> does not use the Acoustic Mic.</returns>
        public static bool IsNonAcousticEnvironment(this MemoryEnvironment type)
        {
            // The setting is read on every call. Music counts as non-acoustic only when the
            // setting exists and is true. Otherwise Music falls to the list below, which does not
            // contain it.
            var enableMusicNonAcousticSetting = SDKAppSettings.GetAppSettingBool("ModelMusicNonAcoustic");
            if (type == MemoryEnvironment.Music && enableMusicNonAcousticSetting.HasValue && enableMusicNonAcousticSetting.Value)
            {
                return true;
            }
            // The no-mic set plus Streaming and the eight ReceiveStreaming mic-level variants.
            return (IsNonAcousticEnvironmentWithNoMic(type)
                    || type == MemoryEnvironment.Streaming
                    || type == MemoryEnvironment.ReceiveStreamingFromAcousticMicOn0dB
                    || type == MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus3dB
                    || type == MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus6dB
                    || type == MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus9dB
                    || type == MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOn0dB
                    || type == MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus3dB
                    || type == MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus6dB
                    || type == MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus9dB);
        }

        /// <summary>
        /// Helper method to determine if the given <see cref="MemoryEnvironment"/> is one of the
        /// acoustic types.
        /// </summary>
        /// <param name="type">The type of environment to check.</param>
        /// <returns>True if the passed in <see cref="MemoryEnvironment"/> does not use the Acoustic Mic.</returns>
        public static bool IsNonAcousticEnvironmentWithNoMic(this MemoryEnvironment type)
        {
            // Coil inputs and the two base ReceiveStreaming entries. The mic-level variants are
            // excluded here.
            return type == MemoryEnvironment.Telecoil
                || type == MemoryEnvironment.Autocoil
                || type == MemoryEnvironment.TelecoilLoop
                || type == MemoryEnvironment.ReceiveStreamingFromAcoustic
                || type == MemoryEnvironment.ReceiveStreamingFromNonAcoustic;
        }

        public static bool IsTelephoneRelatedEnvironment(this MemoryEnvironment type)
        {
            return type == MemoryEnvironment.Telephone
                || type == MemoryEnvironment.AutomaticTelephone
                || type == MemoryEnvironment.Telecoil
                || type == MemoryEnvironment.Autocoil
                || type == MemoryEnvironment.TelecoilLoop;
        }

        public static bool IsAnyTypeOfTelephone(this MemoryEnvironment type)
        {
            // Because of the offset checks, every ReceiveStreaming environment also counts as
            // telephone here. That carries into IsEnvironmentWithTelephoneIndicator,
            // IsSpatialHearingSupported and IsTinnitusSupported.
            return IsTelephoneRelatedEnvironment(type)
                   || type.GetMemoryEnvironmentType() == MemoryEnvironmentType.TelephoneOffsets
                   || type.GetMemoryEnvironmentType() == MemoryEnvironmentType.ReceiveStreamingOffsets;
        }

        public static bool IsTelephoneMemoryEnvironment(this MemoryEnvironment type)
        {
            return type == MemoryEnvironment.Telephone
                  || type == MemoryEnvironment.AutomaticTelephone
                  || type == MemoryEnvironment.Telecoil
                  || type == MemoryEnvironment.Autocoil
                  || type == MemoryEnvironment.TelecoilLoop;
        }

        public static bool IsEnvironmentWithTelephoneIndicator(this MemoryEnvironment type)
        {
            // Same as IsAnyTypeOfTelephone except that TelecoilLoop is excluded.
            return IsAnyTypeOfTelephone(type) && type != MemoryEnvironment.TelecoilLoop;
        }

        public static bool IsAutomaticMemoryEnvironment(this MemoryEnvironment type)
        {
            return type == MemoryEnvironment.Autocoil || type == MemoryEnvironment.AutomaticTelephone;
        }

        public static bool IsCoilOrLoopEnvironment(this MemoryEnvironment type)
        {
            return type == MemoryEnvironment.Telecoil || type == MemoryEnvironment.Autocoil || type == MemoryEnvironment.TelecoilLoop;
        }

        public static bool IsTelephoneIndicatorCompatibleEnvironment(this MemoryEnvironment type)
        {
            // Decided by category, not by the environment itself. TelecoilLoop maps to Simple
            // below, so it gives false here.
            var memoryEnvironmentType = type.GetMemoryEnvironmentType();
            return (memoryEnvironmentType == MemoryEnvironmentType.Telephone
                    || memoryEnvironmentType == MemoryEnvironmentType.TelephoneOffsets
                    || memoryEnvironmentType == MemoryEnvironmentType.ReceiveStreamingOffsets);
        }

        public static bool IsMusicMECOEnvironment(this MemoryEnvironment type)
        {
            return type == MemoryEnvironment.Music;
        }

        public static MemoryEnvironmentType GetMemoryEnvironmentType(this MemoryEnvironment environment)
        {
            // Values without a case, such as Music, Streaming and TelecoilLoop, fall through to
            // Simple. A new enum member also becomes Simple unless it is added here.
            switch (environment)
            {
                case MemoryEnvironment.Telephone:
                case MemoryEnvironment.Telecoil:
                case MemoryEnvironment.Autocoil:
                case MemoryEnvironment.AutomaticTelephone:
                    return MemoryEnvironmentType.Telephone;

                case MemoryEnvironment.ReceiveStreamingFromAcousticMicOn0dB:
                case MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus6dB:
                case MemoryEnvironment.ReceiveStreamingFromAcoustic:
                case MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOn0dB:
                case MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus6dB:
                case MemoryEnvironment.ReceiveStreamingFromNonAcoustic:
                case MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus3dB:
                case MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus9dB:
                case MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus3dB:
                case MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus9dB:
                    return MemoryEnvironmentType.ReceiveStreamingOffsets;

                case MemoryEnvironment.DtcResponseA:
                case MemoryEnvironment.DtcResponseB:
                case MemoryEnvironment.DtcResponseC:
                case MemoryEnvironment.DtcResponseD:
                    return MemoryEnvironmentType.DirectToConsumer;

                case MemoryEnvironment.Disabled:
                    return MemoryEnvironmentType.Disabled;

                case MemoryEnvironment.TelephoneOffsets:
                    return MemoryEnvironmentType.TelephoneOffsets;
            }

            return MemoryEnvironmentType.Simple;
        }

        public static bool IsReceiveStreamFromNonAcousticEnvironment(this MemoryEnvironment type)
        {
            return type == MemoryEnvironment.ReceiveStreamingFromNonAcoustic
                    || type == MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOn0dB
                    || type == MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus3dB
                    || type == MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus6dB
                    || type == MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus9dB;
        }

        public static bool IsReceiveStreamFromAcousticEnvironment(this MemoryEnvironment type)
        {
            return type == MemoryEnvironment.ReceiveStreamingFromAcoustic
                    || type == MemoryEnvironment.ReceiveStreamingFromAcousticMicOn0dB
                    || type == MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus3dB
                    || type == MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus6dB
                    || type == MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus9dB;
        }

        public static bool IsNonSupportedReceiveStreamOffsetEnvironment(this MemoryEnvironment type)
        {
            // Every mic-level variant counts as unsupported. Only the two base ReceiveStreaming
            // entries are excluded.
            return type.GetMemoryEnvironmentType() == MemoryEnvironmentType.ReceiveStreamingOffsets
                        && type != MemoryEnvironment.ReceiveStreamingFromAcoustic
                        && type != MemoryEnvironment.ReceiveStreamingFromNonAcoustic;
        }

        public static MemoryEnvironment GetReceiveStreamWithSameMicFromOppositeAcousticType(this MemoryEnvironment type)
        {
            // The mic level is dropped: any variant maps to the base entry of the opposite kind.
            // For example, AcousticMicOnMinus6dB gives ReceiveStreamingFromNonAcoustic. Other
            // environments are returned unchanged.
            switch (type)
            {
                case MemoryEnvironment.ReceiveStreamingFromAcousticMicOn0dB:
                case MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus6dB:
                case MemoryEnvironment.ReceiveStreamingFromAcoustic:
                case MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus3dB:
                case MemoryEnvironment.ReceiveStreamingFromAcousticMicOnMinus9dB:
                    return MemoryEnvironment.ReceiveStreamingFromNonAcoustic;

                case MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOn0dB:
                case MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus6dB:
                case MemoryEnvironment.ReceiveStreamingFromNonAcoustic:
                case MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus3dB:
                case MemoryEnvironment.ReceiveStreamingFromNonAcousticMicOnMinus9dB:
                    return MemoryEnvironment.ReceiveStreamingFromAcoustic;

                default:
                    return type;
            }
        }

        public static bool IsSpatialHearingSupported(this MemoryEnvironment type)
        {
            // Excludes all telephone-type environments (including every ReceiveStreaming one),
            // Music, Streaming and Disabled.
            var supportedMemoryEnvironment = !(type.IsAnyTypeOfTelephone()
                                             || type.IsMusicMECOEnvironment()
                                             || type == MemoryEnvironment.Streaming
                                             || type == MemoryEnvironment.Disabled);

            return supportedMemoryEnvironment;
        }

        public static bool IsTinnitusSupported(this MemoryEnvironment memoryEnvironment)
        {
            // Unlike spatial hearing, tinnitus stays allowed for Music and Streaming.
            var tinnitusSupported = !(memoryEnvironment.IsAnyTypeOfTelephone() || memoryEnvironment == MemoryEnvironment.Disabled);
            return tinnitusSupported;
        }
        #endregion

        #region BestFit Extensions

        public static bool IsCompetitiveFit(this FittingFormula fittingFormula)
        {
            // The Competitive Fit Option only needed for ElrotoFit.
            if (fittingFormula == FittingFormula.Elroto) { return true; }

            return false;
        }

        public static bool IsOtotronixSpecific(this FittingFormula fittingFormula)
        {
            if (fittingFormula == FittingFormula.OtotronixSoloFit || fittingFormula == FittingFormula.OtotronixQuartetFit) { return true; }

            return false;
        }

        public static bool IsMedtronicSpecific(this FittingFormula fittingFormula)
        {
            if (fittingFormula == FittingFormula.Medtronic) { return true; }

            return false;
        }

        public static bool IsMinimizeVentInteractionFittingFormula(this FittingFormula fittingFormula)
        {
            // Exactly these four formulas minimize vent interaction. Every other formula gives
            // false.
            switch (fittingFormula)
            {
                case FittingFormula.Greener:
                case FittingFormula.Elroto:
                case FittingFormula.MusicZenrovio:
                case FittingFormula.SHA:
                    return true;

                default:
                    return false;
            }
        }

        public static bool UsesBoneConductionAudiogramPoints(this FittingFormula fittingFormula)
        {
            return fittingFormula == FittingFormula.Medtronic;
        }

        public static bool IsSpatialHearingSupported(this FittingFormula fittingFormula)
        {
            return fittingFormula == FittingFormula.SHA;
        }
        #endregion
        public static Zenrovio.Hia.Audiology.Definition.AudiologyFeature GetAudiologyFeatureForPostReleaseFeature(this PostReleaseFeature feature)
        {
            throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Could not convert Post release feature '{0}' to Audiology feature type", feature.ToString()));
        }

        /// <summary>
        /// Converts a <see cref="BestFitExperienceLevel" /> to <see cref="ExperienceManagerLevel" /> enum.
        /// This enum is used to track a <see cref="WearerState">WearerState's </see> experience level
        /// </summary>
        /// <param name="level">BestFit experience level</param>
        /// <returns>Generation 1 <see cref="ExperienceManagerLevel"/></returns>
        public static ExperienceManagerLevel ConvertToExperienceManagerLevel(this BestFitExperienceLevel level)
        {
            // All Disabled* variants, Invalid and HighGain map to Experienced in this scheme.
            switch (level)
            {
                case BestFitExperienceLevel.Transition:
                    return ExperienceManagerLevel.Migration_Option_Elroto;

                case BestFitExperienceLevel.DisabledTransition:
                case BestFitExperienceLevel.DisabledExperienced:
                case BestFitExperienceLevel.DisabledFamiliar:
                case BestFitExperienceLevel.DisabledInexperienced:
                case BestFitExperienceLevel.Invalid:
                case BestFitExperienceLevel.HighGain:
                    return ExperienceManagerLevel.Experienced;

                case BestFitExperienceLevel.Inexperienced:
                    return ExperienceManagerLevel.Inexperienced;

                case BestFitExperienceLevel.Familiar:
                    return ExperienceManagerLevel.Familiar;

                case BestFitExperienceLevel.Experienced:
                    return ExperienceManagerLevel.Experienced;

                default:
                    throw new ArgumentOutOfRangeException("level", level, null);
            }
        }

        /// <summary>
        /// Converts a <see cref="BestFitExperienceLevel" /> to <see cref="ExperienceLevelGeneration2" /> enum.
        /// This enum is used to track a <see cref="WearerState">WearerState's </see> experience level
        /// </summary>
        /// <param name="level">BestFit experience level</param>
        /// <returns>Generation 2 <see cref="ExperienceLevelGeneration2"/></returns>
        public static ExperienceLevelGeneration2 ConvertToExperienceLevelGeneration2(this BestFitExperienceLevel level)
        {
            // Disabled* variants and Invalid become Unknown. HighGain is kept as its own level,
            // unlike in the Generation 1 mapping.
            switch (level)
            {
                case BestFitExperienceLevel.Transition:
                    return ExperienceLevelGeneration2.Migration_Option_Elroto;

                case BestFitExperienceLevel.DisabledTransition:
                case BestFitExperienceLevel.DisabledExperienced:
                case BestFitExperienceLevel.DisabledFamiliar:
                case BestFitExperienceLevel.DisabledInexperienced:
                case BestFitExperienceLevel.Invalid:
                    return ExperienceLevelGeneration2.Unknown;

                case BestFitExperienceLevel.Inexperienced:
                    return ExperienceLevelGeneration2.Novice;

                case BestFitExperienceLevel.Familiar:
                    return ExperienceLevelGeneration2.Familiar;

                case BestFitExperienceLevel.Experienced:
                    return ExperienceLevelGeneration2.Experienced;

                case BestFitExperienceLevel.HighGain:
                    return ExperienceLevelGeneration2.HighGain;

                default:
                    throw new ArgumentOutOfRangeException("level", level, null);
            }
        }

        /// <summary>
        /// This extension method determines whether a best fit experience level is disabled.
        /// </summary>
        /// <param name="level">Best fit experience level.</param>
        /// <returns>True if the level is disabled for any reason.  False otherwise.</returns>
        public static bool IsDisabled(this BestFitExperienceLevel level)
        {
            // Invalid counts as not disabled. Unlisted values throw rather than default to false.
            switch (level)
            {
                case BestFitExperienceLevel.DisabledFamiliar:
                case BestFitExperienceLevel.DisabledTransition:
                case BestFitExperienceLevel.DisabledInexperienced:
                case BestFitExperienceLevel.DisabledExperienced:
                case BestFitExperienceLevel.Disabled:
                    return true;

                case BestFitExperienceLevel.Familiar:
                case BestFitExperienceLevel.Experienced:
                case BestFitExperienceLevel.Transition:
                case BestFitExperienceLevel.Inexperienced:
                case BestFitExperienceLevel.Invalid:
                case BestFitExperienceLevel.HighGain:
                    return false;

                default:
                    throw new ArgumentOutOfRangeException("level", level, null);
            }
        }

        /// <summary>
        /// Converts InitialFitExperienceLevel Type from ExperienceLevelGeneration2
        /// </summary>
        /// <param name="level">ExperienceLevel Type</param>
        /// <returns>InitialFitExperienceLevel Type</returns>
        public static InitialFitExperienceLevel ConvertToInitialFitExperienceLevel(this ExperienceLevelGeneration2 level)
        {
            // Familiar and Migration_Option_Elroto map to Unknown, the same as Unknown itself.
            switch (level)
            {
                case ExperienceLevelGeneration2.Novice:
                    return InitialFitExperienceLevel.Novice;

                case ExperienceLevelGeneration2.Experienced:
                    return InitialFitExperienceLevel.Experienced;

                case ExperienceLevelGeneration2.HighGain:
                    return InitialFitExperienceLevel.HighGain;

                case ExperienceLevelGeneration2.Unknown:
                case ExperienceLevelGeneration2.Familiar:
                case ExperienceLevelGeneration2.Migration_Option_Elroto:
                    return InitialFitExperienceLevel.Unknown;

                default:
                    throw new ArgumentOutOfRangeException("level", level, null);
            }
        }

        /// <summary>
        /// This extension method determines whether a mic mode is muted.
        /// </summary>
        /// <param name="micMode">Specific mic mode.</param>
        /// <returns>True if the mic mode is muted for any reason.  False otherwise.</returns>
        public static bool IsMuted(this MicMode micMode)
        {
            // Only these two modes count as muted.
            return (micMode == MicMode.TinnitusMicMuted || micMode == MicMode.TelecoilMicMuted);
        }

        public static bool IsDSLv5CustomREUGCurve(this Reug_Type reug_Type)
        {
            // These three DSLv5 curve types count as custom REUG curves.
            if (reug_Type == Reug_Type.DSLv5BiaurlCustomMoldCurve ||
                reug_Type == Reug_Type.DSLv5BinauralReferenceCurve ||
                reug_Type == Reug_Type.DSLv5UniaurlCustomeMoldCurve)
            {
                return true;
            }

            return false;
        }
    }
}
