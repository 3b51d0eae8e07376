/*
 * Holds the tinnitus level control step size and owns the seven-entry range layout at the start of
 * TinnitusLevelControlTable. Its position (0 for a 2 dB step, 1 for 4 dB) is combined with the
 * reserve output position, found by name on the parent instrument, to choose one of eight fixed
 * tables. SetTinnitusLevelControlRangeParameters writes the chosen table, and the reserve output
 * adjustment calls this same method on its own changes. On read-back, the step is the gap between
 * entries 2 and 3, while the reserve output and attenuation limit adjustments read entries 6 and 0
 * of the same table. The two positions are also mapped to step up and down counts through a keyed
 * table of factories.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments
{
    public class TinnitusLevelControlStepSize : HIAInstrumentAdjustmentBase, ISetEnablePropertyExternally
    {
        /// <summary>
        /// This injected lookup resolves the taper and performance strings from the adjustment
        /// instance itself rather than from a name string.
        /// </summary>
        protected ITaperLookup<TinnitusLevelControlStepSize> TaperLookup { get; set; }

        /// <summary>
        /// CalculateMyValueBasedOnParameters reads this many entries back, but the write loop below
        /// uses a literal 7.
        /// </summary>
        protected virtual int ParameterCount { get { return 7; } }

        public TinnitusLevelControlStepSize(ITaperLookup<TinnitusLevelControlStepSize> taperLookup) 
        {
            m_name = "TinnitusLevelControlStepSize";
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusControlStepSize_Tooltip);
            m_reverseUndoSuffix = true;
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusControlStepSize_Undo);

            TaperLookup = taperLookup;
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Imprecise; }
        }

        protected override void OnParentSet()
        {
            // The taper is resolved once the parent instrument is assigned, using the injected
            // lookup keyed on this instance.
            m_taper = TaperLookup.GetAdjustmentTaper(this);
        }

        protected virtual string AdjustmentTaperName { get { return m_name; } }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }
        
        /// <summary>
        /// Unlike the other two tinnitus adjustments, a new position is always taken without
        /// parameter writes, whether trusted or not. Only a same-position value mismatch that is
        /// not trusted rewrites the table.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double oldValue = Value;
            int oldPosition = Position;
            double newValue = CalculateMyValueBasedOnParameters();
            int newPosition = Taper.FindNearestPositionForValue(newValue);

            if (oldPosition == newPosition)
            {
                if (!trusted && (oldValue != newValue))
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(newPosition, newPosition, newPosition));
                }
            }
            else
            {
                SetPositionInternallyWithoutParameterChanges(newPosition);
            }

            // ReSharper disable once TailRecursiveCall
            CalculateAndSetPerformanceString(newPosition);
        }

        /// <summary>
        /// The list is filled on first use and cached. Nothing in this class clears
        /// m_performanceListFilled, so the list stays as it was first built.
        /// </summary>
        protected void CalculateAndSetPerformanceString(int newPosition)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = TaperLookup.FillPerformanceStringList(this, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[newPosition]);
        }
        
        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Rewrites the whole range table, so changing the step also rescales the reserve side
            // for the current reserve position.
            SetTinnitusLevelControlRangeParameters();

            // ReSharper disable once TailRecursiveCall
            CalculateAndSetPerformanceString(e.NewPosition);
        }
        
        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual int CalculateMyValueBasedOnParameters()
        {
            HIAInstrument hia = (HIAInstrument)ParentInstrument;
            Double[] values = new double[ParameterCount];

            // get the params
            for (int paramPosition = 0; paramPosition < ParameterCount; paramPosition++)
            {
                values[paramPosition] = hia.GetParamValue(MemoryTypeID.PgRam, ParamIdentifier.TinnitusLevelControlTable, paramPosition);
            }

            // Entries 2 and 3 are -step and 0 in every table. This yields 2 for the 2 dB tables
            // and 4 for the 4 dB ones, for example |-4 - 0| = 4.
            return Convert.ToInt32(Math.Abs(values[2] - values[3]), System.Globalization.CultureInfo.InvariantCulture);
        }
        
        // ReSharper disable once VirtualMemberNeverOverriden.Global
        public virtual void SetTinnitusLevelControlRangeParameters()
        {
            HIAInstrument hia = (HIAInstrument)ParentInstrument;
            // This is the position, not the dB value: per the branches below, 0 means 2 dB and 1
            // means 4 dB.
            int stepSizeThreshold = Position;
            int reserveOutputThreshold = 0;

            // Without a reserve output adjustment, the threshold stays 0 and the zero-reserve
            // table is used.
            if (ParentInstrument.Adjustments["TinnitusLevelControlReserveOutput"] != null)
            {
                reserveOutputThreshold = ((IPositionAdjustment)ParentInstrument.Adjustments["TinnitusLevelControlReserveOutput"]).Position;
            }

            double[] parametersToWrite = new double[0];

            if (stepSizeThreshold == 0)						// StepSize is 2
            {
                // Reserve positions outside 0 to 3 fall back to the zero-reserve table for the
                // step.
                switch (reserveOutputThreshold)
                {
                    case 0:									// ReserveOutput is 0
                        parametersToWrite = ParamsForStepSizeTwoAndReserveOutputZero;
                        break;
                    case 1:									// ReserveOutput is 2
                        parametersToWrite = ParamsForStepSizeTwoAndReserveOutputTwo;
                        break;
                    case 2:									// ReserveOutput is 4
                        parametersToWrite = ParamsForStepSizeTwoAndReserveOutputFour;
                        break;
                    case 3:									// ReserveOutput is 6
                        parametersToWrite = ParamsForStepSizeTwoAndReserveOutputSix;
                        break;
                    default:
                        parametersToWrite = ParamsForStepSizeTwoAndReserveOutputZero;
                        break;
                }
            }
            else if (stepSizeThreshold == 1)					// StepSize is 4
            {
                switch (reserveOutputThreshold)
                {
                    case 0:									// ReserveOutput is 0
                        parametersToWrite = ParamsForStepSizeFourAndReserveOutputZero;
                        break;
                    case 1:									// ReserveOutput is 4
                        parametersToWrite = ParamsForStepSizeFourAndReserveOutputFour;
                        break;
                    case 2:									// ReserveOutput is 8
                        parametersToWrite = ParamsForStepSizeFourAndReserveOutputEight;
                        break;
                    case 3:									// ReserveOutput is 12
                        parametersToWrite = ParamsForStepSizeFourAndReserveOutputTwelve;
                        break;
                    default:
                        parametersToWrite = ParamsForStepSizeFourAndReserveOutputZero;
                        break;
                }
            }
            // Only the first seven entries are written. The attenuation limit adjustment writes
            // indices 0 to 17 of the same parameter, so entries 0 to 6 hold whichever of the two
            // wrote last.
            for (int parameterPosition = 0; parameterPosition < 7; parameterPosition++)
            {
                hia.SetParamValue(MemoryTypeID.PgRam, ParamIdentifier.TinnitusLevelControlTable, parameterPosition, parametersToWrite[parameterPosition], false);
            }
        }
       
        public virtual StepsUpAndDownBasedOnStepSizeAndReserveOutput GetStepUpAndDownForStepSizeAndReserveOutput(int stepSizePosition, int reserveOutputPosition)
        {
            // An example key: positions 1 and 2 give StepSizeIsAtPos1AndReserveOutputIsAtPos2,
            // which maps to (2, 2). An unknown pair returns a default-constructed object instead
            // of throwing. Each hit invokes a factory, so every caller gets a new instance.
            string dictionaryKey = string.Format("StepSizeIsAtPos{0}AndReserveOutputIsAtPos{1}", stepSizePosition, reserveOutputPosition);
            StepsUpAndDownBasedOnStepSizeAndReserveOutput toReturn = new StepsUpAndDownBasedOnStepSizeAndReserveOutput();
            if (NumberOfStepsUpBasedOnStepSizeAndReserveOutput.ContainsKey(dictionaryKey))
            {
                toReturn = NumberOfStepsUpBasedOnStepSizeAndReserveOutput[dictionaryKey]();
            }
            return toReturn;
        }
        /// <summary>
        /// The factory results depend only on the reserve position. Positions 0 to 2 give
        /// (position, 2) and position 3 gives (3, 3), for either step size.
        /// </summary>
        private static StepsUpAndDownBasedOnStepSizeAndReserveOutput StepSizeIs2dBAndReserveOutputIs0dB()
        {
            return new StepsUpAndDownBasedOnStepSizeAndReserveOutput(0, 2);
        }
        private static StepsUpAndDownBasedOnStepSizeAndReserveOutput StepSizeIs2dBAndReserveOutputIs2dB()
        {
            return new StepsUpAndDownBasedOnStepSizeAndReserveOutput(1, 2);
        }
        private static StepsUpAndDownBasedOnStepSizeAndReserveOutput StepSizeIs2dBAndReserveOutputIs4dB()
        {
            return new StepsUpAndDownBasedOnStepSizeAndReserveOutput(2, 2);
        }
        private static StepsUpAndDownBasedOnStepSizeAndReserveOutput StepSizeIs2dBAndReserveOutputIs6dB()
        {
            return new StepsUpAndDownBasedOnStepSizeAndReserveOutput(3, 3);
        }
        private static StepsUpAndDownBasedOnStepSizeAndReserveOutput StepSizeIs4dBAndReserveOutputIs0dB()
        {
            return new StepsUpAndDownBasedOnStepSizeAndReserveOutput(0, 2);
        }
        private static StepsUpAndDownBasedOnStepSizeAndReserveOutput StepSizeIs4dBAndReserveOutputIs4dB()
        {
            return new StepsUpAndDownBasedOnStepSizeAndReserveOutput(1, 2);
        }
        private static StepsUpAndDownBasedOnStepSizeAndReserveOutput StepSizeIs4dBAndReserveOutputIs8dB()
        {
            return new StepsUpAndDownBasedOnStepSizeAndReserveOutput(2, 2);
        }
        private static StepsUpAndDownBasedOnStepSizeAndReserveOutput StepSizeIs4dBAndReserveOutputIs12dB()
        {
            return new StepsUpAndDownBasedOnStepSizeAndReserveOutput(3, 3);
        }

        // ReSharper disable once VirtualMemberNeverOverriden.Global
        public virtual void Enable(bool enable)
        {
            SetEnabled(enable);
        }

        /// <summary>
        /// Each table has seven entries centred on 0 at index 3. Index 2 is -step, and indices 4 to
        /// 6 rise by one step until capped at the reserve. Index 1 is -2 * step, and index 0 is
        /// also -2 * step except in the three-step reserve tables, where it is -3 * step.
        /// </summary>
        private static readonly double[] ParamsForStepSizeTwoAndReserveOutputZero = new double[] { -4, -4, -2, 0, 0, 0, 0 };
        private static readonly double[] ParamsForStepSizeTwoAndReserveOutputTwo = new double[] { -4, -4, -2, 0, 2, 2, 2 };
        private static readonly double[] ParamsForStepSizeTwoAndReserveOutputFour = new double[] { -4, -4, -2, 0, 2, 4, 4 };
        private static readonly double[] ParamsForStepSizeTwoAndReserveOutputSix = new double[] { -6, -4, -2, 0, 2, 4, 6 };
        private static readonly double[] ParamsForStepSizeFourAndReserveOutputZero = new double[] { -8, -8, -4, 0, 0, 0, 0 };
        private static readonly double[] ParamsForStepSizeFourAndReserveOutputFour = new double[] { -8, -8, -4, 0, 4, 4, 4 };
        private static readonly double[] ParamsForStepSizeFourAndReserveOutputEight = new double[] { -8, -8, -4, 0, 4, 8, 8 };
        private static readonly double[] ParamsForStepSizeFourAndReserveOutputTwelve = { -12, -8, -4, 0, 4, 8, 12 };

        /// <summary>
        /// Keys must match the format string in GetStepUpAndDownForStepSizeAndReserveOutput
        /// exactly. Only step positions 0 and 1 and reserve positions 0 to 3 are present.
        /// </summary>
        private static readonly Dictionary<string, Func<StepsUpAndDownBasedOnStepSizeAndReserveOutput>> NumberOfStepsUpBasedOnStepSizeAndReserveOutput
           = new Dictionary<string, Func<StepsUpAndDownBasedOnStepSizeAndReserveOutput>>
        {
            {"StepSizeIsAtPos0AndReserveOutputIsAtPos0", StepSizeIs2dBAndReserveOutputIs0dB },
            {"StepSizeIsAtPos0AndReserveOutputIsAtPos1", StepSizeIs2dBAndReserveOutputIs2dB },
            {"StepSizeIsAtPos0AndReserveOutputIsAtPos2", StepSizeIs2dBAndReserveOutputIs4dB },
            {"StepSizeIsAtPos0AndReserveOutputIsAtPos3", StepSizeIs2dBAndReserveOutputIs6dB },
            {"StepSizeIsAtPos1AndReserveOutputIsAtPos0", StepSizeIs4dBAndReserveOutputIs0dB },
            {"StepSizeIsAtPos1AndReserveOutputIsAtPos1", StepSizeIs4dBAndReserveOutputIs4dB },
            {"StepSizeIsAtPos1AndReserveOutputIsAtPos2", StepSizeIs4dBAndReserveOutputIs8dB },
            {"StepSizeIsAtPos1AndReserveOutputIsAtPos3", StepSizeIs4dBAndReserveOutputIs12dB },
        };
    }
}
