/*
 * Extension methods that round-trip a string through Windows DPAPI. Encrypt turns UTF-16 text into
 * protected bytes and then Base64, and Decrypt reverses both steps.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Evmeto.Management.Common.Extension
{
    public static class SecurityExtensions
    {
        /// <summary>
        /// LocalMachine scope ties the ciphertext to this machine, not to a user: any account on
        /// the machine can decrypt it, and no other machine can.
        /// </summary>
        private const DataProtectionScope Scope = DataProtectionScope.LocalMachine;

        public static string Encrypt(this string plainText)
        {
            if (plainText == null) throw new ArgumentNullException("plainText");
            var encryptedBytes = ProtectedData.Protect(Encoding.Unicode.GetBytes(plainText), null, Scope);
            return Convert.ToBase64String(encryptedBytes);
        }

        public static string Decrypt(this string cipher)
        {
            if(cipher == null) throw new ArgumentNullException("cipher");
            // Throws FormatException for input that is not Base64 and CryptographicException when
            // the data was not protected on this machine.
            var plainTextBytes = ProtectedData.Unprotect(Convert.FromBase64String(cipher), null, Scope);
            return Encoding.Unicode.GetString(plainTextBytes);
        }
    }
}
