using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    /// <summary>
    /// A record of a client being used by a user on a given date.
    /// </summary>
    public class PbClientsRecent : IPbClientsRecent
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
      /// Gets or sets the client id.
      /// </summary>
      /// <value>
      /// The client id.
      /// </value>
      public Guid ClientId { get; set; }

      /// <summary>
      /// Gets or sets the user id.
      /// </summary>
      /// <value>
      /// The user id.
      /// </value>
      public Guid UserId { get; set; }

      /// <summary>
      /// Gets or sets the use date.
      /// </summary>
      /// <value>
      /// The use date.
      /// </value>
      public DateTime UseDate { get; set; }
      #endregion
   }
}
