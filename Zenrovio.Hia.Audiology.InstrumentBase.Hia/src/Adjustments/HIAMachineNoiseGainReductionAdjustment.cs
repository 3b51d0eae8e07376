/*
 * Provides the machine-noise gain-reduction adjustment, which drives the MachineNoiseGR gain
 * parameter and its MachineNoiseGRFlag on/off parameter. The constructor sets the name, undo text,
 * tooltip base and that parameter pair. When the parent instrument is attached, the taper is
 * picked by name and then the base setup runs. SetToBestFitSetting asks CommonAdjustmentFunctions
 * for best-fit values, writes them to the instrument and re-syncs the slider position.
 * LoadGainAdaptationToolTips builds one tooltip per taper position, with dB steps of five.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAMachineNoiseGainReductionAdjustment : HIAGainReductionAdjustmentBase
    {
        public HIAMachineNoiseGainReductionAdjustment()
        {
            // m_name is also the taper lookup key in OnParentSet, so renaming it changes which
            // taper is loaded.
            m_name = "MachineNoiseGainReduction";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.IDMS_HIAMACHINENOISEGAINREDUCTIONADJUSTMENT_UNDOTEXT);
            m_undoTextType = UndoTextType.ActionDone;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.IDMS_HIAMACHINENOISEGAINREDUCTIONADJUSTMENT_TOOLTIPTEXTBASE);
            // SetToBestFitSetting writes this same gain and flag pair.
            m_firmwareParameter = ParamIdentifier.MachineNoiseGR;
            m_firmwareFlagParameter = ParamIdentifier.MachineNoiseGRFlag;
        }

        protected override void OnParentSet()
        {
            System.String suffix = "";

            // On instruments with the Star feature the key becomes
            // "MachineNoiseGainReduction_Evolv2"; otherwise the plain name is used.
            if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Star))
            {
                suffix = "_Evolv2";
            }

            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name + suffix);

            // The taper is assigned before the base call, so base setup that reads Taper sees the
            // selected taper.
            base.OnParentSet();
        }

        /// <summary>
        /// Public wrapper that lets outside callers reach the protected SetEnabled.
        /// </summary>
        public void SetEnabledToCallInternalMethod(bool isEnabled)
        {
            SetEnabled(isEnabled);
        }

        public void SetToBestFitSetting()
        {
            // Both states are passed to GetBestFitSettingsForParameters, and their Value is read
            // back from these same objects afterwards, so the writes below use whatever that call
            // leaves in them.
            ParameterState machineNoiseGRFlagParameter = new ParameterState(
                                                                           ParamIdentifier.MachineNoiseGRFlag, 0, -99d);
            ParameterState machineNoiseGRParameter = new ParameterState(
                                                           ParamIdentifier.MachineNoiseGR, 0, -99d);
            ParameterStates bestFitParameterStates = new ParameterStates();
            bestFitParameterStates.Add(machineNoiseGRFlagParameter);
            bestFitParameterStates.Add(machineNoiseGRParameter);

            CommonAdjustmentFunctions.GetBestFitSettingsForParameters((HIAInstrument)m_parentInstrument,
                                                                      ParentMemory.MemoryIndex, bestFitParameterStates);

            // Both writes go to the firmware memory that matches this adjustment's parent memory
            // index, flag first and gain second.
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.
                                                                                   GetFirmwareMemory
                (ParentMemory.MemoryIndex);
            ((HIAInstrument)m_parentInstrument).SetParamValue(firmwareMemory, machineNoiseGRFlagParameter.
                                                                               ParamIdentifier,
                                                               machineNoiseGRFlagParameter.Value);
            ((HIAInstrument)m_parentInstrument).SetParamValue(firmwareMemory, machineNoiseGRParameter.
                                                                               ParamIdentifier,
                                                               machineNoiseGRParameter.Value);

            // Re-derives the slider position from the values just written, with false as the
            // trusted argument.
            OnSyncPositionWithParameters(false);
        }

        protected override void LoadGainAdaptationToolTips()
        {
            List<string> toolTips = new List<string>();
            var spokenLocalAdaptationStr = AudiologyTranslator.GetString(AudiologyStringKeys.
                                                                          IDMS_HIAMEMORYCONTROLPROVIDER_MACHINENOISE);
            toolTips.Add(spokenLocalAdaptationStr);
            // The literal "{0}" is put back into the text so that toolTipFormat still holds a
            // placeholder for the second Format call in the loop.
            string toolTipFormat = string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}",
                                                  AudiologyTranslator.GetString(AudiologyStringKeys.
                                                                                 IDMS_HIATABITEM_GAINADAPTATIONDS),
                                                  "{0}",
                                                  AudiologyTranslator.GetString(AudiologyStringKeys.
                                                                                 IDMS_HIATABITEM_GAINADAPTATIONDB));
            // The dB offset depends on the Star feature: without it, positions 1 and 2 read 5 and
            // 10; with it, they read 7 and 12.
            var startValue = 0;

            if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Star))
            {
                startValue = 2;
            }

            // Starts at 1 because position 0 already has the machine-noise text, so the list ends
            // with exactly Taper.Count entries.
            for (int i = 1; i < Taper.Count; i++)
            {
                toolTips.Add(string.Format(CultureInfo.CurrentCulture, toolTipFormat, (i * 5 +
                                                                                       startValue)));
            }

            m_ToolTipList = toolTips.ToArray();
        }
    }
}
