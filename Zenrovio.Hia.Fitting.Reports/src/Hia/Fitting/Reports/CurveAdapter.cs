namespace Zenrovio.Hia.Fitting.Reports
{
    /// <summary>
    /// Defines an adapter used for describing a curve to be used in a report.
    /// </summary>
    public class CurveAdapter
    {
        // Explicit zero parameter constructor
        public CurveAdapter() : this(null) { }
        // One parameter constructor
        public CurveAdapter(Zenrovio.Hia.Audiology.Curve curve) : this(curve, null) { }
        // Two parameter constructor
        public CurveAdapter(Zenrovio.Hia.Audiology.Curve curve, string legend) : this(curve, legend, null) { }
        // Three parameter constructor
        public CurveAdapter(Zenrovio.Hia.Audiology.Curve curve, string legend, object tag) {
            // Every value may be null, because the shorter constructors chain here and pass null.
            this.curve = curve;
            this.legend = legend;
            this.tag = tag;
        }

        Zenrovio.Hia.Audiology.Curve curve;
        string legend;
        object tag;

        public Zenrovio.Hia.Audiology.Curve Curve { get { return curve; } set { curve = value; } }
        public string Legend { get { return legend; } set { legend = value; } }
        public object Tag { get { return this.tag; } set { this.tag = value; } }
    }
}
