using System;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    /// <summary>
    /// One client read from the source. Value-type fields that may be missing have matching WasNull
    /// flags, and the import sends a field only when its flag is false.
    /// </summary>
    class PbClient : IPbClient, IPbDataItem, IClient
    {
      #region Properties and Indexers
      /// <summary>
      /// Gets or sets the id.
      /// </summary>
      /// <value>
      /// The id.
      /// </value>
      public Guid Id { get; set; }

      /// <summary>
      /// Gets or sets the source id.
      /// </summary>
      /// <value>
      /// The source id.
      /// </value>
      public string SourceId { get; set; }

      /// <summary>
      /// Gets or sets the parent id.
      /// </summary>
      /// <value>
      /// The parent id.
      /// </value>
      public Guid ParentId { get; set; }

      /// <summary>
      /// Gets or sets the company id.
      /// </summary>
      /// <value>
      /// The company id.
      /// </value>
      public Guid CompanyId { get; set; }

      /// <summary>
      /// Gets or sets the first name.
      /// </summary>
      /// <value>
      /// The first name.
      /// </value>
      public string FirstName { get; set; }

      /// <summary>
      /// Gets or sets the last name.
      /// </summary>
      /// <value>
      /// The last name.
      /// </value>
      public string LastName { get; set; }

      /// <summary>
      /// Gets or sets the middle name.
      /// </summary>
      /// <value>
      /// The middle name.
      /// </value>
      public string MiddleName { get; set; }

      /// <summary>
      /// Gets or sets the gender.
      /// </summary>
      /// <value>
      /// The gender.
      /// </value>
      public Gender Gender { get; set; }

      /// <summary>
      /// Gets or sets the birth date.
      /// </summary>
      /// <value>
      /// The birth date.
      /// </value>
      public DateTime BirthDate { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether [birthdate was null].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [birthdate was null]; otherwise, <c>false</c>.
      /// </value>
      public bool BirthdateWasNull { get; set; }

      /// <summary>
      /// Gets or sets the social security number.
      /// </summary>
      /// <value>
      /// The social security number.
      /// </value>
      public string SocialSecurityNumber { get; set; }

      /// <summary>
      /// Gets or sets the home phone.
      /// </summary>
      /// <value>
      /// The home phone.
      /// </value>
      public string HomePhone { get; set; }

      /// <summary>
      /// Gets or sets the mobile phone.
      /// </summary>
      /// <value>
      /// The mobile phone.
      /// </value>
      public string MobilePhone { get; set; }

      /// <summary>
      /// Gets or sets the work phone.
      /// </summary>
      /// <value>
      /// The work phone.
      /// </value>
      public string WorkPhone { get; set; }

      /// <summary>
      /// Gets or sets the address line1.
      /// </summary>
      /// <value>
      /// The address line1.
      /// </value>
      public string AddressLine1 { get; set; }

      /// <summary>
      /// Gets or sets the address line2.
      /// </summary>
      /// <value>
      /// The address line2.
      /// </value>
      public string AddressLine2 { get; set; }

      /// <summary>
      /// Gets or sets the city.
      /// </summary>
      /// <value>
      /// The city.
      /// </value>
      public string City { get; set; }

      /// <summary>
      /// Gets or sets the state.
      /// </summary>
      /// <value>
      /// The state.
      /// </value>
      public string State { get; set; }

      /// <summary>
      /// Gets or sets the postal code.
      /// </summary>
      /// <value>
      /// The postal code.
      /// </value>
      public string PostalCode { get; set; }

      /// <summary>
      /// Gets or sets the country.
      /// </summary>
      /// <value>
      /// The country.
      /// </value>
      public string Country { get; set; }

      /// <summary>
      /// Gets or sets the email address.
      /// </summary>
      /// <value>
      /// The email address.
      /// </value>
      public string EmailAddress { get; set; }

      /// <summary>
      /// Gets or sets the occupation.
      /// </summary>
      /// <value>
      /// The occupation.
      /// </value>
      public string Occupation { get; set; }

      /// <summary>
      /// Gets or sets the comments.
      /// </summary>
      /// <value>
      /// The comments.
      /// </value>
      public string Comments { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is active.
      /// </summary>
      /// <value>
      ///   <c>true</c> if active; otherwise, <c>false</c>.
      /// </value>
      public bool Active { get; set; }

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
      /// Gets or sets a value indicating whether this <see cref="Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common.IClient"/> is unlinked.
      /// </summary>
      /// <value>
      ///   <c>true</c> if unlinked; otherwise, <c>false</c>.
      /// </value>
      public bool Unlinked { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether [merged with parent].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [merged with parent]; otherwise, <c>false</c>.
      /// </value>
      public bool MergedWithParent { get; set; }

      /// <summary>
      /// Gets or sets the machine id.
      /// </summary>
      /// <value>
      /// The machine id.
      /// </value>
      public Guid MachineId { get; set; }

      /// <summary>
      /// Gets or sets the original machine id.
      /// </summary>
      /// <value>
      /// The original machine id.
      /// </value>
      public Guid OriginalMachineId { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether [imported from ph].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [imported from ph]; otherwise, <c>false</c>.
      /// </value>
      public bool ImportedFromPh { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance has children.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance has children; otherwise, <c>false</c>.
      /// </value>
      public bool HasChildren { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether [merged with parent was null].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [merged with parent was null]; otherwise, <c>false</c>.
      /// </value>
      public bool MergedWithParentWasNull { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether [unlinked was null].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [unlinked was null]; otherwise, <c>false</c>.
      /// </value>
      public bool UnlinkedWasNull { get; set; }

      /// <summary>
      /// Gets or sets the most recent action date.
      /// </summary>
      /// <value>
      /// The most recent action date.
      /// </value>
      public DateTime MostRecentActionDate { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is a client who's data is local.  
      /// This is used to prevent a client from being loaded because they data is local and to
      /// instead load from the cloud database.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is local; otherwise, <c>false</c>.
      /// </value>
      public bool IsLocal { get; set; }

      /// <summary>
      /// Gets or sets the session count.
      /// </summary>
      /// <value>
      /// The session count.
      /// </value>
      public int SessionCount { get; set; }
      #endregion
   }
}
