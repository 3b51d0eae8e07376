using System;
using Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Action Interface only grabs really what we need to store ActionWrapper class
    /// </summary>
    public interface IAction
    {
        #region Properties

        /// <summary>
        /// Gets the original action object.
        /// </summary>
        /// <value>
        /// The original action.
        /// </value>
        global::Gaes.GaesHub.IGaesService.Action OriginalAction { get; }

        /// <summary>
        /// Gets the action id.
        /// </summary>
        /// <value>
        /// The action id.
        /// </value>
        int ActionId { get; }

        /// <summary>
        /// Gets the application id.
        /// </summary>
        /// <value>
        /// The application id.
        /// </value>
        int ApplicationId { get; }

        /// <summary>
        /// Gets the creation date.
        /// </summary>
        /// <value>
        /// The creation date.
        /// </value>
        DateTime CreationDate { get; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the gaes data type.
        /// </summary>
        /// <value>
        /// The gaes type of the data.
        /// </value>
        DataType GaesDataType { get; set; }

        /// <summary>
        /// Gets or sets the group action.
        /// </summary>
        /// <value>
        /// The group action.
        /// </value>
        DateTime GroupAction { get; set; }

        /// <summary>
        /// Gets the last modified date.
        /// </summary>
        /// <value>
        /// The last modified date.
        /// </value>
        DateTime LastModifiedDate { get; }

        /// <summary>
        /// Gets the manufacturer id.
        /// </summary>
        /// <value>
        /// The manufacturer id.
        /// </value>
        int ManufacturerId { get; }

        /// <summary>
        /// Gets the patient id.
        /// </summary>
        /// <value>
        /// The patient id.
        /// </value>
        int PatientId { get; }

        /// <summary>
        /// Gets or sets the private data.
        /// </summary>
        /// <value>
        /// The private data.
        /// </value>
        string PrivateData { get; set; }

        /// <summary>
        /// Gets or sets the private data bytes.
        /// </summary>
        /// <value>
        /// The private data bytes.
        /// </value>
        byte[] PrivateDataBytes { get; set; }

        /// <summary>
        /// Gets or sets the public data.
        /// </summary>
        /// <value>
        /// The public data.
        /// </value>
        string PublicData { get; set; }

        /// <summary>
        /// Gets or sets the public data bytes.
        /// </summary>
        /// <value>
        /// The public data bytes.
        /// </value>
        byte[] PublicDataBytes { get; set; }

        /// <summary>
        /// Gets the referenced actions.
        /// </summary>
        /// <value>
        /// The referenced actions.
        /// </value>
        int[] ReferencedActions { get; }

        /// <summary>
        /// Gets the session id.
        /// </summary>
        /// <value>
        /// The session id.
        /// </value>
        int SessionId { get; }

        #endregion
        #region Methods

        /// <summary>
        /// Cases to byte array this instance.
        /// </summary>
        string ByteArrayToStr(byte[] array);

        /// <summary>
        /// Cases to string this instance.
        /// </summary>
        byte[] StrToByteArray(string str);

        /// <summary>
        /// Dispose of this action
        /// </summary>
        void Dispose();

        /// <summary>
        /// Determines whether this instance is set.
        /// </summary>
        /// <returns>True if set, False otherwise
        /// </returns>
        bool IsSet();

        #endregion
    }
}
