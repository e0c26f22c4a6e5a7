/*
 * Derives a machine fingerprint from WMI hardware properties. CPU, BIOS and baseboard values are
 * joined into one labelled text, hashed with MD5 and written as dashed uppercase hex.
 * CreateHidTextBlock wraps that id, together with the host's DNS name, in a delimited text block.
 */
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

namespace Evmeto.Management.Common.Helper
{
    /// <summary>
    /// simple code to generate a
    /// unique id based on values from WMI
    /// </summary>
    public class HidGenerator
    {
        public static string CreateHid()
        {
            // A property that WMI cannot read contributes an empty string, so an id still forms,
            // but it changes if that value later becomes readable.
            var unique =
                "CPU >> " + CpuId() + "\n" +
                "BIOS >> " + BiosId() + "\n" +
                "BASE >> " + BaseId();
            return GetHash(unique);
        }

        public static string CreateHidTextBlock()
        {
            var clientId = CreateHid();
            // Resolves the machine name through DNS, so unlike CreateHid this can fail or stall
            // when name resolution fails.
            var fqdn = System.Net.Dns.GetHostEntry(System.Environment.MachineName).HostName;
            return "**BEGIN**FQDN:" + fqdn + ":FQDN+CLIENTID:" + clientId + ":CLIENTID**END**";
        }

        private static string GetHash(string s)
        {
            //convert to bytes
            MD5 sec = new MD5CryptoServiceProvider();
            // ASCII encoding turns each non-ASCII character into '?', so values that differ only
            // in such characters produce the same hash.
            var bt = Encoding.ASCII.GetBytes(s);
            return GetHexString(sec.ComputeHash(bt));
        }

        /// <summary>
        /// Writes the high nibble and then the low nibble of each byte as 0-9 or A-F (0x41 is 'A'),
        /// with a dash after every second byte except the last. For example, bytes AB 01 2C give
        /// "AB01-2C", and a 16-byte MD5 hash gives 32 digits in eight groups of four.
        /// </summary>
        private static string GetHexString(IList<byte> bt)
        {
            string s = string.Empty;
            for (var i = 0; i < bt.Count; i++)
            {
                var b = bt[i];
                var n = b & 0xF;
                var n1 = (b >> 4) & 0xF;

                s += n1 > 9 ? ((char)(n1 - 10 + 0x41)).ToString(CultureInfo.InvariantCulture) : n1.ToString(CultureInfo.InvariantCulture);
                s += n > 9 ? ((char)(n - 10 + 0x41)).ToString(CultureInfo.InvariantCulture) : n.ToString(CultureInfo.InvariantCulture);
                
                if ((i + 1) != bt.Count && ((i + 1) % 2 == 0)) s += "-";
             }
            return s;
        }

        private static string CpuId()
        {
            return Wmi.GetIdentifier("Win32_Processor", "ProcessorId")
            + Wmi.GetIdentifier("Win32_Processor", "Name")
            + Wmi.GetIdentifier("Win32_Processor", "Description");
        }

        private static string BiosId()
        {
            return Wmi.GetIdentifier("Win32_BIOS", "Manufacturer")
            + Wmi.GetIdentifier("Win32_BIOS", "SerialNumber");
        }

        private static string BaseId()
        {
            return Wmi.GetIdentifier("Win32_BaseBoard", "Manufacturer")
            + Wmi.GetIdentifier("Win32_BaseBoard", "SerialNumber");
        }
    }
}
