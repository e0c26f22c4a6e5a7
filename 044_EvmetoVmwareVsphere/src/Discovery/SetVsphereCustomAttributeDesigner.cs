/*
 * Designs the set-custom-attribute activity. An attribute type chosen through
 * AttributeTypeDesigner comes first, because the Attribute Name parameter offers the names of the
 * attribute definitions the provider returns for that type. The Connection, object ID, value and
 * DontCreate parameters follow, and the output is an int.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class SetVsphereCustomAttributeDesigner : VsphereActivityDesigner
    {
        public SetVsphereCustomAttributeDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void DesignActivity()
        {
            // The type must be known before DesignParameters runs, since the Name options are
            // built from it.
            string attributeType = DesignAttributeType();
            DesignParameters(attributeType);
            DesignOutputs();
        }

        private void DesignParameters(string attributeType)
        {
            // Name is added first and is the only parameter that depends on attributeType.
            DesignAttributeName(attributeType);

            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VsphereObjectId").WithDisplayName("vSphere Object ID").WithDataType(typeof(string)).IsMandatory();
            Context.AddParameter("Value").WithDisplayName("Attribute Value").WithDataType(typeof(string)).IsMandatory();
            // Optional and false by default; the finalizer passes it on unchanged as DontCreate.
            Context.AddParameter("DontCreate").WithDisplayName("Don't Create If Doesn't Exist").WithDataType(typeof(bool)).WithDefaultValue(false);
        }

        private void DesignAttributeName(string attributeType)
        {
            var parameter = Context
                .AddParameter("Name")
                .WithDisplayName("Attribute Name")
                .WithDataType(typeof(string))
                .IsMandatory();

            // With no attribute type, Name stays a mandatory free string with no option list, and
            // the provider is not queried.
            if (attributeType == null)
            {
                return;
            }

            // Only the Name of each definition is used. The Select is a lazy LINQ query handed to
            // WithOptions as is.
            var options = GetAttributeDef(attributeType)
                .Select(a => a.Name);

            parameter.WithOptions(options);
        }

        private IEnumerable<IVsphereCustomFieldDef> GetAttributeDef(string attributeType)
        {
            return Provider.GetAttributeDef(attributeType);
        }

        private string DesignAttributeType()
        {
            AttributeTypeDesigner attributeTypeDesigner
                = new AttributeTypeDesigner(Context, Provider);

            // The returned type string is what DesignParameters receives; null leads to the
            // unrestricted Name parameter.
            return attributeTypeDesigner.DesignWithMandatoryParam();
        }

        private void DesignOutputs()
        {
            Context.AddOutputType(typeof(int));
        }

    }
}
