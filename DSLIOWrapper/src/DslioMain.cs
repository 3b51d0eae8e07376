/*
 * Gathers fitting settings and audiology curves and passes them to native DSL types through raw
 * pointers. Callers supply int-keyed curves, which are turned into native DataContainer pointers
 * kept in fields, and the Get methods turn output containers back into SortedList curves. Options
 * that arrive as Int32 or bool are cast to DSL enums and stored until the native calls use them.
 * The native fitting object and channel array live in unmanaged memory and are created lazily, so
 * SetAgeInMonths and SetChannelSize must run before anything uses those pointers.
 * SetDSLIOPathToDatFile gives the native library the folder of this assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using static DSL.DSLmio; // SetDataFilePath: a free function of the native library

namespace DSLIOWrapper
{
    public partial class DslioMain
    {
        public static double BLANK = -999.9f;
        public static int ZENROVIO_BLANK = -32767;
        public static int VENT = 0;

        /// <summary>
        /// Input containers start null and are replaced each time the matching Set curve method
        /// runs; the previous pointer is overwritten, not reused.
        /// </summary>
        unsafe DSL.DataContainer* m_ltass = null;
        unsafe DSL.DataContainer* m_compressionthresholdDataContainer = null;
        unsafe DSL.DataContainer* m_epansionDataContainer = null;
        unsafe DSL.DataContainer* m_thresholdDataContainer = null;
        unsafe DSL.DataContainer* m_boneConductionDataContainer = null;
        unsafe DSL.DataContainer* m_uclDataContainer = null;
        unsafe DSL.DataContainer* m_nHLDataContainer = null;
        unsafe DSL.DataContainer* m_recdDataContainer = null;
        unsafe DSL.DataContainer* m_reugDataContainer = null;
        unsafe DSL.DataContainer* m_reddDataContainer = null;


        //Outputs
        unsafe DSL.DataContainer* m_recdOutputContainer = null;
        /// <summary>
        /// Output containers are only read here, by the Get curve methods, and stay null until
        /// something assigns them.
        /// </summary>
        unsafe DSL.DataContainer* m_corfigOutputContainer = null;
        unsafe DSL.DataContainer* m_tereoOutputContainer = null;
        unsafe DSL.DataContainer* m_uclContainer = null;
        unsafe DSL.DataContainer* m_effective_compression_ratioOutputContainer = null;
        unsafe DSL.DataContainer* m_compressionThesholdsOutputContainer = null;
        unsafe DSL.DataContainer* m_expansionThresholdsOutputContainer = null;
        unsafe DSL.DataContainer* m_boltOutputContainer = null;
        unsafe DSL.DataContainer* m_inputsignal_resplOutputContainer = null;
        unsafe DSL.DataContainer* m_inputsignal_soundfieldOutputContainer = null;
        
        /// <summary>
        /// Allocated with AllocHGlobal on the first SetAgeInMonths call; later calls reuse it and
        /// only update the age.
        /// </summary>
        unsafe DSL.DSLmio* m_fittingAlgorithm = null;

        /// <summary>
        /// Whole months, rounded by SetAgeInMonths; the years getter and setter both convert
        /// through this value.
        /// </summary>
        unsafe UInt16 m_age;

        DSL.Transducer_Type m_transducerType;
        DSL.Hearing_Aid_Style m_style;
        DSL.Client_Type m_clientType;
        DSL.Binaural_Type m_binauralType;
        DSL.Circuit_Type m_circuitType;
        DSL.Verification_Format m_verificationFormat;
        DSL.Program_Type m_programType;
        DSL.Acoustic_Transform_Procedures m_recdProcedure;
        DSL.Acoustic_Transform_Procedures m_reugProcedure;
        DSL.Acoustic_Transform_Type m_acousticTransformType;
        DSL.Verification_Signal m_verificationSignal;

        /// <summary>
        /// Unmanaged channel array created by the first SetChannelSize call; while it is null, the
        /// cut-off add and remove methods do nothing.
        /// </summary>
        unsafe DSL.Channel_Array* m_channels;
        unsafe DSL.Venting_Correction* m_venting; //used for venting correction

        /// <summary>
        /// These flags are only stored by their setters; nothing in this class reads them back.
        /// </summary>
        bool m_useZenrovioLTASS;
        bool m_useABR;
        bool m_usenHL;          //Use nHL input if true
        bool m_useeHL;          //use eHL input if true

        public unsafe void SetThresholdCurve(SortedList<int, double> thresholdCurve)
        {
            // The comment gives the numeric value of the threshold type passed to the native
            // container.
            m_thresholdDataContainer = BuildThresholdDataContainerFromAudiologyCurve(thresholdCurve, DSL.Threshold_Type.Hearing); // 0 hearing
        }
        public unsafe void SetUclCurve(SortedList<int, double> uclCurve)
        {
            m_uclDataContainer = BuildThresholdDataContainerFromAudiologyCurve(uclCurve, DSL.Threshold_Type.Monaural_earphone ); // 2 Monaural_earphone
        }
        public unsafe void SetnHLToeHLConversionCurve(SortedList<int, double> nhlToeHLCurve)
        {
            m_nHLDataContainer = BuildThresholdDataContainerFromAudiologyCurve(nhlToeHLCurve, DSL.Threshold_Type.Monaural_earphone); // 2 Monaural_earphone
        }
        public unsafe void SetBoneConductionCurve(SortedList<int, double> BoneConductionCurve)
        {
            // Bone conduction uses the same threshold builder as the hearing and UCL curves, with
            // a different threshold type.
            m_boneConductionDataContainer = BuildThresholdDataContainerFromAudiologyCurve(BoneConductionCurve, DSL.Threshold_Type.Binanural_earphone);
        }
        public unsafe void SetCustomRECDCurve(SortedList<int, double> recdCurve)
        {
            m_recdDataContainer = BuildAudiometricDataContainerFromAudiologyCurve(recdCurve);
        }
        public unsafe void SetCustomREUGCurve(SortedList<int, double> reugCurve)
        {
            m_reugDataContainer = BuildAudiometricDataContainerFromAudiologyCurve(reugCurve);
        }
        public unsafe void SetCustomREDDCurve(SortedList<int, double> reddCurve)
        {
            m_reddDataContainer = BuildAudiometricDataContainerFromAudiologyCurve(reddCurve);
        }
        public unsafe void SetCompressionThresholds(SortedList<int, double> ct)
        {
            m_compressionthresholdDataContainer = BuildAudiometricDataContainerFromAudiologyCurve(ct);
        }
        public unsafe void SetExpansionThresholds(SortedList<int, double> et)
        {
            // Expansion thresholds go through the SF builder, unlike the other audiometric curves,
            // which use BuildAudiometricDataContainerFromAudiologyCurve.
            m_epansionDataContainer = BuildSFAudiometricDataContainerFromAudiologyCurve(et);
        }
        public unsafe void SetSpeechInputLTASS(SortedList<int, double> ltass) 
        {
            m_ltass = BuildAudiometricDataContainerFromAudiologyCurve(ltass);
        }
        public Int32 GetVerificationFormat()
        {
            return (Int32)m_verificationFormat;
        }
        public Int32 GetTransducer()
        {
            return (Int32)m_transducerType;
        }
        public unsafe SortedList<int, double> GetRecdCurve()
        {
            // Each getter converts one output container into a SortedList curve through
            // buildThirdOctaveAudiologyCurve.
            return buildThirdOctaveAudiologyCurve(m_recdOutputContainer);
        }
        public unsafe SortedList<int, double> GetCorfigCorrectionsCurve()
        {
            return buildThirdOctaveAudiologyCurve(m_corfigOutputContainer);
        }
        public unsafe SortedList<int, double> GetEffectiveCompressionRatioCurve()
        {
            return buildThirdOctaveAudiologyCurve(m_effective_compression_ratioOutputContainer);
        }
        public unsafe SortedList<int, double> GetCompressionThresholdInputCurve()
        {
            return buildThirdOctaveAudiologyCurve(m_compressionThesholdsOutputContainer);
        }
        public unsafe SortedList<int, double> GetExpansionThresholdInputCurve()
        {
            return buildThirdOctaveAudiologyCurve(m_expansionThresholdsOutputContainer);
        }
        public unsafe SortedList<int, double> GetSpeechSpecturmRESPLCurve()
        {
            return buildThirdOctaveAudiologyCurve(m_inputsignal_resplOutputContainer);
        }
        public unsafe SortedList<int, double> GetSpeechSpecturmSoundFieldCurve()
        {
            return buildThirdOctaveAudiologyCurve(m_inputsignal_soundfieldOutputContainer);
        }
        public unsafe void SetAgeInMonths(double months)
        {
            // Adding 0.5 before the truncating UInt16 cast rounds non-negative ages to the nearest
            // month: 29.6 becomes 30.1 and then 30, while 29.4 becomes 29.9 and then 29.
            months = months + 0.5; //adding 0.5 to be safe from rounding errors.
            m_age = (UInt16)months;

            // The first call creates the native fitting object with this age, and every later call
            // only passes the new age to it.
            if (m_fittingAlgorithm != null)
                m_fittingAlgorithm->SetAge(m_age);
            else
            {
                // The memory comes from the unmanaged heap, so the garbage collector neither moves
                // nor frees it, and the native constructor result is copied into it.
                m_fittingAlgorithm = (DSL.DSLmio*)Marshal.AllocHGlobal(sizeof(DSL.DSLmio)).ToPointer();
                *m_fittingAlgorithm = new DSL.DSLmio(m_age);
            }
        }
        public void SetAgeInYears(double years)
        {
            // A fractional year is converted before rounding, so 2.5 years becomes 30 months.
            SetAgeInMonths(years * 12);
        }
        public unsafe void SetChannelSize(Int32 channels)
        {
            // On the first call the native array is built with the channel count; after that, only
            // its channel count changes.
            if (m_channels == null)
            {
                m_channels = (DSL.Channel_Array*)Marshal.AllocHGlobal(sizeof(DSL.Channel_Array)).ToPointer();
                *m_channels = new DSL.Channel_Array(channels);
            }
            else
                m_channels->SetNumberOfChannels(channels);
        }
        public unsafe void AddCutOffFrequency(double frequency)
        {
            // Frequencies are truncated to UInt16, so 1500.7 is sent as 1500; the call is ignored
            // until SetChannelSize has run.
            if (m_channels != null)
                m_channels->AddChannel((UInt16)frequency);
        }
        public unsafe void RemoveCutOffFrequency(double frequency)
        {
            if (m_channels != null)
                m_channels->RemoveChannel((UInt16)frequency);
        }

        public unsafe double[] GetListOfCutOffFrequencies()
        {
            // m_channels is dereferenced without a null check, so SetChannelSize must have been
            // called first.
            double[] freq = new double[m_channels->GetNumberOfChannels()];
            for (Int32 i = 1; i < m_channels->GetNumberOfChannels(); i++)
            {
                // Elements are filled starting at index 1; the one at index 0 keeps its default of
                // 0.
                freq[i] = m_channels->GetNthChannel(i);
            }
            return freq;
        }

        /// <summary>
        /// Adds each value in array order with the same UInt16 truncation as AddCutOffFrequency;
        /// the whole call is skipped while no channel array exists.
        /// </summary>
        public unsafe void AddCutOffFrequencies(double[] frequency)
        {
            if (m_channels != null)
            {
                for (Int32 i = 0; i < frequency.Length; i++)
                {
                    if (m_channels != null)
                        m_channels->AddChannel((UInt16)frequency[i]);
                }
            }
        }
        /// <summary>
        /// Removes each value in array order, truncated to UInt16 as in RemoveCutOffFrequency.
        /// </summary>
        public unsafe void RemoveCutOffFrequencies(double[] frequency)
        {
            if (m_channels != null)
            {
                for (Int32 i = 0; i < frequency.Length; i++)
                {
                    if (m_channels != null)
                        m_channels->RemoveChannel((UInt16)frequency[i]);
                }
            }
        }
        public double GetAgeInMonths()
        { return (double)m_age; }
        public double GetAgeInYears()
        { return (double)(m_age / 12); }
        /// <summary>
        /// Casting an Int32 to an enum accepts any number, even one with no named member, so range
        /// checking falls to the caller or the native side; the other Int32 setters work the same
        /// way.
        /// </summary>
        public void SetAcousticTransformProceduresForRECD(Int32 procedure)
        {
            m_recdProcedure = (DSL.Acoustic_Transform_Procedures)procedure;
        }
        public void SetAcousticTransformProceduresForREUG(Int32 procedure)
        {
            m_reugProcedure = (DSL.Acoustic_Transform_Procedures)procedure;
        }
        public void SetCircuitType(Int32 circuitType)
        {
            m_circuitType = (DSL.Circuit_Type)circuitType;
        }
        public void SetHearinAidStyle(Int32 style)
        {
            m_style = (DSL.Hearing_Aid_Style)style;
        }
        public void SetClientType(Int32 clientType)
        {
            m_clientType = (DSL.Client_Type)clientType;
        }
        public void SetBinaural([MarshalAs(UnmanagedType.U1)] bool binauralType)
        {
            // Convert.ToInt32 maps true to 1 and false to 0, and that number is cast to
            // Binaural_Type.
            m_binauralType = (DSL.Binaural_Type)Convert.ToInt32(binauralType);
        }
        public void SetTransducer(Int32 transducerType)
        {
            m_transducerType = (DSL.Transducer_Type)transducerType;
        }
        public void SetABR([MarshalAs(UnmanagedType.U1)] bool abr)
        {
            m_useABR = abr;
        }
        public void SetnHL([MarshalAs(UnmanagedType.U1)] bool nHL)
        {
            m_usenHL = nHL;
        }
        public void SeteHL([MarshalAs(UnmanagedType.U1)] bool eHL)
        {
            m_useeHL = eHL;
        }
        public void SetProgramType(Int32 programType)
        {
            m_programType = (DSL.Program_Type)programType;
        }
        public void SetZenrovioLTASS([MarshalAs(UnmanagedType.U1)] bool useZenrovioLTASS)
        {
            m_useZenrovioLTASS = useZenrovioLTASS;
        }
        public void SetVerificationFormat(Int32 format)
        {
            m_verificationFormat = (DSL.Verification_Format)format;
        }
        public void SetVerificationSignal(Int32 signal)
        {
            m_verificationSignal = (DSL.Verification_Signal)signal;
        }
        /// <summary>
        /// The bool is marshalled as a single byte, matching the U1 attribute on the public bool
        /// parameters.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool SetDSLIOPathToDatFile()
        {
            // Takes the CodeBase URI of the executing assembly, converts it to a local path and
            // keeps only the folder that holds the assembly.
            string FilePath = new FileInfo(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath).DirectoryName;

            //make the path compatible with CPP

            string cppPath = string.Empty;

            // Despite its name, this variable holds one backslash, which the loop appends after
            // every backslash it copies.
            string strForwardSlash = "\\";
            // Doubles every backslash while copying characters, so C:\dir becomes C:\\dir, the
            // form the native side expects as noted above.
            for (Int32 i = 0; i < FilePath.Length; ++i)
            {
                cppPath = cppPath + FilePath[i];
                if (FilePath[i] == '\\')
                    cppPath = cppPath + strForwardSlash;
            }
            // The path is copied into unmanaged memory as ANSI bytes, and the native
            // SetDataFilePath receives that pointer, so its result becomes this method's return
            // value.
            IntPtr pch = Marshal.StringToHGlobalAnsi(cppPath);
            return SetDataFilePath((sbyte*)pch.ToPointer());
        }
    }
}
