/*
 * Wraps a FeatureID and classifies it into a FeatureType through a fixed switch. The ID can be
 * replaced after construction, and Type is worked out again from the current ID on every read, so
 * the two never go out of step.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Structure defining each noise reduction algorithm.
    /// </summary>
    public class Feature
    {
        #region Fields
        /// <summary>
        /// ID representing a noise reduction algorithm.
        /// </summary>
        private FeatureID m_ID;
        #endregion

        /// <summary>
        /// Initializes a new instance of the Feature class
        /// </summary>
        /// <param name="ID">identifier of the feature</param>
        public Feature(FeatureID ID)
        {
            m_ID = ID;
        }

        #region Public Properties
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is mostly a full enumeration switch statement.")]
        public FeatureType Type
        {
            get
            {
                // Two noise reduction IDs map to NoiseReduction, three nonlinear IDs map to
                // Expander, and four directionality IDs map to Directional. RelaxedLoudness and
                // ChronicSound map to MaximumPowerOutput.
                switch (m_ID)
                {
                    case FeatureID.DigitalNoiseReduction:
                    case FeatureID.AdaptiveNoiseReuduction:
                        return FeatureType.NoiseReduction;
                    case FeatureID.NonlinearNoiseReduction:
                    case FeatureID.Nonlinear1NoiseReduction:
                    case FeatureID.Nonlinear2NoiseReduction:
                        return FeatureType.Expander;
                    case FeatureID.AdaptiveDirectionality:
                    case FeatureID.AdaptiveDirectionality1:
                    case FeatureID.AdaptiveDirectionality2:
                    case FeatureID.FullDirectionality:
                        return FeatureType.Directional;
                    case FeatureID.RelaxedLoudness:
                    case FeatureID.ChronicSound:
                        return FeatureType.MaximumPowerOutput;
                    default:
                        // Any other ID makes reading Type throw, with the ID's name in the
                        // message. A new FeatureID needs its own case here before Type is read for
                        // it.
                        throw new NotImplementedException(
                            string.Format(CultureInfo.CurrentCulture, "The FeatureID of '{0}' does not have a FeatureType associated with it yet.", m_ID.ToString()));
                }
            }
        }

        /// <summary>
        /// Gets or sets Feature ID.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "ID", Justification = "This is for Feature.ID, not string type.")]
        public FeatureID ID
        {
            get
            {
                return m_ID;
            }

            set
            {
                // No check is made here: an ID without a case is accepted and only fails later,
                // when Type is read.
                m_ID = value;
            }
        }
        #endregion
    }
}
