/*
 * Holds a host group and its member hosts, where members are compared by host name alone.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
    /// <summary>
    /// None of these properties has an ActivityOutput attribute, so the base class's display-name
    /// lookups throw for every name on this type.
    /// </summary>
    public class NagiosHostGroup : ActivityData
    {
        public NagiosHostGroup()
        {
            // Members starts as an empty list, so it is not null unless it is reassigned.
            Members = new List<HostInfo>();
        }

        public string hostgroup_name { get; set; }
        public int hostgroup_id { get; set; }
        public IList<HostInfo> Members { get; set; }

        public class HostInfo
        {
            public string host_name { get; set; }

            protected bool Equals(HostInfo other)
            {
                return string.Equals(host_name, other.host_name);
            }

            /// <summary>
            /// The types must match exactly, so a derived HostInfo never equals a plain one. Two
            /// members with the same host_name are equal, and that includes two members whose names
            /// are both null.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != GetType()) return false;
                return Equals((HostInfo) obj);
            }

            public override int GetHashCode()
            {
                // A null host name hashes to 0, which stays consistent with Equals treating two
                // null names as equal.
                return host_name == null ? 0 : host_name.GetHashCode();
            }
        }
    }
}
