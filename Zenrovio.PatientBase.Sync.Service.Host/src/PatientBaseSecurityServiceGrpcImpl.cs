/*
 * Exposes AES encryption and decryption, IV and key generation, password hashing and passphrase
 * generation as gRPC calls, backed by SecurityUtil and one AesCrypto. Each method converts
 * protobuf ByteString fields to byte arrays, calls the helper synchronously and wraps the result
 * in a completed Task. Unset byte fields arrive as empty arrays, not null. String results are
 * null-guarded because protobuf string fields reject null.
 */
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Core;
using Zenrovio.PatientBase.Sync.Service.Interface;
using Zenrovio.PatientBase.Security;

namespace Zenrovio.PatientBase.Sync.Service.Host
{
	internal class PatientBaseSecurityServiceGrpcImpl : PatientBaseSecurityServiceGrpc.PatientBaseSecurityServiceGrpcBase
    {
	    /// <summary>
	    /// Created once per service object and shared by Encrypt and Decrypt across every call made
	    /// to that instance.
	    /// </summary>
	    private readonly ISymmetricCrypto _encryptor = new AesCrypto();

        public override Task<StringReturn> DecryptFromBase64String(DecryptStringParams request, ServerCallContext context)
        {
	        // ToByteArray copies the key, so the helper works on its own array rather than the
	        // request buffer.
	        var result = SecurityUtil.DecryptFromBase64String(request.Input, request.EncryptionKey.ToByteArray());

			return Task.FromResult(new StringReturn{ Result = result ?? string.Empty });
        }

        public override Task<BytesReturn> Encrypt(EncryptParams request, ServerCallContext context)
        {
	        // Key, IV and salt are each copied out of the request; an empty ByteString gives a
	        // zero-length array.
	        var result = _encryptor.Encrypt(request.PlainText, request.Key.ToByteArray(), request.Iv.ToByteArray(), request.Salt.ToByteArray());

			// CopyFrom copies the returned ciphertext into a new ByteString, so later changes to
			// the result array don't affect the reply.
			return Task.FromResult(new BytesReturn{ Result = ByteString.CopyFrom(result) });
        }

        public override Task<StringReturn> Decrypt(DecryptParams request, ServerCallContext context)
        {
	        // To recover the text, the key, IV and salt must be the ones passed to Encrypt.
	        var result = _encryptor.Decrypt(request.EncryptedBytes.ToByteArray(), request.Key.ToByteArray(), request.Iv.ToByteArray(), request.Salt.ToByteArray());

			return Task.FromResult(new StringReturn { Result = result ?? string.Empty });
		}

        public override Task<BytesReturn> GenerateAesInitVector(NoParams request, ServerCallContext context)
        {
	        return Task.FromResult(new BytesReturn{ Result = ByteString.CopyFrom(SecurityUtil.GenerateAesInitVector()) });
        }

        public override Task<BytesReturn> GenerateAesEncryptionKey(IntParam request, ServerCallContext context)
        {
	        // IntVal is forwarded unchanged, and the values SecurityUtil accepts are not checked
	        // here.
	        return Task.FromResult(new BytesReturn { Result = ByteString.CopyFrom(SecurityUtil.GenerateAesEncryptionKey(request.IntVal)) });
		}

        public override Task<StringReturn> HashPassword(StringParam request, ServerCallContext context)
        {
	        var result = SecurityUtil.HashPassword(request.StrVal);

			return Task.FromResult(new StringReturn { Result = result ?? string.Empty });
		}

        public override Task<StringReturn> SimpleRandomPassphraseGenerator(IntParam request, ServerCallContext context)
        {
	        var result = SecurityUtil.SimpleRandomPassphraseGenerator(request.IntVal);

			return Task.FromResult(new StringReturn { Result = result ?? string.Empty });
		}
    }
}
