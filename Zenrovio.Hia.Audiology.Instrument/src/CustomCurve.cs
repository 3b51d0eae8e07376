using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Functionality for an additive curve to be used with any Audiology instrument.
    /// </summary>
    public class CustomCurve
    {
        /// <summary>
        /// Used only to get the high resolution frequency grid.
        /// </summary>
        private readonly Model m_parentModel;
        private Curve m_customCurve;
        private Curve m_customCorrectionCurve;

        public CustomCurve(Model parentModel)
        {
            m_parentModel = parentModel;
        }

        /// <summary>
        /// Gets CustomCorrectionCurve, which is a high resolution curve to be used for calculations. Set by SetCustomCurve.
        /// </summary>
        public Curve CustomCorrectionCurve 
        {
            // A clone is returned so callers cannot change the stored curve.
            get
            {
                //high resolution correction curve
                if (m_customCorrectionCurve != null)
                {
                    return m_customCorrectionCurve.CloneCurve();
                }

                return null;
            }
        }

        /// <summary>
        /// Sets CustomCurve, which is a curve to be used for display, and stores CustomCorrectionCurve, which is a high resolution curve to be used for calculations. Can be retrieved using CustomCorrectionCurve.
        /// </summary>
        /// <param name="curve"></param>
        public void SetCustomCurve(Curve curve)
        {
            // The display curve is stored as given; only the correction curve is resampled.
            m_customCurve = curve;
            //set the high resolution curve also for output calculations
            StoreHighResolutionCurve(curve);
        }

        /// <summary>
        /// Gets the additive curve set in SetCustomCurve as a displayable curve
        /// </summary>
        public Curve CustomDisplayCurve 
        {
            get
            {
                if (m_customCurve == null)
                {
                    return null;
                }
                return m_customCurve.CloneCurve();
            }
        }
                
        /// <summary>
        /// Store high resolution curve
        /// </summary>
        /// <param name="curve"></param>
        private void StoreHighResolutionCurve(Curve curve)
        {
            // A null curve leaves an empty correction curve while the display curve becomes null.
            if (curve == null)
            {
                m_customCorrectionCurve = new Curve();
                return;
            }

            Curve highResCurve = m_parentModel.GetHighResolutionCurve();
            // The custom curve is resampled onto the model's high resolution frequencies; points
            // beyond its range take the value of its closest point.
            m_customCorrectionCurve = Curve.SpectralConvert(curve, highResCurve.Keys.ToArray(), Zenrovio.Framework.ExtensionMethod.BoundaryExtendFromClosestPointOfSourceCurve);
        }
    }
}
