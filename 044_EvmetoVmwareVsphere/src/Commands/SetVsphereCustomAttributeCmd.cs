/*
 * Sets one named custom attribute to one value on each given vSphere object and writes the
 * attribute's integer key to the pipeline. Ids arrive either directly or from pipeline objects
 * carrying a "VM ID" or "Host ID" property. Each id becomes an object reference according to
 * AttributeType, then its field key is found, or added unless DontCreate is set, and finally the
 * value is written. One service instance per ProcessCmd call is shared by every id in that call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.Vmware.Vsphere.Exceptions;
using ExceptionFactory = Evmeto.Vmware.Vsphere.Exceptions.ExceptionFactory;

namespace Evmeto.Vmware.Vsphere.Commands
{
    [Cmdlet(VerbsCommon.Set, "VsphereCustomAttribute", DefaultParameterSetName = "ById")]
    [OutputType(typeof(int))]
    public class SetVsphereCustomAttributeCmd : VsphereCmdBase
    {
        [Parameter(Mandatory = true, ParameterSetName = "Default", ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public PSObject[] InputObject { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "ById")]
        [ValidateNotNullOrEmpty]
        public string[] VsphereObjectId { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "Default")]
        [Parameter(Mandatory = true, ParameterSetName = "ById")]
        [ValidateNotNullOrEmpty]
        public string AttributeType { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ById")]
        public SwitchParameter DontCreate { get; set; } = false;

        [Parameter(Mandatory = true, ParameterSetName = "Default")]
        [Parameter(Mandatory = true, ParameterSetName = "ById")]
        [ValidateNotNullOrEmpty]
        public string Name { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "Default")]
        [Parameter(Mandatory = true, ParameterSetName = "ById")]
        [ValidateNotNullOrEmpty]
        public string Value { get; set; }

        protected override void ProcessCmd()
        {
            if (ParameterSetName == "ById")
            {
                SetCustomAttribute(VsphereObjectId);
                return;
            }

            SetCustomAttribute(InputObject);
        }

        private void SetCustomAttribute(IEnumerable<PSObject> inputObject)
        {
            // Objects with neither id property, or with a null value, are dropped here rather than
            // failing; the sequence is lazy, so extraction happens inside the loop after the
            // service is opened.
            var vmIds = inputObject
                .Select(o => GetIdProperty(o)?.Value?.ToString())
                .Where(id => id != null);

            SetCustomAttribute(vmIds);
        }

        private static PSPropertyInfo GetIdProperty(PSObject psObj)
        {
            // The Properties indexer yields null for a missing name, so "Host ID" is read only
            // when no "VM ID" property exists.
            return psObj?.Properties["VM ID"] ?? psObj?.Properties["Host ID"];
        }

        private void SetCustomAttribute(IEnumerable<string> objIds)
        {
            using var service = new VsphereService(ServiceConfig, false);
            // Ids are processed one at a time, so a failure on a later id leaves earlier ids
            // already set and their keys already written.
            foreach(var objId in objIds)
            {
                var key = SetCustomAttribute(objId, service);
                WriteObject(key);
            }
        }

        private int SetCustomAttribute(string objId, IVsphereService service)
        {
            var objRef = ObjectRef(objId);
            var key = GetAttributeKey(objRef, service);
            SetAttributeValue(key, objRef, service);

            return key;
        }

        private MoRef ObjectRef(string objectId)
        {
            // An unrecognised AttributeType throws per id, so nothing is written before the first
            // id is reached.
            return AttributeType switch
            {
                "Global" => MoRef.FromStr(objectId),
                "Host" => MoRef.HostRef(objectId),
                "VM" => MoRef.VmRef(objectId),
                _ => throw ExceptionFactory.InvalidOption(nameof(AttributeType), AttributeType),
            };
        }

        private int GetAttributeKey(MoRef objRef, IVsphereService service)
        {
            // A global attribute is looked up and created with a null type, so the object's own
            // type does not scope it; otherwise the reference type, such as host or VM, does.
            var attributeType = IsGlobalAttribute ? null : objRef.Type;
            var attribKey = service.CustomFieldsService.FindCustomField(Name, attributeType);

            if(attribKey != null)
            {
                return attribKey.Value;
            }

            // With DontCreate a missing attribute throws instead of being added.
            if(DontCreate)
            {
                throw ExceptionFactory.InvalidCustomAttribute(Name, attributeType);
            }

            // After the first object creates the field, later objects in the same batch find it by
            // name and reuse that key.
            attribKey = service.CustomFieldsService.AddCustomField(Name, attributeType);
            return attribKey.Value;
        }

        private bool IsGlobalAttribute => AttributeType == "Global";

        private void SetAttributeValue(int fieldKey, MoRef objRef, IVsphereService service)
        {
            service.CustomFieldsService.SetCustomField(fieldKey, Value, objRef);
        }
    }
}
