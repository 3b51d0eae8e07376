/*
 * Maps the speech-in-noise gain reduction position to firmware parameters and keeps the
 * NoiseOnlyGainReduction adjustment within three positions of it. Setting a position writes an
 * enable flag (0 at position 0, otherwise 1) and the taper gain to every DSP channel. It then
 * limits which noise-only positions are enabled; external moves also drag the noise-only position
 * along. Syncing reads the flag and each channel's gain back, counts channels per nearest position
 * and picks the most common one. Depending on trusted, it then stores that position with or
 * without rewriting parameters. Both paths end by recomputing the noise-only enabled states.
 */
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// TatraRIC extension of the HIA Speech In Noise GainReduction.
    /// </summary>
    public class TatraSpeechInNoiseGainReductionAdjustment : HIAOtherSpeechGainReductionAdjustment
    {
        /// <summary>
        /// Noise-only may sit at most this many positions above this adjustment. It is never left
        /// below this adjustment: a lower position is raised to match.
        /// </summary>
        private const int MAX_DIFFERENCE_IN_SPEECHINNOISE_AND_NOISE_POSITIONS_ALLOWED = 3;
        
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="TatraSpeechInNoiseGainReductionAdjustment"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA2204:Literalsshouldbespelledcorrectly")]
        public TatraSpeechInNoiseGainReductionAdjustment() : base()
        {
        }

        /// <summary>
        /// Gets the base tool tip text.
        /// </summary>
        /// <value>The base tool tip text.</value>
        public override string ToolTipTextBase
        {
            get
            {
                return AudiologyTranslator.GetString(AudiologyStringKeys.IDS_TT_SPEECH_IN_NOISE_GAIN_REDUCTION_5);
            } // end get
        } // ToolTipTextBase

        /// <summary>
        /// Gets the undo text.
        /// </summary>
        /// <value>The undo text.</value>
        public override string UndoText
        {
            get
            {
                return AudiologyTranslator.GetString(AudiologyStringKeys.IDS_UNDO_ADJUSTMENT_SPEECH_IN_NOISE_GAIN_REDUCTION);
            } // end get
        } // UndoText

        /// <summary>
        /// Gets the type of the adjustment adjustment.
        /// </summary>
        /// <value>The type of the adjustment adjustment.</value>
        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.Semi;
            } // end get
        } // AdjustmentType

        #region Overriden methods
        /// <summary>
        /// OnParentSet implementation
        /// </summary>
        protected override void OnParentSet()
        {
            //get the taper
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);

            LoadGainAdaptationToolTips();
        } // OnParentSet()

        /// <summary>
        /// Sync this adjustment to the hal parameters
        /// </summary>
        /// <param name="trusted">if set to <c>true</c> read hal parameters
        /// from hal firmware. if set to <c>false</c> read hal parameters
        /// from in-memory instrument.
        /// </param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            int oldPosition = this.m_position;

            HIAInstrument instrument = (HIAInstrument)this.ParentMemory.ParentInstrument;
            MemoryTypeID fwMemoryType = CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex);
            int index = 0;             int index1 = 0;             int index2 = 0;             int index3 = 0;             int index4 = 0;
            int positions = 0;
            // A cleared enable flag means position 0 whatever the channel gains are, matching how
            // a position change clears the flag only at position 0.
            if (instrument.GetParamValue(fwMemoryType, (ParamIdentifier)HalParameterNames.OtherSpeechGainReductionEnable) == 0)
            {
                positions = 0;
                
            } else
            {
                // Drops taper entry 0, so the nearest match is searched only among enabled
                // positions. For example, a five-entry taper gives newTaper = Taper[1..4].
                double[] newTaper = new double[this.Taper.Count - 1];
                for (int i = newTaper.Length-1; i>=0; i--) {
                    newTaper[i] = this.Taper[i + 1];
                }

                Taper taper2 = new Taper(newTaper);

                foreach (HIAChannel chan in base.ParentMemory.Channels)
                {
                    for (int j = 0; j < chan.DSPChannels.Length; j++)
                    {
                        double gainReduction = instrument.GetParamValue(fwMemoryType, (ParamIdentifier)HalParameterNames.OtherSpeechGainReduction, chan.DSPChannels[j].ChannelIndex);
                        // Adding 1 maps the index in the shortened taper back to a full-taper
                        // position; a nearest index of 2 becomes position 3. With a taper longer
                        // than five entries, a result above 4 reaches the default case and throws.
                        int value = taper2.FindNearestPositionForValue(gainReduction) + 1;
                        switch (value)
                        {
                            case 0:
                            {
                                index++;
                                break;
                            }
                            case 1:
                            {
                                index1++;
                                break;
                            }
                            case 2:
                            {
                                index2++;
                                break;
                            }
                            case 3:
                            {
                                index3++;
                                break;
                            }
                            case 4:
                            {
                                index4++;
                                break;
                            }
                            default:
                            {
                                throw new AudiologyException("Invalid position " + value + " for OtherSpeechGainReduction adjustment.");
                            }
                        }
                    }
                }
                // The position with the most channels wins. Channel counts 0,3,3,0,0 give position
                // 1, because index1 wins ties against higher positions. Counts 0,0,2,0,2 give 2.
                // Counts 0,0,0,2,2 match no branch and leave positions at 0.
                if (index >= index1 && index >= index2 && index >= index3 && index >= index4)
                {
                    positions = 0;
                }
                else if (index1 > index && index1 >= index2 && index1 >= index3 && index1 >= index4)
                {
                    positions = 1;
                }
                else if (index2 > index && index2 > index1 && index2 > index3 && index2 >= index4)
                {
                    positions = 2;
                }
                else if (index3 > index && index3 > index1 && index3 > index2 && index3 > index4)
                {
                    positions = 3;
                }
                else if (index4 > index && index4 > index1 && index4 > index2 && index4 > index3)
                {
                    positions = 4;
                }
            }

            if (oldPosition == positions)
            {
                if (!trusted)
                {
                    // This calls the base class's OnSetPositionInternally, not this class's
                    // override. Untrusted parameters are rewritten even though the position is
                    // unchanged.
                    base.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, positions, positions));
                }
            }
            else
            {
                if (trusted)
                {
                    // Trusted values already came from the firmware, so only the stored position
                    // changes and the performance string is updated by hand.
                    this.SetPositionInternallyWithoutParameterChanges(positions);
                    this.CalculateAndSetPerformanceString(positions);
                }
                else
                {
                    this.SetPositionInternally(positions);
                }
            }

            // Runs even when the position did not change, so the noise-only enabled states always
            // follow the synced position.
            this.CheckAndMoveNoiseEnabledStates(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, positions, positions));
        } // OnSyncPositionWithParameters()
        #endregion

        #region private methods
        /// <summary>
        /// sets the position internally
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Sets the position oe the adjustment externally.
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
            this.ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Does the gain reduction modifications for itself
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)this.ParentMemory.ParentInstrument;
            MemoryTypeID fwMemoryType = CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex);

            double newTaperGain = Taper[e.NewPosition];
            // Position 0 disables the feature, yet Taper[0] is still written to every channel
            // below.
            double gainReductionEnabled = (e.NewPosition == 0) ? 0 : 1;

            instrument.SetParamValue(fwMemoryType, (ParamIdentifier)HalParameterNames.OtherSpeechGainReductionEnable, gainReductionEnabled);

            foreach (HIAChannel channel in this.ParentMemory.Channels)
            {
                for (int i = 0; i < channel.DSPChannels.Length; i++)
                {
                    // Every DSP channel gets the same gain. When all channels match, the vote in
                    // OnSyncPositionWithParameters returns this position again.
                    instrument.SetParamValue(fwMemoryType, (ParamIdentifier)HalParameterNames.OtherSpeechGainReduction, channel.DSPChannels[i].ChannelIndex, newTaperGain,false);
                }
            }

            this.CalculateAndSetPerformanceString(e.NewPosition);
            CommonAdjustmentFunctions.SetCommonEnvironmentFlags(instrument, this.ParentMemory.MemoryIndex);
            // Enabled states are refreshed on both internal and external moves; only external
            // moves also shift the noise-only position.
            this.CheckAndMoveNoiseEnabledStates(e);
        }

        /// <summary>
        /// Changes things that affect other adjustments.
        /// </summary>
        /// <param name="e">The event arguments that control positioning of the
        /// adjustment(s).</param>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.CheckAndMoveNoisePosition(e);
        }

        /// <summary>
        /// Checks the and move noise enabled states.
        /// </summary>
        /// <param name="e">The event arguments for position change.</param>
        private void CheckAndMoveNoiseEnabledStates(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (m_parentMemory.Adjustments.ContainsKey("NoiseOnlyGainReduction"))
            {
                IAdjustment noiseAdjustment = m_parentMemory.Adjustments["NoiseOnlyGainReduction"];
                
                // Positions below this adjustment's new position stay disabled, and if NewPosition
                // is at or past the noise taper count, every state stays disabled.
                bool[] states = new bool[noiseAdjustment.Taper.Count];
                for (int i = 0; i < states.Length; i++)
                {
                    states[i] = false;
                }

                //all states from the current position on are enabled
                for (int i = e.NewPosition; i < noiseAdjustment.Taper.Count; i++)
                {
                    states[i] = true;
                }

                //check if the index for max difference is below the current noise taper count.
                if (noiseAdjustment.Taper.Count >= e.NewPosition + MAX_DIFFERENCE_IN_SPEECHINNOISE_AND_NOISE_POSITIONS_ALLOWED + 1)
                {
                    //disable states that are above this position + 3
                    for (int i = e.NewPosition + MAX_DIFFERENCE_IN_SPEECHINNOISE_AND_NOISE_POSITIONS_ALLOWED + 1; i < noiseAdjustment.Taper.Count; i++)
                    {
                        // With a six-entry noise taper and new position 1, states 1 to 5 are first
                        // enabled. Then 1 + 3 + 1 = 5 is within the count, so state 5 is disabled,
                        // leaving 1 to 4 enabled.
                        states[i] = false;
                    }
                }

                // Replaces the whole array, so earlier enabled states never carry over.
                noiseAdjustment.Taper.EnabledStates = states;
            }
        }

        /// <summary>
        /// Checks the and move noise position.
        /// </summary>
        /// <param name="e">The event arguments for position change.</param>
        private void CheckAndMoveNoisePosition(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (m_parentMemory.Adjustments.ContainsKey("NoiseOnlyGainReduction"))
            {
                IAdjustment noiseAdjustment = m_parentMemory.Adjustments["NoiseOnlyGainReduction"];

                if (e.NewPosition > noiseAdjustment.Position)
                {
                    // Noise-only is never left below this adjustment; it is raised to the same
                    // position.
                    noiseAdjustment.Position = e.NewPosition;
                }
                else if (e.NewPosition < noiseAdjustment.Position)
                {
                    // With this adjustment at 1 and noise-only at 5, the gap of 4 exceeds 3, so
                    // noise-only moves down to 4. A gap of 3 or less leaves it in place.
                    if (noiseAdjustment.Position - e.NewPosition > MAX_DIFFERENCE_IN_SPEECHINNOISE_AND_NOISE_POSITIONS_ALLOWED)
                    {
                        noiseAdjustment.Position = e.NewPosition + MAX_DIFFERENCE_IN_SPEECHINNOISE_AND_NOISE_POSITIONS_ALLOWED;
                    }

                } // end else
            } // end if
        }
        #endregion
    }
}
