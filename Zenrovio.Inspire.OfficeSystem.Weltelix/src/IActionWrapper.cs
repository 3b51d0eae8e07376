using System;
using Gaes.GaesHub.IGaesService;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Creates a wrapper around the IAction object so that references to the actual GAES object 
    /// are encapsulated in this one class for now.
    /// </summary>
    public interface IActionWrapper : IDisposable
    {
        /// <summary>
        /// Gets the original action.
        /// </summary>
        /// <value>
        /// The original action.
        /// </value>
        /// <exception cref="System.NotSupportedException"></exception>
        object OriginalAction { get; }

        /// <summary>
        /// Gets or sets the action group.
        /// </summary>
        /// <value>
        /// The action group.
        /// </value>
        /// <exception cref="System.NotSupportedException"></exception>
        DateTime ActionGroup { get; set; }

        /// <summary>
        /// Gets or sets the private data.
        /// </summary>
        /// <value>
        /// The private data.
        /// </value>
        /// <exception cref="System.NotSupportedException"></exception>
        byte[] PrivateData { get; set; }

        /// <summary>
        /// Gets or sets the public data.
        /// </summary>
        /// <value>
        /// The public data.
        /// </value>
        /// <exception cref="System.NotSupportedException"></exception>
        byte[] PublicData { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        DateTime CreationDate { get; set; }

        /// <summary>
        /// Gets or sets the last modified date.
        /// </summary>
        DateTime LastModifiedDate { get; set; }


        /// <summary>
        /// Converts the data.
        /// </summary>
        IAction ConvertData(short toFormat);

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        /// <exception cref="System.NotSupportedException"></exception>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the type of the data.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        /// <exception cref="System.NotSupportedException"></exception>
        ActionCode DataTypeCode { get; set; }

        /// <summary>
        /// Gets the type of the data version.
        /// </summary>
        /// <value>
        /// The type of the data version.
        /// </value>
        /// <exception cref="System.NotSupportedException"></exception>
        short DataTypeFormat { get; set; }

        /// <summary>
        /// Generic way to get manufacturer info regardless of Office System
        /// </summary>
        /// <returns>
        /// Manufacturer Info object
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        IManufacturerInfo GetManufacturerInfo();

        /// <summary>
        /// Adds the referenced action.
        /// </summary>
        /// <param name="action">The action.</param>
        void AddReferencedAction(IActionWrapper action);
    }
}
