/*
 * Tests how the sync conflict factory picks a resolver from the table name and which action each
 * resolver returns. One builder makes a one-row table with an ID, a username and a last-modified
 * time, and another pairs a local and a remote row as an update-update conflict in event
 * arguments. Each test calls CreateResolver on those arguments and Resolve on the resolver it
 * returns, then checks the ApplyAction and the Failed flag.
 */
using System;
using System.Data;
using Microsoft.Synchronization.Data;
using Zenrovio.PatientBase.Sync.ConflictResolution;
using Xunit;

namespace Zenrovio.PatientBase.Sync.ConflictResolution.Tests
{
    public class ConflictResolverTests
    {
        /// <summary>
        /// Every row shares this ID, so local and remote rows are the same record and the renamed
        /// username can be predicted.
        /// </summary>
        private static readonly Guid UserId = Guid.NewGuid();

        // One edited row of a table, as the provider hands it to the conflict handler.
        private static DataTable Row(string table, string username, DateTime lastModified)
        {
            var data = new DataTable(table);
            data.Columns.Add("ID", typeof(Guid));
            data.Columns.Add("Username", typeof(string));
            data.Columns.Add("LastModifiedDate", typeof(DateTime));
            data.Rows.Add(UserId, username, lastModified);
            return data;
        }

        private static DbApplyChangeFailedEventArgs Edits(string table, DateTime local, DateTime remote)
        {
            var conflict = new DbSyncConflict(DbConflictType.LocalUpdateRemoteUpdate, Row(table, "local", local), Row(table, "remote", remote));
            return new DbApplyChangeFailedEventArgs(conflict, new DbSyncContext(), null, null, null);
        }

        /// <summary>
        /// Each case moves the local and remote edit times by whole minutes from this base time.
        /// </summary>
        private static readonly DateTime Ten = new DateTime(2024, 3, 1, 10, 0, 0);

        [Theory]
        [InlineData(0, 5, ApplyAction.RetryWithForceWrite)] // remote edited later: the remote row is forced over the local one
        [InlineData(5, 0, ApplyAction.Continue)]            // local edited later: the local row stays
        [InlineData(0, 0, ApplyAction.Continue)]            // same time: the local row stays
        public void TheLaterOfTwoEditsWins(int localMinutes, int remoteMinutes, ApplyAction expected)
        {
            // Patients has no resolver of its own, so the factory falls back to the generic one,
            // as the type check confirms.
            var resolver = CrFactory.CreateResolver(Edits("Patients", Ten.AddMinutes(localMinutes), Ten.AddMinutes(remoteMinutes)));

            var result = resolver.Resolve();

            Assert.IsType<GenericConflictResolver>(resolver);
            Assert.Equal(expected, result.Action);
            // Both choices count as successes: Failed stays false whether the local or the remote
            // row wins.
            Assert.False(result.Failed);
        }

        [Fact]
        public void TablesWithTheirOwnRuleLetTheRemoteEditWin()
        {
            // The local edit is the later one, yet these tables always take the remote row.
            Assert.Equal(ApplyAction.RetryWithForceWrite, CrFactory.CreateResolver(Edits("FittingPreferences", Ten.AddMinutes(5), Ten)).Resolve().Action);
            Assert.Equal(ApplyAction.RetryWithForceWrite, CrFactory.CreateResolver(Edits("Machine", Ten.AddMinutes(5), Ten)).Resolve().Action);
            // Users and ClientsRecent keep the later edit.
            Assert.Equal(ApplyAction.Continue, CrFactory.CreateResolver(Edits("Users", Ten.AddMinutes(5), Ten)).Resolve().Action);
            Assert.Equal(ApplyAction.Continue, CrFactory.CreateResolver(Edits("ClientsRecent", Ten.AddMinutes(5), Ten)).Resolve().Action);
        }

        [Fact]
        public void TheTableNameComesFromTheRemoteRowElseTheLocalRow()
        {
            var onlyLocal = new DbSyncConflict(DbConflictType.LocalUpdateRemoteUpdate, Row("Machine", "local", Ten), null);
            // With no remote row the table name is read from the local one, so Machine still gets
            // its own resolver.
            Assert.IsType<MachineConflictResolver>(CrFactory.CreateResolver(new DbApplyChangeFailedEventArgs(onlyLocal, null, null, null, null)));

            var noRows = new DbSyncConflict(DbConflictType.LocalUpdateRemoteUpdate, null, null);
            // With neither row there is no table name, and the factory returns null instead of
            // throwing.
            Assert.Null(CrFactory.CreateResolver(new DbApplyChangeFailedEventArgs(noRows, null, null, null, null)));
        }

        [Fact]
        public void ADuplicateUsernameIsRenamedAndRetriedOtherErrorsWaitForTheNextSync()
        {
            var remote = Row("Users", "admin", Ten);
            // The context's DataSet holds a copy of the remote row, and the rename is made in that
            // table, where the assertion reads it.
            var context = new DbSyncContext { DataSet = new DataSet() };
            context.DataSet.Tables.Add(remote.Copy());
            var clash = new DbSyncConflict(DbConflictType.ErrorsOccurred, Row("Users", "admin", Ten), remote);

            // Only the exception text differs from the second call, so the message naming the
            // unique username index is what leads to the rename.
            var renamed = CrFactory.CreateResolver(new DbApplyChangeFailedEventArgs(clash, context, new Exception("Cannot insert duplicate key row with unique index 'IDX_Username'."), null, null)).Resolve();

            Assert.Equal(ApplyAction.RetryApplyingRow, renamed.Action);
            Assert.False(renamed.Failed);
            // The new username is the old one followed by the row's ID, here "admin" plus UserId.
            Assert.Equal("admin" + UserId, context.DataSet.Tables["Users"].Rows[0]["Username"]);

            var other = CrFactory.CreateResolver(new DbApplyChangeFailedEventArgs(clash, context, new Exception("Timeout expired."), null, null)).Resolve();
            // Any other message on the same clash defers the row to the next sync and marks the
            // result failed.
            Assert.Equal(ApplyAction.RetryNextSync, other.Action);
            Assert.True(other.Failed);

            var generic = CrFactory.CreateResolver(new DbApplyChangeFailedEventArgs(
                new DbSyncConflict(DbConflictType.ErrorsOccurred, null, Row("Patients", "x", Ten)), null, new Exception("FK"), null, null)).Resolve();
            // A Patients error reaches the generic resolver, which also defers the row and reports
            // failure.
            Assert.Equal(ApplyAction.RetryNextSync, generic.Action);
            Assert.True(generic.Failed);
        }
    }
}
