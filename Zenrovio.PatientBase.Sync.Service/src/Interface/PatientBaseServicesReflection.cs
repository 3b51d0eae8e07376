#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Zenrovio.PatientBase.Sync.Service.Interface {

  /// <summary>Holder for reflection information generated from PatientBaseServices.proto</summary>
  public static class PatientBaseServicesReflection {

    #region Descriptor
    /// <summary>File descriptor for PatientBaseServices.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the field that the static constructor fills. The C# runtime runs a static
      // constructor before any static member is first used, so this getter cannot see the field
      // before it is assigned. If the constructor threw, each later access to this type throws
      // TypeInitializationException instead of returning null. Callers can therefore treat a
      // returned value as fully built, with every message and enum already tied to its CLR type
      // and parser.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned in exactly one place in the shown code: the static constructor, which the runtime
    /// runs once per application domain under its own lock. Because there is no other writer, every
    /// read through Descriptor gets the same instance. Code that compares descriptors by reference,
    /// or caches lookups taken from it, can rely on that. Making this field settable elsewhere
    /// would break that guarantee.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs two steps that depend on each other in this order: first decode the text into bytes,
    /// then build the descriptor from those bytes. A failure in either step, such as malformed
    /// base64 or bytes the library cannot parse as a descriptor, surfaces as a
    /// TypeInitializationException. After that, the whole class is unusable for the rest of the
    /// process, with no retry. Any change to the schema text must stay consistent with the CLR type
    /// lists in the second step, or the second step can fail at start-up.
    /// </summary>
    static PatientBaseServicesReflection() {
      // string.Concat joins the quoted pieces into one continuous base64 text before decoding. The
      // split into pieces exists only to keep source lines short and carries no meaning. Where one
      // piece ends and the next begins does not matter, since concatenation restores the original
      // sequence exactly. Convert.FromBase64String then yields the raw serialized descriptor
      // bytes. Editing, dropping or reordering any piece changes those bytes, and usually makes
      // them invalid or out of step with the types registered below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChlQYXRpZW50QmFzZVNlcnZpY2VzLnByb3RvIgoKCE5vUGFyYW1zIgoKCE5v",
            "UmV0dXJuIhwKCkJvb2xSZXR1cm4SDgoGcmVzdWx0GAEgASgIIhoKCEludFBh",
            "cmFtEg4KBmludFZhbBgBIAEoBSIbCglJbnRSZXR1cm4SDgoGcmVzdWx0GAEg",
            "ASgFIh0KC1N0cmluZ1BhcmFtEg4KBnN0clZhbBgBIAEoCSIeCgxTdHJpbmdS",
            "ZXR1cm4SDgoGcmVzdWx0GAEgASgJIh0KC0J5dGVzUmV0dXJuEg4KBnJlc3Vs",
            "dBgBIAEoDCJUCgpTeW5jUGFyYW1zEhgKEGNvbm5lY3Rpb25TdHJpbmcYASAB",
            "KAkSFQoNY29tcGFueUlkR3VpZBgCIAEoCRIVCg1tYWNoaW5lSWRHdWlkGAMg",
            "ASgJIlMKGkNoZWNrVXNlckNyZWRlbnRpYWxzUGFyYW1zEhEKCWNvbXBhbnlJ",
            "ZBgBIAEoCRIQCgh1c2VybmFtZRgCIAEoCRIQCghwYXNzd29yZBgDIAEoCSJu",
            "Cg5WYWxpZGF0aW9uRGF0YRIVCg1Db21wYW55SWRHdWlkGAEgASgJEhUKDU1h",
            "Y2hpbmVJZEd1aWQYAiABKAkSFQoNRW5jcnlwdGlvbktleRgDIAEoCRIXCg9E",
            "YXRhYmFzZVZlcnNpb24YBCABKAkiUQoNS2V5VmFsaWRhdGlvbhIhCgZSZXN1",
            "bHQYASABKA4yES5WYWxpZGF0aW9uUmVzdWx0Eh0KBERhdGEYAiABKAsyDy5W",
            "YWxpZGF0aW9uRGF0YSJfChhWYWxpZGF0ZU1hY2hpbmVLZXlQYXJhbXMSEQoJ",
            "Y29tcGFueUlkGAEgASgJEhIKCm1hY2hpbmVLZXkYAiABKAkSHAoUbG9jYWxE",
            "YXRhYmFzZVZlcnNpb24YAyABKAkiSQoWR2V0VXNlckNvbmZsaWN0c1BhcmFt",
            "cxIVCg1jb21wYW55SWRHdWlkGAEgASgJEhgKEGNvbm5lY3Rpb25TdHJpbmcY",
            "AiABKAkiOwoWR2V0VXNlckNvbmZsaWN0c1JldHVybhIhCgZWYWx1ZXMYASAD",
            "KAsyES5Db25mbGljdFVzZXJEYXRhIpECChBDb25mbGljdFVzZXJEYXRhEg4K",
            "BklkR3VpZBgBIAEoCRIVCg1Db21wYW55SWRHdWlkGAIgASgJEhAKCFVzZXJu",
            "YW1lGAMgASgJEhAKCFBhc3N3b3JkGAQgASgJEhEKCUZpcnN0TmFtZRgFIAEo",
            "CRIQCghMYXN0TmFtZRgGIAEoCRIMCgRSb2xlGAcgASgFEg4KBkFjdGl2ZRgI",
            "IAEoCBIUCgxSZW1vdGVJZEd1aWQYCSABKAkSIwoMQ29uZmxpY3RUeXBlGAog",
            "ASgOMg0uQ29uZmxpY3RUeXBlEh8KClVzZXJTb3VyY2UYCyABKA4yCy5Vc2Vy",
            "U291cmNlEhMKC05ld1VzZXJuYW1lGAwgASgJIr4CChBTeW5jUHJvZ3Jlc3NJ",
            "dGVtEh8KCFByb2dyZXNzGAEgASgOMg0uU3luY1Byb2dyZXNzEhIKCklzQ29t",
            "cGxldGUYAiABKAgSEgoKSW5Qcm9ncmVzcxgDIAEoCBIPCgdNZXNzYWdlGAQg",
            "ASgJEhEKCUJhdGNoU2l6ZRgFIAEoBRIeChZMb2NhbEJhdGNoU3Bvb2xlZENv",
            "dW50GAYgASgFEh4KFkxvY2FsQmF0Y2hBcHBsaWVkQ291bnQYByABKAUSHwoX",
            "UmVtb3RlQmF0Y2hTcG9vbGVkQ291bnQYCCABKAUSHwoXUmVtb3RlQmF0Y2hB",
            "cHBsaWVkQ291bnQYCSABKAUSIQoZUmVtb3RlQ2hhbmdlc0FwcGxpZWRDb3Vu",
            "dBgKIAEoBRIYChBMYXN0TW9kaWZpZWREYXRlGAsgASgDIjcKElN5bmNQcm9n",
            "cmVzc1JldHVybhIhCgZWYWx1ZXMYASADKAsyES5TeW5jUHJvZ3Jlc3NJdGVt",
            "ImYKFUFkZFN5bmNQcm9ncmVzc1BhcmFtcxIYChBjb25uZWN0aW9uU3RyaW5n",
            "GAEgASgJEh8KCHByb2dyZXNzGAIgASgOMg0uU3luY1Byb2dyZXNzEhIKCmlz",
            "Q29tcGxldGUYAyABKAgiOQoOVXNlck5hbWVQYXJhbXMSFQoNY29tcGFueUlk",
            "R3VpZBgBIAEoCRIQCgh1c2VybmFtZRgCIAEoCSI7ChdEYk5hbWVBbmRMb2Nh",
            "dGlvblBhcmFtcxIMCgRuYW1lGAEgASgJEhIKCmRiTG9jYXRpb24YAiABKAki",
            "UwoURGF0YWJhc2VTZXR0aW5nc0luZm8SEgoKRGJMb2NhdGlvbhgBIAEoCRIM",
            "CgROYW1lGAIgASgJEhkKBlN0YXR1cxgDIAEoDjIJLkRiU3RhdHVzIjsKEkdl",
            "dERhdGFiYXNlc1JldHVybhIlCgZWYWx1ZXMYASADKAsyFS5EYXRhYmFzZVNl",
            "dHRpbmdzSW5mbyI7ChNEZWNyeXB0U3RyaW5nUGFyYW1zEg0KBWlucHV0GAEg",
            "ASgJEhUKDWVuY3J5cHRpb25LZXkYAiABKAwiSQoNRW5jcnlwdFBhcmFtcxIR",
            "CglwbGFpblRleHQYASABKAkSCwoDa2V5GAIgASgMEgoKAml2GAMgASgMEgwK",
            "BHNhbHQYBCABKAwiTgoNRGVjcnlwdFBhcmFtcxIWCg5lbmNyeXB0ZWRCeXRl",
            "cxgBIAEoDBILCgNrZXkYAiABKAwSCgoCaXYYAyABKAwSDAoEc2FsdBgEIAEo",
            "DCpNChBWYWxpZGF0aW9uUmVzdWx0EgsKB1N1Y2Nlc3MQABIPCgtLZXlOb3RG",
            "b3VuZBABEgsKB0tleVVzZWQQAhIOCgpLZXlFeHBpcmVkEAMqWgoMQ29uZmxp",
            "Y3RUeXBlEggKBE5vbmUQABIUChBOb25lUHJlc2VydmVSb2xlEAESDAoIUGFz",
            "c3dvcmQQAhIJCgVBZG1pbhADEhEKDVBhc3N3b3JkQWRtaW4QBCoiCgpVc2Vy",
            "U291cmNlEgkKBUNsb3VkEAASCQoFTG9jYWwQASqYAQoMU3luY1Byb2dyZXNz",
            "Eg4KClN5bmNGYWlsZWQQABIQCgxJbml0aWFsaXppbmcQARIPCgtEb3dubG9h",
            "ZGluZxACEg0KCVVwbG9hZGluZxADEhQKEENvcHlpbmdDbG91ZERhdGEQBBIU",
            "ChBNZXJnaW5nTG9jYWxEYXRhEAUSDAoIQ29tcGxldGUQBhIMCghDYW5jZWxl",
            "ZBAHKp0BCgpTeW5jU3RhdHVzEg8KC1Vuc3BlY2lmaWVkEAASFQoRU3luY1N0",
            "YXR1c1N1Y2Nlc3MQARITCg9TeW5jU3RhdHVzRXJyb3IQAhIQCgxEaXNjb25u",
            "ZWN0ZWQQBBIfChtWZXJzaW9uSW5jb21wYXRpYmlsaXR5TWFqb3IQCBIfChtW",
            "ZXJzaW9uSW5jb21wYXRpYmlsaXR5TWlub3IQECpRCghEYlN0YXR1cxILCgdV",
            "bmtub3duEAASCgoGQWN0aXZlEAESDAoISW5hY3RpdmUQAhIHCgNVc2UQAxIK",
            "CgZDcmVhdGUQBBIJCgVFcnJvchAFMqUGChpQYXRpZW50QmFzZVN5bmNTZXJ2",
            "aWNlR3JwYxIfCgdTeW5jTm93EgkuTm9QYXJhbXMaCS5Ob1JldHVybhIqChJT",
            "eW5jTm93VXNpbmdIZWxwZXISCS5Ob1BhcmFtcxoJLk5vUmV0dXJuEicKDURv",
            "SW5pdGlhbFN5bmMSCy5TeW5jUGFyYW1zGgkuTm9SZXR1cm4SIwoJUHJvdmlz",
            "aW9uEgsuU3luY1BhcmFtcxoJLk5vUmV0dXJuEiIKCkNhbmNlbFN5bmMSCS5O",
            "b1BhcmFtcxoJLk5vUmV0dXJuEj8KElZhbGlkYXRlTWFjaGluZUtleRIZLlZh",
            "bGlkYXRlTWFjaGluZUtleVBhcmFtcxoOLktleVZhbGlkYXRpb24SNgoaR2V0",
            "SW5pdGlhbERvd25sb2FkUm93Q291bnQSDC5TdHJpbmdQYXJhbRoKLkludFJl",
            "dHVybhIpChFSZXNldFN5bmNTZXR0aW5ncxIJLk5vUGFyYW1zGgkuTm9SZXR1",
            "cm4SRAoQR2V0VXNlckNvbmZsaWN0cxIXLkdldFVzZXJDb25mbGljdHNQYXJh",
            "bXMaFy5HZXRVc2VyQ29uZmxpY3RzUmV0dXJuEjQKD0dldFN5bmNQcm9ncmVz",
            "cxIMLlN0cmluZ1BhcmFtGhMuU3luY1Byb2dyZXNzUmV0dXJuEjQKD0FkZFN5",
            "bmNQcm9ncmVzcxIWLkFkZFN5bmNQcm9ncmVzc1BhcmFtcxoJLk5vUmV0dXJu",
            "EjMKE0lzVXNlcm5hbWVBdmFpbGFibGUSDy5Vc2VyTmFtZVBhcmFtcxoLLkJv",
            "b2xSZXR1cm4SLwoVQWNjZXB0Q2xvdWRJbnZpdGF0aW9uEgsuU3luY1BhcmFt",
            "cxoJLk5vUmV0dXJuEioKDkdldEVudmlyb25tZW50EgkuTm9QYXJhbXMaDS5T",
            "dHJpbmdSZXR1cm4SQgoUQ2hlY2tVc2VyQ3JlZGVudGlhbHMSGy5DaGVja1Vz",
            "ZXJDcmVkZW50aWFsc1BhcmFtcxoLLkJvb2xSZXR1cm4iABIcCgRQaW5nEgku",
            "Tm9QYXJhbXMaCS5Ob1JldHVybjK1CwocUGF0aWVudEJhc2VDb25maWdTZXJ2",
            "aWNlR3JwYxIoCg9HZXRTeW5jSW50ZXJ2YWwSCS5Ob1BhcmFtcxoKLkludFJl",
            "dHVybhInCg9TZXRTeW5jSW50ZXJ2YWwSCS5JbnRQYXJhbRoJLk5vUmV0dXJu",
            "EisKEEFjdGl2YXRlRGF0YWJhc2USDC5TdHJpbmdQYXJhbRoJLk5vUmV0dXJu",
            "EjEKFUdldEFjdGl2ZURhdGFiYXNlTmFtZRIJLk5vUGFyYW1zGg0uU3RyaW5n",
            "UmV0dXJuEisKEEFkZERhdGFiYXNlRW50cnkSDC5TdHJpbmdQYXJhbRoJLk5v",
            "UmV0dXJuEjIKFkdldFN5bmNBY2NvdW50VXNlcm5hbWUSCS5Ob1BhcmFtcxoN",
            "LlN0cmluZ1JldHVybhIyChZHZXRTeW5jQWNjb3VudFBhc3N3b3JkEgkuTm9Q",
            "YXJhbXMaDS5TdHJpbmdSZXR1cm4SLgoSR2V0QWNjb3VudFVzZXJuYW1lEgku",
            "Tm9QYXJhbXMaDS5TdHJpbmdSZXR1cm4SLgoSR2V0QWNjb3VudFBhc3N3b3Jk",
            "EgkuTm9QYXJhbXMaDS5TdHJpbmdSZXR1cm4SNAoYR2V0U3FsU2VydmVySW5z",
            "dGFuY2VOYW1lEgkuTm9QYXJhbXMaDS5TdHJpbmdSZXR1cm4SMwoXR2V0QmFz",
            "ZUNvbm5lY3Rpb25TdHJpbmcSCS5Ob1BhcmFtcxoNLlN0cmluZ1JldHVybhJA",
            "CiFTdHJpcFBhc3N3b3JkRnJvbUNvbm5lY3Rpb25TdHJpbmcSDC5TdHJpbmdQ",
            "YXJhbRoNLlN0cmluZ1JldHVybhIzChdHZXRBZG1pbkFjY291bnRVc2VybmFt",
            "ZRIJLk5vUGFyYW1zGg0uU3RyaW5nUmV0dXJuEjMKF0dldEFkbWluQWNjb3Vu",
            "dFBhc3N3b3JkEgkuTm9QYXJhbXMaDS5TdHJpbmdSZXR1cm4SOQodR2V0UGF0",
            "aWVudEJhc2VEYXRhRmlsZXNGb2xkZXISCS5Ob1BhcmFtcxoNLlN0cmluZ1Jl",
            "dHVybhI6ChNSZW1vdmVEYXRhYmFzZUVudHJ5EhguRGJOYW1lQW5kTG9jYXRp",
            "b25QYXJhbXMaCS5Ob1JldHVybhI3Ch9SZW1vdmVDcmVhdGVTdGF0dXNEYXRh",
            "YmFzZUVudHJ5EgkuTm9QYXJhbXMaCS5Ob1JldHVybhIwChhSZW1vdmVBbGxE",
            "YXRhYmFzZUVudHJpZXMSCS5Ob1BhcmFtcxoJLk5vUmV0dXJuEjYKGkdldFBh",
            "dGllbnRCYXNlQ29uZmlnRm9sZGVyEgkuTm9QYXJhbXMaDS5TdHJpbmdSZXR1",
            "cm4SLgoMR2V0RGF0YWJhc2VzEgkuTm9QYXJhbXMaEy5HZXREYXRhYmFzZXNS",
            "ZXR1cm4SOAoWR2V0RGF0YWJhc2VzSW5Mb2NhdGlvbhIJLk5vUGFyYW1zGhMu",
            "R2V0RGF0YWJhc2VzUmV0dXJuEjIKGUdldERhdGFiYXNlQ29tbWFuZFRpbWVv",
            "dXQSCS5Ob1BhcmFtcxoKLkludFJldHVybhIwChRHZXRTYUFjY291bnRVc2Vy",
            "bmFtZRIJLk5vUGFyYW1zGg0uU3RyaW5nUmV0dXJuEjAKFEdldFNhQWNjb3Vu",
            "dFBhc3N3b3JkEgkuTm9QYXJhbXMaDS5TdHJpbmdSZXR1cm4SQgobQWRkRW50",
            "cnlGb3JFeGlzdGluZ0RhdGFiYXNlEhguRGJOYW1lQW5kTG9jYXRpb25QYXJh",
            "bXMaCS5Ob1JldHVybhJHCitHZXRQYXRpZW50QmFzZURhdGFGb2xkZXJGb3JN",
            "YXRjaGluZ1NldHRpbmdzEgkuTm9QYXJhbXMaDS5TdHJpbmdSZXR1cm4SLQoS",
            "TWFya0RhdGFiYXNlRm9yVXNlEgwuU3RyaW5nUGFyYW0aCS5Ob1JldHVybjKE",
            "AwoeUGF0aWVudEJhc2VTZWN1cml0eVNlcnZpY2VHcnBjEj4KF0RlY3J5cHRG",
            "cm9tQmFzZTY0U3RyaW5nEhQuRGVjcnlwdFN0cmluZ1BhcmFtcxoNLlN0cmlu",
            "Z1JldHVybhInCgdFbmNyeXB0Eg4uRW5jcnlwdFBhcmFtcxoMLkJ5dGVzUmV0",
            "dXJuEigKB0RlY3J5cHQSDi5EZWNyeXB0UGFyYW1zGg0uU3RyaW5nUmV0dXJu",
            "EjMKGEdlbmVyYXRlQWVzRW5jcnlwdGlvbktleRIJLkludFBhcmFtGgwuQnl0",
            "ZXNSZXR1cm4SMAoVR2VuZXJhdGVBZXNJbml0VmVjdG9yEgkuTm9QYXJhbXMa",
            "DC5CeXRlc1JldHVybhIrCgxIYXNoUGFzc3dvcmQSDC5TdHJpbmdQYXJhbRoN",
            "LlN0cmluZ1JldHVybhI7Ch9TaW1wbGVSYW5kb21QYXNzcGhyYXNlR2VuZXJh",
            "dG9yEgkuSW50UGFyYW0aDS5TdHJpbmdSZXR1cm5CLaoCKlN0YXJrZXkuUGF0",
            "aWVudEJhc2UuU3luYy5TZXJ2aWNlLkludGVyZmFjZWIGcHJvdG8z"));
      // The arguments are: the decoded bytes; an empty dependency array, so the schema imports no
      // other descriptor files; and one GeneratedClrTypeInfo. That object holds the six enum
      // types, null for file-level extensions, and 26 message entries. The library pairs these
      // arrays with the schema's enums and messages by position, so their order must match the
      // order in the bytes. Each message entry gives the class, its static Parser, and the C#
      // property name for each field in field order. For example, SyncParams lists
      // ConnectionString, CompanyIdGuid and MachineIdGuid. NoParams and NoReturn pass null there.
      // The four trailing nulls on every entry mean no oneofs, extensions, nested enums or nested
      // messages.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.ValidationResult), typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.ConflictType), typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.UserSource), typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgress), typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncStatus), typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.DbStatus), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams), global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn), global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn), global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn.Parser, new[]{ "Result" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam), global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam.Parser, new[]{ "IntVal" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn), global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn.Parser, new[]{ "Result" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam), global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam.Parser, new[]{ "StrVal" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn), global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn.Parser, new[]{ "Result" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn), global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn.Parser, new[]{ "Result" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams), global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams.Parser, new[]{ "ConnectionString", "CompanyIdGuid", "MachineIdGuid" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams), global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams.Parser, new[]{ "CompanyId", "Username", "Password" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.ValidationData), global::Zenrovio.PatientBase.Sync.Service.Interface.ValidationData.Parser, new[]{ "CompanyIdGuid", "MachineIdGuid", "EncryptionKey", "DatabaseVersion" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation), global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation.Parser, new[]{ "Result", "Data" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams), global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams.Parser, new[]{ "CompanyId", "MachineKey", "LocalDatabaseVersion" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams), global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams.Parser, new[]{ "CompanyIdGuid", "ConnectionString" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn), global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn.Parser, new[]{ "Values" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.ConflictUserData), global::Zenrovio.PatientBase.Sync.Service.Interface.ConflictUserData.Parser, new[]{ "IdGuid", "CompanyIdGuid", "Username", "Password", "FirstName", "LastName", "Role", "Active", "RemoteIdGuid", "ConflictType", "UserSource", "NewUsername" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressItem), global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressItem.Parser, new[]{ "Progress", "IsComplete", "InProgress", "Message", "BatchSize", "LocalBatchSpooledCount", "LocalBatchAppliedCount", "RemoteBatchSpooledCount", "RemoteBatchAppliedCount", "RemoteChangesAppliedCount", "LastModifiedDate" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn), global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn.Parser, new[]{ "Values" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams), global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams.Parser, new[]{ "ConnectionString", "Progress", "IsComplete" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams), global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams.Parser, new[]{ "CompanyIdGuid", "Username" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams), global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams.Parser, new[]{ "Name", "DbLocation" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.DatabaseSettingsInfo), global::Zenrovio.PatientBase.Sync.Service.Interface.DatabaseSettingsInfo.Parser, new[]{ "DbLocation", "Name", "Status" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn), global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn.Parser, new[]{ "Values" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams), global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams.Parser, new[]{ "Input", "EncryptionKey" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams), global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams.Parser, new[]{ "PlainText", "Key", "Iv", "Salt" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams), global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams.Parser, new[]{ "EncryptedBytes", "Key", "Iv", "Salt" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
