using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;
using Xunit;

/// <summary>
/// The rules of library 029 that the module's and pack's jobs rest on: filters, references, sign-in,
/// the object cache and waiting.
/// </summary>
public class LibraryTests
{
    // Filters become the regular expressions that the server matches property values with.
    [Fact]
    public void FiltersBuildAnchoredEscapedExpressions()
    {
        string Build(Filter.Operator op, object value, Type type) => new Filter("Name", op, value, type);

        Assert.Matches(Build(Filter.Operator.Eq, "a.b", typeof(string)), "a.b");
        Assert.DoesNotMatch(Build(Filter.Operator.Eq, "a.b", typeof(string)), "axb");
        Assert.DoesNotMatch(Build(Filter.Operator.Eq, "web", typeof(string)), "Web");
        Assert.Matches(Build(Filter.Operator.NotEq, "abc", typeof(string)), "abcd");
        Assert.DoesNotMatch(Build(Filter.Operator.NotEq, "abc", typeof(string)), "abc");
        Assert.DoesNotMatch(Build(Filter.Operator.NotContains, "tmp", typeof(string)), "my-tmp-vm");
        Assert.Equal("^(?-i)True$", Build(Filter.Operator.Eq, "true", typeof(bool)));
        Assert.Equal("^(?-i)vm-12$", Build(Filter.Operator.Eq, "VirtualMachine-vm-12", typeof(MoRef)));
        Assert.Throws<VsphereServiceException>(() => Build(Filter.Operator.Eq, 1.5, typeof(double)));
    }

    // References are completed from their short form and checked against their type.
    [Fact]
    public void ReferencesAreCompletedAndChecked()
    {
        Assert.Equal("VirtualMachine-vm-12", MoRef.VmRef("vm-12").ToString());
        Assert.Equal("Folder-group-v3", MoRef.FolderRef("Folder-group-v3").ToString());
        Assert.Equal(("HostSystem", "host-9"), (MoRef.FromStr("HostSystem-host-9").Type, MoRef.FromStr("HostSystem-host-9").Value));
        Assert.True(MoRef.VmRef("").IsNull());
        Assert.Throws<VsphereServiceException>(() => MoRef.VmRef("host-9"));
    }

    // The first service call signs in; a refused sign-in is reported as a login error, and the next call tries again.
    [Fact]
    public void SignInIsLazyAndRefusalIsReported()
    {
        var url = $"https://vc-{Guid.NewGuid():N}.example.local/";
        var service = new VsphereService(new VsphereServiceConfig { ServerUrl = url, UserName = Inventory.User, Password = "wrong" });

        var error = Assert.Throws<VsphereServiceException>(() => service.Datacenter);
        Assert.Contains("Login exception", error.Message);
        Assert.Contains("incorrect user name or password", error.Message);
        Assert.Throws<VsphereServiceException>(() => service.Vm);
        Assert.Equal(url + "sdk", service.Config.ServerUrlSdk);
    }

    // A cached object is served again within its lifetime instead of being fetched.
    [Fact]
    public void CacheServesFreshObjects()
    {
        var fetched = 0;
        var key = MoRef.VmRef("vm-" + Environment.TickCount);
        Func<ConfigTarget> fetch = () => { fetched++; return new ConfigTarget(); };

        var first = VsphereCache.Instance.GetObj(key, "https://a/", fetch);
        var second = VsphereCache.Instance.GetObj(key, "https://a/", fetch);
        VsphereCache.Instance.GetObj(key, "https://b/", fetch);

        Assert.Same(first, second);
        Assert.Equal(2, fetched);
    }

    // Waiting polls until the condition holds or the timeout passes; an unknown state is refused.
    [Fact]
    public void WaiterTimesOutAndRefusesUnknownState()
    {
        var calls = 0;
        var done = new Waiter(10).DoWait(() => ++calls == 3, 5);
        var timedOut = new Waiter(10).DoWait(() => false, 1);

        Assert.Equal((false, 3), (done.TimedOut, done.WaitedCycles));
        Assert.True(timedOut.TimedOut);
        Assert.Throws<VsphereServiceException>(() => VmWaiter.WaitForVm("vm-1", "VM Exploded", 1, null));
    }
}
