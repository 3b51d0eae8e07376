using Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// IDataType interface
    /// </summary>
    public interface IDataType
    {
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>
        /// The code.
        /// </value>
        ActionCode Code { get; set; }

        /// <summary>
        /// Gets or sets the private format.
        /// </summary>
        /// <value>
        /// The private format.
        /// </value>
        short PrivateFormat { get; set; }

        /// <summary>
        /// Gets or sets the public format.
        /// </summary>
        /// <value>
        /// The public format.
        /// </value>
        short PublicFormat { get; set; }

    }
}
