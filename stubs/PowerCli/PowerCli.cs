// Stand-in for VMware PowerCLI, which runs only in Windows PowerShell: Connect-VIServer, Disconnect-VIServer and
// Get-VM (module VMware.VimAutomation.Core) on the in-memory vSphere inventory through the VMware.Vim replacement,
// and Connect-OMServer, Disconnect-OMServer and Get-OMResource (module VMware.VimAutomation.vROps) on the vRealize
// Operations Suite API (stubs/Vrops over http). Registered in the PowerShell engine stand-in (CommandRegistry).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using VMware.Vim;

namespace PowerCli.Stub
{
    public static class PowerCli
    {
        private const string Module = "VMware.VimAutomation.Core";
        private const string OmModule = "VMware.VimAutomation.vROps";
        private static VimClient _server;
        private static string _serverName;
        private static string _omUrl;
        private static string _omToken;

        public static void Register()
        {
            CommandRegistry.Register("Connect-VIServer", Connect, Module);
            CommandRegistry.Register("Disconnect-VIServer", Disconnect, Module);
            CommandRegistry.Register("Get-VM", GetVm, Module);
            CommandRegistry.Register("Connect-OMServer", ConnectOm, OmModule);
            CommandRegistry.Register("Disconnect-OMServer", DisconnectOm, OmModule);
            CommandRegistry.Register("Get-OMResource", GetOmResource, OmModule);
        }

        private static object Arg(IDictionary<string, object> p, string name) => p.TryGetValue(name, out var value) ? value : null;

        // Signs in to https://Server[:Port] with the credential; the session becomes the default server.
        private static IEnumerable<object> Connect(IDictionary<string, object> p)
        {
            var server = Convert.ToString(Arg(p, "Server")) ?? throw new ParameterBindingException("Cannot process command because of one or more missing mandatory parameters: Server.");
            var credential = (PSCredential)Arg(p, "Credential") ?? throw new ParameterBindingException("Cannot process command because of one or more missing mandatory parameters: Credential.");
            var port = Convert.ToString(Arg(p, "Port"));
            var url = (Convert.ToString(Arg(p, "Protocol")) ?? "https") + "://" + server + (string.IsNullOrEmpty(port) || port == "443" ? "" : ":" + port) + "/sdk";
            var client = new VimClientImpl();
            try
            {
                client.Login(url, credential.UserName, new NetworkCredential(string.Empty, credential.Password).Password);
            }
            catch (VimException ex)
            {
                throw new RuntimeException("Connect-VIServer: Cannot complete login due to an incorrect user name or password. " + ex.Message);
            }
            _server = client;
            _serverName = server;
            yield return Server(server, credential.UserName);
        }

        private static PSObject Server(string name, string user)
        {
            var server = new PSObject();
            server.Properties.Add(new PSNoteProperty("Name", name));
            server.Properties.Add(new PSNoteProperty("User", user));
            server.Properties.Add(new PSNoteProperty("IsConnected", true));
            return server;
        }

        private static IEnumerable<object> Disconnect(IDictionary<string, object> p)
        {
            var name = Convert.ToString(PSObject.AsPSObject(Arg(p, "InputObject") ?? Arg(p, "Server") ?? _serverName ?? string.Empty).Properties["Name"]?.Value ?? Arg(p, "Server"));
            if (_server == null || name != _serverName)
                throw new RuntimeException("Disconnect-VIServer: Could not find VIServer with name '" + name + "'.");
            _server.Logout();
            _server = null;
            _serverName = null;
            return Enumerable.Empty<object>();
        }

