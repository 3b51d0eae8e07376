/*
 * ModelElement pairs an integer key with a value. ModelElements holds frequencies and outputs plus
 * either one scalar input or an input array, with NaN in the scalar marking the array form; each
 * constructor sets that marker, and VerifyArrayLengthsMatch checks the arrays against the form
 * chosen.
 */
using System;

namespace Zenrovio.Hia.Engineering
{
    public struct ModelElement
    {
        public int Key;
        public Double Value;

        public ModelElement(int key, double value)
        {
            Key = key;
            Value = value;
        }
    }

    public struct ModelElements
    {
        private double m_singleInput;
        private int[] m_frequencies;
        private double[] m_multipleInputs;
        private double[] m_outputs;

        public bool IsSingleInput()
        {
            bool boolRetVal = true;

            // NaN never equals itself, so IsNaN is required; a default-initialized ModelElements
            // holds 0.0 and counts as single input.
            if (double.IsNaN(m_singleInput))
            {
                boolRetVal = false;
            }

            return (boolRetVal);
        }

        public bool VerifyArrayLengthsMatch()
        {
            bool boolRetVal = false;

            // The array form needs all three arrays of equal length; the single form only compares
            // frequencies with outputs, so 5 and 5 pass.
            if (!this.IsSingleInput())
            {
                if ((m_frequencies.Length == m_multipleInputs.Length) &&
                    (m_outputs.Length == m_multipleInputs.Length))
                {
                    boolRetVal = true;
                }
            }
            else
            {
                if (m_frequencies.Length == m_outputs.Length)
                {
                    boolRetVal = true;
                }
            }

            return (boolRetVal);
        }

        public double SingleInput
        {
            get { return m_singleInput; }
            // Assigning NaN switches to the array form and any number switches back, even while
            // MultipleInputs is still set.
            set { m_singleInput = value; }
        }

        public int[] Frequencies
        {
            get { return m_frequencies; }
            set { m_frequencies = value; }
        }
        public double[] MultipleInputs
        {
            get { return m_multipleInputs; }
            set { m_multipleInputs = value; }
        }

        public double[] Outputs
        {
            get { return m_outputs; }
            set { m_outputs = value; }
        }

        public ModelElements(int[] frequencies, double[] outputs, double[] multipleInputs)
        {
            // NaN is the marker that makes IsSingleInput return false.
            this.m_singleInput = double.NaN;
            this.m_frequencies = frequencies;
            this.m_multipleInputs = multipleInputs;
            this.m_outputs = outputs;
        }

        public ModelElements(int[] frequencies, double[] outputs, double singleInput)
        {
            this.m_singleInput = singleInput;
            this.m_frequencies = frequencies;
            this.m_multipleInputs = null;
            this.m_outputs = outputs;
        }
    }
}
