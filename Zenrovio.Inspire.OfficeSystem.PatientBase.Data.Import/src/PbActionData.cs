using System;
using System.Diagnostics;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    /// <summary>
    /// One fitting action read from the source. SourceId is the key it had there, and Id and
    /// ClientId are set to target values when it is imported.
    /// </summary>
    [DebuggerDisplay("ID: {Id}, Client: {ClientId}, Type: {DataTypeCode}, Format: {DataTypeFormat}")]
    public class PbActionData : IPbActionData, IPbDataItem, IActionData
    {
        #region Properties and Indexers
        /// <summary>
        /// Gets or sets the source id used to save this action on the target db
        /// </summary>
        /// <value>
        /// The target id.
        /// </value>
        public string SourceId { get; set; }

        /// <summary>
        /// Gets or sets the source client id for the client associated with this action.
        /// </summary>
        /// <value>
        /// The source client id.
        /// </value>
        public string SourceClientId { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the client id.
        /// </summary>
        /// <value>
        /// The client id.
        /// </value>
        public Guid ClientId { get; set; }

        /// <summary>
        /// Gets or sets the original id.
        /// </summary>
        /// <value>
        /// The original id.
        /// </value>
        public Guid OriginalId { get; set; }

        /// <summary>
        /// Gets or sets the last modified by.
        /// </summary>
        /// <value>
        /// The last modified by.
        /// </value>
        public ILastModifiedBy LastModifiedBy { get; set; }

        /// <summary>
        /// Gets or sets the last modified date.
        /// </summary>
        /// <value>
        /// The last modified date.
        /// </value>
        public DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the action group.
        /// </summary>
        /// <value>
        /// The action group.
        /// </value>
        public DateTime ActionGroup { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the module id.
        /// </summary>
        /// <value>
        /// The module id.
        /// </value>
        public int ModuleId { get; set; }

        /// <summary>
        /// Gets or sets the data type code.
        /// </summary>
        /// <value>The data type code.</value>
        public ActionType DataTypeCode { get; set; }

        /// <summary>
        /// Gets or sets the data type format.
        /// </summary>
        /// <value>The data type format.</value>
        public int DataTypeFormat { get; set; }

        /// <summary>
        /// Gets or sets the format ext.
        /// </summary>
        /// <value>
        /// The format ext.
        /// </value>
        public int DataTypeFormatExt { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [data type format ext was null].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [data type format ext was null]; otherwise, <c>false</c>.
        /// </value>
        public bool DataTypeFormatExtWasNull { get; set; }

        /// <summary>
        /// Gets or sets the public data.
        /// </summary>
        /// <value>
        /// The public data.
        /// </value>
        public string PublicData { get; set; }

        /// <summary>
        /// Gets or sets the private data.
        /// </summary>
        /// <value>
        /// The private data.
        /// </value>
        public string PrivateData { get; set; }

        /// <summary>
        /// Gets or sets the side.
        /// </summary>
        /// <value>
        /// The side.
        /// </value>
        public Side Side { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the machine id.
        /// </summary>
        /// <value>
        /// The machine id.
        /// </value>
        public Guid MachineId { get; set; }

        /// <summary>
        /// Gets or sets the original client id for this action.
        /// </summary>
        /// <value>
        /// The original client id.
        /// </value>
        public Guid OriginalClientId { get; set; }
        #endregion
    }
}
