/*
 * Static façade over the security gRPC service for encryption, key generation, hashing and
 * passphrase generation, using one lazily created client. Byte arrays are copied into ByteString
 * request fields, and byte results are copied back into new arrays. Each call blocks until the
 * service replies.
 */
using Grpc.Net.Client;
using Zenrovio.PatientBase.Sync.Service.Interface;
using static Zenrovio.PatientBase.Sync.Service.gRPC.PatientBaseSyncServiceConstants;
using Google.Protobuf;
using Grpc.Core;

namespace Zenrovio.PatientBase.Sync.Service.gRPC
{
  public static class PatientBaseSecurityServiceClient
  {
    private static PatientBaseSecurityServiceGrpc.PatientBaseSecurityServiceGrpcClient _instance;

    internal static PatientBaseSecurityServiceGrpc.PatientBaseSecurityServiceGrpcClient Instance
    {
      get
      {
        if (_instance == null)
        {
          // Same lazy pattern as the config client, but on the security port, 62580.
          string connectStr = $"http://{HostName}:{SecurityServicePort}";
          var channel = GrpcChannel.ForAddress(connectStr);
          _instance = new PatientBaseSecurityServiceGrpc.PatientBaseSecurityServiceGrpcClient(channel);
        }

        return _instance;
      }
    }

    public static string DecryptFromBase64String(string input, byte[] encryptionKey)
    {
      // ByteString.CopyFrom copies the key, so changing the caller's array afterwards has no
      // effect on the request.
      return Instance.DecryptFromBase64String(new DecryptStringParams { Input = input, EncryptionKey = ByteString.CopyFrom(encryptionKey) }).Result;
    }

    public static byte[] Encrypt(string plainText, byte[] key, byte[] iv, byte[] salt)
    {
      // Key, IV and salt are sent together. Decrypt needs the same three values to reverse the
      // operation.
      return Instance.Encrypt(new EncryptParams { PlainText = plainText, Key = ByteString.CopyFrom(key), Iv = ByteString.CopyFrom(iv), Salt = ByteString.CopyFrom(salt) }).Result.ToByteArray();
    }

    public static string Decrypt(byte[] encryptedBytes, byte[] key, byte[] iv, byte[] salt)
    {
      return Instance.Decrypt(new DecryptParams { EncryptedBytes = ByteString.CopyFrom(encryptedBytes), Key = ByteString.CopyFrom(key), Iv = ByteString.CopyFrom(iv), Salt = ByteString.CopyFrom(salt) }).Result;
    }

    public static byte[] GenerateAesEncryptionKey(int keySize)
    {
      // keySize is passed through unchanged, and the service decides how it is interpreted.
      return Instance.GenerateAesEncryptionKey(new IntParam { IntVal = keySize }).Result.ToByteArray();
    }

    public static byte[] GenerateAesInitVector()
    {
      return Instance.GenerateAesInitVector(EmptyParams).Result.ToByteArray();
    }

    public static string HashPassword(string password)
    {
      return Instance.HashPassword(new StringParam { StrVal = password }).Result;
    }

    public static string SimpleRandomPassphraseGenerator(int length)
    {
      return Instance.SimpleRandomPassphraseGenerator(new IntParam { IntVal = length }).Result;
    }

    /// <summary>
    /// Shared empty request for GenerateAesInitVector.
    /// </summary>
    static readonly NoParams EmptyParams = new NoParams();
  }
}
