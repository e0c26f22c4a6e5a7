/*
 * Presents a VMware.Vim ResourcePool through IVsphereResPool. It gives the pool's own, parent and
 * owner references as strings via VsphereObject.ToString, along with the parent and owner
 * reference types. It also reports whether the pool's own reference has type "VirtualApp", checked
 * as an exact, case-sensitive string match.
 */
using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    ///     Wrap VMware.Vim.ResourcePool instance with a domain specific interface instance.
    /// </summary>
    public class VsphereResPool : VsphereObject, IVsphereResPool
    {
        public VsphereResPool(ResourcePool resPool)
        {
            // Null is rejected so the getters can dereference _resPool directly; the Parent and
            // Owner references may still be null, which gives null strings.
            _resPool = resPool ?? throw new ArgumentNullException(nameof(resPool));
        }

        /// <inheritdoc />
        public string Mor => VsphereObject.ToString(_resPool.MoRef);

        /// <inheritdoc />
        public string Name => _resPool.Name;

        /// <inheritdoc />
        public string ParentMor => VsphereObject.ToString(_resPool.Parent);

        /// <inheritdoc />
        public string ParentType => _resPool.Parent?.Type;

        /// <inheritdoc />
        public string OwnerMor => VsphereObject.ToString(_resPool.Owner);

        /// <inheritdoc />
        public string OwnerType => _resPool.Owner?.Type;

        /// <inheritdoc />
        public bool IsVirtualApp => _resPool.MoRef != null
                                    && _resPool.MoRef.Type == "VirtualApp";

        /// <summary>
        /// Property paths for the name and the two references the getters read.
        /// </summary>
        public static string[] Properties =
        {
            "Name",
            "Parent",
            "Owner"
        };

        private readonly ResourcePool _resPool;
    }
}
