/*
 * Wraps an IVsphereNicOption so that each of its NIC option values becomes an activity output, and
 * each getter forwards to the wrapped option when read. Every output here can also be used as a
 * filter. None of them carries an Internal attribute, unlike the network and resource pool
 * wrappers. Only the nullable Wake-on-LAN value gives a fixed True/False option list.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
  [ActivityData]
  public class NicOptionAd : ActivityData, IVsphereNicOption
  {
    /// <summary>
    /// Set only by the constructor. There is no null check, so a null option fails on the first
    /// property read.
    /// </summary>
    private readonly IVsphereNicOption _nicOption;

    public NicOptionAd(IVsphereNicOption nicOption)
    {
      _nicOption = nicOption;
    }

    [ActivityOutput("Type")]
    [ActivityFilter("Type", Relations = VsphereStringRelations)]
    public string Type => _nicOption.Type;

    [ActivityOutput("Recommended")]
    [ActivityFilter("Recommended", Relations = BoolRelations)]
    public bool Recommended => _nicOption.Recommended;

    [ActivityOutput("Deprecated")]
    [ActivityFilter("Deprecated", Relations = BoolRelations)]
    public bool Deprecated => _nicOption.Deprecated;

    [ActivityOutput("Connectable")]
    [ActivityFilter("Connectable", Relations = BoolRelations)]
    public bool Connectable => _nicOption.Connectable;

    [ActivityOutput("Wake-on-LAN Supported")]
    [ActivityFilter("Wake-on-LAN Supported", Relations = BoolRelations, Options = "True,False")]
    public bool? WakeOnLanSupported => _nicOption.WakeOnLanSupported;

    [ActivityOutput("MAC Options")]
    [ActivityFilter("MAC Options", Relations = VsphereStringRelations)]
    public string MacOptions => _nicOption.MacOptions;

    [ActivityOutput("MAC Option Default")]
    [ActivityFilter("MAC Option Default", Relations = VsphereStringRelations)]
    public string MacOptionDefault => _nicOption.MacOptionDefault;
  }
}
