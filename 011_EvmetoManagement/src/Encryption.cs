using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Evmeto.Management
{
    public static class Encryption
    {
        public static string EncryptString(string text)
        {
            var input = Encoding.UTF8.GetBytes(text); // Get the bytes of the string

            // Encrypt and decrypt must build the same default algorithm with the same key and IV
            // bytes, or .eval files written earlier can no longer be read.
            var symmetricAlgorithm = SymmetricAlgorithm.Create(); // Create an encryption object

            var memoryStream = new MemoryStream(); // Memory stream to write to

            var salt = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");
            var key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF");

            // Create the stream that will encrypt to its underlying stream
            var encryptedStream = new CryptoStream(memoryStream, symmetricAlgorithm.CreateEncryptor(key, salt), CryptoStreamMode.Write);

            encryptedStream.Write(input, 0, input.Length); // Write to it all the bytes we want to encrypt

            // Close writes the final padded block; reading memoryStream before it would lose the
            // tail of the ciphertext.
            encryptedStream.Close(); // Make sure the encrypted stream is closed (flushed) so all bytes get written to memoryStream

            return System.Convert.ToBase64String(memoryStream.ToArray()); // Return the encrypted bytes as a Base64 string
        }

        public static string DecryptString(string encryptedText)
        {
            // Throws FormatException when the text is not valid Base64.
            var input = System.Convert.FromBase64String(encryptedText); // Get the bytes from the string

            var memoryStream = new MemoryStream(); // Move the decrypted bytes to this stream

            var symmetricAlgorithm = SymmetricAlgorithm.Create(); // Create an encryption object

            var salt = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");
            var key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF");

            var decryptedStream = new CryptoStream(memoryStream, symmetricAlgorithm.CreateDecryptor(key, salt), CryptoStreamMode.Write); // Create the stream that will decrypt to its underlying stream

            decryptedStream.Write(input, 0, input.Length); // Write to it all the bytes we want to decrypt

            // A wrong key or altered input usually fails here, on the final padded block, with a
            // CryptographicException rather than returning text.
            decryptedStream.Close(); // Make sure the decrypted stream is closed (flushed) so all bytes get written to memoryStream

            return Encoding.UTF8.GetString(memoryStream.ToArray()); // Return the decrypted bytes as a string
        }
    }
}
