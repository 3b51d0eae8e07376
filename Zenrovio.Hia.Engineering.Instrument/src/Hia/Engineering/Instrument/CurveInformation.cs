namespace Zenrovio.Hia.Engineering.Instrument
{
    using System.Collections.Generic;

    /// <summary>
    /// modelCurve : store a response curve.
    /// </summary>
    public class CurveInformation
    {
        /// <summary>
        /// Name assign to the structure
        /// </summary>
        public string Name;

        /// <summary>
        /// Units
        /// </summary>
        private string _units = "dB SPL";

        /// <summary>
        /// Analysis Bandwidth
        /// </summary>
        public AnalysisBandwidth AnalysisBandwidth;

        /// <summary>
        /// Curve
        /// </summary>
        public System.Collections.Generic.SortedList<int, double> Curve;

        /// <summary>
        /// Curve type
        /// </summary>
        public CurveType CurveType { get; set; }

        /// <summary>
        /// The object that created this curve object
        /// </summary>
        public object ObjectThis { get; set; }

        /// <summary>
        /// Creates a CurveInformation structure.
        /// </summary>
        public CurveInformation()
        {
            // Curve starts empty, not null, but the field is public and can later be set to null;
            // ToString handles that.
            this.Curve = new SortedList<int, double>();
        }

        /// <summary>
        /// Units of the curve.
        /// </summary>
        public string Units
        {
            // Units default to dB SPL until set.
            get { return this._units; }
            set { this._units = value; }
        }

        /// <summary>
        /// Returns a string representation of this object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (null == Curve)
            {
                return "ModelCurve - " + Name + "[null curve]";
            }

            return "ModelCurve - " + Name + "[" + Curve.Count + " points]";
        }
    }
}
