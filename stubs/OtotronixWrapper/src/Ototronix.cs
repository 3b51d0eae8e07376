// Stand-in for the Ototronix fitting-formula library wrapper, which no registry serves: the IntelliFit and MaxAI formulas and the Ototronix offsets are the vendor's and are not here, so every computation returns errorCode.NotAvailable and leaves its output empty.
using System.Collections.Generic;

namespace OtotronixWrapper
{
    /// <summary>
    /// The Ototronix formulas. Each call takes the audiogram inputs and fills an output; it
    /// returns 0 (or 1) on success and an errorCode otherwise. Without the library every call
    /// returns NotAvailable.
    /// </summary>
    public class Ototronix
    {
        /// <summary>
        /// The library's result codes other than success.
        /// </summary>
        public enum errorCode
        {
            NotAvailable = -1
        }

        /// <summary>
        /// Thresholds and UCLs by audiometric frequency (dB HL).
        /// </summary>
        public class Input
        {
            public List<double> acTH = new List<double>();
            public List<double> bcTH = new List<double>();
            public List<double> maxTH = new List<double>();
            public List<double> UCL = new List<double>();
            public List<double> maxUCL = new List<double>();
        }

        /// <summary>
        /// Gains for 50, 65 and 80 dB SPL inputs and the OCLs, by firmware channel.
        /// </summary>
        public class Output
        {
            public List<double> G50 = new List<double>();
            public List<double> G65 = new List<double>();
            public List<double> G80 = new List<double>();
            public List<double> OCL = new List<double>();
        }

        /// <summary>
        /// The Ototronix offset by firmware channel.
        /// </summary>
        public class Offset
        {
            public List<double> offset = new List<double>();
        }

        public int IntelliFit(Input input, Output output)
        {
            return (int)errorCode.NotAvailable;
        }

        public int MaxAI(Input input, Output output)
        {
            return (int)errorCode.NotAvailable;
        }

        public int Correction(Input input, Offset offset)
        {
            return (int)errorCode.NotAvailable;
        }
    }
}
