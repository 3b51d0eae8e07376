/*
 * Provides a two-position override for ear-to-ear features in one memory: position 1 writes 0 to
 * each feature's firmware parameter in this memory, and position 0 copies each value from the
 * star-normal memory. The constructor builds the map from adjustment names to parameters. A sync
 * sets position 1 only for ListeningAlone memories, and both set paths write parameters through
 * ChangeThingsThatAffectMyself.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAOverrideEarToEarAdjustment : HIAMemoryAdjustmentBase
    {
        /// <summary>
        /// Maps instrument adjustment names to the firmware parameter each one controls; it is
        /// filled in the constructor and only read afterwards.
        /// </summary>
        private Dictionary<string, ParamIdentifier> _earToEarAdjustmentDictionary = new Dictionary<string, ParamIdentifier>();
        #region Constructors
        public HIAOverrideEarToEarAdjustment(IAudiologyInstrument ai)
        {
            m_name = "OverrideEarToEar";
            m_undoText = "";
            m_ToolTipTextBase = "";
            m_undoTextType = UndoTextType.Changed;
            // Dynamic directionality maps to a different parameter on instruments with
            // OpenSoundProcessing; the other three mappings are the same on every instrument.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.OpenSoundProcessing))
            {
                _earToEarAdjustmentDictionary.Add("E2EDynamicDirectionalityEnabled", ParamIdentifier.HIATrumpetNCEnabled);
            }
            else
            {
                _earToEarAdjustmentDictionary.Add("E2EDynamicDirectionalityEnabled", ParamIdentifier.Pageone_E2E_MASK_Enabled);
            }
            
            _earToEarAdjustmentDictionary.Add("E2EMachineNoiseEnabled", ParamIdentifier.Pageone_E2E_DRC_ModeSwitch);
            _earToEarAdjustmentDictionary.Add("E2EWindNoiseManagementEnabled", ParamIdentifier.Pageone_E2E_MALCOLM_Enabled);
            _earToEarAdjustmentDictionary.Add("E2EMusicAdaptationEnabled", ParamIdentifier.Pageone_E2E_OES_Enabled);

        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        

        /// <summary>
        /// The position comes only from the memory environment and not from any parameter:
        /// ListeningAlone gives 1 and every other environment gives 0.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            int currentPosition = Position;
            int updatedPosition = -1;
            HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryEnvironment me = ((IFittingMdaV1)ParentMemory.ParentInstrument.FittingMDA).GetMemoryEnvironment(ParentMemory.MemoryIndex);
            if(me == MemoryEnvironment.ListeningAlone)
            {
                updatedPosition = 1;
            }
            else
            {
                updatedPosition = 0;
            }
            double currentValue = Value;
            // The taper value at the derived position is compared with Value, so an untrusted sync
            // at an unchanged position still rewrites the parameters when they differ.
            double updatedValue = ((List<double>)Taper)[updatedPosition];

            if (currentPosition == updatedPosition)
            {
                if (!trusted && currentValue != updatedValue)
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition,
                        updatedPosition, updatedPosition));
            }
            else
            {
                // A trusted sync moves the position without writing parameters and refreshes the
                // performance string itself.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(updatedPosition);
                    CalculateAndSetPerformanceString(updatedPosition);
                }
                else
                    SetPositionInternally(updatedPosition);
            }
        }
        #endregion Constructors

        #region Properties

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Pfs; }
        }
        #endregion
        #region Functions

        #region Functions that affect other adjustments

        /// <summary>
        /// Walks every mapped feature and rewrites its parameter in this memory; names with no
        /// matching adjustment on the instrument are skipped. Example: position 1 writes 0 to
        /// Pageone_E2E_DRC_ModeSwitch here, while position 0 copies whatever the star-normal memory
        /// holds for it.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            MemoryTypeID memoryTypeIDFW = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            double newVal = ((List<double>)Taper)[e.NewPosition];
            bool OverrideEnabled = e.NewPosition == 1;
            HIAInstrument hiaParentInstr = (HIAInstrument)ParentMemory.ParentInstrument;

            foreach (KeyValuePair<string, ParamIdentifier> item in _earToEarAdjustmentDictionary)
            {
                // The lookup is on the instrument, not the memory, so whether a feature is handled
                // is decided per instrument.
                IAdjustment currAdjustment = hiaParentInstr.Adjustments[item.Key];
                if (currAdjustment != null)
                {
                    double firmwareValue = -1;
                    // Not Override was selected, so we need to get this memory's star_normal value for this adjustment.
                    if (e.NewPosition == 1)
                    {
                        firmwareValue = 0;
                    }
                    else
                    {
                        // The star-normal memory index is looked up on each change, so the copy
                        // follows whichever memory is star-normal at that moment.
                        MemoryTypeID memoryTypeStarNorm = CommonAdjustmentFunctions.GetFirmwareMemory(m_parentInstrument.FindStarNormalMemoryIndex());
                        firmwareValue = hiaParentInstr.GetParamValue(memoryTypeStarNorm, item.Value, 0);
                    }

                    // Now we need to set this param.
                    hiaParentInstr.SetParamValue(memoryTypeIDFW, item.Value, firmwareValue);
                }
            }

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {

        }
        #endregion
        #endregion
        /// <summary>
        /// Fills the list once per instance and indexes it by position, so position must be inside
        /// its range.
        /// </summary>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
                    Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
