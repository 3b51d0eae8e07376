// Stand-in for the native DSL m[i/o] prescription library (commercial, native), which no registry serves: the prescription (fitting) engine, which is the vendor's algorithm and is not here, so every result is "not available".
using System.IO;
using System.Runtime.InteropServices;

namespace DSL
{
    /// <summary>
    /// The prescription engine for a client of a given age (months). Each computation returns false
    /// ("not available") and leaves its result container as it was.
    /// </summary>
    public unsafe struct DSLmio
    {
        static string s_dataFilePath;

        ushort m_age;

        public DSLmio(ushort age)
        {
            m_age = age;
        }

        public void SetAge(ushort age)
        {
            m_age = age;
        }

        /// <summary>
        /// Sets the folder of the library's data file (ANSI string). True when the folder exists.
        /// </summary>
        public static bool SetDataFilePath(sbyte* path)
        {
            s_dataFilePath = Marshal.PtrToStringAnsi((System.IntPtr)path);
            return Directory.Exists(s_dataFilePath);
        }

        /// <summary>
        /// The target for an input level (dB SPL) into 'target'.
        /// </summary>
        public bool CalculateTarget(short inputLevel, DataContainer* target)
        {
            return false;
        }

        /// <summary>
        /// The thresholds as SPL in the given coupler into 'result'.
        /// </summary>
        public bool ReportThresholdSPL(DataContainer* thresholds, int coupler, DataContainer* result)
        {
            return false;
        }

        /// <summary>
        /// The UCLs as SPL in the coupler into 'result'.
        /// </summary>
        public bool GetUCLInCoupler(DataContainer* result)
        {
            return false;
        }

        /// <summary>
        /// The acoustic transform of a type (RECD, REUG, ...) by a procedure into 'result'.
        /// </summary>
        public bool GetAcousticTransform(Acoustic_Transform_Type type, Acoustic_Transform_Procedures procedure, DataContainer* result)
        {
            return false;
        }

        /// <summary>
        /// The free-field to microphone transform into 'result'.
        /// </summary>
        public bool GetFieldToMicrophone(DataContainer* result)
        {
            return false;
        }
    }
}
