/*
 * Builds the protobuf file descriptor for the RPC model messages, which the generated RPCType enum
 * and RemoteProcedureCall message use for reflection. The static constructor runs once, on first
 * use of the class. It decodes an embedded base64 descriptor and links it to the well-known
 * Timestamp descriptor it depends on, so Descriptor is ready whenever it is read.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Telriria.Programmer.Core.RPC.Model {

  /// <summary>Holder for reflection information generated from Models/rpc_models.proto</summary>
  internal static class RpcModelsReflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static RpcModelsReflection() {
      // The concatenated string is decoded as one serialized file descriptor, so it only works as
      // a whole and must stay in step with the generated C# types bound below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Chdtb2RlbHMvcnBjX21vZGVscy5wcm90bxIVQW1wbGlmb25Qcm9ncmFtbWVy",
            "UlBDGh9nb29nbGUvcHJvdG9idWYvdGltZXN0YW1wLnByb3RvIr4BChNSZW1v",
            "dGVQcm9jZWR1cmVDYWxsEgoKAmlkGAEgASgFEiwKBHR5cGUYAiABKA4yHi5B",
            "bXBsaWZvblByb2dyYW1tZXJSUEMuUlBDVHlwZRIMCgRuYW1lGAMgASgJEhIK",
            "CnN0YXR1c0NvZGUYBCABKAUSDQoFYnl0ZXMYBSABKAwSKwoHY3JlYXRlZBgG",
            "IAEoCzIaLmdvb2dsZS5wcm90b2J1Zi5UaW1lc3RhbXASDwoHZXhwaXJlZBgH",
            "IAEoCCpECgdSUENUeXBlEg4KClJwY1JlcXVlc3QQABIPCgtScGNSZXNwb25z",
            "ZRABEhgKFFJwY1JlcXVlc3ROb1Jlc3BvbnNlEAJCUQoVY29tLm90b2h1Yi5v",
            "cmUubW9kZWxzQglScGNNb2RlbHNIAlABqgIiQW1wbGlmb24uUHJvZ3JhbW1l",
            "ci5Db3JlLlJQQy5Nb2RlbLoCA09SRWIGcHJvdG8z"));
      // Binds the descriptor to CLR types: RPCType as its one enum and RemoteProcedureCall as its
      // one message. The seven property names, in the listed order, map the descriptor's fields to
      // the generated accessors.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Telriria.Programmer.Core.RPC.Model.RPCType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Telriria.Programmer.Core.RPC.Model.RemoteProcedureCall), global::Telriria.Programmer.Core.RPC.Model.RemoteProcedureCall.Parser, new[]{ "Id", "Type", "Name", "StatusCode", "Bytes", "Created", "Expired" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
