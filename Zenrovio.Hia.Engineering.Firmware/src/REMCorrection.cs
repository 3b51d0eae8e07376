using System;
using System.Xml;
using log4net;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// This class is act as a store of value until we can convert the REM class from managed code.
    /// </summary>
    public class REMCorrection
    {
        /// <summary>
        /// The store of the correction value.
        /// </summary>
        private double[] m_Correction = new double[81];

        /// <summary>
        /// Gets the REM Correction data.
        /// </summary>
        public double[] Correction
        {
            get
            {
                return m_Correction;
            }
            set
            {
                m_Correction = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="REMCorrection"/> class.
        /// </summary>
        public REMCorrection()
        {
        }

        /// <summary>
        /// Loads the data
        /// </summary>
        /// <param name="CorrectionNode">The node that has the correction data.</param>
        public void Load(XmlNode CorrectionNode)
        {
            // A null node leaves the current correction values unchanged.
            if (CorrectionNode != null)
            {
                FillVector(CorrectionNode, m_Correction);
            }
        }

        private void FillVector(XmlNode node, double[] vector)
        {
            // Uses the same rules as the tolerance loader: only Item elements count, an
            // out-of-range index is skipped, and later duplicates overwrite earlier ones. No
            // Frequency attribute is needed here.
            foreach (XmlElement child in node.ChildNodes)
            {
                if (child.Name == "Item")
                {
                    int index = XmlConvert.ToInt32(child.Attributes["Index"].Value);
                    double value = XmlConvert.ToDouble(child.Attributes["Value"].Value);

                    if (index < vector.Length)
                    {
                        vector[index] = value;
                    }
                }
            }
        }
    }
}
