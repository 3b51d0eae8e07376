using System.Data;

namespace Zenrovio.Hia.Audiology.Data
{
    /// <summary>
    /// Methods for managing Repair Information
    /// </summary>
    public interface IRepairSelectionData
    {
        /// <summary>
        /// Gets the volume control settings in a loaded dataset
        /// </summary>
        IDataReader GetVolumeControlSettings();

        /// <summary>
        /// Gets a list of circuit modifications in a loaded dataset
        /// </summary>
        IDataReader GetCircuitRepairModifications();

        /// <summary>
        /// Gets a list of style modifications in a loaded dataset
        /// </summary>
        /// <param name="catalogID">The catalog ID from Apollo.</param>
        IDataReader GetStyleRepairModifications(int catalogID);

        /// <summary>
        /// Gets a list of warranties in a loaded dataset
        /// </summary>
        IDataReader GetWarranties();

        /// <summary>
        /// Gets the Styles
        /// </summary>
        /// <param name="catalogID">The catalog ID from Apollo.</param>
        /// <returns>The Styles.</returns>
        IDataReader GetStyles(int catalogID);
    }
}
