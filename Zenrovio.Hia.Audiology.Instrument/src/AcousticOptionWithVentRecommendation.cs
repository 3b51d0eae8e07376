/*
 * Holds one recommended value per acoustic option of an instrument, each wrapped with a flag for
 * whether it is a real recommendation. The parameterless constructor fills all seven options with
 * placeholders flagged as not recommended. Every other constructor first chains to it, then
 * overwrites only the options it takes, so a caller reading any option always finds an item rather
 * than null. Two constructors cover the receiver-and-matrix options and two cover the
 * connector-and-tube options; each takes either an earbud or a vent.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// The acoustic option recommendation of an instrument, vent included. An option that a
    /// constructor is not given holds a placeholder that is not recommended.
    /// </summary>
    public class AcousticOptionWithVentRecommendation : IAcousticOptionRecommendation
    {
        /// <summary>
        /// Runs before the body of every other constructor, so any option that constructor does not
        /// assign keeps its placeholder here.
        /// </summary>
        public AcousticOptionWithVentRecommendation()
        {
            RICReceiverType = new AcousticOptionRecommendationItem<RICReceiverTypeEnum>(RICReceiverTypeEnum.None, false);
            ConnectorType = new AcousticOptionRecommendationItem<Connector>(Connector.OneMms, false);
            // This placeholder's Value is null, so a reader of Matrix.Value should check
            // IsRecommended before using it.
            Matrix = new AcousticOptionRecommendationItem<Matrix>(null, false);
            TubeSizeString = new AcousticOptionRecommendationItem<string>(string.Empty, false);
            // Fully qualified because, inside this class, the bare name EarpieceType resolves to
            // the property below, not to the enum.
            EarpieceType = new AcousticOptionRecommendationItem<EarpieceType>(Zenrovio.Hia.Audiology.EarpieceType.None, false);
            EarbudType = new AcousticOptionRecommendationItem<EarbudType>(Zenrovio.Hia.Audiology.EarbudType.None, false);
            Vent = new AcousticOptionRecommendationItem<ModelingVent>(ModelingVent.None, false);
        }

        public AcousticOptionWithVentRecommendation(AcousticOptionRecommendationItem<ModelingVent> vent)
            : this()
        {
            Vent = vent;
        }

        /// <summary>
        /// Receiver-and-matrix form with an earbud; ConnectorType, TubeSizeString and Vent keep
        /// their placeholders.
        /// </summary>
        public AcousticOptionWithVentRecommendation(AcousticOptionRecommendationItem<RICReceiverTypeEnum> ricReceiverType, AcousticOptionRecommendationItem<Matrix> matrix, AcousticOptionRecommendationItem<EarpieceType> earpieceType, AcousticOptionRecommendationItem<EarbudType> earbudType)
            : this()
        {
            RICReceiverType = ricReceiverType;
            Matrix = matrix;
            EarpieceType = earpieceType;
            EarbudType = earbudType;
        }

        /// <summary>
        /// Same as the form above but takes a vent in place of the earbud, so EarbudType stays a
        /// placeholder.
        /// </summary>
        public AcousticOptionWithVentRecommendation(AcousticOptionRecommendationItem<RICReceiverTypeEnum> ricReceiverType, AcousticOptionRecommendationItem<Matrix> matrix, AcousticOptionRecommendationItem<EarpieceType> earpieceType, AcousticOptionRecommendationItem<ModelingVent> vent)
            : this()
        {
            RICReceiverType = ricReceiverType;
            Matrix = matrix;
            EarpieceType = earpieceType;
            Vent = vent;
        }

        /// <summary>
        /// Connector-and-tube form; RICReceiverType, Matrix and Vent keep their placeholders.
        /// </summary>
        public AcousticOptionWithVentRecommendation(AcousticOptionRecommendationItem<Connector> connectorType, AcousticOptionRecommendationItem<string> tubeSizeString, AcousticOptionRecommendationItem<EarpieceType> earpieceType, AcousticOptionRecommendationItem<EarbudType> earbudType)
            : this()
        {
            ConnectorType = connectorType;
            TubeSizeString = tubeSizeString;
            EarpieceType = earpieceType;
            EarbudType = earbudType;
        }

        public AcousticOptionWithVentRecommendation(AcousticOptionRecommendationItem<Connector> connectorType, AcousticOptionRecommendationItem<string> tubeSizeString, AcousticOptionRecommendationItem<EarpieceType> earpieceType, AcousticOptionRecommendationItem<ModelingVent> vent)
            : this()
        {
            ConnectorType = connectorType;
            TubeSizeString = tubeSizeString;
            EarpieceType = earpieceType;
            Vent = vent;
        }

        /// <summary>
        /// Public setters let a caller replace any item after construction, including a
        /// placeholder.
        /// </summary>
        public AcousticOptionRecommendationItem<RICReceiverTypeEnum> RICReceiverType { get; set; }
        public AcousticOptionRecommendationItem<Connector> ConnectorType { get; set; }
        public AcousticOptionRecommendationItem<Matrix> Matrix { get; set; }
        public AcousticOptionRecommendationItem<string> TubeSizeString { get; set; }
        public AcousticOptionRecommendationItem<EarpieceType> EarpieceType { get; set; }
        public AcousticOptionRecommendationItem<EarbudType> EarbudType { get; set; }
        public AcousticOptionRecommendationItem<ModelingVent> Vent { get; set; }
    }
}
