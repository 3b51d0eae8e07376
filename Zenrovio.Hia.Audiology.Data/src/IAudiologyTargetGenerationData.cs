using System.Data;
using Zenrovio.Framework.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;

namespace Zenrovio.Hia.Audiology.Data
{
    /// <summary>
    /// Target generation queries; as an IGenericData it is set up through Initialize by the
    /// factory.
    /// </summary>
    public interface IAudiologyTargetGenerationData : IGenericData
    {
        #region Methods
        
        /// <summary>
        /// Factory method to return shell code info from a given style.
        /// </summary>
        /// <param name="style">
        /// The style to search.
        /// </param>
        /// <returns>
        /// A datareader of length one if shell code info is found.
        /// Null otherwise.
        /// </returns>
        IDataReader GetShellCode(Style style);
        #endregion
    }
}
