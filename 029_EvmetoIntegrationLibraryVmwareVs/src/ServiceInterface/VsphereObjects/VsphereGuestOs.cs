/*
 * Presents a VMware.Vim GuestOsDescriptor through IVsphereGuestOs, reading each value from the
 * wrapped descriptor on every access; RecommendedNicCard comes from the descriptor's
 * RecommendedEthernetCard.
 */
using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    ///     Wrap VMware.Vim.GuestOsDescriptor instance with a domain specific interface instance.
    /// </summary>
    public class VsphereGuestOs : VsphereObject, IVsphereGuestOs
    {
        public VsphereGuestOs(GuestOsDescriptor guestOs)
        {
            // A null descriptor fails construction here, so the getters can read _guestOs without
            // null checks.
            _guestOs = guestOs ?? throw new ArgumentNullException(nameof(guestOs));
        }

        /// <inheritdoc />
        public string FullName => _guestOs.FullName;

        /// <inheritdoc />
        public string Family => _guestOs.Family;

        /// <inheritdoc />
        public string Id => _guestOs.Id;

        /// <inheritdoc />
        public string RecommendedNicCard => _guestOs.RecommendedEthernetCard;
        
        /// <inheritdoc />
        public string SupportLevel => _guestOs.SupportLevel;

        private readonly GuestOsDescriptor _guestOs;
    }
}
