/*
 * Wraps a string that identifies a vSphere object, optionally built from a name and a path. It
 * compares by that string and converts implicitly back to string.
 */
using System.Globalization;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Extensions;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereProvider
{
    public class UniqueName
    {
        private readonly string _uniqueName;

        public UniqueName(string uniqueName)
        {
            _uniqueName = uniqueName;
        }

        public UniqueName(string name, string path)
        {
            // Formats with invariant culture as the name followed by the path in parentheses; for
            // example, name "web01" and path "dc1/vm" give "web01 (dc1/vm)".
            _uniqueName = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", name, path);
        }

        public override string ToString()
        {
            return _uniqueName;
        }

        /// <summary>
        /// Calls ToString on the argument, so the argument must not be null.
        /// </summary>
        public static implicit operator string(UniqueName uniqueName)
        {
            return uniqueName.ToString();
        }

        public static UniqueName FromStr(string str)
        {
            return new UniqueName(str);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a base instance.
            if (other.GetType() != GetType())
            {
                return false;
            }

            return Equals((UniqueName)other);
        }

        /// <summary>
        /// string.Equals compares ordinally and treats two null strings as equal.
        /// </summary>
        private bool Equals(UniqueName other)
        {
            return string.Equals(_uniqueName, other._uniqueName);
        }

        public override int GetHashCode()
        {
            // A null wrapped string hashes to 0, in line with Equals treating two nulls as equal.
            return _uniqueName?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// A string lacking either parenthesis is returned as is; otherwise ExtractBetween is
        /// applied with '(' and ')'. Both characters need only appear somewhere in the string, in
        /// any order.
        /// </summary>
        public static string ExtractDatacenterPath(string uniqueName)
        {
            if (!uniqueName.Contains("(") || !uniqueName.Contains(")"))
            {
                return uniqueName;
            }

            return uniqueName.ExtractBetween('(', ')');
        }

        /// <summary>
        /// Checks the wrapped string, so an instance built from null or an empty string reports
        /// true.
        /// </summary>
        public bool IsNullOrEmpty()
        {
            return _uniqueName.IsNullOrEmpty();
        }
    }
}
