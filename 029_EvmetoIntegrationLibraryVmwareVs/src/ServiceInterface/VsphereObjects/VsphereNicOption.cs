/*
 * Presents one VMware.Vim VirtualEthernetCardOption through IVsphereNicOption, together with a
 * Recommended flag that the caller supplies rather than one read from the option. MAC address
 * choices are flattened into a comma-separated key string and a single default key.
 */
using System;
using System.Linq;
using VMware.Vim;
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    ///     Wrap VMware.Vim.VirtualEthernetCardOption instance with a domain specific interface instance.
    /// </summary>
    public class VsphereNicOption : VsphereObject, IVsphereNicOption
    {
        public VsphereNicOption(VirtualEthernetCardOption nicOption, bool recommended)
        {
            _nicOption = nicOption ?? throw new ArgumentNullException(nameof(nicOption));
            _recommended = recommended;
        }

        #region IVsphereNicOption members

        public string Type => _nicOption.Type;
        public bool Recommended => _recommended;
        public bool Deprecated => _nicOption.Deprecated;
        /// <summary>
        /// True whenever the option carries any ConnectOption, whatever that object contains.
        /// </summary>
        public bool Connectable => _nicOption.ConnectOption != null;
        public bool? WakeOnLanSupported => _nicOption.WakeOnLanEnabled?.Supported;

        public string MacOptions
        {
            get
            {
                // Null when MacType or its ChoiceInfo is missing; otherwise the choice keys are
                // joined with commas in array order.
                var options = _nicOption.MacType?.ChoiceInfo;
                return options == null
                    ? null
                    : ToCsv(options.Select((option) => option.Key));
            }
        }

        public string MacOptionDefault
        {
            get
            {
                // DefaultIndex selects an entry of ChoiceInfo. With two choices and DefaultIndex
                // 1, the second choice's Key is returned; a missing DefaultIndex gives null.
                var defaultIndex = _nicOption.MacType?.DefaultIndex;
                return defaultIndex == null
                    ? null
                    : _nicOption.MacType.ChoiceInfo[defaultIndex.Value]?.Key;
            }
        }

        #endregion

        private readonly VirtualEthernetCardOption _nicOption;
        private readonly bool _recommended;
    }
}
