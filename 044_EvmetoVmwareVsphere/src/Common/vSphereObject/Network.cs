/*
 * Declares the fields of a network, sorted by label once at type initialization. Name and IP pool
 * name allow the six string operators, accessibility and IP pool ID allow only equality tests, and
 * parent filters by MoRef; the hosts list is display only.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    internal class Network : ObjectInfo
    {
        /// <summary>
        /// IpPoolId has int as both its value and filter type, while IpPoolName is text; both
        /// filters read from Summary.
        /// </summary>
        internal new static IEnumerable<FieldInfo> Fields = Sort(
            new List<FieldInfo>
            {
                Field("Mor").WithLabel("Network ID").WithType(typeof(string)),
                Field("Name").WithLabel("Network Name").WithType(typeof(string))
                    .WithFilter("Name").WithFilterOperator(StringOperators).WithFilterType(typeof(string)),
                Field("ParentMor")
                    .WithLabel("Parent ID").WithType(typeof(string))
                    .WithFilter("Parent").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),
                Field("Hosts").WithLabel("Hosts").WithType(typeof(string)),
                Field("Accessible")
                    .WithLabel("Is Accessible").WithType(typeof(bool))
                    .WithFilter("Summary.Accessible").WithFilterOperator(BoolOperators).WithFilterType(typeof(bool)),
                Field("IpPoolName")
                    .WithLabel("IP Pool Name").WithType(typeof(string))
                    .WithFilter("Summary.IpPoolName").WithFilterOperator(StringOperators).WithFilterType(typeof(string)),
                Field("IpPoolId")
                    .WithLabel("IP Pool ID").WithType(typeof(int))
                    .WithFilter("Summary.IpPoolId").WithFilterOperator(NumberOperators).WithFilterType(typeof(int))
            });
    }
}
