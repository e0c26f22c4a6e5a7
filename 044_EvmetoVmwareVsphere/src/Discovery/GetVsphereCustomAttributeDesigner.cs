/*
 * Declares the form for reading the custom attributes of one vSphere object by ID: a mandatory
 * connection hashtable and object ID, with outputs described by the CustomField field list. The
 * paired finalizer maps both parameters into "ById".
 */
using System.Collections;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class GetVsphereCustomAttributeDesigner : VsphereActivityDesigner
    {
        public GetVsphereCustomAttributeDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VsphereObjectId").WithDisplayName("vSphere Object ID").WithDataType(typeof(string)).IsMandatory();           

            DesignOutputs(vSphereObject.CustomField.Fields, false);
        }
    }
}
