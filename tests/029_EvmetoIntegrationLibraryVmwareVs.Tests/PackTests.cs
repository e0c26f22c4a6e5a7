using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities;
using Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli;
using Evmeto.IntegrationPack.Vmware.Vsphere.Command;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using VMware.Vim;
using Xunit;

/// <summary>
/// Pack 040's commands behind the licence check, with the context, logger and service that ActivityBase.Execute
/// builds right after it, against a fresh in-memory inventory for each test.
/// </summary>
public class PackTests
{
    readonly string _url = $"https://vc-{Guid.NewGuid():N}.example.local/";

    VsphereServiceConfig Config => new VsphereServiceConfig { ServerUrl = _url, UserName = Inventory.User, Password = Inventory.Password };

    ActivityResponse Run(string activity, string option, params string[] inputs) => Run(activity, option, inputs, null);

    ActivityResponse Run(string activity, string option, string[] inputs, IFilterCriteria[] filters)
    {
        var response = new ActivityResponse(filters == null ? null : new FilterCollection(filters));
        var logger = new ActivityLogger("Evmeto.Vmware.Vsphere.IP", response);
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        var ctx = new ExecuteContext(request, response, logger);
        using (var service = new VsphereService(Config, logger, true))
        {
            ctx.Initialize(service);
            CommandFactory.CreateCommand(activity, option).Execute(ctx);
        }
        return response;
    }

    string Id(Func<VsphereService, string> find)
    {
        using (var service = new VsphereService(Config)) return find(service);
    }

    string VmId(string name) => Id(s => s.Vm.GetVms(new NameValueCollection { { "Name", "^" + name + "$" } }).Single().Mor);

    static string Value(IEnumerable<KeyValuePair<string, object>> item, string name) => item.Where(p => p.Key == name).Select(p => p.Value?.ToString()).FirstOrDefault();

    static FilterCriteria Filter(string name, Relation relation, string value) => new FilterCriteria(name, relation, value);

    List<List<KeyValuePair<string, object>>> Get(string objectType, params IFilterCriteria[] filters) => Get(objectType, new string[0], filters);

    List<List<KeyValuePair<string, object>>> Get(string objectType, string[] inputs, params IFilterCriteria[] filters) =>
        Run("Get vSphere Object", objectType, new[] { "Object Type=" + objectType }.Concat(inputs).ToArray(), filters).Items;

    string NewVm(string name)
    {
        var folder = Id(s => s.Folder.GetFolders((NameValueCollection)null).Single(f => f.Name == "Production").Mor);
        var pool = Id(s => s.ResPool.GetResPools(new NameValueCollection { { "Name", "^Resources$" } }).Single().Mor);
        var datastore = Id(s => s.Datastore.GetDatastores(new NameValueCollection { { "Name", "^datastore1$" } }).Single().Mor);
        var response = Run("Create VM From Template", null, "VM Template (MOR)=" + VmId("linux-template"), "VM Name=" + name,
            "Folder (MOR)=" + folder, "Resource Pool (MOR)=" + pool, "Datastore (MOR)=" + datastore);
        return Value(response.Published, "VM (MOR)");
    }

    // Create VM From Template publishes the clone; Get vSphere Object finds it by a name filter and publishes its fields.
    [Fact]
    public void CreateFromTemplateThenFindByName()
    {
        var id = NewVm("db01");

        var vm = Assert.Single(Get("VM", Filter("Name", Relation.EqualTo, "db01")));

        Assert.Equal((id, "False", "[datastore1] db01/db01.vmx"), (Value(vm, "VM (MOR)"), Value(vm, "Is Template"), Value(vm, "VMX Path")));
        Assert.Equal(3, Get("VM", Filter("Name", Relation.Contains, "")).Count);
    }

