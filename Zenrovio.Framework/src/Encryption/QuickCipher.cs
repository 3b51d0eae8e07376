using System.Text;

namespace Zenrovio.Framework.Encryption
{
   /// <summary>
   /// XORs every byte with Key, so the same transform both encrypts and decrypts. For example, 'A'
   /// (65) becomes 132, and 132 becomes 65 again.
   /// </summary>
   public class QuickCipher : IStringEncrypter
   {
      // This key is baked-in so that any encrypted
      // strings will be protected and always decrypted
      // during any session of this application.
      const int Key = 197;

      public byte[] Encrypt(string unencryptedString)        
      {  
         byte[] buffer = Encoding.UTF8.GetBytes(unencryptedString);
         TransformArray(buffer);
         return buffer;  
      }

      public string Decrypt(byte[] encryptedBytes)           
      {  
         // Transforms the caller's array in place before decoding, so encryptedBytes is changed.
         TransformArray(encryptedBytes); 
         return Encoding.UTF8.GetString(encryptedBytes);  
      }

      private static void TransformArray(byte[] input)
      {
         for (int i = 0; i < input.Length; i++)
            input[i] = (byte)(input[i] ^ Key);
      }
   }
}
