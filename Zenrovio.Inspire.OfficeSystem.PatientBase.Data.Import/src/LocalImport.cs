using Zenrovio.Framework.Logging;
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
   /// <summary>
   /// Import into the local database. Every record is attributed to the user who runs the import.
   /// </summary>
   public class LocalImport : ImportEngine
   {
      /// <summary>
      /// The default is a random id, and RunImport replaces it with the caller's user id.
      /// </summary>
      private Guid _userId = Guid.NewGuid();

      #region IImportEngine Members
      /// <summary>
      /// Runs the import.
      /// </summary>
      /// <param name="userId">The user id.</param>
      /// <exception cref="System.ArgumentException">The import data provider is null or not of the correct type.</exception>
      public override void RunImport(Guid userId)
      {
         if (Provider == null)
         {
            throw new ArgumentException("The import data provider is null or not of the correct type.");
         }
         // The user id is stored before any insert, because GetUserIdForTargetDb reads it for each
         // record.
         _userId = userId;

         if (!IsCancelled)
         {
            BasicLogManager.GetLogger(typeof(LocalImport)).Info("PB LocalImport.FetchData() Have the provider get the data for import.");
            Provider.FetchData();
         }
         if (!IsCancelled)
         {
            ImportClients();
         }
         // Optimizing is skipped after a cancel. Client failures don't skip it, since they are
         // collected and not thrown.
         if (!IsCancelled && OptimizeDatabaseAfterImport)
         {
            OptimizeDatabase();
         }
      }
      #endregion

      #region ImportEngine overrides
      /// <summary>
      /// Gets the user id for target database.
      /// </summary>
      /// <param name="sourceUserId">The source user id.</param>
      protected override Guid GetUserIdForTargetDb(Guid sourceUserId)
      {
         return _userId;
      }
      #endregion
   }
}