    // Create VM builds a new VM from its spec: disk, NIC on the network and CPU and memory as given.
    [Fact]
    public void CreateVmBuildsDiskAndNic()
    {
        var folder = Id(s => s.Folder.GetFolders((NameValueCollection)null).Single(f => f.Name == "vm").Mor);
        var pool = Id(s => s.ResPool.GetResPools(new NameValueCollection { { "Name", "^Resources$" } }).Single().Mor);
        var datastore = Id(s => s.Datastore.GetDatastores(new NameValueCollection { { "Name", "^datastore2$" } }).Single().Mor);
        var network = Id(s => s.Network.GetNetworks(new NameValueCollection { { "Name", "^VM Network$" } }).Single().Mor);

        var id = Value(Run("Create VM", null, "VM Name=new01", "Folder (MOR)=" + folder, "Resource Pool (MOR)=" + pool, "Datastore (MOR)=" + datastore,
            "Guest OS ID=otherLinux64Guest", "Network (MOR)=" + network, "NIC Type=VirtualVmxnet3", "Total Number of Cores=4", "Number of Cores Per Socket=2",
            "Memory (MB)=1024", "Disk Size (MB)=4096", "Disk Provisioning=Thin Provision").Published, "VM (MOR)");

        var vm = Get("VM", new[] { "VM (MOR)=" + id }).Single();
        Assert.Equal(("4", "1024", "1", network), (Value(vm, "Number of CPUs"), Value(vm, "Memory (MB)"), Value(vm, "Number of NICs"), Value(vm, "Networks (MOR)")));
        var disk = Get("VM Device", new[] { "VM (MOR)=" + id, "Device Type=VirtualDisk" }).Single();
        Assert.Equal(4096L * 1024 * 1024, long.Parse(Value(disk, "Capacity (Bytes)")));
        Assert.Equal("Thin Provision", Value(disk, "Disk Provisioning"));
    }

    // Start, Suspend, Restart and Stop VM move the VM through its power states; VM Status reads them.
    [Fact]
    public void PowerActivitiesChangeState()
    {
        var id = NewVm("db02");
        string State() => Value(Get("VM Status", new[] { "VM (MOR)=" + id }).Single(), "VM Power State");

        Run("Start VM", null, "VM (MOR)=" + id, "Wait For=Do Not Wait");
        Assert.Equal("poweredOn", State());
        Run("Restart VM", null, "VM (MOR)=" + id, "Reboot Guest OS=false", "Wait For=Do Not Wait");
        Run("Suspend VM", null, "VM (MOR)=" + id);
        Assert.Equal("suspended", State());
        Run("Start VM", null, "VM (MOR)=" + id, "Wait For=Do Not Wait");
        Run("Stop VM", null, "VM (MOR)=" + id, "Shutdown Guest OS=true", "Wait for VM Powered Off=true", "Wait Timeout (seconds)=10");
        Assert.Equal("poweredOff", State());
    }

    // Set Custom Attribute creates the attribute when asked to; Get Custom Attribute publishes it, by list filter too.
    [Fact]
    public void CustomAttributesAreSetAndFiltered()
    {
        var id = NewVm("db03");

        var refused = Assert.ThrowsAny<Exception>(() => Run("Set Custom Attribute", null, "VM or Host (MOR)=" + id, "Attribute Name=Owner", "Attribute Value=ada", "Don't Create Attribute=true"));
        Run("Set Custom Attribute", null, "VM or Host (MOR)=" + id, "Attribute Name=Owner", "Attribute Value=ada", "Don't Create Attribute=false", "Is Global Attribute=false");
        Run("Set Custom Attribute", null, "VM or Host (MOR)=" + id, "Attribute Name=Tier", "Attribute Value=gold", "Don't Create Attribute=false");

        var all = Run("Get Custom Attribute", null, new[] { "VM or Host (MOR)=" + id }, null).Items;
        Assert.Equal(new[] { "Owner=ada", "Tier=gold" }, all.Select(a => Value(a, "Attribute Name") + "=" + Value(a, "Attribute Value")).OrderBy(a => a));
        var tier = Run("Get Custom Attribute", null, new[] { "VM or Host (MOR)=" + id }, new IFilterCriteria[] { Filter("Attribute Name", Relation.EqualTo, "Tier") }).Items;
        Assert.Equal("gold", Value(tier.Single(), "Attribute Value"));
        Assert.Contains("Owner", refused.Message);
    }

    // A global attribute has no object type, so an Object Type filter does not keep it.
    [Fact]
    public void ObjectTypeFilterLeavesGlobalAttributeOut()
    {
        var id = NewVm("db06");
        Run("Set Custom Attribute", null, "VM or Host (MOR)=" + id, "Attribute Name=Owner", "Attribute Value=ada", "Don't Create Attribute=false", "Is Global Attribute=false");
        Run("Set Custom Attribute", null, "VM or Host (MOR)=" + id, "Attribute Name=Tier", "Attribute Value=gold", "Don't Create Attribute=false", "Is Global Attribute=true");

        var vmAttributes = Run("Get Custom Attribute", null, new[] { "VM or Host (MOR)=" + id }, new IFilterCriteria[] { Filter("Object Type", Relation.EqualTo, "VirtualMachine") }).Items;

        Assert.Equal("Owner", Value(vmAttributes.Single(), "Attribute Name"));
    }

