using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    /// <summary>
    /// Interface for for localizing group headers based on the DataLog type of ConversationPrograms.
    /// </summary>
    public interface ILocalizeHeader
    {
        /// <summary>
        /// Method to return a string containg a localized header.
        /// </summary>
        /// <param name="envType">Enum containing the conversation program type.</param>
        /// <returns>Localized group header string.</returns>
        string LocalizeHeader(EnvironmentType envType);
    }
}
