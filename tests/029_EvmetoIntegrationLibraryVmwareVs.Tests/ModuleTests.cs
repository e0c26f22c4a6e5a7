using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.Vmware.Vsphere.Commands;
using PowerShell.Host;
using VMware.Vim;
using Xunit;

/// <summary>
/// Module 044's cmdlets behind their licence check (ProcessCmd, as ProcessRecord calls it after the check),
/// through library 029, against a fresh in-memory inventory for each test.
/// </summary>
public class ModuleTests
{
    readonly string _url = $"https://vc-{Guid.NewGuid():N}.example.local/";

    Hashtable Connection => new Hashtable { ["ServerUrl"] = _url, ["User"] = Inventory.User, ["Password"] = Inventory.Password };

    VsphereService Service() => new VsphereService(new VsphereServiceConfig { ServerUrl = _url, UserName = Inventory.User, Password = Inventory.Password });

    List<object> Run<T>(Action<T> set, string parameterSet = null) where T : VsphereCmdBase, new()
    {
        var cmd = new T { Connection = Connection };
        if (parameterSet != null) cmd.ParameterSetName = parameterSet;
        set(cmd);
        var result = new CommandResult();
        cmd.CommandRuntime = result;
        try
        {
            typeof(VsphereCmdBase).GetMethod("ProcessCmd", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cmd, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return result.Output;
    }

    static object Get(object record, string label) => ((PSObject)record).Properties[label]?.Value;

    static PSObject Filter(string id, string op, object value)
    {
        var filter = new PSObject();
        filter.Properties.Add(new PSNoteProperty("id", id));
        filter.Properties.Add(new PSNoteProperty("op", op));
        filter.Properties.Add(new PSNoteProperty("value", value));
        return filter;
    }

    string VmId(string name)
    {
        using (var service = Service())
            return service.Vm.GetVms(new NameValueCollection { { "Name", "^" + name + "$" } }).Single().Mor;
    }

    string Id(Func<VsphereService, string> find)
    {
        using (var service = Service()) return find(service);
    }

    string NewVm(string name)
    {
        var folder = Id(s => s.Folder.GetFolders((NameValueCollection)null).Single(f => f.Name == "Production").Mor);
        var pool = Id(s => s.ResPool.GetResPools(new NameValueCollection { { "Name", "^Resources$" } }).Single().Mor);
        var datastore = Id(s => s.Datastore.GetDatastores(new NameValueCollection { { "Name", "^datastore2$" } }).Single().Mor);
        return (string)Run<NewVsphereVmCmd>(c =>
        {
            c.Name = name; c.TemplateId = VmId("linux-template"); c.FolderId = folder; c.ResourcePoolId = pool; c.DatastoreId = datastore;
        }).Single();
    }

    // New-VsphereVm: the template is cloned into the folder, pool and datastore chosen; Get-VsphereObject finds it by a name filter.
    [Fact]
    public void NewVmClonesTemplateAndIsFoundByFilter()
    {
        var id = NewVm("app01");

        var found = Run<GetVsphereObjectCmd>(c => { c.ObjectType = "VM"; c.Filters = new[] { Filter("Name", "EqualTo", "app01") }; }, "VM");

        var vm = Assert.Single(found);
        Assert.Equal(id, Get(vm, "VM ID"));
        Assert.Equal((false, 1), ((bool?)Get(vm, "Is Template") ?? true, (int?)Get(vm, "Number of Virtual Disks") ?? 0));
        Assert.StartsWith("[datastore2] app01/", (string)Get(vm, "VMX Path"));
        Assert.Equal(new[] { "linux-template.vmdk" }, Id(s => string.Join(",", s.Datastore.FindFiles("[datastore2] app01", "*.vmdk"))).Split(','));
    }

    // Start-, Suspend-, Restart- and Stop-VsphereVm move the VM through its power states; Get-VsphereVmInfo reads them.
    [Fact]
    public void PowerCmdletsChangeVmState()
    {
        var id = NewVm("app02");
        var datacenter = Id(s => s.Datacenter.GetDatacenters().Single().Mor);
        string State() => (string)Get(Run<GetVsphereVmInfoCmd>(c => { c.VmId = new[] { id }; c.VmInfoType = "VM Status"; }, "ById").Single(), "VM Power State");

        Run<StartVsphereVmCmd>(c => { c.VmId = new[] { id }; c.DatacenterId = datacenter; c.WaitForVmState = "VM Powered On"; c.TimeoutSeconds = 10; }, "ById");
        Assert.Equal("poweredOn", State());
        Run<RestartVsphereVmCmd>(c => { c.VmId = new[] { id }; c.RebootGuestOs = true; c.WaitForVmState = "Do Not Wait"; }, "ById");
        Run<SuspendVsphereVmCmd>(c => c.VmId = new[] { id }, "ById");
        Assert.Equal("suspended", State());
        Run<StartVsphereVmCmd>(c => { c.VmId = new[] { id }; c.DatacenterId = datacenter; }, "ById");
        Run<StopVsphereVmCmd>(c => { c.VmId = new[] { id }; c.ShutdownGuestOs = false; }, "ById");
        Assert.Equal("poweredOff", State());
    }

    // A power change the VM's state forbids ends in the server's fault.
    [Fact]
    public void StopOfPoweredOffVmFailsWithFault()
    {
        var id = NewVm("app03");

        var shutdown = Assert.Throws<VsphereServiceException>(() => Run<StopVsphereVmCmd>(c => c.VmId = new[] { id }, "ById"));
        var start = Assert.Throws<VsphereServiceException>(() => Run<StartVsphereVmCmd>(c => { c.VmId = new[] { VmId("linux-template") }; c.DatacenterId = Id(s => s.Datacenter.GetDatacenters().Single().Mor); }, "ById"));

        Assert.Contains("current state (poweredOff)", shutdown.Message);
        Assert.Contains("StartVm error", start.Message);
        Assert.Contains("not supported on a template", start.Message);
    }
}