    // Update VM (CPU, Memory) and Add VM Device (Disk Drive) reconfigure the VM.
    [Fact]
    public void UpdateAndAddDevice()
    {
        var id = NewVm("db04");

        Run("Update VM", "CPU", "VM (MOR)=" + id, "Total Number of Cores=6", "Number of Cores Per Socket=3");
        Run("Update VM", "Memory", "VM (MOR)=" + id, "Memory (MB)=8192");
        Run("Add VM Device", "Disk Drive", "VM (MOR)=" + id, "Disk Size (MB)=1024", "Disk Provisioning=Thick Provision Eager Zeroed");

        var vm = Get("VM", new[] { "VM (MOR)=" + id }).Single();
        Assert.Equal(("6", "8192"), (Value(vm, "Number of CPUs"), Value(vm, "Memory (MB)")));
        var disks = Get("VM Device", new[] { "VM (MOR)=" + id, "Device Type=VirtualDisk" });
        Assert.Equal(new[] { "Thick Provision Eager Zeroed", "Thin Provision" }, disks.Select(d => Value(d, "Disk Provisioning")).OrderBy(d => d));
        Assert.Throws<VsphereServiceException>(() => Run("Update VM", "CPU", "VM (MOR)=" + id, "Total Number of Cores=5", "Number of Cores Per Socket=2"));
    }

    // Move VM changes folder and datastore; Delete VM from disk removes VM and files.
    [Fact]
    public void MoveThenDelete()
    {
        var id = NewVm("db05");
        var folder = Id(s => s.Folder.GetFolders((NameValueCollection)null).Single(f => f.Name == "vm").Mor);
        var datastore = Id(s => s.Datastore.GetDatastores(new NameValueCollection { { "Name", "^datastore2$" } }).Single().Mor);

        Run("Move VM", null, "VM (MOR)=" + id, "Folder (MOR)=" + folder, "Datastore (MOR)=" + datastore);
        var vm = Get("VM", new[] { "VM (MOR)=" + id }).Single();
        Assert.Equal((folder, datastore), (Value(vm, "Parent (MOR)"), Value(vm, "Datastores (MOR)")));

        Run("Delete VM", null, "VM (MOR)=" + id, "Delete Type=Delete from Disk");
        Assert.Empty(Get("VM", Filter("Name", Relation.EqualTo, "db05")));
        Assert.Empty(Id(s => string.Join(",", s.Datastore.FindFiles("[datastore2] db05", "*"))));
    }

    // The compute resource's config option and target: guest OSes, NIC options (recommended first) and inventory lists.
    [Fact]
    public void ComputeResourceOptionsAndInventory()
    {
        var cluster = Value(Get("Cluster Compute Resource").Single(), "Compute Resource (MOR)");

        var guests = Get("Guest OS", new[] { "Compute Resource (MOR)=" + cluster }, Filter("Family", Relation.EqualTo, "windowsGuest"));
        Assert.Equal("windows9Server64Guest", Value(guests.Single(), "ID"));
        var nics = Get("NIC Option", new[] { "Compute Resource (MOR)=" + cluster, "Guest OS ID=otherLinux64Guest" });
        Assert.Equal(new[] { "VirtualE1000:False", "VirtualVmxnet3:True" }, nics.Select(n => Value(n, "Type") + ":" + Value(n, "Recommended")).OrderBy(n => n));
        Assert.Equal(new[] { "datastore1", "datastore2" }, Get("Datastore").Select(d => Value(d, "Name")).OrderBy(n => n));
        Assert.Equal("esx01.example.local", Value(Get("Host").Single(), "Name"));
    }

    // Listing a compute resource's datastores and networks keeps to the filters, as the full listing does.
    [Fact]
    public void ComputeResourceListingsKeepToFilters()
    {
        var cluster = Value(Get("Cluster Compute Resource").Single(), "Compute Resource (MOR)");

        Assert.Empty(Get("Datastore", new[] { "Compute Resource (MOR)=" + cluster }, Filter("Accessible", Relation.EqualTo, "False")));
        Assert.Equal(2, Get("Datastore", new[] { "Compute Resource (MOR)=" + cluster }, Filter("Maintenance Mode", Relation.EqualTo, "normal")).Count);
        Assert.Empty(Get("Network", new[] { "Compute Resource (MOR)=" + cluster }, Filter("Accessible", Relation.EqualTo, "False")));
    }

    // A relation that 029's filters can't express is refused.
    [Fact]
    public void UnsupportedRelationIsRefused()
    {
        Assert.Throws<ArgumentException>(() => Get("VM", Filter("Name", Relation.DoesNotMatch, "web")));
    }

    // The licence check comes first: a run ends in the refusal before the configuration is read.
    [Fact]
    public void ActivityWithoutLicenceIsRefused()
    {
        var activity = new StartVm { Config = new VsphereConfiguration() };

        var error = Assert.ThrowsAny<Exception>(() => activity.Execute(new ActivityRequest(new Dictionary<string, string> { ["VM (MOR)"] = "vm-1" }), new ActivityResponse()));

        Assert.Contains("licen", error.Message.ToLowerInvariant());
    }

