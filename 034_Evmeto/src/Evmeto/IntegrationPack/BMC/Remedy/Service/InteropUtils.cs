using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Evmeto.IntegrationPack.BMC.Remedy.Service
{
    /// <summary>
    /// Interop utilities
    /// </summary>
    public partial class InteropUtils
    {
        /// <summary>
        /// Encoding to use
        /// </summary>
        public enum Encoding
        {
            /// <summary>
            /// Default encoding
            /// </summary>
            Default = 0,

            /// <summary>
            /// UTF8
            /// </summary>
            Utf8 = 1
        }

        /// <summary>
        /// Fixed when the instance is created. It governs every string conversion in both
        /// directions, so a string must be read back with the same encoding it was written with.
        /// </summary>
        private Encoding _encoding;

        private InteropUtils(Encoding encoding)
        {
            this._encoding = encoding;
        }

        /// <summary>
        /// Create a new InteropUtils 
        /// </summary>
        /// <param name="encoding">Encoding to use</param>
        /// <returns>An InteropUtils instance</returns>
        public static InteropUtils Create(Encoding encoding)
        {
            return new InteropUtils(encoding);
        }

        /// <summary>
        /// Create a new default InteropUtils 
        /// </summary>
        /// <returns>An InteropUtils instance</returns>
        public static InteropUtils Create()
        {
            return new InteropUtils(Encoding.Default);
        }

        /// <summary>
        /// Copy a managed string to native memory
        /// </summary>
        /// <param name="source">Managed string to copy</param>
        /// <returns>C string buffer</returns>
        public unsafe sbyte* ManagedToNativeString(string source)
        {
            // A null destination makes the callee allocate a buffer that fits.
            if (_encoding == Encoding.Utf8)
            {
                return ManagedToNativeUtf8(source, null, 0);
            }
            else
            {
                return ManagedToNative(source, null, 0);
            }
        }

        /// <summary>
        /// Copy a managed string to native memory
        /// </summary>
        /// <param name="source">Managed string to copy</param>
        /// <param name="dest">Destination buffer</param>
        /// <param name="destSize">Buffer size</param>
        public unsafe void ManagedToNativeString(string source, sbyte* dest, int destSize)
        {
            // The destination must hold the encoded string plus its terminator. For UTF-8,
            // destSize is counted in bytes.
            if (_encoding == Encoding.Utf8)
            {
                ManagedToNativeUtf8(source, dest, destSize);
            }
            else
            {
                ManagedToNative(source, dest, destSize);
            }
        }

        /// <summary>
        /// Copy a managed byte array to native memory
        /// </summary>
        /// <param name="source">Manage byte array to copy</param>
        /// <returns>Byte array</returns>
        public unsafe byte* ManagedToNativeBytes(byte[] source)
        {
            // The bytes are copied as they are and no terminator is added, so the caller must keep
            // the length. An empty array asks Malloc for zero bytes.
            var nativePtr = (byte*)RemedyMemory.Malloc((uint)source.Length);
            var managedPtr = new IntPtr((void*)nativePtr);

            Marshal.Copy(source, 0, managedPtr, source.Length);
            return nativePtr;
        }

        /// <summary>
        /// Creat a managed string from a native C string
        /// </summary>
        /// <param name="source">C string</param>
        /// <returns>Managed string</returns>
        public unsafe string NativeToManagedString(sbyte* source)
        {
            if (_encoding == Encoding.Utf8)
            {
                return NativeUtf8ToManaged(source);
            }
            else
            {
                if (source != null)
                {
                    var ptr = source;

                    // Scans for the terminator. An empty C string stops at once and gives length
                    // 0.
                    if (*source != 0)
                    {
                        do
                        {
                            ptr++;
                        }
                        while (*ptr != 0);
                    }

                    int length = (int)(ptr - source);
                    // The length excludes the terminator.
                    return NativeRuntime.AnsiToManagedString(source, (uint)length);
                }

                // Null in, null out.
                return null;
            }
        }

        /// <summary>
        /// Copy a native byte array to a managed byte array
        /// </summary>
        /// <param name="source">Source byte array</param>
        /// <param name="sourceSize">Source array length</param>
        /// <returns>Managed byte array</returns>
        public unsafe byte[] NativeToManagedBytes(byte* source, uint sourceSize)
        {
            var sourcePtr = new IntPtr((void*)source);
            // Exactly sourceSize bytes are read, so the caller must guarantee that many bytes are
            // readable at source.
            var destByteArray = new byte[sourceSize];

            Marshal.Copy(sourcePtr, destByteArray, 0, destByteArray.Length);
            return destByteArray;
        }

        /// <summary>
        /// Load native UTF8 representation of a string managed string into a provided destination buffer or to new allocated memory
        /// </summary>
        /// <param name="source">Source string</param>
        /// <param name="dest">Optional destination buffer</param>
        /// <param name="destSize">Size of the destination buffer</param>
        /// <returns>Native representation of the source</returns>
        private unsafe sbyte* ManagedToNativeUtf8(string source, sbyte* dest, int destSize)
        {
            var destPtr = dest;
            // Encoding.UTF8.GetBytes throws ArgumentNullException for a null source.
            var encodedBytes = System.Text.Encoding.UTF8.GetBytes(source);
            var destLen = destSize;
            
            if (destPtr == null)
            {
                // A fresh buffer is sized in UTF-8 bytes plus one for the terminator. For example,
                // "é" encodes to 2 bytes, so 3 are allocated. A fresh buffer therefore never fails
                // the check below.
                destLen = encodedBytes.Length + 1;
                destPtr = (sbyte*)RemedyMemory.Malloc((uint)destLen);
            }

            // A terminator must fit. With destSize 4, a 3-byte string fits and a 4-byte string
            // throws. The error reports destSize, not a character count.
            if (destLen <= encodedBytes.Length)
            {
                throw RemedyServiceExceptionFactory.StringExceedsMaxLength(source, destSize);
            }

            var ptr = new IntPtr((void*)destPtr);
            Marshal.Copy(encodedBytes, 0, ptr, encodedBytes.Length);
            // Marshal.Copy writes no terminator, so it is added here.
            destPtr[encodedBytes.Length] = 0;

            return destPtr;
        }

        /// <summary>
        /// Convert native UTF8 string to a managed string
        /// </summary>
        /// <param name="source">Native UTF8 string</param>
        /// <returns>Managed representation of native string</returns>
        private unsafe string NativeUtf8ToManaged(sbyte* source)
        {
            if (source == null)
            {
                return null;
            }

            var sourcePtr = new IntPtr((void*)source);
            int bytesRead = 0;

            // Counts bytes up to the first zero byte. An empty string gives 0 and decodes to "".
            if (Marshal.ReadByte(sourcePtr, bytesRead) != 0)
            {
                do
                {
                    bytesRead++;
                }
                while (Marshal.ReadByte(sourcePtr, bytesRead) != 0);
            }

            // The terminator is excluded from the decoded bytes.
            byte[] managedBytes = new byte[bytesRead];
            Marshal.Copy(sourcePtr, managedBytes, 0, managedBytes.Length);

            return System.Text.Encoding.UTF8.GetString(managedBytes);
        }
    }

}
