/*
 * Wraps an IVsphereResPool so that its values become activity outputs, and each getter forwards to
 * the wrapped pool when read. Name, parent and owner can be filtered. Name uses string relations
 * without DoesNotContain. Parent and owner use id relations and are typed as MoRef by the Internal
 * attribute. The parent type, owner type and virtual app flag are outputs only.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
  [ActivityData]
  public class ResPoolAd : ActivityData, IVsphereResPool
  {
    /// <summary>
    /// Set only by the constructor with no null check, so a null pool fails on the first property
    /// read.
    /// </summary>
    private readonly IVsphereResPool _resPool;

    public ResPoolAd(IVsphereResPool resPool)
    {
      _resPool = resPool;
    }

    [ActivityOutput("Resource Pool (MOR)")]
    public string Mor => _resPool.Mor;

    [ActivityOutput("Name")]
    [ActivityFilter("Name", Relations = VsphereStringRelations & ~Relation.DoesNotContain)]
    [Internal("Name", typeof(string))]
    public string Name => _resPool.Name;

    [ActivityOutput("Parent (MOR)")]
    [ActivityFilter("Parent (MOR)", Relations = IdRelations)]
    [Internal("Parent", typeof(Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.MoRef))]
    public string ParentMor => _resPool.ParentMor;

    [ActivityOutput("Parent Type")]
    public string ParentType => _resPool.ParentType;

    [ActivityOutput("Owner (MOR)")]
    [ActivityFilter("Owner (MOR)", Relations = IdRelations)]
    [Internal("Owner", typeof(Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.MoRef))]
    public string OwnerMor => _resPool.OwnerMor;

    [ActivityOutput("Owner Type")]
    public string OwnerType => _resPool.OwnerType;

    [ActivityOutput("Is Virtual App")]
    public bool IsVirtualApp => _resPool.IsVirtualApp;
  }
}