    // The "Configuration" input picks the named connection among the ten.
    [Fact]
    public void NamedConfigurationIsChosen()
    {
        var provider = new VsphereServiceConfigProvider(new VsphereConfiguration
        {
            ConfigurationName = "lab", ServerUrl = "https://lab.example.local", UserName = "u0", Password = "p0",
            ConfigurationName3 = "prod", ServerUrl3 = "https://prod.example.local", UserName3 = "u3", Password3 = "p3"
        });

        Assert.Equal(new[] { "lab", "prod" }, provider.GetConfigNames());
        Assert.Equal(("https://prod.example.local/sdk", "u3"), (provider.GetServiceConfig("prod").ServerUrlSdk, provider.GetServiceConfig("prod").UserName));
    }

    // Run vSphere Script: PowerCLI connects with the chosen configuration, runs the user script with the script
    // configuration's parameters, publishes its outputs and disconnects; a refused sign-in stops before the script.
    [Fact]
    public void VsphereScriptRunsThroughPowerCli()
    {
        PowerCli.Stub.PowerCli.Register();
        var server = new Uri(_url).Host;
        ActivityResponse RunScript(string password, params string[] inputs)
        {
            var config = new VsphereScriptConfiguration { ConfigurationName = "lab", Server = server, UserName = Inventory.User, Password = password };
            var response = new ActivityResponse();
            var logger = new ActivityLogger("Evmeto.Vmware.Vsphere.IP", response);
            var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)));
            using (var gateway = PsGatewayFactory.CreateLocalGateway(logger.InternalLogger, (ICollection<string>)null, (ICollection<string>)null))
            {
                var ctx = new ExecuteContextPowerCli(request, response, logger, gateway, System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PowerCLI.Configuration.json"));
                ctx.VsphereConnectionInfo = new VsphereConnectionInfoProvider(config).GetConnectionInfo("lab");
                CommandFactory.CreateCommandPowerCli("Run vSphere Script").Execute(ctx);
            }
            return response;
        }

        var found = RunScript(Inventory.Password, "Configuration=lab", "Script=Get-VM -Name $VmName", "Script Configuration=VM by Name", "VM Name=web01");

        var vm = found.Items.Single();
        Assert.Equal(("web01", VmId("web01"), "PoweredOff"), (Value(vm, "VM Name"), Value(vm, "VM ID"), Value(vm, "Power State")));
        Assert.Equal("1", Value(found.Published, "Result Object Count"));
        var refused = Assert.ThrowsAny<Exception>(() => RunScript("wrong", "Configuration=lab", "Script=Get-VM", "Script Configuration=VM by Name"));
        Assert.Contains("incorrect user name or password", refused.Message);
    }

    // Run vROps Script: PowerCLI's vROps cmdlets sign in to the vRealize Operations stand-in, run the script and publish
    // the configured outputs.
    [Fact]
    public void VropsScriptRunsThroughPowerCli()
    {
        PowerCli.Stub.PowerCli.Register();
        using (var vrops = new Vrops.Server.VropsServer("admin", "vmware").Start())
        {
            vrops.Load(System.IO.File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vrops-seed.json")));
            var config = new VropsScriptConfiguration { ConfigurationName = "ops", Server = "127.0.0.1:" + vrops.Port, UserName = "admin", Password = "vmware" };
            var response = new ActivityResponse();
            var logger = new ActivityLogger("Evmeto.Vmware.Vsphere.IP", response);
            var request = new ActivityRequest(new Dictionary<string, string>
            {
                ["Configuration"] = "ops", ["Script"] = "Get-OMResource -Name $ResourceName", ["Script Configuration"] = "vROps Resource by Name", ["Resource Name"] = "web-01"
            });
            using (var gateway = PsGatewayFactory.CreateLocalGateway(logger.InternalLogger, (ICollection<string>)null, (ICollection<string>)null))
            {
                var ctx = new ExecuteContextPowerCli(request, response, logger, gateway, System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PowerCLI.Configuration.json"));
                ctx.VropsConnectionInfo = new VropsConnectionInfoProvider(config).GetConnectionInfo("ops");
                CommandFactory.CreateCommandPowerCli("Run vROps Script").Execute(ctx);
            }

            var resource = response.Items.Single();
            Assert.Equal(("web-01", "r-101", "GREEN"), (Value(resource, "Resource Name"), Value(resource, "Resource ID"), Value(resource, "Health")));
        }
    }
}
