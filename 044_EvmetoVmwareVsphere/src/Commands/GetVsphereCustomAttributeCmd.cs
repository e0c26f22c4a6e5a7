using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.Vmware.Vsphere.Common;

namespace Evmeto.Vmware.Vsphere.Commands
{
    /// <summary>
    /// <para type="synopsis">Gets custom attributes used in the environment.</para>
    /// <para type="description">The Get-VsphereCustomAttribute cmdlet gets custom attributes used in the environment.</para>
    /// <para type="link">Get-VSphereCustomAttribute</para>
    /// <para type="link">Set-VsphereCustomAttribute</para>
    /// <para type="link">Add-VsphereCustomAttribute</para>
    /// <para type="link">Remove-VsphereCustomAttribute</para>
    /// <para type="link">Get-VSphereVm</para>
    /// <para type="link">Get-VSphereHost</para>
    /// <para type="link">Get-VSphereVmHost</para>
    /// </summary>
    /// <example>
    /// <para>Custom attributes of specific objects</para>
    /// <code>Get-VsphereCustomAttribute -VsphereObjectId 'VirtualMachine-vm-12345','HostSystem-host-123'</code>
    /// </example>
    /// <example>
    /// <para>Custom attributes of objects in inventory</para>
    /// <code>Get-VSphereVmHost | Get-VsphereCustomAttribute</code>
    /// Gets all custom attributes for all hosts in the environment
    /// </example>
    [Cmdlet(VerbsCommon.Get, "VsphereCustomAttribute", DefaultParameterSetName = "ById")]
    [OutputType(typeof(PSObject))]
    public class GetVsphereCustomAttributeCmd : VsphereCmdBase
    {
        /// <summary>
        ///     StackedObject [PsObject]
        /// </summary>
        [Parameter(ParameterSetName = "Default",
            Mandatory = true,
            ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public PSObject[] InputObject { get; set; }

        #region Parameter: VsphereObjectId
        /// <summary>
        ///     The IDs of objects whose custom attributes are listed
        /// </summary>
        [Parameter(ParameterSetName = "ById",
            Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string[] VsphereObjectId { get; set; }

        #endregion

        /// <summary>
        /// Only two parameter sets exist, so anything other than "ById" means objects arrived
        /// through InputObject, including from the pipeline.
        /// </summary>
        protected override void ProcessCmd()
        {
            if (ParameterSetName == "ById")
            {
                GetCustomAttribute(VsphereObjectId);
            }
            else
            {
                GetCustomAttribute(InputObject);
            }
        }

        /// <summary>
        /// Pipeline objects are reduced to their id strings so both parameter sets share one lookup
        /// path.
        /// </summary>
        private void GetCustomAttribute(IEnumerable<PSObject> inputObject)
        {
            // Objects with neither id property, or with a null value, are dropped silently instead
            // of failing the whole call. The filter runs lazily, so ids are read while the service
            // loop below iterates.
            IEnumerable<string> ids = inputObject.Select(o => GetIdProperty(o)?.Value?.ToString())
                                                        .Where(id => id != null);
            GetCustomAttribute(ids);
        }

        private static PSPropertyInfo GetIdProperty(PSObject psObj)
        {
            // "VM ID" is checked first. An object carrying both properties is looked up by its VM
            // id, and one without "VM ID" falls back to "Host ID".
            return psObj?.Properties["VM ID"] ?? psObj?.Properties["Host ID"];
        }

        private void GetCustomAttribute(IEnumerable<string> objIds)
        {
            // One service instance serves every id in the call and is disposed after the last one,
            // even if a lookup throws partway.
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                foreach (string id in objIds)
                {
                    // FromStr takes a full typed id (for example 'VirtualMachine-vm-12345'), so
                    // objects of any kind can be passed here.
                    MoRef vsphereObjectRef = MoRef.FromStr(id);

                    IList<IVsphereCustomField> customFields = svc.CustomFieldsService.GetCustomFields(vsphereObjectRef);
                    // Enumerating the collection writes each custom field as its own pipeline
                    // object. An object with no fields writes nothing.
                    WriteObject(customFields.Select(ToPsObject), true);
                }
            }
        }

        /// <summary>
        /// The generic conversion leaves the raw attribute type string, which is then replaced in
        /// place with the value mapped by AttributeType.
        /// </summary>
        private static PSObject ToPsObject(IVsphereCustomField customField)
        {
            PSObject customFieldObj = ToPsObject(customField, vSphereObject.CustomField.Fields);
            var attrPropertyInfo = customFieldObj.Properties["Attribute Type"];
            // The cast assumes the "Attribute Type" property exists and holds a string or null. A
            // missing property would make attrPropertyInfo null here.
            attrPropertyInfo.Value = vSphereObject.CustomField.AttributeType((string)attrPropertyInfo.Value);

            return customFieldObj;
        }
    }
}
