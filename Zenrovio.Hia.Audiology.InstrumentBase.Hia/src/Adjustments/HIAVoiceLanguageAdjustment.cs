/*
 * Manages the instrument's voice language choice as a list adjustment. The voice sets for the
 * product family are loaded once, sorted by name, and put after a None entry of value 0. The value
 * at each position is written to the FIRM_VOICE_LANG_ID sync parameter. When the choice changes,
 * the phrases of the chosen voice set are loaded, grouped by phrase type and passed to the taper
 * of each matching tone or indicator frequency adjustment. Changes made from outside update this
 * adjustment first, then its dependent adjustments, and then reapply their positions; syncing from
 * instrument data only refreshes their tapers. m_voicePhraseData caches the phrases of the current
 * set and is cleared on every selection change, so the next update reloads them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Indicators;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIA Voice/Language Adjustment
    /// </summary>
    public class HIAVoiceLanguageAdjustment 
        : HIAInstrumentAdjustmentBase
        , IVoiceParameterTokenizer
        , IRecalculateTaperEnabledStates
    {
        /// <summary>  </summary>
        private DataTable m_allVoiceSetList;

        /// <summary>  </summary>
        protected List<AdjustmentPhraseType> m_voicePhraseData;

        /// <summary>  </summary>
        public HIAVoiceLanguageAdjustment()
        {
            // The same tooltip string is used for both the tooltip and the undo text. The taper
            // and the performance strings are not built here but in OnParentSet, once a parent
            // instrument exists.
            m_name = "VoiceLanguage";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationVoiceLanguageTooltip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationVoiceLanguageTooltip);
        }

        /// <summary>
        /// </summary>
        public void ReCalculateEnabledStates()
        {
            // Called through IRecalculateTaperEnabledStates so other adjustments can make this one
            // re-evaluate its enabled states; it only reruns SetEnabledStates.
            SetEnabledStates();
        }

        /// <summary>
        /// </summary>
        protected virtual void OnBeforeFrequencyTapersChanged()
        {
        }

        /// <summary>
        /// </summary>
        protected virtual void OnAfterFrequencyTapersChanged()
        {
        }

        /// <summary>
        /// The description of the text for the voice set index description
        /// </summary>
        internal string VoiceSetEnglishDescription
        {
            get
            {
                // Finds the row whose VOICESETID equals the current value. m_allVoiceSetList is
                // loaded in OnParentSet, so a parent must be set before this is read.
                var rows = m_allVoiceSetList.Select($@"VOICESETID={Value}");
                if (rows.Length > 0)
                {
                    // Only the first matching row is used, and its language and gender
                    // descriptions are joined with an underscore; for example, descriptions A and
                    // B give "A_B". If no row matches, the result is an empty string.
                    var ret = rows[0]["LANGUAGEDESCRIPTION"].ToString();
                    return ret + "_" + rows[0]["GENDERDESCRIPTION"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// </summary>
        public override AdjustmentType AdjustmentType => AdjustmentType.Input;

        /// <summary>
        /// </summary>
        protected override void OnParentSet()
        {
            // The voice set table is fetched only on the first parent assignment, filtered by the
            // product family ID, and reused on later calls.
            if (m_allVoiceSetList == null)
            {
                var eng = new EngineeringDataFactory().Create("IVoiceData") as IVoiceData;

                // Get the product family, which is used to filter the data.
                m_allVoiceSetList = eng.GetVoiceSetList(
                    ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
            }

            // names and values are sized to the row count and filled in parallel. SortNames then
            // replaces both with arrays one element longer.
            var names = new string[m_allVoiceSetList.Rows.Count];  
            var values = new double[names.Length];  
            LanguageSets.PopulateVoiceLanguageNamesAndValues(m_allVoiceSetList.Rows, ref names, ref values);

            SortNames(ref values, ref names);
            // Taper positions follow the sorted order: position 0 is always None with value 0, and
            // position i+1 holds the i-th name in sorted order.
            m_taper = new Taper(values);

            // Filling the performance strings here with the sorted display names sets
            // m_performanceListFilled, so CalculateAndSetPerformanceString does not rebuild the
            // list from the taper alone.
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(m_name, names, Taper);
            m_performanceListFilled = true;
        }

        /// <summary>
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            // Value still reflects the old position at this point and is compared with the
            // instrument value further down.
            double dataValue = Value;
            double instrumentValue = instrument.GetParamValue(
                MemoryTypeID.Sync,
                ParamIdentifier.FIRM_VOICE_LANG_ID);
            int currentPosition = Position;

            // The restricted entries stay enabled only if the instrument already uses them. If the
            // instrument value is not in the taper, IndexOf returns -1 and all of them are
            // disabled.
            DisableCertainVoiceLanguages(m_taper.IndexOf(instrumentValue), m_taper);

            // Linear search for the instrument value. If it is not found, index stays 0, so an
            // unknown voice set ID maps to None.
            int index = 0;
            for (int t = 0; t < m_taper.Count; t++)
            {
                if (m_taper[t] == instrumentValue)
                {
                    index = t;
                    break;
                }
            }

            // The actual position of the instrument has been changed,
            // so update the position of the adjustment
            if (currentPosition != index)
            {
                // Trusted data is taken without writing parameters back. The phrase cache is
                // cleared so the update further down reloads the phrases of the new voice set.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(index);
                    m_voicePhraseData = null;
                    CalculateAndSetPerformanceString(index);
                }
                else
                {
                    // Untrusted data is applied as a regular internal position change instead.
                    SetPositionInternally(index);
                }
            }
            else
            {
                // In this scenario, the position was changed on the instrument, 
                //  but the actual firmware value didn't change.  This could happen
                //  contrived instrument data.
                if (!trusted && dataValue != instrumentValue)
                {
                    // Calling the hook directly writes Taper[index] back to the parameter and
                    // refreshes the performance string. For example, if the adjustment is on None
                    // and the instrument holds an ID that is not in the taper, index is 0 and the
                    // parameter is reset to 0.
                    OnSetPositionInternally(
                        new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, index, index));
                }
            }

            // Dependent adjustments are skipped only when the instrument has the power-on state
            // feature, the data is trusted and the position did not change. Otherwise their tapers
            // are refreshed without reapplying their positions (false).
            if (!(ParentHIAInstrument.Has(AudiologyFeature.PowerOnStateFeature) && trusted) || (currentPosition != index))
            {
                ChangeThingsThatAffectOtherAdjustments(
                    new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, index, index),
                    false);
            }

            // Runs last so the None entry's availability matches the current fall management
            // state. When it rebuilds the array, it can re-enable entries that were disabled
            // above.
            SetEnabledStates();
        }

        /// <summary>
        /// </summary>
        VoiceStateToken IVoiceParameterTokenizer.GetCurrentStateToken()
        {
            // Position 0 is None and produces no token. Any other position records the current
            // parameter value plus the state tokens of every voice indicator adjustment.
            if (Position != 0)
            {
                VoiceStateToken vst = new VoiceStateToken(
                    Name,
                    new[]
                    {
                        new ParameterToken(
                            MemoryTypeID.Sync,
                            ParamIdentifier.FIRM_VOICE_LANG_ID,
                            0,
                            ParentHIAInstrument.GetParamValue(MemoryTypeID.Sync,
                            ParamIdentifier.FIRM_VOICE_LANG_ID))
                    });
                DoForEachVoiceIndicator(adj => vst.AddChildToken(adj.GetCurrentStateToken()));
                return vst;
            }

            return null;
        }

        /// <summary>
        /// </summary>
        void IVoiceParameterTokenizer.ClearVoiceState()
        {
            // Writes 0, the value of the None entry, to the parameter and then clears each voice
            // indicator. This adjustment's Position is not changed here.
            ParentHIAInstrument.SetParamValue(
                MemoryTypeID.Sync,
                ParamIdentifier.FIRM_VOICE_LANG_ID,
                0);

            DoForEachVoiceIndicator(adj => adj.ClearVoiceState());
        }

        /// <summary>
        /// </summary>
        /// <param name="action"></param>
        private void DoForEachVoiceIndicator(Action<IVoiceParameterTokenizer> action)
        {
            // Gathers the Frequency, Level and Alert adjustments of every indicator marked IsVoice
            // into one flat sequence.
            var allAdjustments =
                ParentInstrument.IndicatorMgr.Indicators
                    .Where(i => i.Value.IsVoice)
                    .Select(
                        i =>
                            new[]
                            {
                                i.Value.Frequency,
                                i.Value.Level,
                                i.Value.Alert
                            }).SelectMany(ci => ci);

            // OfType keeps only entries that implement IVoiceParameterTokenizer and skips nulls,
            // so an indicator without one of the three adjustments causes no error.
            foreach (var adj in allAdjustments.OfType<IVoiceParameterTokenizer>())
            {
                action(adj);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Internal changes update only this adjustment's own parameter and display. Dependent
            // adjustments are handled by the caller, for example OnSyncPositionWithParameters.
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The order matters: ChangeThingsThatAffectMyself writes the parameter and clears
            // m_voicePhraseData, so the next call reloads phrases for the new voice set before it
            // updates the dependent adjustments and reapplies their positions.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e, true);
        }

        /// <summary>
        /// ReAllocates both Names and Values and sorts them alphabetically
        /// by Names
        /// </summary>
        /// <param name="values"></param>
        /// <param name="names"></param>
        protected virtual void SortNames(
            ref double[] values,
            ref string[] names)
        {
            // Array.Sort with two arrays sorts names and moves each value along with its name.
            // Example: names [B, A] with values [7, 3] become [A, B] and [3, 7], and after the
            // prefix [None, A, B] and [0, 3, 7].
            Array.Sort(names, values);

            string[] temNames = new string[names.Length + 1];
            double[] temValues = new double[values.Length + 1];

            // None is always placed at index 0 with value 0. The token, clear and fall detection
            // code all treat value 0 or position 0 as None.
            temNames[0] = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyVoiceLanguageNone);

            temValues[0] = 0;

            names.CopyTo(temNames, 1);
            values.CopyTo(temValues, 1);

            // Assigning the ref arguments gives the caller new arrays, one element longer than the
            // ones passed in.
            values = temValues;
            names = temNames;
        }
        
        /// <summary>
        /// </summary>
        /// <param name="newPosition"></param>
        /// <param name="taper"></param>
        protected virtual void DisableCertainVoiceLanguages(
            int newPosition,
            Taper taper)
        {
            // Enable or Disable the two enhanced voice languages based on choice
            int index = (taper.IndexOf(97.0) != -1 ) ? taper.IndexOf(97.0) : taper.IndexOf(49);
            // Each of the three blocks looks up one taper value, trying the first number and
            // falling back to the second. index > 0 skips both a missing value (-1) and the None
            // entry. The entry found is enabled only when it is the new position, so it can be
            // kept while selected but not chosen from another position.
            if (index > 0)
            {
                // The whole EnabledStates array is copied, changed and assigned back through the
                // property rather than changed in place.
                var enabledStates = new bool[taper.EnabledStates.Length];
                taper.EnabledStates.CopyTo(enabledStates, 0);
                enabledStates[index] = (newPosition == index);
                taper.EnabledStates = enabledStates;
            }

            // Same rule as above for the second pair of taper values.
            index = (taper.IndexOf(23.0) != -1) ? taper.IndexOf(23.0) :  taper.IndexOf(71);
            if (index > 0)
            {
                var enabledStates = new bool[taper.EnabledStates.Length];
                taper.EnabledStates.CopyTo(enabledStates, 0);
                enabledStates[index] = (newPosition == index);
                taper.EnabledStates = enabledStates;
            }

            // Same rule as above for the third pair of taper values.
            index = (taper.IndexOf(24.0) != -1) ? taper.IndexOf(24.0) : taper.IndexOf(72);
            if (index > 0)
            {
                var enabledStates = new bool[taper.EnabledStates.Length];
                taper.EnabledStates.CopyTo(enabledStates, 0);
                enabledStates[index] = (newPosition == index);
                taper.EnabledStates = enabledStates;
            }
        }

        /// <summary>
        /// Keeps the "None" voice selectable only while the fall management feature is off.
        /// </summary>
        protected virtual void SetEnabledStates()
        {
            // Only instruments with fall detection restrict None; on others the enabled states are
            // left as they are.
            if (ParentInstrument.Has(AudiologyFeature.FallDetection))
            {
                bool isFMO = ParentInstrument.IsFallManagementFeatureOn();
                // Taper position 0 (None)
                var index = m_taper.IndexOf(0.0);

                // make the "None" of the voice always available
                if (Taper.EnabledStates[index] != !isFMO)
                {
                    // set all to be enabled
                    var enabledStates = Enumerable.Repeat(true, Taper.EnabledStates.Length).ToArray();

                    // change the "None" state back
                    enabledStates[index] = !isFMO;

                    // The array is rebuilt only when None's state is out of step. For example,
                    // once fall management turns on, None becomes disabled and every voice set
                    // entry becomes selectable.
                    Taper.EnabledStates = enabledStates;
                }
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="e"></param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // disable/enable enhanced voice languages if it's needed.
            DisableCertainVoiceLanguages(e.NewPosition, Taper);

            // The taper value at the new position is the voice set ID written to
            // FIRM_VOICE_LANG_ID; position 0 writes 0.
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            double value = Taper[e.NewPosition];
            instrument.SetParamValue(
                MemoryTypeID.Sync,
                ParamIdentifier.FIRM_VOICE_LANG_ID,
                value);

            // Clearing the cache makes the next ChangeThingsThatAffectOtherAdjustments load the
            // phrases of the new voice set instead of reusing the old ones.
            m_voicePhraseData = null;
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Called when the Voice Language changes.
        /// </summary>
        /// <param name="voiceSetID"></param>
        protected virtual void GetVoiceDataSets(int voiceSetID)
        {
            // Rebuilds m_voicePhraseData from scratch, with one AdjustmentPhraseType for each
            // PresentationBeepToneAdjustment value even when no row matches. Because of this, a
            // lookup by type, such as the HeadsetConnected lookup, always finds a group.
            var eng = new EngineeringDataFactory().Create("IVoiceData") as IVoiceData;
            var ds = eng.GetVoiceSetPhrases(voiceSetID);
            m_voicePhraseData = new List<AdjustmentPhraseType>();
            foreach (var voiceType in Enum.GetValues(typeof (PresentationBeepToneAdjustment)))
            {
                AdjustmentPhraseType aTemp = new AdjustmentPhraseType
                {
                    VoiceSetPhrases = new List<VoiceSetPhrase>(),
                    VoicePhraseAdjustmentType = (PresentationBeepToneAdjustment) voiceType
                };
                foreach (DataRow row in ds.Rows)
                {
                    // Rows are matched by comparing VOICEPHRASETYPE with the enum's integer value.
                    // For example, a row whose VOICEPHRASETYPE equals (int)ShutDown goes into the
                    // ShutDown group. The columns are cast directly to int and string, so a DBNull
                    // or a column of another type throws. Text is stored wrapped in double quotes.
                    if ((int) row["VOICEPHRASETYPE"] == (int) voiceType)
                    {
                        VoiceSetPhrase vsTemp = new VoiceSetPhrase
                        {
                            Index = (int) row["VOICESETINDEX"],
                            Text = "\"" + (string) row["TEXT"] + "\"",
                            VoicePhraseID = (int) row["VOICEPHRASEID"],
                            VoicePhraseMaster = (int) row["VOICEPHRASEMASTER"],
                            VoicePhraseType = (int) row["VOICEPHRASETYPE"]
                        };
                        aTemp.VoiceSetPhrases.Add(vsTemp);
                    }
                }
                m_voicePhraseData.Add(aTemp);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="e"></param>
        /// <param name="childPositionsAreAlreadySet"></param>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e, bool childPositionsAreAlreadySet)
        {
            // Phrases are reloaded only when the cache was cleared. The taper value at the new
            // position is used as the voice set ID, so None loads set 0.
            if (m_voicePhraseData == null)
            {
                int voiceSetID = Convert.ToInt32(m_taper[e.NewPosition]);
                GetVoiceDataSets(voiceSetID);
            }

            if (childPositionsAreAlreadySet)
            {
                // The before and after hooks run only for external changes
                // (childPositionsAreAlreadySet), not during sync.
                OnBeforeFrequencyTapersChanged();
            }

            // Power on, shut down, memory change, and low battery tones
            foreach (var item in m_voicePhraseData)
            {
                // Each group's phrases go into the taper of the frequency adjustment for that
                // event. Adjustments this instrument does not have are skipped.
                switch (item.VoicePhraseAdjustmentType)
                {
                    case PresentationBeepToneAdjustment.PowerOn:
                        // Power-on phrases are skipped when the definition supports the power-on
                        // state feature.
                        if (ParentInstrument.Adjustments["PowerOnBeepTonesFrequency"] != null
                            && !ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PowerOnStateFeature))
                        {
                            (ParentInstrument.Adjustments["PowerOnBeepTonesFrequency"] as
                                HIAPowerOnBeepTonesFrequencyAdjustment)
                               .UpdateTaper(item.VoiceSetPhrases);
                        }
                        break;
                    case PresentationBeepToneAdjustment.ShutDown:
                        if (ParentInstrument.Adjustments["ShutdownToneFrequency"] != null)
                        {
                            (ParentInstrument.Adjustments["ShutdownToneFrequency"] as HIAShutdownToneFrequency)
                               .UpdateTaper(item.VoiceSetPhrases);
                        }
                        break;
                    case PresentationBeepToneAdjustment.MemoryChange:
                        if (ParentInstrument.Adjustments["MemoryChangeBeepTonesFrequency"] != null)
                        {
                            (ParentInstrument.Adjustments["MemoryChangeBeepTonesFrequency"] as
                                HIAMemoryChangeBeepTonesFrequency)
                               .UpdateTaper(item.VoiceSetPhrases);
                        }
                        else
                        {
                            // If there is no single memory change adjustment, each memory's own
                            // indicator gets the headset-connected phrases followed by the memory
                            // change phrases. Union removes duplicates using the element type's
                            // equality. For example, MemoryIndex 0 gives the key
                            // Memory1IndicatorFrequency.
                            var headephonesConnectedPhrases = m_voicePhraseData.First(d => d.VoicePhraseAdjustmentType == PresentationBeepToneAdjustment.HeadsetConnected).VoiceSetPhrases;
                            var myPhrases = item.VoiceSetPhrases;
                            foreach (var memory in ParentInstrument.GetAllMemories())
                            {
                                var key = $"Memory{memory.MemoryIndex + 1}IndicatorFrequency";
                                if (ParentInstrument.Adjustments[key] != null)
                                {
                                    var freq = ParentInstrument.Adjustments[key] as HIABeepTonesFrequencyAdjustmentBase;
                                    freq.UpdateTaper(headephonesConnectedPhrases.Union(myPhrases).ToList());

                                    // Phrase specifications are refreshed only on external
                                    // changes, when the child positions are already set.
                                    if (childPositionsAreAlreadySet)
                                    {
                                        (ParentInstrument.Adjustments[key] as IVoicePhraseAdjustment)
                                        .UpdatePhraseSpecificationOnVoiceLanguageChanged();
                                    }
                                }
                            }
                        }
                        break;
                    case PresentationBeepToneAdjustment.LowBattery:
                        if (ParentInstrument.Adjustments["LowBatteryBeepTonesFrequency"] != null)
                        {
                            (ParentInstrument
                            .Adjustments["LowBatteryBeepTonesFrequency"] as HIALowBatteryBeepTonesFrequency)
                           .UpdateTaper(item.VoiceSetPhrases);

                            if (childPositionsAreAlreadySet)
                            {
                                (ParentInstrument.Adjustments["LowBatteryBeepTonesFrequency"] as IVoicePhraseAdjustment)?
                                .UpdatePhraseSpecificationOnVoiceLanguageChanged();
                            }
                        }
                        break;
                    case PresentationBeepToneAdjustment.StandBy:
                        if (ParentInstrument.Adjustments["StandbyBeepTonesFrequency"] != null)
                        {
                            (ParentInstrument.Adjustments["StandbyBeepTonesFrequency"] as HIAStandbyBeepTonesFrequencyAdjustment)
                               .UpdateTaper(item.VoiceSetPhrases);
                        }
                        break;
                    case PresentationBeepToneAdjustment.HeadsetConnected:
                        if (ParentInstrument.Adjustments["TelephoneBeepTonesFrequency"] != null)
                        {
                            (ParentInstrument
                            .Adjustments["TelephoneBeepTonesFrequency"] as HIATelephoneBeepTonesFrequencyAdjustment)
                           .UpdateTaper(item.VoiceSetPhrases);
                        }
                        break;
                    case PresentationBeepToneAdjustment.SelfDiagSuccess:
                        if (ParentInstrument.Adjustments["SelfDiagPassBeepToneFrequency"] != null)
                        {
                            (ParentInstrument
                                .Adjustments["SelfDiagPassBeepToneFrequency"] as HIASelfDiagPassBeepToneFrequency)
                                .UpdateTaper(item.VoiceSetPhrases);
                        }
                        break;
                    case PresentationBeepToneAdjustment.SelfDiagFailAndReminder:
                        if (ParentInstrument.Adjustments["SelfDiagFailAndReminderBeepToneFrequency"] != null)
                        {
                            (ParentInstrument
                                .Adjustments["SelfDiagFailAndReminderBeepToneFrequency"] as HIASelfDiagFailAndReminderBeepToneFrequency)
                                .UpdateTaper(item.VoiceSetPhrases);
                        }

                        if (ParentInstrument.Adjustments["SelfDiagFailBeepToneFrequency"] != null)
                        {
                            (ParentInstrument
                                .Adjustments["SelfDiagFailBeepToneFrequency"] as HIASelfDiagFailBeepToneFrequency)
                                .UpdateTaper(item.VoiceSetPhrases);
                        }
                        if (ParentInstrument.Adjustments["ReminderBeepToneFrequency"] != null)
                        {
                            (ParentInstrument
                                .Adjustments["ReminderBeepToneFrequency"] as HIAReminderBeepToneFrequency)
                                .UpdateTaper(item.VoiceSetPhrases);
                        }
                        break;
                    case PresentationBeepToneAdjustment.Performed:
                        // Here no taper is updated. Instead, the first Performed phrase's index is
                        // written straight to FIRM_MEMORY_CHANGE_BEEP_ID, but only when the group
                        // is not empty and the definition lacks the power-on state feature. This
                        // also happens during sync.
                        if (item.VoiceSetPhrases.Count > 0 && !ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PowerOnStateFeature))
                        {
                            var instrument = (HIAInstrument)ParentInstrument;
                            instrument.SetParamValue(
                                MemoryTypeID.Sync,
                                ParamIdentifier.FIRM_MEMORY_CHANGE_BEEP_ID,
                                item.VoiceSetPhrases[0].Index);
                        }
                        break;
                    case PresentationBeepToneAdjustment.FallAlert:
                        // The received, sent and cancelled fall alert indicators all get the same
                        // phrase list.
                        if (ParentInstrument.Adjustments["FallManagementAlertReceivedIndicatorFrequency"] != null)
                        {
                            (ParentInstrument.Adjustments["FallManagementAlertReceivedIndicatorFrequency"] as HIABeepTonesFrequencyAdjustmentBase)
                               .UpdateTaper(item.VoiceSetPhrases);
                            if (childPositionsAreAlreadySet)
                            {
                                (ParentInstrument.Adjustments["FallManagementAlertReceivedIndicatorFrequency"] as IVoicePhraseAdjustment)?
                                .UpdatePhraseSpecificationOnVoiceLanguageChanged();
                            }
                        }
                        if (ParentInstrument.Adjustments["FallManagementAlertSentIndicatorFrequency"] != null)
                        {
                            (ParentInstrument.Adjustments["FallManagementAlertSentIndicatorFrequency"] as HIABeepTonesFrequencyAdjustmentBase)
                               .UpdateTaper(item.VoiceSetPhrases);
                            if (childPositionsAreAlreadySet)
                            {
                                (ParentInstrument.Adjustments["FallManagementAlertSentIndicatorFrequency"] as IVoicePhraseAdjustment)?
                                .UpdatePhraseSpecificationOnVoiceLanguageChanged();
                            }
                        }
                        if (ParentInstrument.Adjustments["FallManagementAlertCancelledIndicatorFrequency"] != null)
                        {
                            (ParentInstrument.Adjustments["FallManagementAlertCancelledIndicatorFrequency"] as HIABeepTonesFrequencyAdjustmentBase)
                               .UpdateTaper(item.VoiceSetPhrases);
                            if (childPositionsAreAlreadySet)
                            {
                                (ParentInstrument.Adjustments["FallManagementAlertCancelledIndicatorFrequency"] as IVoicePhraseAdjustment)?
                                .UpdatePhraseSpecificationOnVoiceLanguageChanged();
                            }
                        }
                        break;
                }
            }

            if (ParentHIAInstrument.Has(AudiologyFeature.FallDetection))
            {
                // None is recognised by taper value 0. e.OldPosition is the position before the
                // change; during sync it is currentPosition.
                bool newIsNone = m_taper[e.NewPosition] == 0.0;
                bool oldIsNone = m_taper[e.OldPosition] == 0.0;

                var extendedPressAdjustment = ParentInstrument.Adjustments["GestureExtendedPress"];
                // fallDetectionAdjustment is cast below without a null check, so this adjustment
                // must exist whenever the instrument has fall detection.
                var fallDetectionAdjustment = ParentInstrument.Adjustments["FallDetectionEnabled"];

                // When "None" is selected
                if (newIsNone)
                {
                    // Fall detection is switched off only for external changes; during sync these
                    // positions are not changed here.
                    if (childPositionsAreAlreadySet)
                    {
                        // Turning fall detection off
                        ((IPositionAdjustment)fallDetectionAdjustment).Position = 0;

                        // When extended press is active, turn it off
                        if (extendedPressAdjustment != null)
                        {
                            // The extended press gesture is reset only when it is assigned to
                            // turning fall detection on.
                            bool fallDetectionEnabled = ((IGestureAdjustment)extendedPressAdjustment).PositionAsUserControlFunction == UserControlFunction.FallDetectionOn;
                            if (fallDetectionEnabled)
                            {
                                // just set the position since we have updated the parameter above
                                ((IPositionAdjustment)extendedPressAdjustment).Position = 0;
                            }
                        }
                    }
                }

                // Even when fall detection is off this has to be enabled so the user can select a voice other than the None voice
                // This will re-enable "None" to be selectable when no other option is available
                if (newIsNone || oldIsNone)
                {
                    // If needed, update enabled states
                    if (extendedPressAdjustment != null)
                    {
                        ((IRecalculateTaperEnabledStates)extendedPressAdjustment).ReCalculateEnabledStates();
                    }
                    ((ISetEnablePropertyExternally)fallDetectionAdjustment).Enable(!newIsNone);
                }
            }

            // Runs after every taper has been updated, so the hook sees the new phrase lists.
            if (childPositionsAreAlreadySet)
            {
                OnAfterFrequencyTapersChanged();
            }

            if (childPositionsAreAlreadySet)
            {
                // Reapplying positions has to come after the tapers are updated, so each tone
                // recomputes its output from the new phrases.
                RefreshSpeechIndexesAndLevels();
            }
        }

        /// <summary>
        /// Re-applies the current positions of the tone adjustments after the voice language changed.
        /// </summary>
        private void RefreshSpeechIndexesAndLevels()
        {
            // Each tone adjustment that exists is set to its own current position again, so its
            // unchanged index is reapplied to the taper just updated. Memory and fall alert
            // indicators are not part of this refresh.
            var powerOnTone = ParentInstrument.Adjustments["PowerOnBeepTonesFrequency"] as HIAPowerOnBeepTonesFrequencyAdjustment;
            var shutDownTone = ParentInstrument.Adjustments["ShutdownToneFrequency"] as HIAShutdownToneFrequency;
            var memoryChangeTone = ParentInstrument.Adjustments["MemoryChangeBeepTonesFrequency"] as HIAMemoryChangeBeepTonesFrequency;
            var lowBatteryTone = ParentInstrument.Adjustments["LowBatteryBeepTonesFrequency"] as HIALowBatteryBeepTonesFrequency;
            var standbyTone = ParentInstrument.Adjustments["StandbyBeepTonesFrequency"] as HIAStandbyBeepTonesFrequencyAdjustment;
            var telephoneTone = ParentInstrument.Adjustments["TelephoneBeepTonesFrequency"] as HIATelephoneBeepTonesFrequencyAdjustment;

            var selfDiagPassTone = ParentInstrument.Adjustments["SelfDiagPassBeepToneFrequency"] as HIASelfDiagPassBeepToneFrequency;
            var selfDiagFailAndReminderTone = ParentInstrument.Adjustments["SelfDiagFailAndReminderBeepToneFrequency"] as HIASelfDiagFailAndReminderBeepToneFrequency;

            // The separate fail and reminder tones are refreshed only when the definition supports
            // the fail and reminder feature. The combined fail and reminder tone below is
            // refreshed in any case.
            if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FailAndReminderFeature))
            {
                var selfDiagFailTone = ParentInstrument.Adjustments["SelfDiagFailBeepToneFrequency"] as HIASelfDiagFailBeepToneFrequency;
                var reminderTone = ParentInstrument.Adjustments["ReminderBeepToneFrequency"] as HIAReminderBeepToneFrequency;

                if (selfDiagFailTone != null)
                {
                    selfDiagFailTone.SetPositionInternally(selfDiagFailTone.Position);
                }

                if (reminderTone != null)
                {
                    reminderTone.SetPositionInternally(reminderTone.Position);
                }
            }

            if (powerOnTone != null)
            {
                powerOnTone.SetPositionInternally(powerOnTone.Position);
            }

            if (shutDownTone != null)
            {
                shutDownTone.SetPositionInternally(shutDownTone.Position);
            }

            if (memoryChangeTone != null)
            {
                memoryChangeTone.SetPositionInternally(memoryChangeTone.Position);
            }

            if (lowBatteryTone != null)
            {
                lowBatteryTone.SetPositionInternally(lowBatteryTone.Position);
            }

            if (standbyTone != null)
            {
                standbyTone.SetPositionInternally(standbyTone.Position);
            }

            if (telephoneTone != null)
            {
                telephoneTone.SetPositionInternally(telephoneTone.Position);
            }

            if (selfDiagPassTone != null)
            {
                selfDiagPassTone.SetPositionInternally(selfDiagPassTone.Position);
            }

            if (selfDiagFailAndReminderTone != null)
            {
                selfDiagFailAndReminderTone.SetPositionInternally(selfDiagFailAndReminderTone.Position);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="position"></param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            // This is a fallback for when OnParentSet has not filled the list: it builds the list
            // from Name and the taper, without the sorted display names. position indexes the list
            // directly, with no range check.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
