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

    // New-, Get- and Remove-VsphereVmSnapshot: snapshots nest under the current one; removing one keeps its children.
    [Fact]
    public void SnapshotsAreTakenListedAndRemoved()
    {
        var id = NewVm("app04");
        string Snap(string name) => (string)Run<NewVsphereVmSnapshotCmd>(c => { c.VmId = new[] { id }; c.Name = name; c.Description = "before " + name; }).Single();
        var first = Snap("s1");
        var second = Snap("s2");

        var listed = Run<GetVsphereVmSnapshotCmd>(c => c.VmId = new[] { id }, "ByVmId");
        Assert.Equal(new[] { ("s1", (string)null, false), ("s2", first, true) },
            listed.Select(x => ((string)Get(x, "Snapshot Name"), (string)Get(x, "Parent ID"), (bool)Get(x, "Is Current"))));

        Run<RemoveVsphereVmSnapshotCmd>(c => c.SnapshotId = new[] { first });
        var left = Run<GetVsphereVmSnapshotCmd>(c => c.SnapshotId = second, "BySnapshotId").Single();
        Assert.Equal((id, (string)null), ((string)Get(left, "VM ID"), (string)Get(left, "Parent ID")));
    }

    // Set-VsphereCustomAttribute creates the VM attribute once and sets it; Get-VsphereCustomAttribute reads it back.
    [Fact]
    public void CustomAttributeIsCreatedSetAndRead()
    {
        var id = NewVm("app05");
        int Set(string value) => (int)Run<SetVsphereCustomAttributeCmd>(c => { c.VsphereObjectId = new[] { id }; c.AttributeType = "VM"; c.Name = "Owner"; c.Value = value; }, "ById").Single();

        var key = Set("ada");
        Assert.Equal(key, Set("grace"));

        var attribute = Run<GetVsphereCustomAttributeCmd>(c => c.VsphereObjectId = new[] { id }, "ById").Single();
        Assert.Equal(("Owner", "grace", "VM"), ((string)Get(attribute, "Attribute Name"), (string)Get(attribute, "Attribute Value"), (string)Get(attribute, "Attribute Type")));
        var missing = Assert.ThrowsAny<Exception>(() => Run<SetVsphereCustomAttributeCmd>(c => { c.VsphereObjectId = new[] { id }; c.AttributeType = "VM"; c.Name = "Cost"; c.Value = "1"; c.DontCreate = true; }, "ById"));
        Assert.Contains("Cost", missing.Message);
    }

    // Set-VsphereVm (CPU, Memory) and Add-VsphereVmDevice (Hard Disk, a NIC on a distributed port group) reconfigure the VM;
    // Get-VsphereVmDevice lists the new disk.
    [Fact]
    public void VmIsReconfiguredAndGetsADisk()
    {
        var id = NewVm("app06");

        Run<SetVsphereVmCmd>(c => { c.SetType = "CPU"; c.VmId = id; c.TotalCores = 4; c.CoresPerSocket = 2; }, "CPU");
        Run<SetVsphereVmCmd>(c => { c.SetType = "Memory"; c.VmId = id; c.MemoryMb = 4096; }, "Memory");
        Run<AddVsphereVmDeviceCmd>(c => { c.DeviceType = "Hard Disk"; c.VmId = id; c.DiskSizeMb = 2048; c.DiskProvision = "Thin Provision"; }, "HardDisk");
        var portGroup = Id(s => s.Network.GetNetworks(new NameValueCollection { { "Name", "^DPortGroup$" } }).Single().Mor);
        Run<AddVsphereVmDeviceCmd>(c => { c.DeviceType = "Network Adapter"; c.VmId = id; c.NetworkId = portGroup; c.NetworkAdapterType = "VirtualVmxnet3"; }, "NetworkAdapter");

        var vm = Run<GetVsphereObjectCmd>(c => { c.ObjectType = "VM"; c.VmId = new[] { id }; }, "VM").Single();
        Assert.Equal((4, 2, 4096), ((int?)Get(vm, "Number of CPUs") ?? 0, (int?)Get(vm, "Number of Cores per Socket") ?? 0, (int?)Get(vm, "Memory (MB)") ?? 0));
        Assert.Contains(portGroup, ((string)Get(vm, "Networks")).Split(','));
        var disks = Run<GetVsphereVmDeviceCmd>(c => { c.VmId = new[] { id }; c.DeviceType = "Hard Disk"; }, "ById");
        Assert.Equal(2, disks.Count);
        Assert.Contains(disks, d => Equals(Get(d, "Capacity (Bytes)"), 2048L * 1024 * 1024));
        Assert.Equal(2, Id(s => string.Join(",", s.Datastore.FindFiles("[datastore2] app06", "*.vmdk"))).Split(',').Length);
    }

    // Disks added one by one fill the SCSI controller's free units, passing over unit 7 that the controller holds.
    [Fact]
    public void AddedDisksSkipTheControllersUnit()
    {
        var id = NewVm("app08");

        for (var i = 0; i < 7; i++)
            Run<AddVsphereVmDeviceCmd>(c => { c.DeviceType = "Hard Disk"; c.VmId = id; c.DiskSizeMb = 1024; c.DiskProvision = "Thin Provision"; }, "HardDisk");

        var units = Run<GetVsphereVmDeviceCmd>(c => { c.VmId = new[] { id }; c.DeviceType = "Hard Disk"; }, "ById").Select(d => (int)Get(d, "Unit Number"));
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 8 }, units.OrderBy(u => u));
    }

    // Move-VsphereVm puts the VM in another folder and datastore; Remove-VsphereVm deletes it with its files.
    [Fact]
    public void VmIsMovedThenRemoved()
    {
        var id = NewVm("app07");
        var vmFolder = Id(s => s.Folder.GetFolders((NameValueCollection)null).Single(f => f.Name == "vm").Mor);
        var datastore1 = Id(s => s.Datastore.GetDatastores(new NameValueCollection { { "Name", "^datastore1$" } }).Single().Mor);

        Run<MoveVsphereVmCmd>(c => { c.VmId = id; c.FolderId = vmFolder; c.DatastoreId = datastore1; }, "ById");
        var vm = Run<GetVsphereObjectCmd>(c => { c.ObjectType = "VM"; c.VmId = new[] { id }; }, "VM").Single();
        Assert.Equal((vmFolder, datastore1), ((string)Get(vm, "Parent ID"), (string)Get(vm, "Datastores")));

        Run<RemoveVsphereVmCmd>(c => { c.VmId = new[] { id }; c.DeleteFromDisk = true; }, "ById");
        Assert.Empty(Run<GetVsphereObjectCmd>(c => { c.ObjectType = "VM"; c.Filters = new[] { Filter("Name", "EqualTo", "app07") }; }, "VM"));
        Assert.Empty(Id(s => string.Join(",", s.Datastore.FindFiles("[datastore1] app07", "*"))));
    }

    // Get-VsphereObject over the inventory's object types, by filter and by id; unknown and repeated filters fail.
    [Fact]
    public void ObjectsAreListedByTypeAndFilter()
    {
        string Name(string type, string label, string set, Action<GetVsphereObjectCmd> more = null) =>
            string.Join(",", Run<GetVsphereObjectCmd>(c => { c.ObjectType = type; more?.Invoke(c); }, set).Select(o => Get(o, label)));

        Assert.Equal("Cluster1", Name("Cluster", "Cluster Name", "Cluster"));
        Assert.Equal("esx01.example.local", Name("Host", "Host Name", "Host"));
        Assert.Equal("Datacenter1", Name("Datacenter", "Datacenter Name", "Datacenter"));
        Assert.Equal("datastore2", Name("Datastore", "Datastore Name", "Datastore", c => c.Filters = new[] { Filter("Name", "Contains", "2") }));
        Assert.Equal("Batch", Name("Resource Pool", "Resource Pool Name", "ResourcePool", c => c.Filters = new[] { Filter("Name", "NotEqualTo", "Resources") }));
        Assert.Equal("DPortGroup,VM Network", string.Join(",", Name("Network", "Network Name", "Network").Split(',').OrderBy(n => n)));

        Assert.ThrowsAny<Exception>(() => Name("VM", "VM Name", "VM", c => c.Filters = new[] { Filter("Colour", "EqualTo", "red") }));
        Assert.ThrowsAny<Exception>(() => Name("VM", "VM Name", "VM", c => c.Filters = new[] { Filter("Name", "EqualTo", "a"), Filter("Name", "EqualTo", "b") }));
    }

    // Get-VsphereVmInfo's guest info splits the guest's addresses by family.
    [Fact]
    public void GuestInfoSplitsAddresses()
    {
        var info = Run<GetVsphereVmInfoCmd>(c => { c.VmId = new[] { VmId("web01") }; c.VmInfoType = "VM Guest Info"; }, "ById").Single();

        Assert.Equal(("10.0.0.21", "fe80::21"), ((string)Get(info, "IPv4 Address"), (string)Get(info, "IPv6 Address")));
    }

    // The licence check comes first: without a key every cmdlet ends in the refusal, before any server call.
    [Fact]
    public void CmdletWithoutLicenceIsRefused()
    {
        var error = Assert.ThrowsAny<Exception>(() => CmdletHost.Invoke(typeof(StartVsphereVmCmd), new Dictionary<string, object>
        {
            ["Connection"] = Connection, ["VmId"] = new[] { "vm-1" }, ["DatacenterId"] = "datacenter-2"
        }));

        Assert.Contains("LicenseKey", error.Message);
    }

    // The DiscoveryGateway designs New-VsphereVm from the inventory (datacenters, folders, clusters, then the
    // chosen cluster's hosts) and finalizes Get-VsphereObject with the filter chosen.
    [Fact]
    public void GatewayDesignsFromInventoryAndFinalizes()
    {
        var module = typeof(VsphereCmdBase).Assembly;
        var connection = new List<string> { "ServerUrl=" + _url, "User=" + Inventory.User, "Password=" + Inventory.Password };

        var design = Designer.Run("design", module, "New-VsphereVm", connection.Concat(new[]
        {
            "Datacenter=Datacenter1 (Datacenters/Datacenter1)", "Cluster=Cluster1 (/host/Cluster1)"
        }).ToList()).ToList();
        var finalized = string.Join("\n", Designer.Run("finalize", module, "Get-VsphereObject", connection.Concat(new[]
        {
            "Object Type=Datastore", "--filter", "Name|EqualTo|datastore1"
        }).ToList()));

        Assert.Contains(design, l => l.StartsWith("discovery Folder:") && l.Contains("Production (/vm/Production)"));
        Assert.Contains(design, l => l.StartsWith("discovery Host:") && l.Contains("esx01.example.local"));
        Assert.Contains(design, l => l.StartsWith("parameter CustomSpec:") && l.Contains("Options=[Linux]"));
        Assert.Contains("-ObjectType 'Datastore'", finalized);
        Assert.Contains("datastore1", finalized);
        Assert.Throws<VsphereServiceException>(() => Designer.Run("design", module, "New-VsphereVm", new List<string> { "ServerUrl=" + _url, "User=" + Inventory.User, "Password=wrong" }).ToList());
    }
}
