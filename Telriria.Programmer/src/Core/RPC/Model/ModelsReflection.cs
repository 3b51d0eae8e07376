#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Telriria.Programmer.Core.RPC.Model {

  /// <summary>Holder for reflection information generated from models/models.proto</summary>
  internal static class ModelsReflection {
    #region Descriptor
    /// <summary>
    /// Only the static constructor assigns this field. The runtime runs that constructor before the
    /// first access to any static member, so readers never see it unassigned. If construction
    /// throws, every later access to the class throws TypeInitializationException instead of
    /// returning null.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    /// <summary>
    /// Returns the same FileDescriptor instance on every call. It is the single reflection entry
    /// point for the enum and message types listed in the constructor, so anything that looks up
    /// field or type metadata for these models comes through here.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      // The getter needs no lazy initialisation or locking. The static constructor has already
      // filled the field before this getter can run, and the runtime makes that constructor
      // thread-safe.
      get { return descriptor; }
    }
    /// <summary>
    /// Runs exactly once per application domain, under the runtime's type-initialisation lock. The
    /// order matters: the bytes must be decoded before the descriptor is built, because
    /// FromGeneratedCode parses them right away. Any exception from either step leaves the class
    /// permanently unusable for the rest of the process, because each later access rethrows
    /// TypeInitializationException. Changing the message set therefore means replacing the encoded
    /// data and the type table below together. If only one of them changes, the two may stop
    /// matching, and descriptor construction may then fail or attach the wrong CLR class to a type.
    /// </summary>
    static ModelsReflection() {
      // string.Concat joins the literals in order before decoding, so where one literal ends and
      // the next begins has no effect; only the joined text matters. Convert.FromBase64String
      // throws FormatException if the joined text has an invalid length or contains a character
      // outside the Base64 alphabet. Editing, reordering or dropping any piece therefore either
      // stops the class from loading or yields different descriptor bytes. The decoded array is
      // used only by the call below and is not kept.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNtb2RlbHMvbW9kZWxzLnByb3RvEhVBbXBsaWZvblByb2dyYW1tZXJSUEMi",
            "FAoEVVVJRBIMCgR1dWlkGAEgASgJIsUBCg1CTEVQZXJpcGhlcmFsEikKBHV1",
            "aWQYASABKAsyGy5BbXBsaWZvblByb2dyYW1tZXJSUEMuVVVJRBIMCgRuYW1l",
            "GAIgASgJEgwKBHJzc2kYAyABKAISOAoFc3RhdGUYBCABKA4yKS5BbXBsaWZv",
            "blByb2dyYW1tZXJSUEMuQkxFUGVyaXBoZXJhbFN0YXRlEjMKCHNlcnZpY2Vz",
            "GAUgAygLMiEuQW1wbGlmb25Qcm9ncmFtbWVyUlBDLkJMRVNlcnZpY2Ui+QEK",
            "CkJMRVNlcnZpY2USKQoEdXVpZBgBIAEoCzIbLkFtcGxpZm9uUHJvZ3JhbW1l",
            "clJQQy5VVUlEEjMKDnBlcmlwaGVyYWxVVUlEGAIgASgLMhsuQW1wbGlmb25Q",
            "cm9ncmFtbWVyUlBDLlVVSUQSQQoPY2hhcmFjdGVyaXN0aWNzGAMgAygLMigu",
            "QW1wbGlmb25Qcm9ncmFtbWVyUlBDLkJMRUNoYXJhY3RlcmlzdGljEjUKEGlu",
            "Y2x1ZGVkU2VydmljZXMYBCADKAsyGy5BbXBsaWZvblByb2dyYW1tZXJSUEMu",
            "VVVJRBIRCglpc1ByaW1hcnkYBSABKAgihwIKEUJMRUNoYXJhY3RlcmlzdGlj",
            "EikKBHV1aWQYASABKAsyGy5BbXBsaWZvblByb2dyYW1tZXJSUEMuVVVJRBIw",
            "CgtzZXJ2aWNlVVVJRBgCIAEoCzIbLkFtcGxpZm9uUHJvZ3JhbW1lclJQQy5V",
            "VUlEEjkKC2Rlc2NyaXB0b3JzGAMgAygLMiQuQW1wbGlmb25Qcm9ncmFtbWVy",
            "UlBDLkJMRURlc2NyaXB0b3ISNgoKcHJvcGVydGllcxgEIAMoDjIiLkFtcGxp",
            "Zm9uUHJvZ3JhbW1lclJQQy5CTEVQcm9wZXJ0eRINCgV2YWx1ZRgFIAEoDBIT",
            "Cgtpc05vdGlmeWluZxgGIAEoCCKCAQoNQkxFRGVzY3JpcHRvchIpCgR1dWlk",
            "GAEgASgLMhsuQW1wbGlmb25Qcm9ncmFtbWVyUlBDLlVVSUQSNwoSY2hhcmFj",
            "dGVyaXN0aWNVVUlEGAIgASgLMhsuQW1wbGlmb25Qcm9ncmFtbWVyUlBDLlVV",
            "SUQSDQoFdmFsdWUYAyABKAwiVQoZVXBkYXRlQ2VudHJhbFN0YXRlUmVxdWVz",
            "dBI4CghuZXdTdGF0ZRgBIAEoDjImLkFtcGxpZm9uUHJvZ3JhbW1lclJQQy5C",
            "TEVDZW50cmFsU3RhdGUidQoMRXJyb3JNZXNzYWdlEjYKCWVycm9yQ29kZRgB",
            "IAEoDjIjLkFtcGxpZm9uUHJvZ3JhbW1lclJQQy5CTEVFcnJvckNvZGUSFwoP",
            "aW50ZXJuYWxNZXNzYWdlGAIgASgJEhQKDGludGVybmFsQ29kZRgDIAEoCSIq",
            "ChVQZWVyQ29ubmVjdGlvblJlcXVlc3QSEQoJcmVzZXJ2ZWQxGAEgASgFInkK",
            "GVNjYW5Gb3JQZXJpcGhlcmFsc1JlcXVlc3QSMQoMc2VydmljZXNVVUlEGAEg",
            "AygLMhsuQW1wbGlmb25Qcm9ncmFtbWVyUlBDLlVVSUQSKQohaWdub3JlTm9u",
            "Q29ubmVjdGFibGVBZHZlcnRpc2VtZW50GAIgASgIIlEKHExvYWRQYWlyZWRQ",
            "ZXJpcGhlcmFsc1JlcXVlc3QSMQoMc2VydmljZXNVVUlEGAEgAygLMhsuQW1w",
            "bGlmb25Qcm9ncmFtbWVyUlBDLlVVSUQiYAodTG9hZFBhaXJlZFBlcmlwaGVy",
            "YWxzUmVzcG9uc2USPwoRbG9hZGVkUGVyaXBoZXJhbHMYASADKAsyJC5BbXBs",
            "aWZvblByb2dyYW1tZXJSUEMuQkxFUGVyaXBoZXJhbCKYAgobRGlzY292ZXJl",
            "ZFBlcmlwaGVyYWxNZXNzYWdlEkIKFGRpc2NvdmVyZWRQZXJpcGhlcmFsGAEg",
            "ASgLMiQuQW1wbGlmb25Qcm9ncmFtbWVyUlBDLkJMRVBlcmlwaGVyYWwSZAoR",
            "YWR2ZXJ0aXNlbWVudERhdGEYAiADKAsySS5BbXBsaWZvblByb2dyYW1tZXJS",
            "UEMuRGlzY292ZXJlZFBlcmlwaGVyYWxNZXNzYWdlLkFkdmVydGlzZW1lbnRE",
            "YXRhRW50cnkSFQoNaXNDb25uZWN0YWJsZRgDIAEoCBo4ChZBZHZlcnRpc2Vt",
            "ZW50RGF0YUVudHJ5EgsKA2tleRgBIAEoCRINCgV2YWx1ZRgCIAEoDDoCOAEi",
            "gQEKF0Rpc2NvdmVyU2VydmljZXNSZXF1ZXN0EjMKDnBlcmlwaGVyYWxVVUlE",
            "GAEgASgLMhsuQW1wbGlmb25Qcm9ncmFtbWVyUlBDLlVVSUQSMQoMc2Vydmlj",
            "ZXNVVUlEGAIgAygLMhsuQW1wbGlmb25Qcm9ncmFtbWVyUlBDLlVVSUQiuwEK",
            "H0Rpc2NvdmVySW5jbHVkZWRTZXJ2aWNlc1JlcXVlc3QSMwoOcGVyaXBoZXJh",
            "bFVVSUQYASABKAsyGy5BbXBsaWZvblByb2dyYW1tZXJSUEMuVVVJRBIwCgtz",
            "ZXJ2aWNlVVVJRBgCIAEoCzIbLkFtcGxpZm9uUHJvZ3JhbW1lclJQQy5VVUlE",
            "EjEKDHNlcnZpY2VzVVVJRBgDIAMoCzIbLkFtcGxpZm9uUHJvZ3JhbW1lclJQ",
            "Qy5VVUlEIsEBCh5EaXNjb3ZlckNoYXJhY3RlcmlzdGljc1JlcXVlc3QSMwoO",
            "cGVyaXBoZXJhbFVVSUQYASABKAsyGy5BbXBsaWZvblByb2dyYW1tZXJSUEMu",
            "VVVJRBIwCgtzZXJ2aWNlVVVJRBgCIAEoCzIbLkFtcGxpZm9uUHJvZ3JhbW1l",
            "clJQQy5VVUlEEjgKE2NoYXJhY3RlcmlzdGljc1VVSUQYAyADKAsyGy5BbXBs",
            "aWZvblByb2dyYW1tZXJSUEMuVVVJRCK8AQoaRGlzY292ZXJEZXNjcmlwdG9y",
            "c1JlcXVlc3QSMwoOcGVyaXBoZXJhbFVVSUQYASABKAsyGy5BbXBsaWZvblBy",
            "b2dyYW1tZXJSUEMuVVVJRBIwCgtzZXJ2aWNlVVVJRBgCIAEoCzIbLkFtcGxp",
            "Zm9uUHJvZ3JhbW1lclJQQy5VVUlEEjcKEmNoYXJhY3RlcmlzdGljVVVJRBgD",
            "IAEoCzIbLkFtcGxpZm9uUHJvZ3JhbW1lclJQQy5VVUlEIswBChVTZXROb3Rp",
            "ZnlWYWx1ZVJlcXVlc3QSMwoOcGVyaXBoZXJhbFVVSUQYASABKAsyGy5BbXBs",
            "aWZvblByb2dyYW1tZXJSUEMuVVVJRBIwCgtzZXJ2aWNlVVVJRBgCIAEoCzIb",
            "LkFtcGxpZm9uUHJvZ3JhbW1lclJQQy5VVUlEEjcKEmNoYXJhY3RlcmlzdGlj",
            "VVVJRBgDIAEoCzIbLkFtcGxpZm9uUHJvZ3JhbW1lclJQQy5VVUlEEhMKC25v",
            "dGlmeVN0YXRlGAQgASgIIpUCChpDaGFyYWN0ZXJpc3RpY1ZhbHVlUmVxdWVz",
            "dBIzCg5wZXJpcGhlcmFsVVVJRBgBIAEoCzIbLkFtcGxpZm9uUHJvZ3JhbW1l",
            "clJQQy5VVUlEEjAKC3NlcnZpY2VVVUlEGAIgASgLMhsuQW1wbGlmb25Qcm9n",
            "cmFtbWVyUlBDLlVVSUQSNwoSY2hhcmFjdGVyaXN0aWNVVUlEGAMgASgLMhsu",
            "QW1wbGlmb25Qcm9ncmFtbWVyUlBDLlVVSUQSFAoMd2l0aFJlc3BvbnNlGAQg",
            "ASgIEg0KBXZhbHVlGAUgASgMEjIKBWVycm9yGAYgASgLMiMuQW1wbGlmb25Q",
            "cm9ncmFtbWVyUlBDLkVycm9yTWVzc2FnZSKwAgoWRGVzY3JpcHRvclZhbHVl",
            "UmVxdWVzdBIzCg5wZXJpcGhlcmFsVVVJRBgBIAEoCzIbLkFtcGxpZm9uUHJv",
            "Z3JhbW1lclJQQy5VVUlEEjAKC3NlcnZpY2VVVUlEGAIgASgLMhsuQW1wbGlm",
            "b25Qcm9ncmFtbWVyUlBDLlVVSUQSNwoSY2hhcmFjdGVyaXN0aWNVVUlEGAMg",
            "ASgLMhsuQW1wbGlmb25Qcm9ncmFtbWVyUlBDLlVVSUQSMwoOZGVzY3JpcHRv",
            "clVVSUQYBCABKAsyGy5BbXBsaWZvblByb2dyYW1tZXJSUEMuVVVJRBINCgV2",
            "YWx1ZRgFIAEoDBIyCgVlcnJvchgGIAEoCzIjLkFtcGxpZm9uUHJvZ3JhbW1l",
            "clJQQy5FcnJvck1lc3NhZ2Ui4wMKF1VwZGF0ZVBlcmlwaGVyYWxSZXF1ZXN0",
            "EkAKCXVwZGF0ZUtleRgBIAEoDjItLkFtcGxpZm9uUHJvZ3JhbW1lclJQQy5C",
            "TEVQZXJpcGhlcmFsVXBkYXRlS2V5EjMKDnBlcmlwaGVyYWxVVUlEGAIgASgL",
            "MhsuQW1wbGlmb25Qcm9ncmFtbWVyUlBDLlVVSUQSMAoLc2VydmljZVVVSUQY",
            "AyABKAsyGy5BbXBsaWZvblByb2dyYW1tZXJSUEMuVVVJRBI4CgpwZXJpcGhl",
            "cmFsGAQgASgLMiQuQW1wbGlmb25Qcm9ncmFtbWVyUlBDLkJMRVBlcmlwaGVy",
            "YWwSMwoIc2VydmljZXMYBSADKAsyIS5BbXBsaWZvblByb2dyYW1tZXJSUEMu",
            "QkxFU2VydmljZRJBCg9jaGFyYWN0ZXJpc3RpY3MYBiADKAsyKC5BbXBsaWZv",
            "blByb2dyYW1tZXJSUEMuQkxFQ2hhcmFjdGVyaXN0aWMSOQoLZGVzY3JpcHRv",
            "cnMYByADKAsyJC5BbXBsaWZvblByb2dyYW1tZXJSUEMuQkxFRGVzY3JpcHRv",
            "chIyCgVlcnJvchgIIAEoCzIjLkFtcGxpZm9uUHJvZ3JhbW1lclJQQy5FcnJv",
            "ck1lc3NhZ2UifwogVXBkYXRlQ2hhcmFjdGVyaXN0aWNWYWx1ZVJlcXVlc3QS",
            "QgoHcmVxdWVzdBgBIAEoCzIxLkFtcGxpZm9uUHJvZ3JhbW1lclJQQy5DaGFy",
            "YWN0ZXJpc3RpY1ZhbHVlUmVxdWVzdBIXCg9pc1dyaXRlUmVzcG9uc2UYAiAB",
            "KAgirgEKGEFkdmVydGlzZW1lbnRTZXJ2aWNlRGF0YRJbCg5kYXRhRm9yU2Vy",
            "dmljZRgBIAMoCzJDLkFtcGxpZm9uUHJvZ3JhbW1lclJQQy5BZHZlcnRpc2Vt",
            "ZW50U2VydmljZURhdGEuRGF0YUZvclNlcnZpY2VFbnRyeRo1ChNEYXRhRm9y",
            "U2VydmljZUVudHJ5EgsKA2tleRgBIAEoCRINCgV2YWx1ZRgCIAEoDDoCOAEi",
            "NgoIVVVJRExpc3QSKgoFdXVpZHMYASADKAsyGy5BbXBsaWZvblByb2dyYW1t",
            "ZXJSUEMuVVVJRCJXCgpNdHVSZXF1ZXN0EjMKDnBlcmlwaGVyYWxVVUlEGAEg",
            "ASgLMhsuQW1wbGlmb25Qcm9ncmFtbWVyUlBDLlVVSUQSFAoMd2l0aFJlc3Bv",
            "bnNlGAIgASgIIiAKDUNsaWVudFZlcnNpb24SDwoHdmVyc2lvbhgBIAEoCSI2",
            "Cg1TZXJ2ZXJWZXJzaW9uEg8KB3ZlcnNpb24YASABKAkSFAoMaXNDb21wYXRp",
            "YmxlGAIgASgIIpIBCh5BbXBsaWZvblByb2dyYW1tZXJDYXBhYmlsaXRpZXMS",
            "GgoSYXJlRmFzdFJQQ3NFbmFibGVkGAEgASgIEh8KF2lzQ3JpdGljYWxNb2Rl",
            "U3VwcG9ydGVkGAIgASgIEjMKCHBsYXRmb3JtGAMgASgOMiEuQW1wbGlmb25Q",
            "cm9ncmFtbWVyUlBDLkFQUGxhdGZvcm0qWAoSQkxFUGVyaXBoZXJhbFN0YXRl",
            "EhAKDGRpc2Nvbm5lY3RlZBAAEg4KCmNvbm5lY3RpbmcQARINCgljb25uZWN0",
            "ZWQQAhIRCg1kaXNjb25uZWN0aW5nEAMqlwEKC0JMRVByb3BlcnR5Eg0KCWJy",
            "b2FkY2FzdBAAEggKBHJlYWQQARITCg93cml0ZU5vUmVzcG9uc2UQAhIJCgV3",
            "cml0ZRADEgoKBm5vdGlmeRAEEgwKCGluZGljYXRlEAUSHQoZYXV0aGVudGlj",
            "YXRlZFNpZ25lZFdyaXRlcxAGEhYKEmV4dGVuZGVkUHJvcGVydGllcxAHKnQK",
            "D0JMRUNlbnRyYWxTdGF0ZRIQCgx1bmtub3duU3RhdGUQABINCglyZXNldHRp",
            "bmcQARIPCgt1bnN1cHBvcnRlZBACEhAKDHVuYXV0aG9yaXplZBADEg4KCnBv",
            "d2VyZWRPZmYQBBINCglwb3dlcmVkT24QBSrQAQoWQkxFUGVyaXBoZXJhbFVw",
            "ZGF0ZUtleRIQCgxzdGF0ZVVwZGF0ZWQQABIPCgtuYW1lVXBkYXRlZBABEhMK",
            "D3NlcnZpY2VzVXBkYXRlZBACEhsKF2luY2x1ZGVkU2VydmljZXNVcGRhdGVk",
            "EAMSGgoWY2hhcmFjdGVyaXN0aWNzVXBkYXRlZBAEEhYKEmRlc2NyaXB0b3Jz",
            "VXBkYXRlZBAFEg8KC3Jzc2lVcGRhdGVkEAYSHAoYbm90aWZpY2F0aW9uU3Rh",
            "dGVDaGFuZ2VkEAcq5AIKDEJMRUVycm9yQ29kZRILCgdub0Vycm9yEAASGAoU",
            "cGVybWlzc2lvbk5vdEdyYW50ZWQQARIVChF3cm9uZ0NlbnRyYWxTdGF0ZRAC",
            "EhkKFXBlcmlwaGVyYWxVbmF2YWlsYWJsZRADEhoKFnBlcmlwaGVyYWxOb3RD",
            "b25uZWN0ZWQQBBIWChJzZXJ2aWNlVW5hdmFpbGFibGUQBRIdChljaGFyYWN0",
            "ZXJpc3RpY1VuYXZhaWxhYmxlEAYSGQoVZGVzY3JpcHRvclVuYXZhaWxhYmxl",
            "EAcSHQoZY2Fubm90V3JpdGVDaGFyYWN0ZXJpc3RpYxAIEhkKFWNhbm5vdFdy",
            "aXRlRGVzY3JpcHRvchAJEhMKD25vV3JpdGVQcm9wZXJ0eRAKEhIKDm5vUmVh",
            "ZFByb3BlcnR5EAsSFAoQbm9Ob3RpZnlQcm9wZXJ0eRAMEhQKEGFwcGxpY2F0",
            "aW9uRXJyb3IQDSovCgpBUFBsYXRmb3JtEgsKB3Vua25vd24QABIHCgNpb3MQ",
            "ARILCgdhbmRyb2lkEAJCUAoVY29tLm90b2h1Yi5vcmUubW9kZWxzQglCbGVN",
            "b2RlbHNIAlAAqgIiQW1wbGlmb24uUHJvZ3JhbW1lci5Db3JlLlJQQy5Nb2Rl",
            "bLoCAkFQYgZwcm90bzM="));
      // The empty FileDescriptor array states that this descriptor depends on no other
      // descriptors. In the outer GeneratedClrTypeInfo, the first array lists the six enums, null
      // means no extensions, and the last array lists the message types. The library pairs both
      // lists with the encoded types by position. In each message entry, the names array is
      // matched to the fields in order. For example, BLEPeripheral's first field is reached
      // through Uuid and its fifth through Services. The three nulls mean no oneofs, nested enums
      // or extensions. DiscoveredPeripheralMessage and AdvertisementServiceData each pass one null
      // nested entry, for a nested type without a CLR class.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Telriria.Programmer.Core.RPC.Model.BLEPeripheralState), typeof(global::Telriria.Programmer.Core.RPC.Model.BLEProperty), typeof(global::Telriria.Programmer.Core.RPC.Model.BLECentralState), typeof(global::Telriria.Programmer.Core.RPC.Model.BLEPeripheralUpdateKey), typeof(global::Telriria.Programmer.Core.RPC.Model.BLEErrorCode), typeof(global::Telriria.Programmer.Core.RPC.Model.APPlatform), }, null, new pbr::GeneratedClrTypeInfo[] {
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.UUID), global::Telriria.Programmer.Core.RPC.Model.UUID.Parser, new[]{ "Uuid" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.BLEPeripheral), global::Telriria.Programmer.Core.RPC.Model.BLEPeripheral.Parser, new[]{ "Uuid", "Name", "Rssi", "State", "Services" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.BLEService), global::Telriria.Programmer.Core.RPC.Model.BLEService.Parser, new[]{ "Uuid", "PeripheralUUID", "Characteristics", "IncludedServices", "IsPrimary" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.BLECharacteristic), global::Telriria.Programmer.Core.RPC.Model.BLECharacteristic.Parser, new[]{ "Uuid", "ServiceUUID", "Descriptors", "Properties", "Value", "IsNotifying" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.BLEDescriptor), global::Telriria.Programmer.Core.RPC.Model.BLEDescriptor.Parser, new[]{ "Uuid", "CharacteristicUUID", "Value" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.UpdateCentralStateRequest), global::Telriria.Programmer.Core.RPC.Model.UpdateCentralStateRequest.Parser, new[]{ "NewState" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.ErrorMessage), global::Telriria.Programmer.Core.RPC.Model.ErrorMessage.Parser, new[]{ "ErrorCode", "InternalMessage", "InternalCode" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.PeerConnectionRequest), global::Telriria.Programmer.Core.RPC.Model.PeerConnectionRequest.Parser, new[]{ "Reserved1" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.ScanForPeripheralsRequest), global::Telriria.Programmer.Core.RPC.Model.ScanForPeripheralsRequest.Parser, new[]{ "ServicesUUID", "IgnoreNonConnectableAdvertisement" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.LoadPairedPeripheralsRequest), global::Telriria.Programmer.Core.RPC.Model.LoadPairedPeripheralsRequest.Parser, new[]{ "ServicesUUID" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.LoadPairedPeripheralsResponse), global::Telriria.Programmer.Core.RPC.Model.LoadPairedPeripheralsResponse.Parser, new[]{ "LoadedPeripherals" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.DiscoveredPeripheralMessage), global::Telriria.Programmer.Core.RPC.Model.DiscoveredPeripheralMessage.Parser, new[]{ "DiscoveredPeripheral", "AdvertisementData", "IsConnectable" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.DiscoverServicesRequest), global::Telriria.Programmer.Core.RPC.Model.DiscoverServicesRequest.Parser, new[]{ "PeripheralUUID", "ServicesUUID" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.DiscoverIncludedServicesRequest), global::Telriria.Programmer.Core.RPC.Model.DiscoverIncludedServicesRequest.Parser, new[]{ "PeripheralUUID", "ServiceUUID", "ServicesUUID" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.DiscoverCharacteristicsRequest), global::Telriria.Programmer.Core.RPC.Model.DiscoverCharacteristicsRequest.Parser, new[]{ "PeripheralUUID", "ServiceUUID", "CharacteristicsUUID" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.DiscoverDescriptorsRequest), global::Telriria.Programmer.Core.RPC.Model.DiscoverDescriptorsRequest.Parser, new[]{ "PeripheralUUID", "ServiceUUID", "CharacteristicUUID" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.SetNotifyValueRequest), global::Telriria.Programmer.Core.RPC.Model.SetNotifyValueRequest.Parser, new[]{ "PeripheralUUID", "ServiceUUID", "CharacteristicUUID", "NotifyState" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.CharacteristicValueRequest), global::Telriria.Programmer.Core.RPC.Model.CharacteristicValueRequest.Parser, new[]{ "PeripheralUUID", "ServiceUUID", "CharacteristicUUID", "WithResponse", "Value", "Error" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.DescriptorValueRequest), global::Telriria.Programmer.Core.RPC.Model.DescriptorValueRequest.Parser, new[]{ "PeripheralUUID", "ServiceUUID", "CharacteristicUUID", "DescriptorUUID", "Value", "Error" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.UpdatePeripheralRequest), global::Telriria.Programmer.Core.RPC.Model.UpdatePeripheralRequest.Parser, new[]{ "UpdateKey", "PeripheralUUID", "ServiceUUID", "Peripheral", "Services", "Characteristics", "Descriptors", "Error" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.UpdateCharacteristicValueRequest), global::Telriria.Programmer.Core.RPC.Model.UpdateCharacteristicValueRequest.Parser, new[]{ "Request", "IsWriteResponse" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.AdvertisementServiceData), global::Telriria.Programmer.Core.RPC.Model.AdvertisementServiceData.Parser, new[]{ "DataForService" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.UUIDList), global::Telriria.Programmer.Core.RPC.Model.UUIDList.Parser, new[]{ "Uuids" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.MtuRequest), global::Telriria.Programmer.Core.RPC.Model.MtuRequest.Parser, new[]{ "PeripheralUUID", "WithResponse" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.ClientVersion), global::Telriria.Programmer.Core.RPC.Model.ClientVersion.Parser, new[]{ "Version" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.ServerVersion), global::Telriria.Programmer.Core.RPC.Model.ServerVersion.Parser, new[]{ "Version", "IsCompatible" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.TelririaProgrammerCapabilities), global::Telriria.Programmer.Core.RPC.Model.TelririaProgrammerCapabilities.Parser, new[]{ "AreFastRPCsEnabled", "IsCriticalModeSupported", "Platform" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