        // VMs of the default server, by name (wildcards allowed) when -Name is given.
        private static IEnumerable<object> GetVm(IDictionary<string, object> p)
        {
            if (_server == null) throw new RuntimeException("Get-VM: You are not currently connected to any servers.");
            var name = Convert.ToString(Arg(p, "Name") ?? "*");
            var pattern = new Regex("^" + Regex.Escape(name).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            var vms = _server.FindEntityViews(typeof(VirtualMachine), null, null, null).Cast<VirtualMachine>().Where(vm => pattern.IsMatch(vm.Name)).ToList();
            // Get-VM in PowerCLI writes a name that is not found as a non-terminating error and
            // carries on, but this stub throws and ends the command. A name whose only wildcard is
            // ? also throws here when nothing matches.
            if (vms.Count == 0 && !name.Contains("*"))
                throw new RuntimeException("Get-VM: VM with name '" + name + "' was not found using the specified filter(s).");
            foreach (var vm in vms)
            {
                var record = new PSObject();
                record.Properties.Add(new PSNoteProperty("Name", vm.Name));
                record.Properties.Add(new PSNoteProperty("Id", vm.MoRef.ToString()));
                var state = vm.Runtime.PowerState.ToString();
                record.Properties.Add(new PSNoteProperty("PowerState", char.ToUpperInvariant(state[0]) + state.Substring(1)));
                record.Properties.Add(new PSNoteProperty("NumCpu", vm.Config.Hardware.NumCPU));
                record.Properties.Add(new PSNoteProperty("MemoryMB", vm.Config.Hardware.MemoryMB));
                yield return record;
            }
        }

        private static JObject Om(string method, string path, JObject body = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(_omUrl + "/suite-api/api/" + path);
            request.Method = method;
            request.Accept = "application/json";
            if (_omToken != null) request.Headers["Authorization"] = "OpsToken " + _omToken;
            if (body != null)
            {
                request.ContentType = "application/json";
                using (var writer = new StreamWriter(request.GetRequestStream(), new UTF8Encoding(false))) writer.Write(body.ToString());
            }
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream())) return JObject.Parse(reader.ReadToEnd());
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                    throw new RuntimeException(path + ": " + (string)JObject.Parse(reader.ReadToEnd())["message"]);
            }
        }

        // Acquires a token from http://Server[:Port] (the stand-in speaks http); the session becomes the default server.
        private static IEnumerable<object> ConnectOm(IDictionary<string, object> p)
        {
            var server = Convert.ToString(Arg(p, "Server")) ?? throw new ParameterBindingException("Cannot process command because of one or more missing mandatory parameters: Server.");
            var credential = (PSCredential)Arg(p, "Credential") ?? throw new ParameterBindingException("Cannot process command because of one or more missing mandatory parameters: Credential.");
            var port = Convert.ToString(Arg(p, "Port"));
            // A server given as host:port names the stand-in's port, which then wins over -Port.
            _omUrl = "http://" + server + (string.IsNullOrEmpty(port) || server.Contains(":") ? "" : ":" + port);
            _omToken = null;
            var body = new JObject { ["username"] = credential.UserName, ["password"] = new NetworkCredential(string.Empty, credential.Password).Password };
            if (Arg(p, "AuthSource") is string source && source.Length > 0) body["authSource"] = source;
            _omToken = (string)Om("POST", "auth/token/acquire", body)["token"];
            yield return Server(server, credential.UserName);
        }

        private static IEnumerable<object> DisconnectOm(IDictionary<string, object> p)
        {
            if (_omToken == null) throw new RuntimeException("Disconnect-OMServer: You are not currently connected to any servers.");
            _omToken = null;
            return Enumerable.Empty<object>();
        }

        // Resources of the default vROps server whose name contains -Name.
        private static IEnumerable<object> GetOmResource(IDictionary<string, object> p)
        {
            if (_omToken == null) throw new RuntimeException("Get-OMResource: You are not currently connected to any servers.");
            var name = Convert.ToString(Arg(p, "Name") ?? Arg(p, "0"));
            var page = Om("GET", "resources" + (name == null ? "" : "?name=" + Uri.EscapeDataString(name)));
            foreach (var resource in page["resourceList"] ?? new JArray())
            {
                var record = new PSObject();
                record.Properties.Add(new PSNoteProperty("Name", (string)resource["resourceKey"]?["name"]));
                record.Properties.Add(new PSNoteProperty("Id", (string)resource["identifier"]));
                record.Properties.Add(new PSNoteProperty("ResourceKind", (string)resource["resourceKey"]?["resourceKindKey"]));
                record.Properties.Add(new PSNoteProperty("Health", (string)resource["resourceHealth"]));
                yield return record;
            }
        }
    }
}
