using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;

namespace Zenrovio.Hia.Audiology.Data
{
    #region Structures

    /// <summary>
    /// Represents the data version from the database
    /// </summary>
    public struct DBVersion
    {
        /// <summary>
        /// Database row identifier of the version record, kept separate from the major and minor
        /// numbers.
        /// </summary>
        public int VersionID;
        public int Major;
        public int Minor;
    }
    #endregion
    #region Enums

    /// <summary>
    /// Represents the group type from the RemakeAndCatalogHeader.db in the database
    /// </summary>
    public enum CatalogGroupType : int
    {
        /// <summary>
        /// Numbered values match group IDs stored in the database, so they must not be renumbered.
        /// </summary>
        Classification = 1,
        PowerLevel = 21
    }

    /// <summary>
    /// Represent the catalog group from the RemakeAndCatalogHeader.db in the database
    /// Non Programmable & Programmable are under group 1
    /// Digital is under group 2
    /// Standard, Power, and Ultra are under group 21
    /// </summary>
    public enum CatalogGroup : int
    {
        /// <summary>
        /// Values are database group item IDs; those of group 21 start at 21, matching their group
        /// number.
        /// </summary>
        NonProgrammable = 0,
        Programmable = 1,
        Digital = 2,
        Standard = 21,
        Power = 22,
        Ultra = 23,
        US = 24,
        Canada = 25
    }
    #endregion
}
