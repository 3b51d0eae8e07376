/*
 * Exposes the shared PatientBaseConfig settings over gRPC. Each override reads or writes one
 * static PatientBaseConfig member and wraps the answer in an already completed Task, so nothing is
 * awaited and all work runs on the calling thread. Most reads copy values into protobuf reply
 * messages and turn null strings into empty ones, because protobuf string fields reject null.
 * Writes pass the request fields straight through and answer with the shared empty NoReturn. State
 * lives in PatientBaseConfig rather than here, so calls from different clients see each other's
 * changes. Exceptions from PatientBaseConfig are not caught and reach the client as a failed call.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using Grpc.Core;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Sync.Diagnostics;
using Zenrovio.PatientBase.Sync.Service.Interface;

namespace Zenrovio.PatientBase.Sync.Service.Host
{
	/// <summary>
	/// Has no instance fields and every method delegates to static members, so any number of
	/// instances behave the same.
	/// </summary>
	internal class PatientBaseConfigServiceGrpcImpl : PatientBaseConfigServiceGrpc.PatientBaseConfigServiceGrpcBase
	{
		/// <summary>
		/// Reused as the reply of every call that returns nothing; protobuf messages are mutable,
		/// so changing this instance would change the reply for all later calls.
		/// </summary>
		public static readonly NoReturn EmptyReturnValue = new NoReturn();
		
		public override Task<IntReturn> GetSyncInterval(NoParams request, ServerCallContext context)
		{
			// The trace is written before the setting is read, so the event is logged even if the
			// read throws.
			SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "GetSyncInterval");

			var syncInterval = PatientBaseConfig.SyncInterval;

			return Task.FromResult(new IntReturn
			{
				Result = syncInterval
			});
		}

		public override Task<NoReturn> SetSyncInterval(IntParam request, ServerCallContext context)
		{
			// The requested value is logged before it is stored. For example, IntVal 30 logs
			// "SetSyncInterval - 30" whether or not the assignment then succeeds.
			SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, $"{nameof(SetSyncInterval)} - {request.IntVal}");

			// There is no range check here, so zero or negative values go straight to the
			// PatientBaseConfig setter, and any validation is left to it.
			PatientBaseConfig.SyncInterval = request.IntVal;

			return Task.FromResult(EmptyReturnValue);
		}

		public override Task<NoReturn> ActivateDatabase(StringParam request, ServerCallContext context)
		{
			// An unset StrVal, the proto3 default, arrives as an empty string rather than null.
			PatientBaseConfig.ActivateDatabase(request.StrVal);

			return Task.FromResult(EmptyReturnValue);
		}

		public override Task<StringReturn> GetActiveDatabaseName(NoParams request, ServerCallContext context)
		{
			SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "GetActiveDatabaseName");

			var value = PatientBaseConfig.ActiveDatabaseName;

			// Protobuf string setters throw on null, so an unset active database reaches the
			// client as an empty string instead of a failed call.
			return Task.FromResult(new StringReturn
			{
				Result = value ?? string.Empty
			});
		}

		public override Task<NoReturn> AddDatabaseEntry(StringParam request, ServerCallContext context)
		{
			// Sends only a single string, unlike AddEntryForExistingDatabase, which sends a name
			// and a location.
			PatientBaseConfig.AddDatabaseEntry(request.StrVal);

			return Task.FromResult(EmptyReturnValue);
		}

		public override Task<StringReturn> GetSqlServerInstanceName(NoParams request, ServerCallContext context)
		{
			SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "GetSqlServerInstanceName");

			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.SqlServerInstanceName ?? string.Empty
			});
		}

		public override Task<StringReturn> GetAccountPassword(NoParams request, ServerCallContext context)
		{
			SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "GetAccountPassword");

			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.AccountPassword ?? string.Empty
			});
		}

		public override Task<StringReturn> GetAccountUsername(NoParams request, ServerCallContext context)
		{
			SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, "GetAccountUsername");

			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.AccountUsername ?? string.Empty
			});
		}

		public override Task<StringReturn> GetSyncAccountPassword(NoParams request, ServerCallContext context)
		{
			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.SyncAccountPassword ?? string.Empty
			});
		}

		public override Task<StringReturn> GetSyncAccountUsername(NoParams request, ServerCallContext context)
		{
			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.SyncAccountUsername ?? string.Empty
			});
		}

		public override Task<StringReturn> GetBaseConnectionString(NoParams request, ServerCallContext context)
		{
			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.BaseConnectionString
			});
		}

		public override Task<StringReturn> StripPasswordFromConnectionString(StringParam request, ServerCallContext context)
		{
			// The request string is handed over unchanged, and only the returned string is
			// null-guarded.
			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.StripPasswordFromConnectionString(request.StrVal) ?? string.Empty
			});
		}

		public override Task<StringReturn> GetAdminAccountPassword (NoParams request, ServerCallContext context)
		{
			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.AdminAccountPassword ?? string.Empty
			});
		}

		public override Task<StringReturn> GetAdminAccountUsername(NoParams request, ServerCallContext context)
		{
			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.AdminAccountUsername ?? string.Empty
			});
		}

		public override Task<StringReturn> GetPatientBaseDataFilesFolder(NoParams request, ServerCallContext context)
		{
			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.PatientBaseDataFilesFolder ?? string.Empty
			});
		}

		public override Task<NoReturn> RemoveDatabaseEntry(DbNameAndLocationParams request, ServerCallContext context)
		{
			// Name and DbLocation come from the same request, and either one arrives as an empty
			// string if the client left it unset.
			PatientBaseConfig.RemoveDatabaseEntry(request.Name, request.DbLocation);

			return Task.FromResult(EmptyReturnValue);
		}

		public override Task<NoReturn> RemoveCreateStatusDatabaseEntry(NoParams request, ServerCallContext context)
		{
			// Takes no input, so which entry is removed is decided entirely inside
			// PatientBaseConfig.
			PatientBaseConfig.RemoveCreateStatusDatabaseEntry();

			return Task.FromResult(EmptyReturnValue);
		}

		public override Task<StringReturn> GetPatientBaseConfigFolder(NoParams request, ServerCallContext context)
		{
			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.PatientBaseConfigFolder ?? string.Empty
			});
		}

		public override Task<GetDatabasesReturn> GetDatabases(NoParams request, ServerCallContext context)
		{
			// Builds one DatabaseSettingsInfo per configured entry, in enumeration order; with no
			// entries the reply carries an empty Values list rather than failing.
			var ret = new GetDatabasesReturn();

			foreach (var dbInfo in PatientBaseConfig.Databases)
			{
				// Status is cast by number between the two DbStatus enums, so their numeric values
				// must line up; a number with no name in the target enum still passes through
				// unchanged. Null name or location become empty strings for the protobuf reason
				// noted above.
				ret.Values.Add(new Interface.DatabaseSettingsInfo
				{
					DbLocation = dbInfo.DbLocation ?? string.Empty,
					Name = dbInfo.Name ?? string.Empty,
					Status = (Interface.DbStatus)dbInfo.Status
				});
			}

			return Task.FromResult(ret);
		}

		public override Task<GetDatabasesReturn> GetDatabasesInLocation(NoParams request, ServerCallContext context)
		{
			var ret = new GetDatabasesReturn();

			// Uses the same mapping as GetDatabases, but enumerates
			// PatientBaseConfig.DatabasesInLocation instead.
			foreach (var dbInfo in PatientBaseConfig.DatabasesInLocation)
			{
				ret.Values.Add(new Interface.DatabaseSettingsInfo
				{
					DbLocation = dbInfo.DbLocation ?? string.Empty,
					Name = dbInfo.Name ?? string.Empty,
					Status = (Interface.DbStatus)dbInfo.Status
				});
			}

			return Task.FromResult(ret);
		}

		public override Task<IntReturn> GetDatabaseCommandTimeout(NoParams request, ServerCallContext context)
		{
			return Task.FromResult(new IntReturn
			{
				Result = PatientBaseConfig.DatabaseCommandTimeout
			});
		}

		public override Task<StringReturn> GetSaAccountPassword(NoParams request, ServerCallContext context)
		{
			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.SaAccountPassword ?? string.Empty
			});
		}

		public override Task<StringReturn> GetSaAccountUsername(NoParams request, ServerCallContext context)
		{
			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.SaAccountUsername ?? string.Empty
			});
		}

		public override Task<NoReturn> AddEntryForExistingDatabase(DbNameAndLocationParams request, ServerCallContext context)
		{
			// Forwards the name and location pair unchanged, with the same request shape as
			// RemoveDatabaseEntry.
			PatientBaseConfig.AddEntryForExistingDatabase(request.Name, request.DbLocation);

			return Task.FromResult(EmptyReturnValue);
		}

		public override Task<StringReturn> GetPatientBaseDataFolderForMatchingSettings(NoParams request, ServerCallContext context)
		{
			return Task.FromResult(new StringReturn
			{
				Result = PatientBaseConfig.PatientBaseDataFolderForMatchingSettings ?? string.Empty
			});
		}

		public override Task<NoReturn> RemoveAllDatabaseEntries(NoParams request, ServerCallContext context)
		{
			// The reply carries no count, so a client cannot tell an already empty list from one
			// that was just cleared.
			PatientBaseConfig.RemoveAllDatabaseEntries();

			return Task.FromResult(EmptyReturnValue);
		}

		public override Task<NoReturn> MarkDatabaseForUse(StringParam request, ServerCallContext context)
		{
			PatientBaseConfig.MarkDatabaseForUse(request.StrVal);

			return Task.FromResult(EmptyReturnValue);
		}
	}
}
