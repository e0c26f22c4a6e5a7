/*
 * Binds the set-custom-attribute activity to the ById set. AttributeType is filled first, and only
 * through SetParameterIfNotSet, and then the five remaining parameters pass through by name.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using System;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class SetVsphereCustomAttributeFinalizer : VsphereActivityFinalizer
    {
        public SetVsphereCustomAttributeFinalizer(IFinalizeContext context, IVsphereProvider provider)
            : base(context, provider) { }

        public override void FinalizeActivity()
        {
            // One builder is kept in a variable so both SetAttributeType and the chained calls
            // below add to the same parameter set.
            var command = Context.UseParameterSet("ById");

            SetAttributeType(command);

            command.SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VsphereObjectId").ToParameter("VsphereObjectId")
                .SetParameter("Name").ToParameter("Name")
                .SetParameter("Value").ToParameter("Value")
                .SetParameter("DontCreate").ToParameter("DontCreate");
        }

        private void SetAttributeType(ICommandActivityBuilder command)
        {
            // The Attribute Type property is read inside a lambda, so the read happens only when
            // SetParameterIfNotSet invokes it.
            SetParameterIfNotSet(command, "AttributeType",
                () => GetPropertyValue("Attribute Type"));
        }
    }
}
