/*
 * Resolves an adjustment name to the taper that lists the values the adjustment may take,
 * overriding the lookup inherited from TatraTaperLookup. One switch in GetAdjustmentTaper does all
 * the work. Scalar adjustments get a plain Taper built from a fixed array of doubles. Gesture
 * parameters and feature IDs get a UserControlTaper filled one UserControlFunction key at a time.
 * Unmatched names go to the base class. Every call builds a new object and no field is read or
 * written, so calls share no state and need no order. Stacked case labels let many names share one
 * table, and names ending in Left mostly select a mirrored copy.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    /// <summary>
    /// Provides lookup tables for adjustment "steps."  Most adjustments have a defined number of steps with minimum and maximum values.  
    /// The tapers indicate the step values available.
    /// Tesla has four additional features that are extra for Tatra:
    /// (1) Two sprinkler buttons for push button mode - takes precedence over normal tatra p.b. taper if specified
    /// (2) Digital switch(s)?  Could be used in p.b mode too
    /// (3) Analog switch - nothing needed here until Tatra100TeslaDeviceManager WriteAdjustment->EncodeInEngineeringUnits->GetEngineeringUnitFromTaper
    /// (4) Antenna switch -> uses analog switch config params.  Nothing needed here until Tatra100TeslaDeviceManager.
    /// Additionally, to support Tesla remotes, three new E2E taper required: for remote feature control, for push button and input
    /// streaming GMRs - actually this is more like the output vol bits and prio bits. 
    /// </summary>
    public partial class TeslaTaperLookup : TatraTaperLookup
    {
        /// <summary>
        /// Each call returns a newly built taper and never a cached one, so a caller that changes
        /// what it receives does not affect later lookups. Matching uses the ordinal,
        /// case-sensitive string equality of a C# switch on string. A name that differs only in
        /// letter case therefore reaches the default branch. A null name matches no case label and
        /// is forwarded to the base implementation as null. Every case either returns or is stacked
        /// onto a label that returns, so no branch runs on into another table.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // The case labels mix GUIParameterNames constants with a few string literals. C#
            // rejects two labels with the same constant string in one switch. A new name whose
            // text equals an existing label, whether written as a constant or as a literal,
            // therefore fails to compile instead of shadowing the earlier table. For the same
            // reason the order of the cases has no effect on which table a name receives, so a new
            // case can go anywhere in the switch.
            switch (adjustmentName)
            {
                // WindNoise
                case (GUIParameterNames.WindNoiseGainReduction_ProAkustik) :
                // Two wind-noise names share this five-value array. new[] with a mix of int and
                // double literals infers double[], so the leading 0 is stored as 0.0. The gaps
                // between neighbours are 0.125, 0.125, 0.124 and 0.125, and the last value is
                // 0.499 rather than 0.5. Any arithmetic that relies on these values should use the
                // stored numbers, not an assumed even spacing.
                case (GUIParameterNames.WindNoiseGainReduction) : return new Taper(new[] { 0, 0.125, 0.25, 0.374, 0.499 });

                // Directional
                case (GUIParameterNames.DynDirSwitchingThresholds):
                // Both switching-threshold names get three descending values, -46, -49 and -52,
                // each 3 below the one before. The explicit double[] type matters here because
                // every literal is an integer, and new[] alone would infer int[].
                case (GUIParameterNames.DirectionalSwitching): return new Taper(new double[] { -46, -49, -52 });
                // The three values fall by 5 and then by 3 (10, 5, 2). The spacing is uneven, so
                // the middle value is not the mean of the two ends: (10 + 2) / 2 = 6, not 5.
                case (GUIParameterNames.DynDirTransitionStep): return new Taper(new double[] { 10, 5, 2 });
                // The TeslaGen2 variant keeps three values but narrows them to 6, 5 and 4, each 1
                // apart. It is selected only by its own name, so the choice between this taper and
                // the one above is made by whichever name the caller passes.
                case (GUIParameterNames.TeslaGen2DynDirTransitionStep): return new Taper(new double[] { 6, 5, 4 });
                // The three ThreeStageDirectionality names differ only in how many consecutive
                // integers from 0 they allow: four here (0 to 3), three on the next line (0 to 2)
                // and two after that (0 and 1). In each array the number of values is the highest
                // value plus one, e.g. 3 + 1 = 4 here.
                case (GUIParameterNames.ThreeStageDirectionality_OmniDirDynAdapt): return new Taper(new double[] { 0, 1, 2, 3 });
                // This array is the previous one without its top value 3, leaving 0, 1 and 2.
                case (GUIParameterNames.ThreeStageDirectionality_OmniDirDyn): return new Taper(new double[] { 0, 1, 2 });
                // The smallest of the three directionality tapers holds only 0 and 1, so this
                // adjustment has two possible values.
                case (GUIParameterNames.ThreeStageDirectionality_OmniDir): return new Taper(new double[] { 0, 1 });

                //Experience Manager
                case (GUIParameterNames.ExperienceManagerLevel_Generation2): return new Taper(new double[] { 0, 1, 2, 3, 4, 5 });

                // Quiet Gain Reduction A - E, which are the names in appDef, file?
                case (GUIParameterNames.Expansion):
                // Expansion, ExpansionRIC, ExpansionOTE and the two CUSTOM quiet-gain names all
                // fall through to the same array. Its values repeat in pairs: 1, 0.77, 0.77, 0.55,
                // 0.55. The five positions therefore hold only three distinct numbers, and
                // positions 1 and 2, like positions 3 and 4, cannot be told apart by value alone.
                case (GUIParameterNames.ExpansionRIC):
                case (GUIParameterNames.ExpansionOTE):
                // The _ProAkustik name selects the same table as the unsuffixed CUSTOM name.
                // Because they share one return, an edit to the array applies to both names at
                // once.
                case (GUIParameterNames.QuietGainReductionCUSTOM_ProAkustik):
                // new[] infers double[] from 0.77 and 0.55, so the leading 1 is stored as 1.0.
                case (GUIParameterNames.QuietGainReductionCUSTOM): return new Taper(new[] { 1, 0.77, 0.77, 0.55, 0.55 });
                // The RIC quiet-gain tables differ from the CUSTOM ones only at positions 1 and 2,
                // which hold 0.7 instead of 0.77. The first value (1) and the last two (0.55) are
                // the same, so the RIC array also repeats values in pairs.
                case (GUIParameterNames.QuietGainReductionRIC_ProAkustik) :
                case (GUIParameterNames.QuietGainReductionRIC): return new Taper(new[] { 1, 0.7, 0.7, 0.55, 0.55 });

                // Machine Gain Reduction
                case (GUIParameterNames.MachineNoiseGainReduction): return new Taper(new[] { 0, 0.078, 0.1716, 0.2184, 0.3276 });

                // Speech Gain Reduction
                case (GUIParameterNames.OtherSpeechGainReduction) :
                // Both speech-related gain-reduction names use five negative values. The first gap
                // is 4 (-1 to -5) and the others are 5 (-5, -10, -15, -20). The list does not
                // start at 0, and only its last four values are evenly spaced.
                case (GUIParameterNames.NoiseOnlyGainReduction): return new Taper(new double[] { -1, -5, -10, -15, -20 });

                // Tesla PB
                // tatra adds value 8 for turing
                case (GUIParameterNames.PushButtonMode): return new Taper(new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 });

                // Sixteen tone-frequency names share one five-value list. They cover four
                // volume-control beep names, four tinnitus indicators, four balance indicators and
                // the first four memory indicators. The values fall from 3000.0 to 500.0 with gaps
                // of 1000, 500, 500 and 500, so only the first gap breaks the even 500 spacing.
                // The .0 suffixes make new[] infer double[].
                case (GUIParameterNames.VolumeControlBeepTonesFrequency):
                case (GUIParameterNames.VCMaxBeepTonesFrequency):
                case (GUIParameterNames.VCMinBeepTonesFrequency):
                case (GUIParameterNames.VCIntermediateBeepTonesFrequency):
                // The tinnitus indicator frequencies share the volume-control beep list. Editing
                // the array below moves both groups together.
                case (GUIParameterNames.TinnitusHomeIndicatorTonesFrequency):
                case (GUIParameterNames.TinnitusMinIndicatorTonesFrequency):
                case (GUIParameterNames.TinnitusMaxIndicatorTonesFrequency):
                case (GUIParameterNames.TinnitusStepIndicatorTonesFrequency):
                // The balance indicator frequencies join the same list. No separate balance taper
                // exists in this method.
                case (GUIParameterNames.BalanceHomeIndicatorTonesFrequency):
                case (GUIParameterNames.BalanceMinIndicatorTonesFrequency):
                case (GUIParameterNames.BalanceMaxIndicatorTonesFrequency):
                case (GUIParameterNames.BalanceStepIndicatorTonesFrequency):
                // Only memories 1 to 4 get the five-frequency list. Memory 5 and 6 frequencies,
                // and the telephone forms of memories 1 to 4, go to the single-value table that
                // follows.
                case (GUIParameterNames.Memory1IndicatorFrequency):
                case (GUIParameterNames.Memory2IndicatorFrequency):
                case (GUIParameterNames.Memory3IndicatorFrequency):
                case (GUIParameterNames.Memory4IndicatorFrequency):
                    // The list runs from high to low, so the first value is the largest (3000.0)
                    // and the last the smallest (500.0).
                    return new Taper(new[] {3000.0, 2000.0, 1500.0, 1000.0, 500.0});

                // These six names get a taper that holds one value, 0.0, so the adjustment has
                // exactly one possible value. The _Telephone forms of memories 1 to 4 land here
                // instead of in the five-frequency table above, and so do the Memory5 and Memory6
                // frequency names.
                case (GUIParameterNames.Memory1IndicatorFrequency_Telephone):
                case (GUIParameterNames.Memory2IndicatorFrequency_Telephone):
                case (GUIParameterNames.Memory3IndicatorFrequency_Telephone):
                case (GUIParameterNames.Memory4IndicatorFrequency_Telephone):
                case (GUIParameterNames.Memory5IndicatorFrequency):
                case (GUIParameterNames.Memory6IndicatorFrequency):
                    // new[] { 0.0 } is a one-element double[]. Writing new[] { 0 } would infer
                    // int[] instead.
                    return new Taper(new[] { 0.0 });
                
                
                // E2E taper to support tesla spec v1.0
                case (GUIParameterNames.DigitalBalanceControlEnabledSwitch2E2E):
                // The balance-control switch tapers group names crosswise. Switch2E2E,
                // Switch2E2ERight and Switch1E2ELeft share {0, 49}, while Switch1E2E,
                // Switch1E2ERight and Switch2E2ELeft share {0, 50}. For a Left name the switch
                // number therefore selects the other group's value, and each unsuffixed name
                // matches its Right form.
                case (GUIParameterNames.DigitalBalanceControlEnabledSwitch2E2ERight):
                // Each switch taper has two values: 0.0 first and a nonzero number second. Only
                // the second number differs between the groups.
                case (GUIParameterNames.DigitalBalanceControlEnabledSwitch1E2ELeft): return new Taper(new[] { 0.0, 49.0 });
                
                
                // This is the second group of the crosswise pairing. Its value, 50, is one more
                // than the Switch2 group's 49.
                case (GUIParameterNames.DigitalBalanceControlEnabledSwitch1E2E):
                // Switch1E2ERight shares the unsuffixed Switch1E2E table, so right-side and
                // unsuffixed names never diverge here.
                case (GUIParameterNames.DigitalBalanceControlEnabledSwitch1E2ERight):
                case (GUIParameterNames.DigitalBalanceControlEnabledSwitch2E2ELeft): return new Taper(new[] { 0.0, 50.0 });
                
                // The volume-control switch tapers use the same crosswise grouping as the balance
                // ones: Switch2, Switch2Right and Switch1Left share {0, 6}. The non-E2E volume
                // groups use 6 and 7, and the E2E volume groups below use 22 and 23. In each pair
                // the Switch1 group's value is one higher than the Switch2 group's.
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch2):
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch2Right):
                // Switch1Left sits with the Switch2 names. This is the same left-side swap seen in
                // the balance tapers above.
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch1Left): return new Taper(new[] { 0.0, 6.0 });
                
                
                // Switch1, Switch1Right and Switch2Left share {0, 7}. The 7 equals the _MuteTx
                // entry of the GestureRotateDigitalSwitch1 feature-ID table further down, and the
                // 6 above equals the Switch2 one. Nothing in the code links these numbers, so
                // editing one leaves the other as it is.
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch1):
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch1Right):
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch2Left): return new Taper(new[] { 0.0, 7.0 });
                
                // The E2E forms of the volume switch are grouped the same way. Switch2E2E,
                // Switch2E2ERight and Switch1E2ELeft get {0, 22}, and 22 is also the _MuteTx value
                // of the GestureRotateDigitalSwitch2WithE2E feature-ID table.
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch2E2E):
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch2E2ERight):
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch1E2ELeft): return new Taper(new[] { 0.0, 22.0 });
                
                // The Switch1E2E group gets {0, 23}, which matches the _MuteTx of the
                // GestureRotateDigitalSwitch1WithE2E table. The two numbers are written
                // separately.
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch1E2E):
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch1E2ERight):
                case (GUIParameterNames.DigitalVolumeControlEnabledSwitch2E2ELeft): return new Taper(new[] { 0.0, 23.0 });

                // Two reserve-gain names share seven values from 0 to 12 in steps of 2. The count
                // works out as 12 / 2 + 1 = 7.
                case (GUIParameterNames.HIAReserveGainAdjustment_Step2dB):
                case (GUIParameterNames.HIAReserveGainAdjustment_DRVC): return new Taper(new double[] {0, 2, 4, 6, 8, 10, 12});

                // The two Step2dB attenuation-limit names share ten values from -2 to -20, each 2
                // apart: (20 - 2) / 2 + 1 = 10. In this and the next three tables, a
                // volume-control name and a tinnitus-level name share each list.
                case (GUIParameterNames.VolumeControlAttenuationLimit_Step2dB):
                case (GUIParameterNames.TinnitusLevelControlAttenuationLimit_Step2dB):
                    return new Taper(new double[] { -2, -4, -6, -8, -10, -12, -14, -16, -18, -20 });
                
                // The Step4dB list holds every second value of the Step2dB list: -4 to -20 in
                // steps of 4, five values in all.
                case (GUIParameterNames.VolumeControlAttenuationLimit_Step4dB):
                case (GUIParameterNames.TinnitusLevelControlAttenuationLimit_Step4dB):
                    return new Taper(new double[] { -4, -8, -12, -16, -20 });
                
                // The _AnalogVC variants stop at -16 instead of -20. With steps of 2 that gives
                // (16 - 2) / 2 + 1 = 8 values, two fewer than the non-analog list.
                case (GUIParameterNames.VolumeControlAttenuationLimit_Step2dB_AnalogVC):
                case (GUIParameterNames.TinnitusLevelControlAttenuationLimit_Step2dB_AnalogVC):
                    return new Taper(new double[] { -2, -4, -6, -8, -10, -12, -14, -16 });
                
                // The step-4 analog list is -4, -8, -12 and -16, four values. That is one fewer
                // than its non-analog counterpart, which goes on to -20.
                case (GUIParameterNames.VolumeControlAttenuationLimit_Step4dB_AnalogVC):
                case (GUIParameterNames.TinnitusLevelControlAttenuationLimit_Step4dB_AnalogVC):
                    return new Taper(new double[] { -4, -8, -12, -16 });
                // Analog VC enable is a two-value taper, {0, 39}. The 39 is the same number the
                // analog-switch feature-ID table below stores for _MuteTx, but the two are
                // separate literals.
                case (GUIParameterNames.AnalogVCEnable): return new Taper(new double[] { 0.0, 39.0 });
                
                // Each remote-control special-feature taper has seven positions, and their values
                // repeat. Here 0 fills four of the seven positions (0, 1, 2 and 5), so those
                // positions cannot be recovered from the value alone. The last entry, 5, is the
                // same in all three variants.
                case (GUIParameterNames.RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_ForCrosTransmitter): return new Taper(new double[] { 0.0, 0, 0, 3, 4, 0, 5 });
                // The Turing variant holds 59, 60, 61 and 62 at positions 2 to 5, where the
                // CROS-transmitter table above holds 0, 3, 4 and 0. The two tables agree only at
                // positions 0, 1 and 6, which hold 0, 0 and 5.
                case (GUIParameterNames.RemoteControlSpecialFeature_ForFirmware2_5_AndHigherTuring): return new Taper(new double[] { 0.0, 0, 59, 60, 61, 62, 5 });
                // The CROS-transmitter Turing variant keeps the zero pattern of the non-Turing
                // CROS table at positions 0, 1, 2 and 5. It replaces 3 and 4 with 60 and 61, the
                // numbers the Turing table above holds at those same positions.
                case (GUIParameterNames.RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_ForCrosTransmitterTuring): return new Taper(new double[] { 0.0, 0, 0, 60, 61, 0, 5 });
                // Eleven integers from -5 to 5, symmetric around 0. Zero sits at the middle
                // position, index 5.
                case (GUIParameterNames.FrequencyTranslationGain): return new Taper(new double[] { -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5 });
                

                // Ten indicator-enable names share the two-value taper {0.0, 1.0}: six plain
                // Enabled names for memories 1 to 6 and four Cue names for memories 1 to 4.
                case (GUIParameterNames.Memory1IndicatorEnabled) :
                case (GUIParameterNames.Memory2IndicatorEnabled) :
                case (GUIParameterNames.Memory3IndicatorEnabled) :
                case (GUIParameterNames.Memory4IndicatorEnabled) :
                case (GUIParameterNames.Memory5IndicatorEnabled) :
                case (GUIParameterNames.Memory6IndicatorEnabled) :
                // The Cue labels cover memories 1 to 4 only. They share the same {0.0, 1.0} taper
                // as the plain enable flags.
                case (GUIParameterNames.Memory1IndicatorCueEnabled) :
                case (GUIParameterNames.Memory2IndicatorCueEnabled) :
                case (GUIParameterNames.Memory3IndicatorCueEnabled) :
                case (GUIParameterNames.Memory4IndicatorCueEnabled) :

                // For these, 0 is disabled and 1 is enabled
                    return new Taper(new double[] { 0.0, 1.0 });

                // For all of the gestures, value 0 is disabled and the values map to the ufs data record
                case (GUIParameterNames.GestureShortPress):
                // The gesture-selection names get one taper step per UserControlFunction member
                // instead of a hand-written array. Adding, removing or renumbering an enum member
                // therefore changes these tapers without any edit here.
                case (GUIParameterNames.GestureTxShortPress):
                case (GUIParameterNames.GestureExtendedPress):
                case (GUIParameterNames.GestureTxExtendedPress):
                case (GUIParameterNames.GestureRotate):
                // GestureTap and GestureTxTap share the same enum-derived taper as the press and
                // rotate gestures.
                case (GUIParameterNames.GestureTap): // TeslaGen2
                case (GUIParameterNames.GestureTxTap):
                    // Enum.GetValues returns one element per named member, sorted by the members'
                    // underlying values compared as unsigned numbers. The explicit
                    // UserControlFunction in the from clause makes the query cast each element of
                    // the non-generic Array before it is converted to double. If two members share
                    // a value, GetValues yields that value once per member, so the taper would
                    // hold it twice. The query syntax depends on the System.Linq import at the
                    // top.
                    return new Taper(from UserControlFunction obj in Enum.GetValues(typeof(UserControlFunction)) select (double)obj);

                // these all the same
                case (GUIParameterNames.GestureShortPressParameter):
                // GestureShortPressParameter and its Tx form share the table below. The Left, E2E
                // and receiver short-press tables that follow are compared against it.
                case (GUIParameterNames.GestureTxShortPressParameter):
                
                // The object initializer calls the UserControlTaper indexer once per line, in the
                // order written, with a UserControlFunction key. If a key were listed twice, the
                // setter would run twice and the later value would be written last. Different
                // functions share numbers here: BalanceTransmitterRaiseReceiverLower and
                // MemoryIncrease both get 6, and BalanceReceiverRaiseTransmitterLower and
                // _MemoryDecrement both get 7. The table therefore cannot be read back uniquely
                // from number to function.
                return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 6, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 7, 
                           [UserControlFunction.MemoryIncrease] = 6, 
                           [UserControlFunction._MemoryDecrement] = 7,
                           [UserControlFunction.VolumeSprinklerIncrease] = 8, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 9, 
                           [UserControlFunction._PushButtonExecute] = 0, 
                           
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 10, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 11, 
                           [UserControlFunction.TinnitusLevel] = 10, 
                           [UserControlFunction._EnterATR] = 11, 
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 14, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 36, 
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,
                           [UserControlFunction._MemoryDecrementWithE2E] = 0, 
                           [UserControlFunction._MuteWithE2E] = 0, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,
                           [UserControlFunction._HomeWithE2E] = 0,
                           [UserControlFunction._VolumeIncrementWithE2E] = 0, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0, 
                           [UserControlFunction._LeaveATRWithE2E] = 81
                       };

                // This is the left-side form of the table above. It swaps three pairs and keeps
                // everything else: the two Balance entries (6/7 become 7/6),
                // _TinnitusAndVolumeIncrement/_TinnitusAndVolumeDecrement (10/11 become 11/10) and
                // _TinnitusIncrementWithE2E/_TinnitusDecrementWithE2E (67/68 become 68/67).
                // MemoryIncrease and _MemoryDecrement stay 6 and 7, and the combined
                // _TinnitusAndVolume...WithE2E pair stays 67/68.
                case (GUIParameterNames.GestureShortPressParameterLeft):
                case (GUIParameterNames.GestureTxShortPressParameterLeft):
                    // This is a separate literal table, not derived from the right-side one. A
                    // change to a shared entry such as Mute = 2 or _LeaveATRWithE2E = 81 has to be
                    // made in both tables to keep them equal.
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 7, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 6, 
                           [UserControlFunction.MemoryIncrease] = 6, 
                           [UserControlFunction._MemoryDecrement] = 7,
                           [UserControlFunction.VolumeSprinklerIncrease] = 8, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 9, 
                           [UserControlFunction._PushButtonExecute] = 0, 
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 11, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 10, 
                           [UserControlFunction.TinnitusLevel] = 10, 
                           [UserControlFunction._EnterATR] = 11, 
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 14, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 36, 
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,
                           [UserControlFunction._MemoryDecrementWithE2E] = 0, 
                           [UserControlFunction._MuteWithE2E] = 0, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 0, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 0, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0, 
                           [UserControlFunction._LeaveATRWithE2E] = 81
                       };

                // The hearing-aid-only E2E short press follows the pairing pattern of the plain
                // short-press table, but with shifted numbers. Every nonzero entry in the first
                // block rises by 16, e.g. Mute 2 to 18, Balance 6 to 22 and
                // _TinnitusAndVolumeIncrement 10 to 26. The one exception is
                // TinnitusLevelSprinklerIncrease, which goes from 36 to 37. In the E2E block the
                // values rise by 4, e.g. 70 to 74 and 67 to 71, and _LeaveATRWithE2E goes from 81
                // to 88.
                case (GUIParameterNames.GestureShortPressParameterHearingAidOnlyWithE2E):
                    // Entries that are 0 in the plain table, such as _MuteTx, _PushButtonExecute
                    // and _LeaveATR, stay 0 here. The +16 shift applies only to the nonzero
                    // first-block entries.
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                           
                           [UserControlFunction.Mute] = 18,                        
                           [UserControlFunction._MuteTx] = 0,                          
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 22,  
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 23,  
                           [UserControlFunction.MemoryIncrease] = 22,           
                           [UserControlFunction._MemoryDecrement] = 23,           
                           [UserControlFunction.VolumeSprinklerIncrease] = 24,                       
                           [UserControlFunction.VolumeSprinklerDecrease] = 25,                     
                           [UserControlFunction._PushButtonExecute] = 0,               
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 26,              
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 27,            
                           [UserControlFunction.TinnitusLevel] = 26,            
                           [UserControlFunction._EnterATR] = 27,                       
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30,              
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37,              
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,          
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,          
                           [UserControlFunction._MuteWithE2E] = 0,                     
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,            
                           [UserControlFunction._HomeWithE2E] = 0,                     
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,          
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 74,       
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 73,     
                           [UserControlFunction._TinnitusIncrementWithE2E] = 71,       
                           [UserControlFunction._TinnitusDecrementWithE2E] = 72,       
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 71, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 72, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,      
                           [UserControlFunction._LeaveATRWithE2E] = 88                 
                        };

                // The left-side version makes the same three swaps as the plain Left table.
                // Balance goes from 22/23 to 23/22, _TinnitusAndVolumeIncrement/Decrement from
                // 26/27 to 27/26, and _TinnitusIncrementWithE2E/DecrementWithE2E from 71/72 to
                // 72/71. The memory pair (22/23) and the combined _TinnitusAndVolume...WithE2E
                // pair (71/72) keep their right-side order.
                case (GUIParameterNames.GestureShortPressParameterHearingAidOnlyWithE2ELeft):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                          
                           [UserControlFunction.Mute] = 18,                       
                           [UserControlFunction._MuteTx] = 0,                         
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 23, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 22, 
                           [UserControlFunction.MemoryIncrease] = 22,          
                           [UserControlFunction._MemoryDecrement] = 23,          
                           [UserControlFunction.VolumeSprinklerIncrease] = 24,                      
                           [UserControlFunction.VolumeSprinklerDecrease] = 25,                    
                           [UserControlFunction._PushButtonExecute] = 0,              
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 27,             
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 26,           
                           [UserControlFunction.TinnitusLevel] = 26,           
                           [UserControlFunction._EnterATR] = 27,                      
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30,             
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37,             
                           [UserControlFunction._LeaveATR] = 0,                       
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,         
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,         
                           [UserControlFunction._MuteWithE2E] = 0,                    
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,           
                           [UserControlFunction._HomeWithE2E] = 0,                    
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,         
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 74,      
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 73,    
                           [UserControlFunction._TinnitusIncrementWithE2E] = 72,      
                           [UserControlFunction._TinnitusDecrementWithE2E] = 71,      
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 71, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 72, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,     
                           [UserControlFunction._LeaveATRWithE2E] = 88                
                        };                

                // The transmitter-side and Tx short-press E2E names share a table that differs
                // from the hearing-aid-only E2E one in two ways. Mute is 54 instead of 18. The
                // three E2E memory and mute entries hold 49, 50 and 52 instead of 0. Every other
                // first-block and E2E-block number is the same as in the hearing-aid-only E2E
                // table.
                case (GUIParameterNames.GestureShortPressParameterTransmitterWithE2E):
                // GestureTxShortPressParameterReceiverWithE2E lands on this transmitter-side
                // table, while the non-Tx receiver name has its own table below. A Tx receiver
                // therefore gets the transmitter ordering of the E2E memory pair, 49/50.
                case (GUIParameterNames.GestureTxShortPressParameterReceiverWithE2E):
                // The Tx hearing-aid-only E2E name also uses this transmitter table, with Mute 54
                // and E2E memory entries 49/50. The non-Tx hearing-aid-only E2E name instead uses
                // the table above, with Mute 18 and zero E2E memory entries.
                case (GUIParameterNames.GestureTxShortPressParameterHearingAidOnlyWithE2E):
                    // The trailing comma after the last entry is legal in a C# object initializer
                    // and changes nothing.
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,               
                           [UserControlFunction.Mute] = 54,                      
                           [UserControlFunction._MuteTx] = 0,                     
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 22, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 23,
                           [UserControlFunction.MemoryIncrease] = 22,        
                           [UserControlFunction._MemoryDecrement] = 23,        
                           [UserControlFunction.VolumeSprinklerIncrease] = 24,                        
                           [UserControlFunction.VolumeSprinklerDecrease] = 25,                      
                           [UserControlFunction._PushButtonExecute] = 0,                
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 26,               
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 27,             
                           [UserControlFunction.TinnitusLevel] = 26,             
                           [UserControlFunction._EnterATR] = 27,                        
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30,               
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37,               
                           [UserControlFunction._LeaveATR] = 0,                         
                           [UserControlFunction._MemoryIncrementWithE2E] = 49,          
                           [UserControlFunction._MemoryDecrementWithE2E] = 50,          
                           [UserControlFunction._MuteWithE2E] = 52,                     
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,             
                           [UserControlFunction._HomeWithE2E] = 0,                      
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,           
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 74,        
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 73,      
                           [UserControlFunction._TinnitusIncrementWithE2E] = 71,        
                           [UserControlFunction._TinnitusDecrementWithE2E] = 72,        
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 71, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 72, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,       
                        };                

                // The receiver-side short-press E2E table differs from the transmitter table in
                // two pairs only. _MemoryIncrementWithE2E/_MemoryDecrementWithE2E are 50/49
                // instead of 49/50, and _TinnitusIncrementWithE2E/_TinnitusDecrementWithE2E are
                // 72/71 instead of 71/72. Mute (54) and every non-E2E entry are the same.
                case (GUIParameterNames.GestureShortPressParameterReceiverWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                 
                           [UserControlFunction.Mute] = 54,                        
                           [UserControlFunction._MuteTx] = 0,                        
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 22,  
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 23,  
                           [UserControlFunction.MemoryIncrease] = 22,           
                           [UserControlFunction._MemoryDecrement] = 23,           
                           [UserControlFunction.VolumeSprinklerIncrease] = 24,                       
                           [UserControlFunction.VolumeSprinklerDecrease] = 25,                     
                           [UserControlFunction._PushButtonExecute] = 0,               
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 26,              
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 27,            
                           [UserControlFunction.TinnitusLevel] = 26,            
                           [UserControlFunction._EnterATR] = 27,                       
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30,              
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37,              
                           [UserControlFunction._LeaveATR] = 0,                        
                           [UserControlFunction._MemoryIncrementWithE2E] = 50,         
                           [UserControlFunction._MemoryDecrementWithE2E] = 49,         
                           [UserControlFunction._MuteWithE2E] = 52,                    
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,            
                           [UserControlFunction._HomeWithE2E] = 0,                     
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,          
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 74,       
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 73,     
                           [UserControlFunction._TinnitusIncrementWithE2E] = 72,       
                           [UserControlFunction._TinnitusDecrementWithE2E] = 71,       
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 71,
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 72,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0       
                       };

                // This is the Left form of the transmitter-side E2E table. Against the right-side
                // transmitter table it swaps the Balance pair (now 23/22), the
                // _TinnitusAndVolumeIncrement/Decrement pair (now 27/26) and the
                // _TinnitusIncrementWithE2E/DecrementWithE2E pair (now 72/71). The E2E memory pair
                // stays 49/50, as on the right.
                case (GUIParameterNames.GestureShortPressParameterTransmitterWithE2ELeft):
                case (GUIParameterNames.GestureTxShortPressParameterReceiverWithE2ELeft):
                // The Left Tx hearing-aid-only name joins this transmitter Left table, just as its
                // right-side form joins the transmitter table.
                case (GUIParameterNames.GestureTxShortPressParameterHearingAidOnlyWithE2ELeft):
                    // None of the four transmitter and receiver short-press E2E tables, right or
                    // left, sets a _LeaveATRWithE2E key. The hearing-aid-only short-press tables
                    // do set one.
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                
                           [UserControlFunction.Mute] = 54,                        
                           [UserControlFunction._MuteTx] = 0,                         
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 23, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 22, 
                           [UserControlFunction.MemoryIncrease] = 22,          
                           [UserControlFunction._MemoryDecrement] = 23,          
                           [UserControlFunction.VolumeSprinklerIncrease] = 24,                      
                           [UserControlFunction.VolumeSprinklerDecrease] = 25,                    
                           [UserControlFunction._PushButtonExecute] = 0,              
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 27,             
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 26,           
                           [UserControlFunction.TinnitusLevel] = 26,           
                           [UserControlFunction._EnterATR] = 27,                      
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30,             
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37,             
                           [UserControlFunction._LeaveATR] = 0,                       
                           [UserControlFunction._MemoryIncrementWithE2E] = 49,        
                           [UserControlFunction._MemoryDecrementWithE2E] = 50,        
                           [UserControlFunction._MuteWithE2E] = 52,                   
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,           
                           [UserControlFunction._HomeWithE2E] = 0,                    
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,         
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 74,      
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 73,    
                           [UserControlFunction._TinnitusIncrementWithE2E] = 72,      
                           [UserControlFunction._TinnitusDecrementWithE2E] = 71,      
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 71, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 72, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0      
                       }; 

                // This is the Left form of the receiver-side E2E table. Against the right-side
                // receiver table, the Balance and _TinnitusAndVolume pairs are swapped to 23/22
                // and 27/26. The E2E memory pair stays 50/49, and the E2E tinnitus pair stays
                // 72/71, which is already the right-side receiver's order. Compared with the
                // transmitter Left table above, only the E2E memory pair differs.
                case (GUIParameterNames.GestureShortPressParameterReceiverWithE2ELeft):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,               
                           [UserControlFunction.Mute] = 54,                      
                           [UserControlFunction._MuteTx] = 0,                       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 23, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 22, 
                           [UserControlFunction.MemoryIncrease] = 22,          
                           [UserControlFunction._MemoryDecrement] = 23,          
                           [UserControlFunction.VolumeSprinklerIncrease] = 24,                      
                           [UserControlFunction.VolumeSprinklerDecrease] = 25,                    
                           [UserControlFunction._PushButtonExecute] = 0,              
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 27,             
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 26,           
                           [UserControlFunction.TinnitusLevel] = 26,           
                           [UserControlFunction._EnterATR] = 27,                      
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30,             
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37,             
                           [UserControlFunction._LeaveATR] = 0,                       
                           [UserControlFunction._MemoryIncrementWithE2E] = 50,        
                           [UserControlFunction._MemoryDecrementWithE2E] = 49,        
                           [UserControlFunction._MuteWithE2E] = 52,                   
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,           
                           [UserControlFunction._HomeWithE2E] = 0,                    
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,         
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 74,      
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 73,    
                           [UserControlFunction._TinnitusIncrementWithE2E] = 72,      
                           [UserControlFunction._TinnitusDecrementWithE2E] = 71,      
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 71, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 72, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0      
                       };

                // Five extended-press names share one table. Against the short-press table it
                // reverses three orderings. MemoryIncrease/_MemoryDecrement are 7/6 instead of
                // 6/7. TinnitusLevel/_EnterATR are 11/10 instead of 10/11.
                // _TinnitusAndVolumeIncrementWithE2E/DecrementWithE2E are 68/67 instead of 67/68.
                // It also fills four E2E entries the short-press table leaves at 0:
                // _MemoryRefreshWithE2E 1, _HomeWithE2E 63, _VolumeIncrementWithE2E 64 and
                // _TinnitusSprinklerUpWithE2E 76.
                case (GUIParameterNames.GestureExtendedPressParameterHearingAidOnly):
                case (GUIParameterNames.GestureExtendedPressParameterTransmitter):
                case (GUIParameterNames.GestureExtendedPressParameterReceiver):
                // The Tx receiver and Tx hearing-aid-only names share this table with the three
                // non-Tx names, so all five get identical numbers.
                case (GUIParameterNames.GestureTxExtendedPressParameterReceiver):
                case (GUIParameterNames.GestureTxExtendedPressParameterHearingAidOnly):
                    // This table sets no _LeaveATRWithE2E key, whereas the plain short-press table
                    // sets it to 81.
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 6, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 7, 
                           [UserControlFunction.MemoryIncrease] = 7, 
                           [UserControlFunction._MemoryDecrement] = 6, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 8,                       
                           [UserControlFunction.VolumeSprinklerDecrease] = 9,                     
                           [UserControlFunction._PushButtonExecute] = 0, 
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 10,
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 11,
                           [UserControlFunction.TinnitusLevel] = 11, 
                           [UserControlFunction._EnterATR] = 10,  
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 14, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 36, 
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 0, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 0, 
                           [UserControlFunction._MuteWithE2E] = 0,
                           [UserControlFunction._MemoryRefreshWithE2E] = 1, 
                           [UserControlFunction._HomeWithE2E] = 63, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 64, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                        };

                // This is the Left form of the extended-press table. It swaps the Balance pair
                // (7/6), the _TinnitusAndVolumeIncrement/Decrement pair (11/10) and the E2E
                // tinnitus increment/decrement pair (68/67). The memory pair (7/6),
                // TinnitusLevel/_EnterATR (11/10) and the combined E2E tinnitus-and-volume pair
                // (68/67) keep the right-side values.
                case (GUIParameterNames.GestureExtendedPressParameterHearingAidOnlyLeft):
                case (GUIParameterNames.GestureExtendedPressParameterTransmitterLeft):
                case (GUIParameterNames.GestureExtendedPressParameterReceiverLeft):
                case (GUIParameterNames.GestureTxExtendedPressParameterReceiverLeft):
                case (GUIParameterNames.GestureTxExtendedPressParameterHearingAidOnlyLeft):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 7, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 6, 
                           [UserControlFunction.MemoryIncrease] = 7, 
                           [UserControlFunction._MemoryDecrement] = 6,
                           [UserControlFunction.VolumeSprinklerIncrease] = 8, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 9, 
                           [UserControlFunction._PushButtonExecute] = 0, 
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 11,
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 10, 
                           [UserControlFunction.TinnitusLevel] = 11, 
                           [UserControlFunction._EnterATR] = 10,  
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 14, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 36,  
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 0, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 0, 
                           [UserControlFunction._MuteWithE2E] = 0, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 1, 
                           [UserControlFunction._HomeWithE2E] = 63, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 64, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                       };

                // The hearing-aid-only E2E extended press keeps the plain extended-press numbers
                // for Mute (2), Balance (6/7), memory (7/6) and sprinklers (8/9). The tinnitus
                // group rises by 16 (10/11 to 26/27, 14 to 30), except the sprinkler increase,
                // which goes from 36 to 37. _HomeWithE2E is 0 where the plain table has 63, and
                // _VolumeIncrementWithE2E is 65 instead of 64. Mute stays 2, whereas the
                // hearing-aid-only E2E short press uses 18.
                case (GUIParameterNames.GestureExtendedPressParameterHearingAidOnlyWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 6, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 7, 
                           [UserControlFunction.MemoryIncrease] = 7, 
                           [UserControlFunction._MemoryDecrement] = 6,
                           [UserControlFunction.VolumeSprinklerIncrease] = 8, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 9, 
                           [UserControlFunction._PushButtonExecute] = 0,
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 26, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 27, 
                           [UserControlFunction.TinnitusLevel] = 27, 
                           [UserControlFunction._EnterATR] = 26, 
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37, 
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 0, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 0, 
                           [UserControlFunction._MuteWithE2E] = 0, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 1, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 65, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                       };

                // The Left counterpart makes the usual three swaps: Balance to 7/6,
                // _TinnitusAndVolumeIncrement/Decrement to 27/26 and
                // _TinnitusIncrementWithE2E/DecrementWithE2E to 68/67.
                case (GUIParameterNames.GestureExtendedPressParameterHearingAidOnlyWithE2ELeft):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2,                         
                           [UserControlFunction._MuteTx] = 0,                         
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 7,  
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 6,  
                           [UserControlFunction.MemoryIncrease] = 7,           
                           [UserControlFunction._MemoryDecrement] = 6,          
                           [UserControlFunction.VolumeSprinklerIncrease] = 8,                       
                           [UserControlFunction.VolumeSprinklerDecrease] = 9,                     
                           [UserControlFunction._PushButtonExecute] = 0,              
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 27,             
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 26,            
                           [UserControlFunction.TinnitusLevel] = 27,           
                           [UserControlFunction._EnterATR] = 26,                      
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30,             
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37,             
                           [UserControlFunction._LeaveATR] = 0,                       
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,         
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,         
                           [UserControlFunction._MuteWithE2E] = 0,                    
                           [UserControlFunction._MemoryRefreshWithE2E] = 1,           
                           [UserControlFunction._HomeWithE2E] = 0,                    
                           [UserControlFunction._VolumeIncrementWithE2E] = 65,        
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70,      
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69,    
                           [UserControlFunction._TinnitusIncrementWithE2E] = 68,      
                           [UserControlFunction._TinnitusDecrementWithE2E] = 67,      
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76     
                       };
                // In the transmitter-side and Tx extended press with E2E, the Balance, memory and
                // sprinkler entries also rise by 16 (22/23, 23/22, 24/25). The E2E memory and mute
                // entries are set to 49, 50 and 52, and the E2E volume-sprinkler and tinnitus
                // pairs use 74/73 and 71/72. Mute stays 2, unlike the transmitter short-press E2E
                // table, which uses 54.
                case (GUIParameterNames.GestureExtendedPressParameterTransmitterWithE2E):
                // The Tx receiver E2E name joins this transmitter table. The non-Tx receiver E2E
                // name has its own table, with memory pair 50/49 and sprinklers 70/69.
                case (GUIParameterNames.GestureTxExtendedPressParameterReceiverWithE2E):
                case (GUIParameterNames.GestureTxExtendedPressParameterHearingAidOnlyWithE2E):
                    // _MemoryRefreshWithE2E = 17 is 1 + 16, the same shift the first block uses.
                    // The hearing-aid-only extended-press tables keep it at 1.
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 22, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 23, 
                           [UserControlFunction.MemoryIncrease] = 23, 
                           [UserControlFunction._MemoryDecrement] = 22, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 24, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 25, 
                           [UserControlFunction._PushButtonExecute] = 0, 
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 26, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 27, 
                           [UserControlFunction.TinnitusLevel] = 27, 
                           [UserControlFunction._EnterATR] = 26, 
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30,
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37,
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 49, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 50, 
                           [UserControlFunction._MuteWithE2E] = 52, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 17, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 65, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 74, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 73, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 71, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 72, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 72, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 71, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                        };

                // This is the Left form of the transmitter E2E extended-press table. Balance
                // becomes 23/22, the _TinnitusAndVolume pair 27/26 and the E2E tinnitus pair
                // 72/71. The E2E memory pair keeps 49/50, and the combined E2E tinnitus-and-volume
                // pair keeps 72/71.
                case (GUIParameterNames.GestureExtendedPressParameterTransmitterWithE2ELeft):
                case (GUIParameterNames.GestureTxExtendedPressParameterReceiverWithE2ELeft):
                case (GUIParameterNames.GestureTxExtendedPressParameterHearingAidOnlyWithE2ELeft):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 23, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 22, 
                           [UserControlFunction.MemoryIncrease] = 23,  
                           [UserControlFunction._MemoryDecrement] = 22, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 24, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 25,
                           [UserControlFunction._PushButtonExecute] = 0,  
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 27, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 26, 
                           [UserControlFunction.TinnitusLevel] = 27, 
                           [UserControlFunction._EnterATR] = 26,  
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37, 
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 49, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 50, 
                           [UserControlFunction._MuteWithE2E] = 52,
                           [UserControlFunction._MemoryRefreshWithE2E] = 17,                        
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 65, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 74, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 73, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 72, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 71, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 72,  
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 71, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                        };

                // The receiver-side extended press with E2E mixes the two tables above. Its
                // Balance, memory and sprinkler numbers (6/7, 7/6, 8/9) and its E2E
                // volume-sprinkler numbers (70/69) come from the hearing-aid-only table. The E2E
                // mute entry (52) and _MemoryRefreshWithE2E = 17 match the transmitter table, and
                // the E2E memory pair is reversed to 50/49.
                case (GUIParameterNames.GestureExtendedPressParameterReceiverWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 6, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 7, 
                           [UserControlFunction.MemoryIncrease] = 7, 
                           [UserControlFunction._MemoryDecrement] = 6, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 8, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 9, 
                           [UserControlFunction._PushButtonExecute] = 0,  
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 26, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 27, 
                           [UserControlFunction.TinnitusLevel] = 27, 
                           [UserControlFunction._EnterATR] = 26,  
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37, 
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 50, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 49, 
                           [UserControlFunction._MuteWithE2E] = 52, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 17, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 65, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                        }; 

                // The Left receiver table makes the usual swaps against the right-side receiver
                // table: Balance 7/6, _TinnitusAndVolume 27/26 and E2E tinnitus 68/67. The E2E
                // memory pair stays 50/49.
                case (GUIParameterNames.GestureExtendedPressParameterReceiverWithE2ELeft):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 7, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 6, 
                           [UserControlFunction.MemoryIncrease] = 7, 
                           [UserControlFunction._MemoryDecrement] = 6, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 8, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 9, 
                           [UserControlFunction._PushButtonExecute] = 0,  
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 27, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 26, 
                           [UserControlFunction.TinnitusLevel] = 27, 
                           [UserControlFunction._EnterATR] = 26,  
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37, 
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 50, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 49, 
                           [UserControlFunction._MuteWithE2E] = 52, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 17, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 65,
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                    }; 

                // The extended-press-hold table for the five non-E2E names equals the
                // extended-press table except for four E2E keys, which are 0 here. Those keys hold
                // 1, 63, 64 and 76 there: _MemoryRefreshWithE2E, _HomeWithE2E,
                // _VolumeIncrementWithE2E and _TinnitusSprinklerUpWithE2E.
                case (GUIParameterNames.GestureExtendedPressHoldParameterHearingAidOnly):
                case (GUIParameterNames.GestureExtendedPressHoldParameterTransmitter):
                case (GUIParameterNames.GestureExtendedPressHoldParameterReceiver):
                case (GUIParameterNames.GestureTxExtendedPressHoldParameterReceiver):
                // All five non-E2E hold names, including both Tx forms, share this one table, as
                // the extended-press names do.
                case (GUIParameterNames.GestureTxExtendedPressHoldParameterHearingAidOnly):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 6, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 7, 
                           [UserControlFunction.MemoryIncrease] = 7,  
                           [UserControlFunction._MemoryDecrement] = 6, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 8, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 9,  
                           [UserControlFunction._PushButtonExecute] = 0, 
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 10, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 11,
                           [UserControlFunction.TinnitusLevel] = 11, 
                           [UserControlFunction._EnterATR] = 10,   
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 14, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 36,  
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 0, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 0, 
                           [UserControlFunction._MuteWithE2E] = 0, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 0, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 0, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                        };

                // This Left hold table swaps Balance to 7/6, _TinnitusAndVolume to 11/10 and the
                // E2E tinnitus pair to 68/67, compared with the right-side hold table. One of its
                // lines holds two initializer entries, which C# treats the same as two lines.
                case (GUIParameterNames.GestureExtendedPressHoldParameterHearingAidOnlyLeft):
                case (GUIParameterNames.GestureExtendedPressHoldParameterTransmitterLeft):
                case (GUIParameterNames.GestureExtendedPressHoldParameterReceiverLeft):
                case (GUIParameterNames.GestureTxExtendedPressHoldParameterReceiverLeft):
                case (GUIParameterNames.GestureTxExtendedPressHoldParameterHearingAidOnlyLeft):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 7, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 6, 
                           [UserControlFunction.MemoryIncrease] = 7, 
                           [UserControlFunction._MemoryDecrement] = 6, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 8, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 9,
                           [UserControlFunction._PushButtonExecute] = 0, [UserControlFunction._TinnitusAndVolumeIncrement] = 11,
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 10, 
                           [UserControlFunction.TinnitusLevel] = 11, 
                           [UserControlFunction._EnterATR] = 10,  
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 14, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 36,  
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 0, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 0, 
                           [UserControlFunction._MuteWithE2E] = 0, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 0, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 0, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                       };

                // The hearing-aid-only and receiver hold-with-E2E names share one table. Against
                // the plain hold table, the tinnitus group moves to 26/27, 27/26, 30 and 37, the
                // E2E memory and mute entries are set to 50/49 and 52, and the four zeroed E2E
                // keys stay 0.
                case (GUIParameterNames.GestureExtendedPressHoldParameterHearingAidOnlyWithE2E):
                // In the extended-press E2E tables above, hearing-aid-only and receiver each have
                // their own table. In the hold group they share one, so both get the
                // receiver-style E2E memory order 50/49.
                case (GUIParameterNames.GestureExtendedPressHoldParameterReceiverWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 6, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 7, 
                           [UserControlFunction.MemoryIncrease] = 7, 
                           [UserControlFunction._MemoryDecrement] = 6, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 8, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 9, 
                           [UserControlFunction._PushButtonExecute] = 0,
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 26, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 27, 
                           [UserControlFunction.TinnitusLevel] = 27, 
                           [UserControlFunction._EnterATR] = 26, 
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37, 
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 50,                         
                           [UserControlFunction._MemoryDecrementWithE2E] = 49,
                           [UserControlFunction._MuteWithE2E] = 52, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 0, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 0, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                       };

                // The Left form swaps Balance to 7/6, _TinnitusAndVolume to 27/26 and E2E tinnitus
                // to 68/67. The E2E memory pair stays 50/49.
                case (GUIParameterNames.GestureExtendedPressHoldParameterHearingAidOnlyWithE2ELeft):
                case (GUIParameterNames.GestureExtendedPressHoldParameterReceiverWithE2ELeft):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2,                         
                           [UserControlFunction._MuteTx] = 0,                       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 7,  
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 6, 
                           [UserControlFunction.MemoryIncrease] = 7,          
                           [UserControlFunction._MemoryDecrement] = 6,          
                           [UserControlFunction.VolumeSprinklerIncrease] = 8,                       
                           [UserControlFunction.VolumeSprinklerDecrease] = 9,                    
                           [UserControlFunction._PushButtonExecute] = 0,              
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 27,             
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 26,           
                           [UserControlFunction.TinnitusLevel] = 27,           
                           [UserControlFunction._EnterATR] = 26,                      
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30,             
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37,             
                           [UserControlFunction._LeaveATR] = 0,                       
                           [UserControlFunction._MemoryIncrementWithE2E] = 50,        
                           [UserControlFunction._MemoryDecrementWithE2E] = 49,        
                           [UserControlFunction._MuteWithE2E] = 52,                   
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,           
                           [UserControlFunction._HomeWithE2E] = 0,                    
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,         
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70,      
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69,    
                           [UserControlFunction._TinnitusIncrementWithE2E] = 68,      
                           [UserControlFunction._TinnitusDecrementWithE2E] = 67,      
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0     
                       };

                // In the transmitter-side and Tx hold with E2E, the Balance, memory and sprinkler
                // entries take the shifted numbers (22/23, 23/22, 24/25), and the E2E memory pair
                // is 49/50. The E2E volume-sprinkler pair stays 70/69 and the E2E tinnitus pair
                // 67/68, whereas the transmitter extended-press E2E table uses 74/73 and 71/72.
                case (GUIParameterNames.GestureExtendedPressHoldParameterTransmitterWithE2E):
                // The Tx receiver and Tx hearing-aid-only hold E2E names join this transmitter
                // table.
                case (GUIParameterNames.GestureTxExtendedPressHoldParameterReceiverWithE2E):
                case (GUIParameterNames.GestureTxExtendedPressHoldParameterHearingAidOnlyWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                
                           [UserControlFunction.Mute] = 2,                        
                           [UserControlFunction._MuteTx] = 0,                        
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 22, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 23, 
                           [UserControlFunction.MemoryIncrease] = 23,          
                           [UserControlFunction._MemoryDecrement] = 22,          
                           [UserControlFunction.VolumeSprinklerIncrease] = 24,                      
                           [UserControlFunction.VolumeSprinklerDecrease] = 25,                    
                           [UserControlFunction._PushButtonExecute] = 0,              
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 26,             
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 27,           
                           [UserControlFunction.TinnitusLevel] = 27,           
                           [UserControlFunction._EnterATR] = 26,                      
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30,             
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37,             
                           [UserControlFunction._LeaveATR] = 0,                       
                           [UserControlFunction._MemoryIncrementWithE2E] = 49,        
                           [UserControlFunction._MemoryDecrementWithE2E] = 50,        
                           [UserControlFunction._MuteWithE2E] = 52,                   
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,           
                           [UserControlFunction._HomeWithE2E] = 0,                    
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,         
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70,      
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69,    
                           [UserControlFunction._TinnitusIncrementWithE2E] = 67,      
                           [UserControlFunction._TinnitusDecrementWithE2E] = 68,      
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0      
                       };

                // The Left form swaps Balance to 23/22, _TinnitusAndVolume to 27/26 and E2E
                // tinnitus to 68/67. The E2E memory pair keeps 49/50.
                case (GUIParameterNames.GestureExtendedPressHoldParameterTransmitterWithE2ELeft):
                case (GUIParameterNames.GestureTxExtendedPressHoldParameterReceiverWithE2ELeft):
                case (GUIParameterNames.GestureTxExtendedPressHoldParameterHearingAidOnlyWithE2ELeft):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 2, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 23, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 22, 
                           [UserControlFunction.MemoryIncrease] = 23, 
                           [UserControlFunction._MemoryDecrement] = 22, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 24, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 25, 
                           [UserControlFunction._PushButtonExecute] = 0,                  
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 27, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 26, 
                           [UserControlFunction.TinnitusLevel] = 27, 
                           [UserControlFunction._EnterATR] = 26,                  
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 30, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 37,                   
                           [UserControlFunction._LeaveATR] = 0,                           
                           [UserControlFunction._MemoryIncrementWithE2E] = 49, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 50, 
                           [UserControlFunction._MuteWithE2E] = 52, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 0, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 0, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 70, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 69, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 68, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 67, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0 
                       };

                // The hearing-aid-only extended-press release collapses most functions onto a few
                // numbers. Mute is 34, and every Balance, memory and volume-sprinkler entry is 35.
                // Every tinnitus entry is 0 and _MemoryRefreshWithE2E is 33. Every E2E sprinkler
                // and tinnitus entry is 75. Because many keys share 35 or 75, the table cannot be
                // read back from number to function.
                case (GUIParameterNames.GestureExtendedPressReleaseParameterHearingAidOnly):
                // Volume Controls no longer have any functionality when Main Switch Enabled is off
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 34, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 35, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 35, 
                           [UserControlFunction.MemoryIncrease] = 35, 
                           [UserControlFunction._MemoryDecrement] = 35, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 35, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 35,  
                           [UserControlFunction._PushButtonExecute] = 0, 
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,
                           [UserControlFunction.TinnitusLevel] = 0, 
                           [UserControlFunction._EnterATR] = 0,  
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,  
                           [UserControlFunction._LeaveATR] = 0,  
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,  
                           [UserControlFunction._MemoryDecrementWithE2E] = 0, 
                           [UserControlFunction._MuteWithE2E] = 0, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 33, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 0, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 75, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 75, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 75, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 75, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 75, 
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 75, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                       };

                // The _Legacy name is matched by a string literal, not a GUIParameterNames
                // constant. A spelling difference between this literal and the caller's string
                // sends the lookup to the base class with no compile error.
                case "GestureExtendedPressReleaseParameterHearingAidOnly_Legacy":
                    // Compared with the release table above, this one sets the six tinnitus
                    // entries to 38 instead of 0. It also sets no key at all for the E2E
                    // volume-sprinkler and E2E tinnitus functions that the table above maps to 75.
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                          
                           [UserControlFunction.Mute] = 34,                       
                           [UserControlFunction._MuteTx] = 0,                          
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 35,  
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 35,  
                           [UserControlFunction.MemoryIncrease] = 35,           
                           [UserControlFunction._MemoryDecrement] = 35,           
                           [UserControlFunction.VolumeSprinklerIncrease] = 35,                       
                           [UserControlFunction.VolumeSprinklerDecrease] = 35,                     
                           [UserControlFunction._PushButtonExecute] = 0,               
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 38,              
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 38,            
                           [UserControlFunction.TinnitusLevel] = 38,            
                           [UserControlFunction._EnterATR] = 38,                       
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 38,              
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 38,              
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,          
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,          
                           [UserControlFunction._MuteWithE2E] = 0,                     
                           [UserControlFunction._MemoryRefreshWithE2E] = 33,            
                           [UserControlFunction._HomeWithE2E] = 0,                     
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,          
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0      
                        };

                // The transmitter and Tx release names set only Mute, to 56. Every other key is
                // written explicitly as 0.
                case (GUIParameterNames.GestureExtendedPressReleaseParameterTransmitter):
                // The Tx receiver release name joins this transmitter group. The non-Tx receiver
                // release table below also sets 35 for six entries.
                case (GUIParameterNames.GestureTxExtendedPressReleaseParameterReceiver):
                case (GUIParameterNames.GestureTxExtendedPressReleaseParameterHearingAidOnly):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 56, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0, 
                           [UserControlFunction.MemoryIncrease] = 0, 
                           [UserControlFunction._MemoryDecrement] = 0, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 0, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,  
                           [UserControlFunction._PushButtonExecute] = 0, 
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,
                           [UserControlFunction.TinnitusLevel] = 0, 
                           [UserControlFunction._EnterATR] = 0, 
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0, 
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 0, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 0, 
                           [UserControlFunction._MuteWithE2E] = 0,
                           [UserControlFunction._MemoryRefreshWithE2E] = 0, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 0, 
                           [UserControlFunction._VolumeSprinklerUpWithE2E] = 0, 
                           [UserControlFunction._VolumeSprinklerDownWithE2E] = 0, 
                           [UserControlFunction._TinnitusIncrementWithE2E] = 0, 
                           [UserControlFunction._TinnitusDecrementWithE2E] = 0, 
                           [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 0,  
                           [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 0, 
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                       };


                // The receiver release table is the transmitter release table plus 35 for six
                // entries: both Balance entries, both memory entries and both volume-sprinkler
                // entries. Those six values match the hearing-aid-only release table, while Mute
                // keeps the transmitter value 56 rather than 34.
                case (GUIParameterNames.GestureExtendedPressReleaseParameterReceiver) :
                        return new UserControlTaper
                            {
                       [UserControlFunction.Disabled] = 0,     
                       [UserControlFunction.Mute] = 56,            
                       [UserControlFunction._MuteTx] = 0,            
                       [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 35,       
                       [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 35,       
                       [UserControlFunction.MemoryIncrease] = 35,                
                       [UserControlFunction._MemoryDecrement] = 35,                
                       [UserControlFunction.VolumeSprinklerIncrease] = 35,                            
                       [UserControlFunction.VolumeSprinklerDecrease] = 35,                          
                       [UserControlFunction._PushButtonExecute] = 0,                   
                       [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                       [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                       [UserControlFunction.TinnitusLevel] = 0,                 
                       [UserControlFunction._EnterATR] = 0,                            
                       [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                       [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                       [UserControlFunction._LeaveATR] = 0,                            
                       [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                       [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                       [UserControlFunction._MuteWithE2E] = 0,                         
                       [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                       [UserControlFunction._HomeWithE2E] = 0,                         
                       [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                       [UserControlFunction._VolumeSprinklerUpWithE2E] = 0,            
                       [UserControlFunction._VolumeSprinklerDownWithE2E] = 0,          
                       [UserControlFunction._TinnitusIncrementWithE2E] = 0,            
                       [UserControlFunction._TinnitusDecrementWithE2E] = 0,            
                       [UserControlFunction._TinnitusAndVolumeIncrementWithE2E] = 0,   
                       [UserControlFunction._TinnitusAndVolumeDecrementWithE2E] = 0,   
                       [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0           
                } ;
                    // The digital-switch rotate feature IDs use the same crosswise grouping as the
                    // switch tapers above: Switch1, Switch1Right and Switch2Left share this table.
                    // Only three keys are nonzero: _MuteTx 7, _PushButtonExecute 11 and _LeaveATR
                    // 46.
                    case (GUIParameterNames.GestureRotateDigitalSwitch1FeatureIDs):
                    case (GUIParameterNames.GestureRotateDigitalSwitch1RightFeatureIDs):
                    // Switch2Left here, and Switch1Left in the next group, give each left-side
                    // switch the other switch number's table.
                    case (GUIParameterNames.GestureRotateDigitalSwitch2LeftFeatureIDs):
                // This table sets no key for the E2E volume-sprinkler or E2E tinnitus functions,
                // not even as 0.
                return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 0,            
                           [UserControlFunction._MuteTx] = 7,            
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 11,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 46,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0           
                } ;

                    // Each entry of the Switch2 group (Switch2, Switch2Right, Switch1Left) is one
                    // below the Switch1 group's: _MuteTx 6, _PushButtonExecute 10, _LeaveATR 45.
                    case (GUIParameterNames.GestureRotateDigitalSwitch2FeatureIDs):
                    case (GUIParameterNames.GestureRotateDigitalSwitch2RightFeatureIDs):
                    case (GUIParameterNames.GestureRotateDigitalSwitch1LeftFeatureIDs):
                return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 0,            
                           [UserControlFunction._MuteTx] = 6,            
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 10,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 45,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,           
                           [UserControlFunction._HomeWithE2E] = 0,                    
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,         
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0      
                       };

                // With E2E, the Switch1 group's _MuteTx and _PushButtonExecute rise by 16 against
                // the plain Switch1 table (7 to 23, 11 to 27). _LeaveATR goes from 46 to 50, a
                // rise of 4.
                case (GUIParameterNames.GestureRotateDigitalSwitch1WithE2EFeatureIDs):
                case (GUIParameterNames.GestureRotateDigitalSwitch1WithE2ERightFeatureIDs):
                case (GUIParameterNames.GestureRotateDigitalSwitch2WithE2ELeftFeatureIDs):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 0,            
                           [UserControlFunction._MuteTx] = 23,            
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 27,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 50,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0           
                };

                // The Switch2 E2E group again sits one below its Switch1 counterpart in each
                // entry: 22, 26 and 49.
                case (GUIParameterNames.GestureRotateDigitalSwitch2WithE2EFeatureIDs):
                case (GUIParameterNames.GestureRotateDigitalSwitch2WithE2ERightFeatureIDs):
                case (GUIParameterNames.GestureRotateDigitalSwitch1WithE2ELeftFeatureIDs):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 0,            
                           [UserControlFunction._MuteTx] = 22,            
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 26,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 49,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0           
                       };

                // analog switch
                case (GUIParameterNames.GestureRotateAnalogSwitchFeatureIDs):
                    // The analog switch has a single name with no Left or Right forms. Its table
                    // sets _MuteTx to 39 and _PushButtonExecute to 41, and leaves _LeaveATR at 0,
                    // whereas the digital-switch tables set it.
                    return new UserControlTaper
                       {                           
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 0,            
                           [UserControlFunction._MuteTx] = 39,            
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 41,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 0,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0           
                        };

                // GMR active with E2E is a two-value taper, {0, 31}. Both literals are integers,
                // so the explicit double[] is what gives the array its double element type.
                case (GUIParameterNames.GMRActiveE2E):
                    return new Taper(new double[] { 0, 31 });
                // The _CROS form keeps the leading 0 and replaces 31 with 57. It is selected only
                // by its own name.
                case (GUIParameterNames.GMRActiveE2E_CROS):
                    return new Taper(new double[] { 0, 57 });

                // Rocker UP UFS VHIAP TESLAGEN2 FS-262
                case (GUIParameterNames.GestureShortPressRockerUpButtonFeatureIDs):
                    // The rocker-up short press sets Mute 2, _MuteTx 6, _PushButtonExecute 10,
                    // _LeaveATR 46, _VolumeDecrementWithE2E 67 and _LeaveATRWithE2E 81. It uses a
                    // _VolumeDecrementWithE2E key, which the single-button tables above do not
                    // set, and it sets no E2E volume-sprinkler or tinnitus keys.
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 6,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 10,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 46,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,
                           [UserControlFunction._LeaveATRWithE2E] = 81 
                       };
                // The Tx rocker-up table is identical to the one above except for _LeaveATR, which
                // is 45 instead of 46.
                case (GUIParameterNames.GestureTxShortPressRockerUpButtonFeatureIDs):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 6,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 10,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 45,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,
                           [UserControlFunction._LeaveATRWithE2E] = 81 
                       };
                // The rocker-down short press adds one to each of four rocker-up numbers: Mute 3,
                // _MuteTx 7, _PushButtonExecute 11 and _VolumeDecrementWithE2E 68. Its _LeaveATR
                // is 45. Up and down therefore swap 45 and 46 between the hearing-aid and Tx
                // tables: rocker up gives 46 and 45, rocker down gives 45 and 46.
                case (GUIParameterNames.GestureShortPressRockerDownButtonFeatureIDs):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 7,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 11,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 45,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,
                           [UserControlFunction._LeaveATRWithE2E] = 81 
                       };
                // The Tx rocker down is the table above with _LeaveATR 46, the mirror of the Tx
                // rocker-up table's 45.
                case (GUIParameterNames.GestureTxShortPressRockerDownButtonFeatureIDs):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 7,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 11,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 46,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,
                           [UserControlFunction._LeaveATRWithE2E] = 81 
                    };

                // The rocker-up with E2E table, for the plain and hearing-aid-only names, sets
                // Mute 18, _MuteTx 22, _PushButtonExecute 26, _VolumeDecrementWithE2E 71 and
                // _LeaveATRWithE2E 88, with _LeaveATR 0. Against the plain rocker-up table, the
                // first three rise by 16 (2, 6, 10 to 18, 22, 26), and the E2E decrement rises by
                // 4 (67 to 71).
                case (GUIParameterNames.GestureShortPressRockerUpButtonWithE2EFeatureIDs):
                // The hearing-aid-only rocker-up E2E name shares this table with the plain
                // rocker-up E2E name.
                case (GUIParameterNames.GestureShortPressHearingAidOnlyRockerUpButtonWithE2EFeatureIDs):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                         
                           [UserControlFunction.Mute] = 18,      
                           [UserControlFunction._MuteTx] = 22,                      
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 26,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 0,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 71,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,
                           [UserControlFunction._LeaveATRWithE2E] = 88 
                        };

                // The rocker-down E2E table is the rocker-up E2E table plus one in each nonzero
                // entry except _LeaveATRWithE2E, which stays 88. That gives 19, 23, 27 and 72.
                case (GUIParameterNames.GestureShortPressRockerDownButtonWithE2EFeatureIDs):
                case (GUIParameterNames.GestureShortPressHearingAidOnlyRockerDownButtonWithE2EFeatureIDs):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                         
                           [UserControlFunction.Mute] = 19,      
                           [UserControlFunction._MuteTx] = 23,                      
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 27,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 0,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 72,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,
                           [UserControlFunction._LeaveATRWithE2E] = 88 
                        };

                // The transmitter rocker-up with E2E table, also used by the Tx receiver name,
                // sets Mute to 54 instead of 18 and _LeaveATR to 49. It sets no _LeaveATRWithE2E
                // key.
                case (GUIParameterNames.GestureShortPressTransmitterRockerUpButtonWithE2EFeatureIDs):
                // The Tx receiver rocker-up E2E name gets the transmitter values (_LeaveATR 49, no
                // _LeaveATRWithE2E). The non-Tx receiver name below gets 50 and 88.
                case (GUIParameterNames.GestureTxShortPressReceiverRockerUpButtonWithE2EFeatureIDs):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                         
                           [UserControlFunction.Mute] = 54,      
                           [UserControlFunction._MuteTx] = 22,                      
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 26,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 49,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 71,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                            };

                // The receiver rocker-up with E2E differs from the transmitter table above in
                // _LeaveATR, 50 instead of 49, and in setting _LeaveATRWithE2E to 88.
                case (GUIParameterNames.GestureShortPressReceiverRockerUpButtonWithE2EFeatureIDs):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                         
                           [UserControlFunction.Mute] = 54,      
                           [UserControlFunction._MuteTx] = 22,                      
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 26,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 50,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 71,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,
                           [UserControlFunction._LeaveATRWithE2E] = 88 
                    };

                // The transmitter rocker-down with E2E sets Mute 55, _MuteTx 23,
                // _PushButtonExecute 27, _LeaveATR 50 and _VolumeDecrementWithE2E 72. Like the
                // transmitter rocker-up table, it sets no _LeaveATRWithE2E key. Three names share
                // it.
                case (GUIParameterNames.GestureShortPressTransmitterRockerDownButtonWithE2EFeatureIDs):
                case (GUIParameterNames.GestureTxShortPressReceiverRockerDownButtonWithE2EFeatureIDs):
                case (GUIParameterNames.GestureTxShortPressHearingAidOnlyRockerDownButtonWithE2EFeatureIDs):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                         
                           [UserControlFunction.Mute] = 55,      
                           [UserControlFunction._MuteTx] = 23,                      
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 27,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 50,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 72,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                        };

                // The receiver rocker-down with E2E mirrors the receiver rocker-up table:
                // _LeaveATR is 49 here and 50 there. Transmitter and receiver thus swap 49 and 50
                // between up and down: transmitter up 49 and down 50, receiver up 50 and down 49.
                case (GUIParameterNames.GestureShortPressReceiverRockerDownButtonWithE2EFeatureIDs):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,                         
                           [UserControlFunction.Mute] = 55,      
                           [UserControlFunction._MuteTx] = 23,                      
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 27,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 49,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 72,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,
                           [UserControlFunction._LeaveATRWithE2E] = 88 
                    };



                // Rocker
                case (GUIParameterNames.GestureExtendedPressRockerUpParameterHearingAidOnly):
                // The extended-press rocker-up group combines the short-press rocker-up numbers
                // with the E2E entries of the single-button extended press. From the rocker come
                // Mute 2, _MuteTx 6, _PushButtonExecute 10, _LeaveATR 46 and
                // _VolumeDecrementWithE2E 67. From the extended press come _MemoryRefreshWithE2E
                // 1, _HomeWithE2E 63, _VolumeIncrementWithE2E 64 and _TinnitusSprinklerUpWithE2E
                // 76. The table sets no _LeaveATRWithE2E key.
                case (GUIParameterNames.GestureExtendedPressRockerUpParameterTransmitter):
                case (GUIParameterNames.GestureExtendedPressRockerUpParameterReceiver):
                // The Tx hearing-aid-only name joins this rocker-up group. The Tx receiver name
                // has its own table below.
                case (GUIParameterNames.GestureTxExtendedPressRockerUpParameterHearingAidOnly):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 6,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 10,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 46,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 1,                
                           [UserControlFunction._HomeWithE2E] = 63,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 64,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                            };
                // The Tx receiver rocker-up table differs from the group above in _LeaveATR (45)
                // and in _MemoryRefreshWithE2E, which is 80 instead of 1.
                case (GUIParameterNames.GestureTxExtendedPressRockerUpParameterReceiver):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 6,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 10,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 45,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 80,                
                           [UserControlFunction._HomeWithE2E] = 63,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 64,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                    };
                // The rocker-down extended press adds one to Mute, _MuteTx, _PushButtonExecute and
                // _VolumeDecrementWithE2E (3, 7, 11, 68) and uses _LeaveATR 45. Its E2E refresh,
                // home, increment and sprinkler entries (1, 63, 64, 76) are the same as for rocker
                // up. Three names share it.
                case (GUIParameterNames.GestureExtendedPressRockerDownParameterHearingAidOnly):
                case (GUIParameterNames.GestureExtendedPressRockerDownParameterTransmitter):
                case (GUIParameterNames.GestureExtendedPressRockerDownParameterReceiver):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 7,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 11,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 45,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 1,                
                           [UserControlFunction._HomeWithE2E] = 63,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 64,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                        };
                // The Tx receiver rocker down sets _LeaveATR 46 and _MemoryRefreshWithE2E 80, the
                // same two changes the Tx receiver rocker-up table makes to its group.
                case (GUIParameterNames.GestureTxExtendedPressRockerDownParameterReceiver):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 7,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 11,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 46,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 80,                
                           [UserControlFunction._HomeWithE2E] = 63,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 64,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                        };
                // The hearing-aid-only rocker-up with E2E keeps Mute 2 and _MuteTx 6 but uses
                // _PushButtonExecute 26. It leaves _LeaveATR and _HomeWithE2E at 0 and sets
                // _VolumeIncrementWithE2E to 65 rather than 64.
                case (GUIParameterNames.GestureExtendedPressRockerUpParameterHearingAidOnlyWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 6,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 26,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 0,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 1,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 65,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                        };
                // The rocker-down version uses 3, 7 and 27 and _VolumeDecrementWithE2E 68. Its E2E
                // refresh (1), increment (65) and sprinkler (76) entries are the same as in the
                // rocker-up table.
                case (GUIParameterNames.GestureExtendedPressRockerDownParameterHearingAidOnlyWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 7,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 27,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 0,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 1,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 65,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                        };
                // The transmitter and Tx rocker-up with E2E table shifts _MuteTx to 22 while Mute
                // stays 2, and sets _LeaveATR 49 and _MemoryRefreshWithE2E 17. The
                // hearing-aid-only E2E rocker table above keeps _MuteTx at 6 and the refresh at 1.
                case (GUIParameterNames.GestureExtendedPressRockerUpParameterTransmitterWithE2E):
                case (GUIParameterNames.GestureTxExtendedPressRockerUpParameterReceiverWithE2E):
                case (GUIParameterNames.GestureTxExtendedPressRockerUpParameterHearingAidOnlyWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 22,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 26,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 49,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 17,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 65,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                        };
                // The rocker-down counterpart sets Mute 3, _MuteTx 23, _PushButtonExecute 27,
                // _LeaveATR 50, _VolumeDecrementWithE2E 68 and refresh 17.
                case (GUIParameterNames.GestureExtendedPressRockerDownParameterTransmitterWithE2E):
                case (GUIParameterNames.GestureTxExtendedPressRockerDownParameterReceiverWithE2E):
                case (GUIParameterNames.GestureTxExtendedPressRockerDownParameterHearingAidOnlyWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 23,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 27,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 50,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 17,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 65,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                        };
                // The receiver rocker-up with E2E keeps _MuteTx at 6, where the transmitter table
                // uses 22, and uses _LeaveATR 50. Its refresh (17), increment (65) and sprinkler
                // (76) entries match the transmitter table.
                case (GUIParameterNames.GestureExtendedPressRockerUpParameterReceiverWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 6,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 26,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 50,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 17,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 65,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                    };
                // The receiver rocker down with E2E uses 3, 7, 27 and _LeaveATR 49, the reverse of
                // the transmitter pair's 49 for up and 50 for down.
                case (GUIParameterNames.GestureExtendedPressRockerDownParameterReceiverWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 7,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 27,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 49,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 17,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 65,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 76
                        };
                // The hold rocker-up table for four non-E2E names equals the short-press rocker-up
                // table except that it sets no _LeaveATRWithE2E key. Its E2E refresh, home,
                // increment and sprinkler entries are all 0, unlike in the extended-press rocker
                // tables.
                case (GUIParameterNames.GestureExtendedPressHoldRockerUpParameterHearingAidOnly):
                case (GUIParameterNames.GestureExtendedPressHoldRockerUpParameterTransmitter):
                case (GUIParameterNames.GestureExtendedPressHoldRockerUpParameterReceiver):
                case (GUIParameterNames.GestureTxExtendedPressHoldRockerUpParameterHearingAidOnly):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 6,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 10,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 46,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                        };
                // The Tx receiver hold rocker up matches the group above except for _LeaveATR 45.
                // Unlike its extended-press counterpart, it leaves _MemoryRefreshWithE2E at 0.
                case (GUIParameterNames.GestureTxExtendedPressHoldRockerUpParameterReceiver):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 6,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 10,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 45,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                        };
                // The hold rocker down covers four names, including the Tx hearing-aid-only one.
                // It sets 3, 7 and 11, _LeaveATR 45 and _VolumeDecrementWithE2E 68.
                case (GUIParameterNames.GestureExtendedPressHoldRockerDownParameterHearingAidOnly):
                case (GUIParameterNames.GestureExtendedPressHoldRockerDownParameterTransmitter):
                case (GUIParameterNames.GestureExtendedPressHoldRockerDownParameterReceiver):
                case (GUIParameterNames.GestureTxExtendedPressHoldRockerDownParameterHearingAidOnly):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 7,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 11,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 45,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                        };
                // The Tx receiver hold rocker down uses _LeaveATR 46 and is otherwise the same as
                // the group above.
                case (GUIParameterNames.GestureTxExtendedPressHoldRockerDownParameterReceiver):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 7,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 11,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 46,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                        };
                // In the hearing-aid-only hold rocker-up with E2E, only _PushButtonExecute moves
                // against the plain hold table (10 to 26). _LeaveATR becomes 0, and
                // _VolumeDecrementWithE2E stays 67.
                case (GUIParameterNames.GestureExtendedPressHoldRockerUpParameterHearingAidOnlyWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 6,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 26,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 0,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                        };
                // The rocker-down form sets _PushButtonExecute 27, _LeaveATR 0 and
                // _VolumeDecrementWithE2E 68.
                case (GUIParameterNames.GestureExtendedPressHoldRockerDownParameterHearingAidOnlyWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 7,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 27,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 0,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                        };
                // The transmitter and Tx hold rocker-up with E2E sets _MuteTx 22,
                // _PushButtonExecute 26, _LeaveATR 49 and _VolumeDecrementWithE2E 67. Every other
                // E2E entry is 0.
                case (GUIParameterNames.GestureExtendedPressHoldRockerUpParameterTransmitterWithE2E):
                case (GUIParameterNames.GestureTxExtendedPressHoldRockerUpParameterReceiverWithE2E):
                case (GUIParameterNames.GestureTxExtendedPressHoldRockerUpParameterHearingAidOnlyWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 22,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 26,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 49,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                            };
                // The rocker-down form sets _MuteTx 23, _PushButtonExecute 27, _LeaveATR 50 and
                // decrement 68.
                case (GUIParameterNames.GestureExtendedPressHoldRockerDownParameterTransmitterWithE2E):
                case (GUIParameterNames.GestureTxExtendedPressHoldRockerDownParameterReceiverWithE2E):
                case (GUIParameterNames.GestureTxExtendedPressHoldRockerDownParameterHearingAidOnlyWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 23,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 27,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 50,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                            };
                // The receiver hold rocker-up with E2E sets _MuteTx 6, _PushButtonExecute 26 and
                // _LeaveATR 50. These are the receiver E2E extended-press rocker values without
                // its refresh, increment and sprinkler entries.
                case (GUIParameterNames.GestureExtendedPressHoldRockerUpParameterReceiverWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 2,            
                           [UserControlFunction._MuteTx] = 6,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 26,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 50,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 67,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                        };
                // The receiver hold rocker down with E2E sets _MuteTx 7, _PushButtonExecute 27,
                // _LeaveATR 49 and decrement 68.
                case (GUIParameterNames.GestureExtendedPressHoldRockerDownParameterReceiverWithE2E):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 3,            
                           [UserControlFunction._MuteTx] = 7,       
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 27,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 49,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 68,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                        };
                // Rocker-up and rocker-down release for hearing-aid-only share one table: Mute 34,
                // _MuteTx 35, _MemoryRefreshWithE2E 33 and _VolumeDecrementWithE2E 75, with every
                // other entry 0. Unlike the single-button release table, the Balance, memory and
                // sprinkler entries are 0 and _MuteTx holds the 35.
                case (GUIParameterNames.GestureExtendedPressReleaseRockerUpParameterHearingAidOnly):
                // Because both rocker directions return identical tables, the returned taper
                // carries nothing that tells up from down.
                case (GUIParameterNames.GestureExtendedPressReleaseRockerDownParameterHearingAidOnly):
                // Volume Controls no longer have any functionality when Main Switch Enabled is off
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 34, 
                           [UserControlFunction._MuteTx] = 35, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0, 
                           [UserControlFunction.MemoryIncrease] = 0, 
                           [UserControlFunction._MemoryDecrement] = 0, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 0, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 0, 
                           [UserControlFunction._PushButtonExecute] = 0,  
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,
                           [UserControlFunction.TinnitusLevel] = 0, 
                           [UserControlFunction._EnterATR] = 0,  
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,  
                           [UserControlFunction._LeaveATR] = 0,  
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,  
                           [UserControlFunction._MemoryDecrementWithE2E] = 0, 
                           [UserControlFunction._MuteWithE2E] = 0, 
                           [UserControlFunction._MemoryRefreshWithE2E] = 33, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 0, 
                           [UserControlFunction._VolumeDecrementWithE2E] = 75,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0 
                        };
                // Five transmitter and Tx release names share a table with Mute 56 and
                // _VolumeDecrementWithE2E 75 and every other entry 0. Up and down directions get
                // the same numbers here as well.
                case (GUIParameterNames.GestureExtendedPressReleaseRockerUpParameterTransmitter):
                case (GUIParameterNames.GestureExtendedPressReleaseRockerDownParameterTransmitter):
                case (GUIParameterNames.GestureTxExtendedPressReleaseRockerUpParameterReceiver):
                case (GUIParameterNames.GestureTxExtendedPressReleaseRockerDownParameterReceiver):
                case (GUIParameterNames.GestureTxExtendedPressReleaseRockerDownParameterHearingAidOnly):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 56, 
                           [UserControlFunction._MuteTx] = 0, 
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0, 
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0, 
                           [UserControlFunction.MemoryIncrease] = 0, 
                           [UserControlFunction._MemoryDecrement] = 0, 
                           [UserControlFunction.VolumeSprinklerIncrease] = 0, 
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,  
                           [UserControlFunction._PushButtonExecute] = 0, 
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0, 
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,
                           [UserControlFunction.TinnitusLevel] = 0, 
                           [UserControlFunction._EnterATR] = 0, 
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0, 
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0, 
                           [UserControlFunction._LeaveATR] = 0, 
                           [UserControlFunction._MemoryIncrementWithE2E] = 0, 
                           [UserControlFunction._MemoryDecrementWithE2E] = 0, 
                           [UserControlFunction._MuteWithE2E] = 0,
                           [UserControlFunction._MemoryRefreshWithE2E] = 0, 
                           [UserControlFunction._HomeWithE2E] = 0, 
                           [UserControlFunction._VolumeIncrementWithE2E] = 0, 
                           [UserControlFunction._VolumeDecrementWithE2E] = 75,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0
                       };

                // The receiver release for both rocker directions adds _MuteTx 35 to the
                // transmitter release table. Compared with the hearing-aid-only rocker release
                // table, Mute is 56 rather than 34, and _MemoryRefreshWithE2E is 0 rather than 33.
                case (GUIParameterNames.GestureExtendedPressReleaseRockerUpParameterReceiver):
                case (GUIParameterNames.GestureExtendedPressReleaseRockerDownParameterReceiver):
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,     
                           [UserControlFunction.Mute] = 56,            
                           [UserControlFunction._MuteTx] = 35,            
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,       
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,       
                           [UserControlFunction.MemoryIncrease] = 0,                
                           [UserControlFunction._MemoryDecrement] = 0,                
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,                            
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,                          
                           [UserControlFunction._PushButtonExecute] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,                   
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,                 
                           [UserControlFunction.TinnitusLevel] = 0,                 
                           [UserControlFunction._EnterATR] = 0,                            
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,                   
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,                   
                           [UserControlFunction._LeaveATR] = 0,                            
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,              
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,              
                           [UserControlFunction._MuteWithE2E] = 0,                         
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,                
                           [UserControlFunction._HomeWithE2E] = 0,                         
                           [UserControlFunction._VolumeIncrementWithE2E] = 0,              
                           [UserControlFunction._VolumeDecrementWithE2E] = 75,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0 
                        }; 

                // Tap
                case "GestureTapParameter":
                // The tap names are matched by string literals. This table sets _MuteTx 35,
                // _VolumeIncrementWithE2E 64, _EnterATRWithE2E 82 and _LeaveATRWithE2E 81. Apart
                // from the E2E tap table below, no other table in this method sets an
                // _EnterATRWithE2E key.
                case "GestureTxTapParameter":
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 0,
                           [UserControlFunction._MuteTx] = 35,
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,
                           [UserControlFunction.MemoryIncrease] = 0,
                           [UserControlFunction._MemoryDecrement] = 0,
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,
                           [UserControlFunction._PushButtonExecute] = 0,
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,
                           [UserControlFunction.TinnitusLevel] = 0,
                           [UserControlFunction._EnterATR] = 0,
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,
                           [UserControlFunction._LeaveATR] = 0,
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,
                           [UserControlFunction._MuteWithE2E] = 0,
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,
                           [UserControlFunction._HomeWithE2E] = 0,
                           [UserControlFunction._VolumeIncrementWithE2E] = 64,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,
                           [UserControlFunction._EnterATRWithE2E] = 82,
                           [UserControlFunction._LeaveATRWithE2E] = 81
                       };

                // The E2E tap table changes three of those entries: _VolumeIncrementWithE2E 65,
                // _EnterATRWithE2E 0 and _LeaveATRWithE2E 88. These are the same 64-to-65 and
                // 81-to-88 shifts seen between the plain and E2E button tables.
                case "GestureTapParameterWithE2E":
                case "GestureTxTapParameterWithE2E":
                    return new UserControlTaper
                       {
                           [UserControlFunction.Disabled] = 0,
                           [UserControlFunction.Mute] = 0,
                           [UserControlFunction._MuteTx] = 35,
                           [UserControlFunction.BalanceTransmitterRaiseReceiverLower] = 0,
                           [UserControlFunction.BalanceReceiverRaiseTransmitterLower] = 0,
                           [UserControlFunction.MemoryIncrease] = 0,
                           [UserControlFunction._MemoryDecrement] = 0,
                           [UserControlFunction.VolumeSprinklerIncrease] = 0,
                           [UserControlFunction.VolumeSprinklerDecrease] = 0,
                           [UserControlFunction._PushButtonExecute] = 0,
                           [UserControlFunction._TinnitusAndVolumeIncrement] = 0,
                           [UserControlFunction._TinnitusAndVolumeDecrement] = 0,
                           [UserControlFunction.TinnitusLevel] = 0,
                           [UserControlFunction._EnterATR] = 0,
                           [UserControlFunction.TinnitusLevelSprinklerDecrease] = 0,
                           [UserControlFunction.TinnitusLevelSprinklerIncrease] = 0,
                           [UserControlFunction._LeaveATR] = 0,
                           [UserControlFunction._MemoryIncrementWithE2E] = 0,
                           [UserControlFunction._MemoryDecrementWithE2E] = 0,
                           [UserControlFunction._MuteWithE2E] = 0,
                           [UserControlFunction._MemoryRefreshWithE2E] = 0,
                           [UserControlFunction._HomeWithE2E] = 0,
                           [UserControlFunction._VolumeIncrementWithE2E] = 65,
                           [UserControlFunction._TinnitusSprinklerUpWithE2E] = 0,
                           [UserControlFunction._EnterATRWithE2E] = 0,
                           [UserControlFunction._LeaveATRWithE2E] = 88
                       };

                // Indicator tone levels, input referred
                case "LowBatteryBeepTonesLevelDynamic_InputReferred":
                // Every indicator-level name in this group is a string literal, not a constant.
                // Each must match the caller's string exactly, including the _InputReferred
                // suffix, or the name falls to the base class.
                case "ShutdownToneLevelDynamic_InputReferred":
                case "StandbyBeepTonesLevelDynamic_InputReferred":
                case "VolumeControlBeepTonesLevelDynamic_InputReferred":
                case "VCMaxBeepTonesLevelDynamic_InputReferred":
                case "VCMinBeepTonesLevelDynamic_InputReferred":
                case "VCIntermediateBeepTonesLevelDynamic_InputReferred":
                case "VCIncreaseBeepTonesLevelDynamic_InputReferred":
                case "VCDecreaseBeepTonesLevelDynamic_InputReferred":
                case "SelfDiagFailBeepToneLevelDynamic_InputReferred":
                case "SelfDiagPassBeepToneLevelDynamic_InputReferred":
                case "ReminderBeepTonesLevelDynamic_InputReferred":
                case "PowerOnBeepTonesLevelDynamic_InputReferred":
                case "DTMFUnlockBeepToneLevelDynamic_InputReferred":
                // Beep, stream, phone and special-feature levels share one list with the indicator
                // levels, so a change to the array moves all of them together.
                case "TruLinkStreamBoostMemoryChangeBeepToneLevelDynamic_InputReferred":
                case "ANCSBeepToneLevelDynamic_InputReferred":
                case "SpecialFeatureBeepToneLevelDynamic_InputReferred":
                case "NoiseControlBeepToneLevelDynamic_InputReferred":
                case "PhoneAlertIndicatorToneLevelDynamic_InputReferred":
                case "GenericFailBeepToneLevelDynamic_InputReferred":
                case "TinnitusHomeIndicatorTonesLevelDynamic_InputReferred":
                case "TinnitusMinIndicatorTonesLevelDynamic_InputReferred":
                case "TinnitusMaxIndicatorTonesLevelDynamic_InputReferred":
                case "TinnitusStepIndicatorTonesLevelDynamic_InputReferred":
                case "CrosStreamStartBeepTonesLevelDynamic_InputReferred":
                case "CrosStreamStopBeepTonesLevelDynamic_InputReferred":
                case "BalanceHomeIndicatorTonesLevelDynamic_InputReferred":
                case "BalanceMinIndicatorTonesLevelDynamic_InputReferred":
                case "BalanceMaxIndicatorTonesLevelDynamic_InputReferred":
                case "BalanceStepIndicatorTonesLevelDynamic_InputReferred":
                // The memory indicator levels cover memories 1 to 6 here. In the frequency tapers
                // above, memories 5 and 6 get the single-value table instead.
                case "Memory1IndicatorLevelDynamic_InputReferred":
                case "Memory2IndicatorLevelDynamic_InputReferred":
                case "Memory3IndicatorLevelDynamic_InputReferred":
                case "Memory4IndicatorLevelDynamic_InputReferred":
                case "Memory5IndicatorLevelDynamic_InputReferred":
                case "Memory6IndicatorLevelDynamic_InputReferred":
                case "PowerOffIndicatorLevelDynamic_InputReferred":
                case "AccessoryVolumeMaxIndicatorLevelDynamic_InputReferred":
                case "AccessoryVolumeMinIndicatorLevelDynamic_InputReferred":
                case "AccessoryVolumeStepIndicatorLevelDynamic_InputReferred":
                case "AccessoryStreamIndicatorLevelDynamic_InputReferred":
                // The fall-management, personal-assistant and tuning-assistant levels join the
                // same list as the beep levels.
                case "FallManagementAlertSentIndicatorLevelDynamic_InputReferred":
                case "FallManagementAlertReceivedIndicatorLevelDynamic_InputReferred":
                case "FallManagementAlertCancelledIndicatorLevelDynamic_InputReferred":
                case "FallManagementCommunicationFailureIndicatorLevelDynamic_InputReferred":
                case "PersonalAssistantReadyToAssistIndicatorLevelDynamic_InputReferred":
                case "PersonalAssistantCommunicationFailureIndicatorLevelDynamic_InputReferred":
                case "TuningAssistantReadyToAssistIndicatorLevelDynamic_InputReferred":
                    // Forty-eight names share nineteen values from 135 down to 45, each 5 below
                    // the previous: (135 - 45) / 5 + 1 = 19. The list descends, so its first value
                    // is the highest.
                    return new Taper(new double[] { 135, 130, 125, 120, 115, 110, 105, 100, 95, 90, 85, 80, 75, 70, 65, 60, 55, 50, 45 });

                // Every name not listed above, including null and any name that differs only in
                // letter case, goes to TatraTaperLookup. This override therefore replaces or adds
                // tapers only for the names it lists and inherits all others.
                default :  return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
