using System;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
 
namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    /// <summary>
    /// Redefines Inspire's Action objects to make it a common point of reference.
    /// </summary>
    public interface IActionWrapper : IDisposable
    {
        /// <summary>
        /// Corresponds to the Action class in the old Noah 3.2 integration model.
        /// </summary>
        object OriginalAction { get; }

        /// <summary>
        /// Corresponds to the FileName of a Noah 3.2 Action.
        /// </summary>
        object OriginalActionId { get; }

        /// <summary>
        /// The private payload of an action containing XML model data..
        /// </summary>
        byte[] PrivateData { get; set; }

        /// <summary>
        /// Helper blob containing extra data, used for fitting actions specifically.
        /// </summary>
        byte[] PublicData { get; set; }

        /// <summary>
        /// This groups actions saved together. Serializers copy it in both directions.
        /// </summary>
        DateTime ActionGroup { get; set; }

        /// <summary>Gets or sets the create date.</summary>
        /// <value>The create date.</value>
        DateTime CreateDate { get; set; }

        /// <summary>Gets or sets the last modified date.</summary>
        /// <value>The last modified date.</value>
        DateTime LastModifiedDate { get; set; }

        /// <summary>Gets or sets the description.</summary>
        /// <value>The description.</value>
        string Description { get; set; }

        /// <summary>Gets or sets the user initials.</summary>
        /// <value>The user initials.</value>
        string UserInitials { get; }

        /// <summary>
        /// Noah 3 specific data type code.
        /// </summary>
        Noah3DataTypeCode DataTypeCode { get; set; }

        /// <summary>
        /// What models Noah2/Noah3 had
        /// </summary>
        short DataTypeFormat { get; set; }

        /// <summary>Called to clear any temporary files</summary>
        void Delete();

        /// <summary>
        /// The manufacturer of the action
        /// </summary>
        IManufacturerInfo GetManufacturerInfo();

        /// <summary>Adds the referenced action.</summary>
        /// <param name="action">The action.</param>
        void AddReferencedAction(IActionWrapper action);

        /// <summary>
        /// When a provider gets a FastView file as opposed to a native file,
        /// this method should be called so that the action data type can be changed.
        /// </summary>
        /// <param name="fastViewData">The data encapsulating the fast view file.</param>
        void SetFastView(byte[] fastViewData);
    }
}
