using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DSLIOWrapper
{
    /// <summary>
    /// The rest of the wrapper: converting curves to and from the library's data containers, and
    /// asking the library's engine for targets, SPL reports and acoustic transforms. Curves are
    /// keyed by frequency (Hz). On the way in, the Zenrovio null (ZENROVIO_BLANK) becomes the
    /// library's BLANK; on the way out values are passed as the library gives them, BLANK included.
    /// A result the engine does not give comes back as an empty curve.
    /// </summary>
    public partial class DslioMain
    {
        public unsafe void SetVentingSize(Int32 ventingSize)
        {
            if (m_venting == null)
                m_venting = (DSL.Venting_Correction*)Marshal.AllocHGlobal(sizeof(DSL.Venting_Correction)).ToPointer();
            *m_venting = new DSL.Venting_Correction(ventingSize);
        }

        /// <summary>
        /// The target for an input level. Needs the age set first (SetAgeInMonths), else it is empty.
        /// </summary>
        public unsafe SortedList<int, double> CalculateTarget(int inputLevel)
        {
            DSL.DataContainer* target = NewDataContainer();
            if (m_fittingAlgorithm != null)
                m_fittingAlgorithm->CalculateTarget((short)inputLevel, target);
            return buildThirdOctaveAudiologyCurve(target);
        }

        public unsafe SortedList<int, double> GetRawCompressionThresholds()
        {
            return buildThirdOctaveAudiologyCurve(m_compressionThesholdsOutputContainer);
        }
        public unsafe SortedList<int, double> GetTereoCorrectionsCurve()
        {
            return buildThirdOctaveAudiologyCurve(m_tereoOutputContainer);
        }
        public unsafe SortedList<int, double> GetUCL()
        {
            return buildThirdOctaveAudiologyCurve(m_uclContainer);
        }
        /// <summary>
        /// The custom RECD as it was set (SetCustomRECDCurve); empty when none was set.
        /// </summary>
        public unsafe SortedList<int, double> GetCustomRecdCurve()
        {
            return buildThirdOctaveAudiologyCurve(m_recdDataContainer);
        }

        public unsafe SortedList<int, double> GetUCLInCoupler()
        {
            DSL.DataContainer* result = NewDataContainer();
            if (m_fittingAlgorithm != null)
                m_fittingAlgorithm->GetUCLInCoupler(result);
            return buildThirdOctaveAudiologyCurve(result);
        }

        /// <summary>
        /// The thresholds set (SetThresholdCurve) as SPL in the coupler.
        /// </summary>
        public unsafe SortedList<int, double> ReportThresholdSPL(Int32 coupler)
        {
            DSL.DataContainer* result = NewDataContainer();
            if (m_fittingAlgorithm != null)
                m_fittingAlgorithm->ReportThresholdSPL(m_thresholdDataContainer, coupler, result);
            return buildThirdOctaveAudiologyCurve(result);
        }
        public SortedList<int, double> ReportThresholdSPL(SortedList<int, double> thresholdCurve, Int32 coupler, Int32 style)
        {
            SetThresholdCurve(thresholdCurve);
            SetHearinAidStyle(style);
            return ReportThresholdSPL(coupler);
        }

        /// <summary>
        /// The RECD for an age (months), style and procedure.
        /// </summary>
        public unsafe SortedList<int, double> GetRecdCurve(double ageInMonths, string style, Int32 procedure)
        {
            SetAgeInMonths(ageInMonths);
            SetStyle(style);
            SetAcousticTransformProceduresForRECD(procedure);
            m_acousticTransformType = DSL.Acoustic_Transform_Type.RECD;
            DSL.DataContainer* result = NewDataContainer();
            m_fittingAlgorithm->GetAcousticTransform(m_acousticTransformType, m_recdProcedure, result);
            return buildThirdOctaveAudiologyCurve(result);
        }

        /// <summary>
        /// The REUG for an age (months), style and procedure.
        /// </summary>
        public unsafe SortedList<int, double> GetReugCurve(double ageInMonths, string style, Int32 procedure)
        {
            SetAgeInMonths(ageInMonths);
            SetStyle(style);
            SetAcousticTransformProceduresForREUG(procedure);
            m_acousticTransformType = DSL.Acoustic_Transform_Type.REUG;
            DSL.DataContainer* result = NewDataContainer();
            m_fittingAlgorithm->GetAcousticTransform(m_acousticTransformType, m_reugProcedure, result);
            return buildThirdOctaveAudiologyCurve(result);
        }

        /// <summary>
        /// The free-field to microphone transform for a style.
        /// </summary>
        public unsafe SortedList<int, double> GetFFtoMicCurve(string style)
        {
            SetStyle(style);
            DSL.DataContainer* result = NewDataContainer();
            if (m_fittingAlgorithm != null)
                m_fittingAlgorithm->GetFieldToMicrophone(result);
            return buildThirdOctaveAudiologyCurve(result);
        }

        /// <summary>
        /// A style given by name or number; one the library does not know leaves the style as it was.
        /// </summary>
        private void SetStyle(string style)
        {
            DSL.Hearing_Aid_Style parsedStyle;
            if (Enum.TryParse(style, out parsedStyle))
                m_style = parsedStyle;
        }

        private unsafe DSL.DataContainer* NewDataContainer()
        {
            DSL.DataContainer* container = (DSL.DataContainer*)Marshal.AllocHGlobal(sizeof(DSL.DataContainer)).ToPointer();
            *container = new DSL.DataContainer();
            return container;
        }

        /// <summary>
        /// A container with the curve's values by frequency, ZENROVIO_BLANK turned into BLANK. A null curve gives an empty container.
        /// </summary>
        private unsafe DSL.DataContainer* BuildAudiometricDataContainerFromAudiologyCurve(SortedList<int, double> curve)
        {
            DSL.DataContainer* container = NewDataContainer();
            if (curve != null)
            {
                foreach (KeyValuePair<int, double> point in curve)
                    container->SetValue(point.Key, point.Value == ZENROVIO_BLANK ? BLANK : point.Value);
            }
            return container;
        }
        private unsafe DSL.DataContainer* BuildThresholdDataContainerFromAudiologyCurve(SortedList<int, double> curve, DSL.Threshold_Type thresholdType)
        {
            DSL.DataContainer* container = BuildAudiometricDataContainerFromAudiologyCurve(curve);
            container->SetThresholdType(thresholdType);
            return container;
        }
        private unsafe DSL.DataContainer* BuildSFAudiometricDataContainerFromAudiologyCurve(SortedList<int, double> curve)
        {
            DSL.DataContainer* container = BuildAudiometricDataContainerFromAudiologyCurve(curve);
            container->SetSoundField(true);
            return container;
        }

        /// <summary>
        /// The container's values by frequency; a container not (yet) given gives an empty curve.
        /// </summary>
        private unsafe SortedList<int, double> buildThirdOctaveAudiologyCurve(DSL.DataContainer* container)
        {
            SortedList<int, double> curve = new SortedList<int, double>();
            if (container != null)
            {
                for (Int32 i = 0; i < container->GetNumberOfValues(); i++)
                    curve[container->GetNthFrequency(i)] = container->GetNthValue(i);
            }
            return curve;
        }
    }
}
