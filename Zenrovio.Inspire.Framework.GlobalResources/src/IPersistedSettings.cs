using System.Xml.Serialization;
using Microsoft.Win32;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// IApplication Settings
    /// </summary>
    public interface IPersistedSettings
    {
        /// <summary>
        /// File Name
        /// </summary>
        string FileName{get;set;}

        /// <summary>
        /// Save
        /// </summary>
        void Save();
    }
}
