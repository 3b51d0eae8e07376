using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Provide factory settings for HIA program
    /// </summary>
    public static class HIAFactorySettingsProvider
    {
        #region methods

        /// <summary>
        /// Create factory settings for HIAProgram.
        /// </summary>
        /// <param name="productType">The product type.</param>
        /// <returns>Factory settings</returns>
        public static IFactorySettings Create(ProductType productType)
        {
            // Standard product types get the standard settings; every other value, including any
            // added later, falls through to the custom settings.
            IFactorySettings factorySettings = null;
            if (productType == ProductType.Standard)
            {
                factorySettings = new FactorySettingsStandard();
            }
            else
            {
                factorySettings = new FactorySettingsCustom();
            }

            return factorySettings;
        }

        /// <summary>Creates the simulated instrument.</summary>
        /// <param name="ai">The ai.</param>
        /// <param name="usePassedInInstrumentFwconfig">if set to <c>true</c> [use passed in instrument fwconfig].</param>
        /// <param name="forceSerializationDeserialization">if set to <c>true</c> [force serialization deserialization].</param>
        /// <param name="bestFitBinaurally">if set to <c>true</c> [best fit binaurally].</param>
        /// <param name="useFactoryDefaultFittingFormula">if set to <c>true</c> [use factory default fitting formula].</param>
        /// <returns>IAudiologyInstrument.</returns>
        public static IAudiologyInstrument CreateSimulatedInstrument(IAudiologyInstrument ai, bool usePassedInInstrumentFwconfig = true, bool forceSerializationDeserialization = false, bool bestFitBinaurally = false, bool useFactoryDefaultFittingFormula = true)
        {
            // Only the identifying IDs and a fresh Matrix are copied into the new config, so the
            // simulated instrument starts from its definition's defaults rather than the source's
            // current state.
            AudiologyInstrumentConfig config = ai.Definition.AudiologyInstrumentConfig;
            AudiologyInstrumentConfig newConfig = new AudiologyInstrumentConfig
            {
                ProductLineIncludeID = config.ProductLineIncludeID,
                StyleID = config.StyleID,
                FitDepthID = config.FitDepthID,
                ProductFamilyID = config.ProductFamilyID,
                DesignGroupID = config.DesignGroupID,
                CircuitFeaturePackageID = config.CircuitFeaturePackageID,
                Matrix = new Matrix(config.Matrix.Output, config.Matrix.Gain, config.Matrix.Slope)
            };

            // When the flag is false, the builder gets a null firmware configuration instead of
            // the source instrument's one.
            IAudiologyInstrument newAI = usePassedInInstrumentFwconfig ? AudiologyInstrumentBuilder.CreateInstrument(newConfig, ai.FirmwareConfig) : AudiologyInstrumentBuilder.CreateInstrument(newConfig, null);

            if (forceSerializationDeserialization)
            {
                // Ensure that the getter isn't setting "0" at all.  Setting to "0" for AD devices leads to an exception, but we can't set it
                // "programmatically" since we don't know if the device is AD or not (actually, AudiologyInstrumentConfig.MemberOfAdPair
                // is one way to get that information)
                newAI.CrosBiCrosDeviceType = ai.CrosBiCrosDeviceType;

                // Serialize & Deserialize newAI since Binaural only devices need to have a pair specified.
                newAI = AudiologyInstrumentBuilder.Deserialize(newAI.Serialize());
            }

            // The target match provider is shared with the simulated instrument only for this
            // build and is unregistered again before returning.
            INonAcousticTargetMatchVariableProvider targetMatch = ai.ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>();
            if (targetMatch != null)
            {
                newAI.ExternalServices.RegisterService(targetMatch);
            }

            // Make sure the simulated instrument is actually enabled.  Otherwise Target Gen will throw
            // an Assert.
            if (newAI.Definition.AudiologyInstrumentConfig.Firmware == Definition.Firmware.Version36Point0)
            {
                // HA
                ((HIAInstrument)newAI).SetParamValue((MemoryTypeID)11, (ParamIdentifier)551, 0, 1);
                ((HIAInstrument)newAI).SetParamValue((MemoryTypeID)11, (ParamIdentifier)551, 1, 1);
            }
            else // OMW
            {
                ((HIAInstrument)newAI).SetParamValue((MemoryTypeID)551, (ParamIdentifier)551, 0, 1);
            }

            // Both fitting MDAs must implement IFittingMdaV1; the casts throw otherwise.
            IFittingMdaV1 ai_fittingMda = (IFittingMdaV1)ai.FittingMDA;
            IFittingMdaV1 newAI_fittingMda = (IFittingMdaV1)newAI.FittingMDA;

            newAI.Side = ai.Side;

            newAI_fittingMda.PediatricGroup = ai_fittingMda.PediatricGroup;
            // The fitting formula is set before the audiogram goes in, because loading the
            // audiogram triggers target generation with whatever formula is current.
            newAI_fittingMda.FittingFormula = useFactoryDefaultFittingFormula ? ai.DefaultFittingFormulaForFactoryReset() : DetermineDefaultFittingFormula(ai);

            newAI.Model.BirthDate = ai.Model.BirthDate;
            newAI.Model.Gender = ai.Model.Gender;

            // This will both create a Target then do a target gen.
            newAI_fittingMda.PutAudiogramIntoMDA(ai_fittingMda.GetAudiogramCopy(true), ai_fittingMda.Side);

            // A null item here means the model has no acoustic plumbing, so the tubing defaults
            // are skipped.
            const AcousticPlumbingItem invalidAcousticPlumbingItem = null;

            // Only update Acoustic Plumbing Item if there are available tubing items.
            // The instruments may not have acoustic plumbing associated with it.
            if (newAI.Model.AcousticPlumbingItem != invalidAcousticPlumbingItem)
            {
                Dictionary<PediatricGroup, Predicate<AcousticPlumbingItem>> acousticPlumbingChooser = new Dictionary<PediatricGroup, Predicate<AcousticPlumbingItem>>
                {
                    { PediatricGroup.Group1, item => item.IsPediatricFittingDefaultGroup1 },
                    { PediatricGroup.Group2, item => item.IsPediatricFittingDefaultGroup2 },
                    { PediatricGroup.Group3, item => item.IsPediatricFittingDefaultGroup3 }
                };

                // Pediatric groups without an entry in the chooser keep the model's current
                // plumbing item.
                if (acousticPlumbingChooser.ContainsKey(newAI_fittingMda.PediatricGroup))
                {
                    // Find returns null when no available item carries the group's default flag,
                    // which clears the current plumbing item.
                    newAI.Model.AcousticPlumbingItem = newAI.Model.AvailableAcousticPlumbingItems.Find(item => acousticPlumbingChooser[newAI_fittingMda.PediatricGroup](item));
                }
            }

            // The below code will simulate behavior in the show room where the Fitter will swap
            // out tubes until he finds one that works.  We'll use the default properties during
            // this simulated tube selection.  The acoustic option will almost always have all those properties.
            if (newAI.Definition.SupportsAudiologyFeature(AudiologyFeature.DeviceHasAcousticOptionsWithVent))
            {
                IList<IAcousticOption> aoWithVent = newAI.Model.AvailableAcousticOptionsWithVent;
                // With a single option there is nothing to choose, so it is taken even when it
                // matches no vent, connector or tube size.
                if (aoWithVent.Count == 1)
                {
                    newAI.Model.AcousticOptionWithVent = aoWithVent.First();
                }
                else
                {
                    // We don't want to specifically specify the Red 0, etc.  That's why there is a flag
                    // for products to grab the default acoustic option depending on the
                    // given style, connector type and tubing size.
                    if (newAI.Definition.SupportsAudiologyFeature(AudiologyFeature.DefaultAcousticOptionSelection) &&
                        newAI.Definition.AudiologyInstrumentConfig.Style.ConvertToProductType() != ProductType.Custom)
                    {
                        // Product-driven default selection applies only to non-custom styles that
                        // support the feature; custom styles use the vent-matching path below.
                        IAcousticOption ao = newAI.Model.DetermineBestAcousticOptionFromListOfCandidates(newAI.Model.AvailableAcousticOptionsWithVent);
                        newAI.Model.AcousticOptionWithVent = ao;
                    }
                    else
                    {
                        Audiogram newAI_audiogram = newAI_fittingMda.GetAudiogramCopy(true);

                        Matrix newAI_matrix = newAI.Definition.AudiologyInstrumentConfig.Matrix;

                        int newAI_style = newAI.Definition.AudiologyInstrumentConfig.StyleID;

                        RICReceiverTypeEnum newAI_ricReceiverType = newAI_fittingMda.RICReceiverType;

                        ProductFamily newAI_productFamily = (ProductFamily)ai.Definition.AudiologyInstrumentConfig.ProductFamilyID;
                        // The instrument's side is passed for both side arguments of the default
                        // vent lookup.
                        ModelingVent defaultVent = CommonFunctions.GetDefaultModelingVent(newAI_audiogram, newAI_matrix, newAI_style, newAI_ricReceiverType, newAI.Side, newAI.Side, newAI_productFamily);

                        // These should have been set by an earlier call to HIAModelFactoryProvider::ConvertSavedInstrumentToCompleteInstrument
                        Zenrovio.Hia.Audiology.Connector connector = newAI.Model.AcousticOptionWithVent.ConnectorType;
                        // The connector and tube size come from the acoustic option already on the
                        // model, so an earlier step must have set it or this dereference fails.
                        string tubeSize = newAI.Model.AcousticOptionWithVent.TubeSizeString;

                        // OK try the default - look for an exact match.
                        IAcousticOption selectedAcousticOption = SelectAcousticOption(aoWithVent, defaultVent, connector, tubeSize);
                        // No match means the filtered list was empty; the fallback throws if there
                        // are no options with vent at all.
                        if (selectedAcousticOption == null)
                        {
                            // Grab first available starting with the highest weighting
                            selectedAcousticOption = aoWithVent.OrderByDescending(o => o.DefaultWeighting).First();
                        }

                        IAcousticOption ao = selectedAcousticOption;
                        newAI.Model.AcousticOptionWithVent = ao;
                    }
                }
            }

            // Unless the voice language is already set in the MDA, set it to the value
            // the firmware gave us.
            if (newAI.Adjustments.ContainsKey("VoiceLanguage") && newAI.Adjustments["VoiceLanguage"].Value == 0)
            {
                // A VoiceLanguage value of zero is treated as unset and replaced with the firmware
                // default position.
                newAI.Adjustments["VoiceLanguage"].Position = newAI.DefaultVoiceLanguagePosition;
            }

            // Determine whether this node is a member of a Binaural Pair.  If AD, then we need to set the value since
            // the enumeration starts at 1.  Notice the Set is private (not accessible), so for BTE we'll use the 
            // code-behind variable (m_crosBICRosDeviceType)
            if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Ad)
            {
                // Only an AD node can be not-a-member ( != CrosBiCrosDeviceType.None), so
                // only an AD node will try to set the enum value to "None".
                newAI.CrosBiCrosDeviceType = ai.CrosBiCrosDeviceType;
            }

            // Best fit runs last so it sees the final side, formula, audiogram, tubing and
            // acoustic option.
            BestfitDevice(newAI, bestFitBinaurally);

            // Clean up.
            ai_fittingMda.ChangedByBestFitPro = false;

            // UnRegister target match
            if (targetMatch != null)
            {
                // Unregistering leaves the simulated instrument without the source's target match
                // provider once it is returned.
                newAI.ExternalServices.UnregisterService<INonAcousticTargetMatchVariableProvider>();
            }

            return newAI;
        }

        /// <summary>
        /// Selects an acoustic option from the master options that matches as many aspects of the specified select
        /// options as possible.
        /// </summary>
        /// <param name="masterOptions">The master options from which to select.</param>
        /// <param name="vent">The preferred vent, or null if it's not a criteria.</param>
        /// <param name="connector">The preferred connector, or null if it's not a criteria.</param>
        /// <param name="tubeSize">The preferred tube size, or null if it's not a criteria.</param>
        /// <returns>The best matching selection from the master options.</returns>
        private static IAcousticOption SelectAcousticOption(IEnumerable<IAcousticOption> masterOptions, ModelingVent vent, Zenrovio.Hia.Audiology.Connector connector, string tubeSize)
        {
            // Find a valid option in the master options
            // In order of criteria: vent, connector, tube size
            List<IAcousticOption> options = masterOptions.ToList();

            // If one of the objects has a non-matching vent, leave it out of the returned list
            if (options.Any(o => o.Vent == vent))
            {
                // Each criterion only filters when at least one option matches it, so a criterion
                // no option meets is ignored instead of emptying the list.
                options.RemoveAll(o => o.Vent != vent);
            }

            // If one of the objects has a non-matching connector, leave it out of the returned list
            if (options.Any(o => o.ConnectorType == connector))
            {
                options.RemoveAll(o => o.ConnectorType != connector);
            }

            // If one of the objects has a non-matching tube size, leave it out of the returned list
            if (options.Any(o => o.TubeSizeString == tubeSize))
            {
                // use RemoveAll so the whole list doesn't clear if there is a single good tube size.
                // This prevents null return value and null exception when it is not needed.
                options.RemoveAll(o => o.TubeSizeString != tubeSize);

                // possible example of stuff that will be filtered out or weeded out FYI
                // Stainless Steel Red	Standard
                // Vinyl Black	        HP 1.5
                // Silicone Red	        HP 3
                // Silicone Red	        HP 3
            }

            // Among the survivors the highest DefaultWeighting wins; null only when the input was
            // empty.
            IAcousticOption foundAOWV = options.OrderByDescending(o => o.DefaultWeighting).FirstOrDefault();

            return foundAOWV;
        }

        /// <summary>
        /// Perform BestFit on the simulated device.
        /// </summary>
        /// <param name="ai">Simulated Device.</param>
        /// <param name="forceBinauralBestFit">If set to <c>true</c> then perform a binaural best fit.  This is
        /// only requested for coded responses.</param>
        private static void BestfitDevice(IAudiologyInstrument ai, bool forceBinauralBestFit = false)
        {
            BestFitService bestFitService = new BestFitService();
            // Preferences are rebuilt from the simulated instrument, so they follow its style,
            // formula and pediatric group.
            BestFitPreferences bestFitPreferences = RefreshBestFitPreferences(ai);

            if (forceBinauralBestFit)
            {
                // The binaural request overrides the Mono setting that RefreshBestFitPreferences
                // always applies.
                bestFitPreferences.BestFitFitting = BestFitFitting.Binaural;
            }

            // This target may be null when the audiogram lacks the points PrefPrescription needs,
            // and it is passed to best fit as is.
            Target target = CreateAndPopulateTarget(ai);
            bestFitService.BestFitAndInitializeEnvironmentsAfterCreation(ai, target, bestFitPreferences);
        }

        /// <summary>
        /// Determines the fitting formula for the case where ATL PrefPrescription cannot fit.
        /// </summary>
        /// <param name="ai">The instrument to be configured.</param>
        /// <returns>The default fitting formula for a new device.</returns>
        private static FittingFormula DetermineDefaultFittingFormula(IAudiologyInstrument ai)
        {
            // The spatial hearing formula is chosen only when the feature exists and the audiogram
            // qualifies; otherwise the product family decides.
            if (ai.Has(AudiologyFeature.SpatialHearing))
            {
                IAudiologyInstrument otherDevice = ai.GetOtherSideInstrument();
                AudiogramCurve atlAudioCurve = ((IFittingMdaV1)ai.FittingMDA).GetAudiogramCopy().GetATLCurve(ai.Side);
                PediatricGroup pediatricGroup = ((IFittingMdaV1)ai.FittingMDA).PediatricGroup;
                AudiogramCurve atlAudioCurveOtherSide = null;

                // Without an other-side instrument, the candidate check runs with a null
                // other-side curve.
                if (otherDevice != null)
                {
                    atlAudioCurveOtherSide = ((IFittingMdaV1)otherDevice.FittingMDA).GetAudiogramCopy().GetATLCurve(otherDevice.Side);
                }

                if (CommonFunctions.IsSpatialHearingBestFitCandidate(Audiogram.TranslateATLCurve(atlAudioCurve), pediatricGroup, atlAudioCurveOtherSide, FittingFormula.DFSHO, FittingFormula.DFSHO))
                {
                    return FittingFormula.DFSHO;
                }
            }

            // The Velradex families default to DAL_30X; all other families use the preferred
            // prescription formulas.
            if (!ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsVelradexProductFamily())
            {
                return FittingFormula.PrefPrescriptionFormulas;
            }

            // These product families get 30X fitting formula as default if they can't match preferred
            return FittingFormula.DAL_30X;
        }

        /// <summary>
        /// Create and populate Target instance based on data within Instrument.
        /// </summary>
        /// <param name="ai">AI</param>
        /// <returns>Target</returns>
        private static Target CreateAndPopulateTarget(IAudiologyInstrument ai)
        {
            IFittingMdaV1 ai_fittingMda = (IFittingMdaV1)ai.FittingMDA;
            AudiologyInstrumentConfig config = ai.Definition.AudiologyInstrumentConfig;

            Target target = new Target(false, false);
            target.AcousticOptionWithVent = ai.Model.AcousticOptionWithVent as AcousticOptionWithVent;
            target.Style = config.Style;
            target.FitDepth = config.FitDepth;
            target.ProductFamily = config.ProductFamily;
            target.BirthDate = ai.Model.BirthDate;
            target.Gender = ai.Model.Gender;
            target.OpenEar = ai.Model.OpenEar;
            target.Earhook = ai.Model.AcousticPlumbingItem;
            target.FrequencySetProvider = ai.Model.FrequencySetProvider;

            // This is required for for AppendTargetToFittingDatabase.  It will not complain if null, so one choice
            // that was discussed as undesriable was setting it to null.  The other choice was just setting it to the
            // "Standard" RecieverPartName.
            // This is received from the front screen.
            target.ReceiverPartName = ((AudiologyInstrumentBase)ai).GetReceiverPartName();

            Audiogram audiogram = ai_fittingMda.GetAudiogramCopy();
            AudiogramCurve audiogramCurve = audiogram.GetATLCurve(ai_fittingMda.Side);

            // Retrieve Other Side
            Side otherSide = ai_fittingMda.Side == Side.Right ? Side.Left : Side.Right;
            AudiogramCurve otherSideAudiogramCurve = audiogram.GetATLCurve(otherSide);

            // The otherSide curve may be empty, in which case the GetATL... call will give us a curvewith all -32767s
            // Drop it down to silence.
            if (otherSideAudiogramCurve.CountOfValid == 0)
            {
                // With no valid other-side points, the same ear's curve is used so the other-side
                // audiogram mirrors this ear instead of holding -32767 markers.
                otherSideAudiogramCurve = audiogramCurve;
            }

            Curve curve = Audiogram.TranslateATLCurve(audiogramCurve);
            Curve otherSideCurve = Audiogram.TranslateATLCurve(otherSideAudiogramCurve);

            // Pick and choose where we use valid values because target.Audiogram is a database accessor and will return the EmptyValue where it is not set.
            foreach (int key in curve.Keys.ToArray())
            {
                // -32767 marks an unmeasured point; skipping it leaves the database accessor's own
                // empty value at that frequency.
                if (curve[key] != -32767d)
                {
                    target.Audiogram[key] = curve[key];
                }
            }

            if (target.OtherSideAudiogram == null)
            {
                // A default-frequency curve is created so the loop below has somewhere to write
                // other-side values.
                target.OtherSideAudiogram = new Curve(Constants.DEFAULT_FREQUENCIES);
            }

            foreach (int key in otherSideCurve.Keys.ToArray())
            {
                if (otherSideCurve[key] != -32767d)
                {
                    target.OtherSideAudiogram[key] = otherSideCurve[key];
                }
            }

            // Only set fitting formula if PrefPrescription can actually be applied (info needed is there)
            if (audiogramCurve != null && Audiogram.DoesCurveHaveRequiredPoints(FittingFormula.PrefPrescriptionFormulas, audiogramCurve))
            {
                target.FittingRule = FittingFormula.PrefPrescriptionFormulas;
            }
            else
            {
                // Returning null here skips Refresh and the fitting rule when the curve lacks the
                // required points.
                return null;
            }

            target.Refresh();

            return target;
        }

        /// <summary>
        /// Rebuild BestFit Preferences.
        /// </summary>
        /// <param name="ai">Audiology Instrument</param>
        /// <returns>BestFitPreferences</returns>
        private static BestFitPreferences RefreshBestFitPreferences(IAudiologyInstrument ai)
        {
            BestFitPreferences bestFitPreferences = new BestFitPreferences();

            // Any CROS, BiCROS or assistive listening support counts as AD-capable for the reserve
            // gain lookup.
            bool adSupported =
                ai.Definition.SupportsCircuitFeature(CircuitFeatures.CrosBiCrosAd) ||
                ai.Definition.SupportsCircuitFeature(CircuitFeatures.CrosEnabled) ||
                ai.Definition.SupportsCircuitFeature(CircuitFeatures.BicrosEnabled) ||
                ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AssistiveListeningDevices);

            if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.BicrosEnabled))
            {
                // This is a Custom control that controls the VC_adj.
                // For ARIA 5, the VC_adj Min is -4.  To account for this,
                // the ReserveGain is 8 because bestfit has a hard clamp of more than -12. 
                bestFitPreferences.DesiredReserveGain = 8;
            }
            else
            {
                bestFitPreferences.DesiredReserveGain = ReserveGainGridManager.Instance.GetReserveGainByDisplayStyle((Style)ai.Definition.AudiologyInstrumentConfig.StyleID, adSupported, ((IFittingMdaV1)ai.FittingMDA).FittingFormula);
            }

            // CC 466992 - Always include max output in the BestFit
            bestFitPreferences.IncludeMaxOutput = true;
            // The digital volume control range and experience manager setting are fixed for every
            // simulated instrument.
            bestFitPreferences.DefaultDigitalVCRange = 20;
            bestFitPreferences.ExperienceManagerLevelChangeType = ExperienceManagerChangeType.NoChange;
            bestFitPreferences.PediatricGroup = ((IFittingMdaV1)ai.FittingMDA).PediatricGroup;
            bestFitPreferences.BestFitFitting = BestFitFitting.Monaural;

            return bestFitPreferences;
        }

        #endregion
    }
}
