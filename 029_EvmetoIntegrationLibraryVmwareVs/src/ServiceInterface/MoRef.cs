/*
 * Wraps a vSphere SDK ManagedObjectReference, builds one from string identifiers, and converts
 * implicitly to and from the SDK type. Each typed factory passes a full type name and a short
 * prefix to EnsureRef. EnsureRef returns a full "Type-prefix-N" string unchanged and prepends the
 * type to a partial "prefix-N" string. Any other non-empty string makes it throw
 * VsphereServiceException. ResPoolRef, NetworkRef and ComputeResRef first check for a full
 * reference of a related type and hand those to its factory. A null or empty id yields a wrapper
 * around null, for which Type, Value and ToString return empty strings.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class MoRef
    {
        /// <summary>
        /// The wrapped SDK reference, which may be null; Type, Value, ToString, GetHashCode and
        /// IsNull check for null before reading it.
        /// </summary>
        private readonly VMware.Vim.ManagedObjectReference _ref;
        /// <summary>
        /// Template for a full reference: type name, prefix, then optional lowercase letters and at
        /// least one digit, anchored at both ends. With type1 "VirtualMachine" and type2 "vm",
        /// "VirtualMachine-vm-42" matches. Both arguments go into the pattern unescaped.
        /// </summary>
        private const string RegExFullMoRef = @"^{0}-{1}-[a-z]*\d+$";
        /// <summary>
        /// Template for a partial reference, the prefix plus the same tail; with type2 "vm",
        /// "vm-42" matches and "vm-" does not.
        /// </summary>
        private const string RegExPartialMoRef = @"^{0}-[a-z]*\d+$";

        public MoRef(VMware.Vim.ManagedObjectReference @ref)
        {
            _ref = @ref;
        }

        /// <summary>
        /// Used by the factories after EnsureRef; a null or empty id stores a null reference, so
        /// IsNull returns true.
        /// </summary>
        private MoRef(string id)
        {
            _ref =
                string.IsNullOrEmpty(id)
                    ? null
                    : new VMware.Vim.ManagedObjectReference(id);
        }

        /// <summary>
        /// A null wrapper and a wrapper around null both convert to null.
        /// </summary>
        public static implicit operator VMware.Vim.ManagedObjectReference(MoRef @ref)
        {
            return @ref?._ref;
        }

        /// <summary>
        /// Always creates a wrapper, so converting a null SDK reference gives a non-null MoRef
        /// whose IsNull is true.
        /// </summary>
        public static implicit operator MoRef(VMware.Vim.ManagedObjectReference @ref)
        {
            return new MoRef(@ref);
        }

        /// <summary>
        /// Type and Value return empty strings instead of null for a null reference.
        /// </summary>
        public string Type => _ref == null ? string.Empty : _ref.Type;

        public string Value => _ref == null ? string.Empty : _ref.Value;

        public override string ToString()
        {
            return _ref == null ? string.Empty : _ref.ToString();
        }

        /// <summary>
        /// Compares the wrapped references with the static object.Equals, so two wrappers around
        /// null are equal.
        /// </summary>
        protected bool Equals(MoRef other)
        {
            return Equals(_ref, other._ref);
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

            if (other is MoRef moRefOther)
            {
                return Equals(_ref, moRefOther._ref);
            }

            // A MoRef also equals a raw SDK reference when its wrapped value equals that
            // reference; any other type gives false.
            return other is VMware.Vim.ManagedObjectReference && Equals(_ref, other);
        }

        public override int GetHashCode()
        {
            // A null reference hashes to 0, matching the rule that all null wrappers are equal.
            return _ref?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Returns a new instance on each read.
        /// </summary>
        public static MoRef NullMoRef => new MoRef((VMware.Vim.ManagedObjectReference)null);

        /// <summary>
        /// Counts a reference with a null Value as null as well.
        /// </summary>
        public bool IsNull()
        {
            return _ref == null || _ref.Value == null;
        }

        /// <summary>
        /// With "VirtualMachine"/"vm", the input "vm-42" becomes "VirtualMachine-vm-42", and
        /// "VirtualMachine-vm-42" is returned as is. The input "host-7" throws. A null or empty id
        /// returns null, which the string constructor turns into a null reference.
        /// </summary>
        private static string EnsureRef(string id, string type1, string type2)
        {
            if (id.IsNullOrEmpty())
            {
                return null;
            }

            if (IsFullRef(id, type1, type2))
            {
                return id;
            }

            if (IsPartialRef(id, type2))
            {
                return $"{type1}-{id}";
            }

            throw new VsphereServiceException(String.Format(CultureInfo.InvariantCulture, "Invalid Managed Object Reference specified: {0}", id));
        }

        /// <summary>
        /// Accepts either form without throwing; null or empty gives false because both checks
        /// reject it.
        /// </summary>
        private static bool IsRef(string id, string type1, string type2)
        {
            if (IsFullRef(id, type1, type2))
            {
                return true;
            }

            if (IsPartialRef(id, type2))
            {
                return true;
            }

            return false;
        }

        private static bool IsPartialRef(string id, string type2)
        {
            if (id.IsNullOrEmpty())
            {
                return false;
            }

            // A new Regex is built from the template on each call.
            var regEx = new Regex(string.Format(RegExPartialMoRef, type2));

            return regEx.IsMatch(id);
        }

        private static bool IsFullRef(string id, string type1, string type2)
        {
            if (id.IsNullOrEmpty())
            {
                return false;
            }

            var regEx = new Regex(string.Format(RegExFullMoRef, type1, type2));

            return regEx.IsMatch(id);
        }

        public static MoRef VmRef(string id)
        {
            const string type1 = "VirtualMachine";
            const string type2 = "vm";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        public static MoRef VmSnapshotRef(string id)
        {
            const string type1 = "VirtualMachineSnapshot";
            const string type2 = "snapshot";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        public static MoRef DatacenterRef(string id)
        {
            const string type1 = "Datacenter";
            const string type2 = "datacenter";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        public static MoRef FolderRef(string id)
        {
            const string type1 = "Folder";
            // Folders use the prefix "group", not the type name in lower case.
            const string type2 = "group";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        public static MoRef HostRef(string id)
        {
            const string type1 = "HostSystem";
            const string type2 = "host";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        public static MoRef DatastoreRef(string id)
        {
            const string type1 = "Datastore";
            const string type2 = "datastore";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        /// <summary>
        /// Resource pools and vApps share the "resgroup" prefix. Only a full
        /// "VirtualApp-resgroup-N" string is sent to VirtualAppRef, and a partial "resgroup-N"
        /// becomes a ResourcePool.
        /// </summary>
        public static MoRef ResPoolRef(string id)
        {
            if (IsVirtualAppRef(id))
            {
                return VirtualAppRef(id);
            }

            const string type1 = "ResourcePool";
            const string type2 = "resgroup";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        public static MoRef VirtualAppRef(string id)
        {
            const string type1 = "VirtualApp";
            const string type2 = "resgroup";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        /// <summary>
        /// Only a full "DistributedVirtualPortgroup-dvportgroup-N" string reaches DvPortGroupRef. A
        /// partial "dvportgroup-N" fails both Network patterns and throws.
        /// </summary>
        public static MoRef NetworkRef(string id)
        {
            if (IsDvPortGroup(id))
            {
                return DvPortGroupRef(id);
            }

            const string type1 = "Network";
            const string type2 = "network";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        public static MoRef DvPortGroupRef(string id)
        {
            const string type1 = "DistributedVirtualPortgroup";
            const string type2 = "dvportgroup";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        public static MoRef DvSwitchRef(string id)
        {
            const string type1 = "VmwareDistributedVirtualSwitch";
            const string type2 = "dvs";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        /// <summary>
        /// Clusters and plain compute resources share the "domain" prefix. Only a full
        /// "ClusterComputeResource-domain-N" string becomes a cluster, and a partial "domain-N"
        /// becomes a ComputeResource.
        /// </summary>
        public static MoRef ComputeResRef(string id)
        {
            if (IsClusterComputeResRef(id))
            {
                return ClusterComputeResRef(id);
            }

            const string type1 = "ComputeResource";
            const string type2 = "domain";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        public static MoRef ClusterComputeResRef(string id)
        {
            const string type1 = "ClusterComputeResource";
            const string type2 = "domain";
            return new MoRef(EnsureRef(id, type1, type2));
        }

        public static bool IsHostRef(string id)
        {
            const string type1 = "HostSystem";
            const string type2 = "host";
            return IsRef(id, type1, type2);
        }
        /// <summary>
        /// Checks only the full form, because a partial "domain-N" cannot tell a cluster from a
        /// plain compute resource.
        /// </summary>
        public static bool IsClusterComputeResRef(string id)
        {
            const string type1 = "ClusterComputeResource";
            const string type2 = "domain";
            return IsFullRef(id, type1, type2);
        }

        public static bool IsDatacenterRef(string id)
        {
            const string type1 = "Datacenter";
            const string type2 = "datacenter";
            return IsRef(id, type1, type2);
        }
        public static bool IsNetworkRef(string id)
        {
            const string type1 = "Network";
            const string type2 = "network";
            return IsRef(id, type1, type2);
        }

        public static bool IsDvPortGroup(string id)
        {
            const string type1 = "DistributedVirtualPortgroup";
            const string type2 = "dvportgroup";
            return IsFullRef(id, type1, type2);
        }

        public static bool IsResourcePoolRef(string id)
        {
            const string type1 = "ResourcePool";
            const string type2 = "resgroup";
            return IsRef(id, type1, type2);
        }

        public static bool IsVirtualAppRef(string id)
        {
            const string type1 = "VirtualApp";
            const string type2 = "resgroup";
            return IsFullRef(id, type1, type2);
        }

        /// <summary>
        /// Splitting on '-' needs exactly three parts, so "HostSystem-host-7" passes and "host-7"
        /// throws. The first two parts then serve as type and prefix. EnsureRef still checks the
        /// third part against the "[a-z]*\d+" tail. Null or empty gives a null wrapper.
        /// </summary>
        public static MoRef FromStr(string id)
        {
            if (id.IsNullOrEmpty())
            {
                return new MoRef((string)null);
            }

            string[] idParts = id.Split('-');
            if (idParts.Length != 3)
            {
                throw new VsphereServiceException(String.Format(CultureInfo.InvariantCulture, "Invalid Managed Object Reference specified: {0}", id));
            }

            string type1 = idParts[0];
            string type2 = idParts[1];
            return new MoRef(EnsureRef(id, type1, type2));
        }

    }
}
