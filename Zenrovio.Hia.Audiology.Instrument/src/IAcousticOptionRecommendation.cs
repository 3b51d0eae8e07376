/*
 * Exposes one recommendation item for each acoustic option, each generic in that option's value
 * type. Receiver type and matrix come from the Definition namespace, and tube size is a plain
 * string.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IAcousticOptionRecommendation
    {
        AcousticOptionRecommendationItem<Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum> RICReceiverType { get; }
        AcousticOptionRecommendationItem<Connector> ConnectorType { get; }
        AcousticOptionRecommendationItem<Zenrovio.Hia.Audiology.Definition.Matrix> Matrix { get; }
        AcousticOptionRecommendationItem<string> TubeSizeString { get; }
        AcousticOptionRecommendationItem<EarpieceType> EarpieceType { get; }
        AcousticOptionRecommendationItem<EarbudType> EarbudType { get; }
        AcousticOptionRecommendationItem<ModelingVent> Vent { get; }
    }
}
