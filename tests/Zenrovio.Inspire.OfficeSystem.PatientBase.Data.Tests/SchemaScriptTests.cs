using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Tests
{
    /// <summary>
    /// SQL Server does not run here: the schema that Zenrovio.Inspire.OfficeSystem.PatientBase.Data ships is parsed as T-SQL and held against the
    /// stored procedure calls in the sources of Zenrovio.Inspire.OfficeSystem.PatientBase.Data, Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import (import), Zenrovio.PatientBase.Sync.ConflictResolution (conflict resolvers) and Zenrovio.PatientBase.Sync.Data's
    /// local sync provider.
    /// </summary>
    public class SchemaScriptTests
    {
        private class CallSite
        {
            public string Procedure;
            public HashSet<string> Parameters;
            public string File;
        }

        private static readonly Regex ProcedureLiteral = new Regex("\"(?:EXEC )?(usp_\\w+)\"");
        private static readonly Regex ParameterName = new Regex("ParameterName\\s*=\\s*\"(\\w+)\"|new SqlParameter\\(\\s*\"(\\w+)\"");

        // The script as PatientBaseSqlServer finds it: the resource in the Zenrovio.Inspire.OfficeSystem.PatientBase.Data assembly. SQL Server
        // 2012's grammar, the oldest that the script's THROW needs.
        private static TSqlScript Script(out IList<ParseError> errors)
        {
            using (var stream = typeof(PatientBaseSqlServer).Assembly.GetManifestResourceStream("Zenrovio.Inspire.OfficeSystem.PatientBase.Data.PatientBaseSchema.sql"))
            using (var reader = new StreamReader(stream))
            {
                return (TSqlScript)new TSql110Parser(true).Parse(reader, out errors);
            }
        }

        private static string RepositoryRoot()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "Zenrovio.Inspire.OfficeSystem.PatientBase.Data")))
            {
                folder = folder.Parent;
            }
            return folder.FullName;
        }

        /// <summary>
        /// Each quoted procedure name in a file takes the parameter names written before it (since the
        /// previous call); in a file that calls one procedure only, all of the file's parameter names.
        /// </summary>
        private static List<CallSite> CallSites()
        {
            string root = RepositoryRoot();
            var files = Directory.GetFiles(Path.Combine(root, "Zenrovio.Inspire.OfficeSystem.PatientBase.Data", "src"), "*.cs", SearchOption.AllDirectories)
                .Concat(Directory.GetFiles(Path.Combine(root, "Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import", "src"), "*.cs"))
                .Concat(Directory.GetFiles(Path.Combine(root, "Zenrovio.PatientBase.Sync.ConflictResolution", "src"), "*.cs"))
                .Concat(new[] { Path.Combine(root, "Zenrovio.PatientBase.Sync.Data", "src", "SqlLocalSyncDataProvider.cs") });

            var sites = new List<CallSite>();
            foreach (string file in files)
            {
                string text = File.ReadAllText(file);
                var calls = ProcedureLiteral.Matches(text).Cast<Match>().ToList();
                bool oneProcedure = calls.Select(c => c.Groups[1].Value).Distinct().Count() == 1;
                int start = 0;
                foreach (Match call in calls)
                {
                    string scope = oneProcedure ? text : text.Substring(start, call.Index - start);
                    sites.Add(new CallSite
                    {
                        Procedure = call.Groups[1].Value,
                        Parameters = new HashSet<string>(ParameterName.Matches(scope).Cast<Match>()
                            .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)),
                        File = Path.GetFileName(file)
                    });
                    start = call.Index + call.Length;
                }
            }
            return sites;
        }

        [Fact]
        public void EveryCalledProcedureIsCreatedWithTheParametersItsCallersPass()
        {
            IList<ParseError> errors;
            var procedures = Script(out errors).Batches.SelectMany(b => b.Statements).OfType<CreateProcedureStatement>()
                .ToDictionary(p => p.ProcedureReference.Name.BaseIdentifier.Value, StringComparer.Ordinal);
            Assert.Empty(errors.Select(e => e.Line + ": " + e.Message));

            var sites = CallSites();
            Assert.True(sites.Select(s => s.Procedure).Distinct().Count() >= 68, "the callers were not found");

            var problems = new List<string>();
            foreach (CallSite site in sites)
            {
                CreateProcedureStatement procedure;
                if (!procedures.TryGetValue(site.Procedure, out procedure))
                {
                    problems.Add(site.File + ": " + site.Procedure + " is not created");
                    continue;
                }

                var declared = procedure.Parameters.ToDictionary(p => p.VariableName.Value.TrimStart('@'), StringComparer.Ordinal);
                problems.AddRange(site.Parameters.Where(p => !declared.ContainsKey(p))
                    .Select(p => site.File + ": " + site.Procedure + " has no @" + p));
                // A parameter that a call leaves out needs a default.
                problems.AddRange(declared.Where(d => d.Value.Value == null && d.Value.Modifier != ParameterModifier.Output && !site.Parameters.Contains(d.Key))
                    .Select(d => site.File + ": " + site.Procedure + " is called without @" + d.Key));
            }
            Assert.True(problems.Count == 0, string.Join(Environment.NewLine, problems));
        }

        private class TablesAndIndexes : TSqlFragmentVisitor
        {
            public readonly List<string> Names = new List<string>();

            public override void ExplicitVisit(CreateTableStatement node)
            {
                Names.Add(node.SchemaObjectName.BaseIdentifier.Value);
                base.ExplicitVisit(node);
            }

            public override void ExplicitVisit(CreateIndexStatement node)
            {
                Names.Add(node.OnName.BaseIdentifier.Value + "." + node.Name.Value);
                base.ExplicitVisit(node);
            }
        }

        [Fact]
        public void ScriptMakesTheTablesAndIndexesThatTheRawQueriesAndResolversName()
        {
            IList<ParseError> errors;
            var made = new TablesAndIndexes();
            Script(out errors).Accept(made);

            // The database listing reads DatabaseSettings and Machine directly; the sync scope takes
            // six tables; the resolvers know a clash by the unique index name in the error text.
            Assert.Subset(new HashSet<string>(made.Names), new HashSet<string>
            {
                "DatabaseSettings", "Machine", "Users", "Clients", "FittingPreferences", "FittingAction", "ClientsRecent",
                "Users.IDX_Username", "ClientsRecent.IX_ClientInUse_U1", "FittingPreferences.IDX_FittingPreferencesCompanyUserModuleID"
            });
        }
    }
}
