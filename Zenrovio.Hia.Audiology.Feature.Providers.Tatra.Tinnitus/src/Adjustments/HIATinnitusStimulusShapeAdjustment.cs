/*
 * Stores a tinnitus stimulus shape per memory through the fitting MDA's IFittingMdaV6 interface,
 * not through a firmware parameter. A position maps through the taper to a number, which is cast
 * to int and then to TinnitusStimulusShape. External changes also switch the tinnitus feature's
 * memory controller: StimulusEnabled is off at position 0 and on at any other position. Through
 * UpdateTaperAndPerformanceString, the taper's enabled states are recomputed, so Custom is
 * selectable only after the wizard has run and a custom stimulus is allowed.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments
{
    internal class HIATinnitusStimulusShapeAdjustment : HIAMemoryAdjustmentBase, ITaperAndPerformanceStringUpdateable
    {
        /// <summary>
        /// True only during sync-driven changes, so the telephone-environment refusal is skipped;
        /// the finally blocks reset it.
        /// </summary>
        private bool _syncingAdjustment = false;
        private ITaperLookup<HIATinnitusStimulusShapeAdjustment> _taperLookup;

        public HIATinnitusStimulusShapeAdjustment(ITaperLookup<HIATinnitusStimulusShapeAdjustment> taperLookup)
        {
            _taperLookup = taperLookup;
            m_name = "TinnitusStimulusShape";
        }

        public void DisableFromFeatureProvider()
        {
            this.SetEnabled(false);
        }

        public void EnableFromFeatureProvider()
        {
            this.SetEnabled(true);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.BuiltIn; }
        }

        protected override void OnParentSet()
        {
            this.m_taper = _taperLookup.GetAdjustmentTaper(this); ;
            // Entry 3 of ToolTipList is replaced after the taper is loaded, so the list must hold
            // at least four entries.
            this.ToolTipList[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusMaximumStimulusShapeTooltip);
        }

        /// <summary>
        /// This function is called when the adjustment is changed
        /// internally so the parameter values can be changed
        /// accordingly.
        /// </summary>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// This function is called when the adjustment is changed
        /// externally due to some setting in the memory that changes
        /// this adjustment.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// This function should be overridden in order to let the adjustment
        /// update its position from parameter values that get changed externally
        /// to the adjustment such as in a device reset operation.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            var instrument = (HIAInstrument)this.m_parentInstrument;
            double currentValue = this.Value;
            int currentPosition = this.Position;


            // Get the value from the device
            double tinnitusStimulusShape = (int)((IFittingMdaV6)instrument.FittingMDA).GetTinnitusStimulusShape(this.m_parentMemory.MemoryIndex);
            // The MDA's shape enum, taken as an integer, is snapped to the nearest taper position.
            int position = this.Taper.FindNearestPositionForValue(tinnitusStimulusShape);

            if (currentPosition == position)
            {
                // The position matches but the value differs. An untrusted sync then writes the
                // taper's shape back to the MDA at the same position.
                if (!trusted && currentValue != tinnitusStimulusShape)
                {
                    this._syncingAdjustment = true;
                    try
                    {
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, position, position));
                    }
                    finally
                    {
                        this._syncingAdjustment = false;
                    }
                }
            }
            else if (trusted)
            {
                // A trusted sync takes the position without writing the shape back to the MDA.
                SetPositionInternallyWithoutParameterChanges(position);
            }
            else
            {
                this._syncingAdjustment = true;
                try
                {
                    // An untrusted sync moves the position through the normal path, which writes
                    // the taper's shape to the MDA.
                    SetPositionInternally(position);
                }
                finally
                {
                    this._syncingAdjustment = false;
                }
            }
            // The performance string is refreshed on every sync.
            CalculateAndSetPerformanceString(position);
        }

        /// <summary>
        /// Changes things that affect myself.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Unlike a linked-memory check, this refuses any change in a telephone-related
            // environment unless a sync is running.
            if (!_syncingAdjustment && this.ParentMemory.MemoryEnvironment.IsTelephoneRelatedEnvironment())
            {
                e.NewPosition = e.OldPosition;
                return;
            }

            // The taper value is truncated by the int cast before becoming an enum. For example,
            // 2.0 becomes shape 2.
            var stimulusShape = Taper[e.NewPosition];
            ((IFittingMdaV6)this.ParentMemory.ParentInstrument.FittingMDA).SetTinnitusStimulusShape(this.ParentMemory.MemoryIndex, (TinnitusStimulusShape)(int)stimulusShape);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes things that affect other adjustments.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var tinnitusFeature = m_parentInstrument.GetFeature<ITinnitusFeature>();
            if (tinnitusFeature != null)
            {
                var controller = tinnitusFeature.GetMemoryController(ParentMemory.MemoryIndex);
                // Only the position is tested, not the taper value: position 0 turns the stimulus
                // off and every other position turns it on.
                var newStateIsOn = e.NewPosition == 0 ? false : true;
                controller.StimulusEnabled = newStateIsOn;
            }
        }
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!this.m_performanceListFilled)
            {
                this.m_performanceStringList = _taperLookup.FillPerformanceStringList(this, this.Taper);
                this.m_performanceListFilled = true;
            }
            SetPerformanceString(this.m_performanceStringList[position]);
        }

        private void RefreshEnabledStates()
        {
            // The array has one slot per enum value and is indexed by each value's integer. Those
            // integers must therefore lie between 0 and the count minus 1, or the assignments
            // throw.
            var states = new bool[Enum.GetValues(typeof(TinnitusStimulusShape)).Length];

            // these modes are always available
            states[(int)TinnitusStimulusShape.None] = true;
            states[(int)TinnitusStimulusShape.AudiogramShaped] = true;
            states[(int)TinnitusStimulusShape.Flat] = true;

            var feature = m_parentInstrument.GetFeature<ITinnitusFeature>();
            // Custom is enabled only when both the wizard has run and the feature allows a custom
            // shaped stimulus.
            states[(int)TinnitusStimulusShape.Custom] = feature.HasTinnitusWizardBeenRun && feature.CanSetCustomShapedStimulus;

            // The whole array is replaced, so every call recomputes all states from scratch.
            this.Taper.EnabledStates = states;
        }

        public void UpdateTaperAndPerformanceString(bool? childAdjustmentEnabled)
        {
            // childAdjustmentEnabled is not used; only the enabled states are refreshed here.
            RefreshEnabledStates();
        }
    }
}
