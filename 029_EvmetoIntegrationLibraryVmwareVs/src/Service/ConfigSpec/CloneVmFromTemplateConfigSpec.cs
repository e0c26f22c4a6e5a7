/*
 * Holds what a clone-from-template request needs and turns it into a VirtualMachineCloneSpec
 * through an implicit conversion. The constructor resolves the template and folder references from
 * the request's MoR strings. The conversion builds the relocate spec from the request and the
 * template's disks. It then sets the clone to stay powered off, to be a regular VM rather than a
 * template, and to use the given customization.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec.Factory;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec
{
    public class CloneVmFromTemplateConfigSpec
    {
        private readonly CreateVmFromTemplateInfo _info;
        private readonly IEnumerable<VirtualDisk> _templateDisks;

        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        public MoRef TemplateRef { get; private set; }
        public MoRef FolderRef { get; }
        public CustomizationSpec CustomSpec { get; }

        public CloneVmFromTemplateConfigSpec(CreateVmFromTemplateInfo info, IEnumerable<VirtualDisk> templateDisks, CustomizationSpec customSpec)
        {
            _info = info;
            _templateDisks = templateDisks;
            TemplateRef = MoRef.VmRef(info.TemplateMor);
            FolderRef = MoRef.FolderRef(info.FolderMor);
            CustomSpec = customSpec;
        }

        /// <summary>
        /// A new clone spec, with a new relocate spec, is built on every conversion.
        /// </summary>
        public static implicit operator VirtualMachineCloneSpec(CloneVmFromTemplateConfigSpec configSpec)
        {
            return configSpec.CreateCloneSpec();
        }

        private VirtualMachineCloneSpec CreateCloneSpec()
        {
            var relocSpec = VmRelocateSpecFactory.CreateVmRelocateSpec(_info,_templateDisks);

            var cloneSpec = new VirtualMachineCloneSpec
            {
                Location = relocSpec,
                PowerOn = false,
                Template = false,
                Customization = CustomSpec
            };

            return cloneSpec;
        }
    }
}
