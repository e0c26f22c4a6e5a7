// Stands in for the Amazon EC2 Query API (a service that commands other machines), for pack 058: an HttpListener
// on 127.0.0.1 that keeps instances, images, volumes, snapshots, network interfaces, addresses, security groups,
// key pairs and tags in memory. Requests are the form-encoded Action=...&Name.N=... posts the AWS SDK sends, answers
// are EC2's XML; an action it does not keep answers InvalidAction, as EC2 does for an unknown one.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace EC2.Server
{
    public class Ec2Server : IDisposable
    {
        private static readonly XNamespace Ns = "http://ec2.amazonaws.com/doc/2016-11-15/";
        private const string Owner = "123456789012";
        private const string Region = "us-east-1";
        private static readonly string[] Zones = { "us-east-1a", "us-east-1b", "us-east-1c" };

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, List<XElement>> _store = new Dictionary<string, List<XElement>>();
        private readonly object _lock = new object();
        private int _next;
        private NameValueCollection _p = new NameValueCollection();

        public Ec2Server(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            // One public image to launch from, as every region offers.
            Add("image", "ami", "imageId", E("name", "standin-linux-x86_64"), E("description", "Public Linux image"), E("imageState", "available"),
                E("imageOwnerId", "amazon"), E("architecture", "x86_64"), E("rootDeviceType", "ebs"), E("imageType", "machine"), E("isPublic", true),
                E("creationDate", Now()));
        }

        public string Url { get; }

        /// <summary>Every action a client sent, in order.</summary>
        public List<string> Actions { get; } = new List<string>();

        public Ec2Server Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>The records of one kind (instance, image, volume, snapshot, networkInterface, address,
        /// securityGroup, keyPair), as the XML items Describe answers with.</summary>
        public List<XElement> Records(string kind)
        {
            lock (_lock)
            {
                return _store.TryGetValue(kind, out var list) ? list : _store[kind] = new List<XElement>();
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            // No request signature is checked here, while EC2 rejects a request without a valid
            // AWS Signature Version 4.
            var p = HttpUtility.ParseQueryString(body);
            p.Add(context.Request.QueryString);
            var requestId = Guid.NewGuid().ToString();
            XElement answer;
            var status = 200;
            lock (_lock)
            {
                _p = p;
                Actions.Add(p["Action"]);
                try
                {
                    answer = new XElement(Ns + (p["Action"] + "Response"), E("requestId", requestId));
                    answer.Add(Do(p["Action"] ?? string.Empty));
                }
                catch (Ec2Error error)
                {
                    status = error.Status;
                    answer = new XElement("Response",
                        new XElement("Errors", new XElement("Error", new XElement("Code", error.Code), new XElement("Message", error.Message))),
                        new XElement("RequestID", requestId));
                }
            }
            var bytes = Encoding.UTF8.GetBytes(answer.ToString(SaveOptions.DisableFormatting));
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml;charset=UTF-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private object[] Do(string action)
        {
            switch (action)
            {
                case "DescribeRegions":
                    return Set("regionInfo", new[] { "us-east-1", "us-west-2", "eu-west-1" }
                        .Select(r => Item(E("regionName", r), E("regionEndpoint", $"ec2.{r}.amazonaws.com"))));
                case "DescribeAvailabilityZones":
                    return Set("availabilityZoneInfo", Zones.Select(z => Item(E("zoneName", z), E("zoneState", "available"), E("regionName", Region))));

                case "RunInstances": return RunInstances();
                case "DescribeInstances":
                    var instances = Describe("instance", "InstanceId").ToList();
                    return Set("reservationSet", instances.GroupBy(i => (string)i.Attribute("reservation")).Select(r => Item(
                        E("reservationId", r.Key), E("ownerId", Owner), E("groupSet"), Set("instancesSet", r)[0])));
                case "StartInstances": return ChangeState("instancesSet", "running", 16, "stopped");
                // Stop lands on stopped (80) at once; EC2 passes through stopping (64) first.
                case "StopInstances": return ChangeState("instancesSet", "stopped", 80, "running");
                // Terminate lands on terminated (48) at once, and the record stays in Describe
                // answers for good; EC2 passes through shutting-down (32) and later drops the
                // instance from its answers.
                case "TerminateInstances": return ChangeState("instancesSet", "terminated", 48, null);
                case "RebootInstances":
                    foreach (var rebooted in List("InstanceId")) Find("instance", "InstanceId", rebooted);
                    return True();

                case "CreateImage":
                    var source = Find("instance", "InstanceId", _p["InstanceId"]);
                    // The new image is available at once; in EC2 it starts as pending.
                    return new object[] { E("imageId", Add("image", "ami", "imageId", E("name", _p["Name"]), E("description", _p["Description"]),
                        E("imageState", "available"), E("imageOwnerId", Owner), E("architecture", Value(source, "architecture")),
                        E("rootDeviceType", "ebs"), E("imageType", "machine"), E("isPublic", false), E("creationDate", Now()))) };
                case "CopyImage":
                    var original = Find("image", "ImageId", _p["SourceImageId"]);
                    var copy = new XElement(original);
                    copy.Element(Ns + "name").Value = _p["Name"] ?? Value(original, "name");
                    copy.SetElementValue(Ns + "description", _p["Description"] ?? Value(original, "description"));
                    return new object[] { E("imageId", Add("image", "ami", "imageId", copy.Elements().Where(e => e.Name.LocalName != "imageId").ToArray())) };
                case "DeregisterImage": return Remove("image", "ImageId");
                case "DescribeImages": return Set("imagesSet", Describe("image", "ImageId"));

                case "CreateVolume":
                    var zone = _p["AvailabilityZone"];
                    if (!Zones.Contains(zone)) throw new Ec2Error("InvalidParameterValue", $"Invalid availability zone: [{zone}]");
                    var size = _p["Size"] ?? (_p["SnapshotId"] != null ? Value(Find("snapshot", "SnapshotId", _p["SnapshotId"]), "volumeSize") : null)
                        ?? throw new Ec2Error("MissingParameter", "The request must contain the parameter size or snapshotId");
                    // The volume is available at once, where EC2 first shows creating.
                    var volume = Record("volume", Add("volume", "vol", "volumeId", E("size", size), E("snapshotId", _p["SnapshotId"] ?? string.Empty),
                        E("availabilityZone", zone), E("status", "available"), E("createTime", Now()), E("attachmentSet"),
                        E("volumeType", _p["VolumeType"] ?? "gp2"), E("iops", _p["Iops"] ?? "100"), E("encrypted", false)));
                    return volume.Elements().Select(e => new XElement(e)).ToArray();
                case "DeleteVolume":
                    if (Find("volume", "VolumeId", _p["VolumeId"]).Element(Ns + "attachmentSet").HasElements)
                        throw new Ec2Error("VolumeInUse", $"Volume {_p["VolumeId"]} is currently attached");
                    return Remove("volume", "VolumeId");
                case "AttachVolume":
                    var attached = Find("volume", "VolumeId", _p["VolumeId"]);
                    var instance = Find("instance", "InstanceId", _p["InstanceId"]);
                    if (attached.Element(Ns + "attachmentSet").HasElements)
                        throw new Ec2Error("VolumeInUse", $"{_p["VolumeId"]} is already attached to an instance");
                    // The attachment is attached at once, where EC2 first shows attaching.
                    var attachment = Item(E("volumeId", _p["VolumeId"]), E("instanceId", _p["InstanceId"]), E("device", _p["Device"]),
                        E("status", "attached"), E("attachTime", Now()), E("deleteOnTermination", false));
                    attached.Element(Ns + "attachmentSet").Add(attachment);
                    attached.Element(Ns + "status").Value = "in-use";
                    instance.Element(Ns + "blockDeviceMapping").Add(Item(E("deviceName", _p["Device"]),
                        E("ebs", E("volumeId", _p["VolumeId"]), E("status", "attached"), E("attachTime", Now()))));
                    return attachment.Elements().Select(e => new XElement(e)).ToArray();
                case "DetachVolume":
                    var detached = Find("volume", "VolumeId", _p["VolumeId"]);
                    var current = detached.Element(Ns + "attachmentSet").Elements().FirstOrDefault()
                        ?? throw new Ec2Error("IncorrectState", $"Volume '{_p["VolumeId"]}' is in the 'available' state.");
                    current.Remove();
                    detached.Element(Ns + "status").Value = "available";
                    Records("instance").SelectMany(i => i.Element(Ns + "blockDeviceMapping").Elements())
                        .Where(m => m.Descendants(Ns + "volumeId").Any(v => v.Value == _p["VolumeId"])).ToList().ForEach(m => m.Remove());
                    current.Element(Ns + "status").Value = "detached";
                    return current.Elements().ToArray();
                case "DescribeVolumes": return Set("volumeSet", Describe("volume", "VolumeId"));

                case "CreateSnapshot":
                    var from = Find("volume", "VolumeId", _p["VolumeId"]);
                    // The snapshot is completed at 100% at once; EC2 starts it as pending and
                    // reports progress.
                    var snapshot = Record("snapshot", Add("snapshot", "snap", "snapshotId", E("volumeId", _p["VolumeId"]), E("status", "completed"),
                        E("startTime", Now()), E("progress", "100%"), E("ownerId", Owner), E("volumeSize", Value(from, "size")),
                        E("description", _p["Description"] ?? string.Empty), E("encrypted", false)));
                    return snapshot.Elements().Select(e => new XElement(e)).ToArray();
                case "CopySnapshot":
                    var sourceSnapshot = Find("snapshot", "SnapshotId", _p["SourceSnapshotId"]);
                    return new object[] { E("snapshotId", Add("snapshot", "snap", "snapshotId", sourceSnapshot.Elements()
                        .Where(e => e.Name.LocalName != "snapshotId" && e.Name.LocalName != "description")
                        .Concat(new[] { E("description", _p["Description"] ?? string.Empty) }).ToArray())) };
                case "DeleteSnapshot":
                    var used = Records("image").FirstOrDefault(i => i.Descendants(Ns + "snapshotId").Any(s => s.Value == _p["SnapshotId"]));
                    if (used != null) throw new Ec2Error("InvalidSnapshot.InUse", $"The snapshot {_p["SnapshotId"]} is currently in use by {Value(used, "imageId")}");
                    return Remove("snapshot", "SnapshotId");
                case "DescribeSnapshots": return Set("snapshotSet", Describe("snapshot", "SnapshotId"));

                case "CreateNetworkInterface":
                    var subnet = _p["SubnetId"] ?? throw new Ec2Error("MissingParameter", "The request must contain the parameter subnetId");
                    var eni = Record("networkInterface", Add("networkInterface", "eni", "networkInterfaceId", E("subnetId", subnet),
                        E("vpcId", "vpc-standin"), E("availabilityZone", Zones[0]), E("description", _p["Description"] ?? string.Empty),
                        E("ownerId", Owner), E("status", "available"), E("privateIpAddress", _p["PrivateIpAddress"] ?? $"10.0.0.{10 + _next}"),
                        E("sourceDestCheck", true), E("groupSet", List("SecurityGroupId").Select(g => Item(E("groupId", g)))), E("tagSet")));
                    return new object[] { new XElement(Ns + "networkInterface", eni.Elements().Select(e => new XElement(e))) };
                case "DeleteNetworkInterface":
                    if (Value(Find("networkInterface", "NetworkInterfaceId", _p["NetworkInterfaceId"]), "status") == "in-use")
                        throw new Ec2Error("InvalidNetworkInterface.InUse", $"Interface: [{_p["NetworkInterfaceId"]}] in use.");
                    return Remove("networkInterface", "NetworkInterfaceId");
                case "AttachNetworkInterface":
                    var nic = Find("networkInterface", "NetworkInterfaceId", _p["NetworkInterfaceId"]);
                    var host = Find("instance", "InstanceId", _p["InstanceId"]);
                    if (Value(nic, "status") == "in-use")
                        throw new Ec2Error("InvalidParameterValue", $"Interface: [{_p["NetworkInterfaceId"]}] in use.");
                    var attachmentId = $"eni-attach-{++_next:x8}";
                    var link = E("attachment", E("attachmentId", attachmentId), E("instanceId", _p["InstanceId"]),
                        E("deviceIndex", _p["DeviceIndex"]), E("status", "attached"), E("attachTime", Now()));
                    nic.Add(link);
                    nic.Element(Ns + "status").Value = "in-use";
                    host.Element(Ns + "networkInterfaceSet").Add(Item(E("networkInterfaceId", Value(nic, "networkInterfaceId")),
                        E("subnetId", Value(nic, "subnetId")), E("status", "in-use"), new XElement(link)));
                    return new object[] { E("attachmentId", attachmentId) };
                case "DetachNetworkInterface":
                    var id = _p["AttachmentId"];
                    var bound = Records("networkInterface").FirstOrDefault(n => n.Descendants(Ns + "attachmentId").Any(a => a.Value == id))
                        ?? throw new Ec2Error("InvalidAttachmentID.NotFound", $"Interface attachment '{id}' does not exist.");
                    bound.Element(Ns + "attachment").Remove();
                    bound.Element(Ns + "status").Value = "available";
                    Records("instance").SelectMany(i => i.Element(Ns + "networkInterfaceSet").Elements())
                        .Where(n => n.Descendants(Ns + "attachmentId").Any(a => a.Value == id)).ToList().ForEach(n => n.Remove());
                    return True();
                case "DescribeNetworkInterfaces": return Set("networkInterfaceSet", Describe("networkInterface", "NetworkInterfaceId"));

                case "AllocateAddress":
                    var ip = $"198.51.100.{Records("address").Count + 1}";
                    var domain = _p["Domain"] ?? "standard";
                    Record("address", Add("address", "eipalloc", "allocationId", E("publicIp", ip), E("domain", domain)));
                    return new object[] { E("publicIp", ip), E("domain", domain), E("allocationId", Value(Records("address").Last(), "allocationId")) };
                case "ReleaseAddress":
                    var address = Records("address").FirstOrDefault(a => Value(a, "allocationId") == _p["AllocationId"] || Value(a, "publicIp") == _p["PublicIp"])
                        ?? throw new Ec2Error("InvalidAddress.NotFound", "The address does not exist.");
                    Records("address").Remove(address);
                    return True();
                case "DescribeAddresses": return Set("addressesSet", Describe("address", "AllocationId"));

                case "CreateSecurityGroup":
                    if (Records("securityGroup").Any(g => Value(g, "groupName") == _p["GroupName"]))
                        throw new Ec2Error("InvalidGroup.Duplicate", $"The security group '{_p["GroupName"]}' already exists");
                    return new object[] { E("return", true), E("groupId", Add("securityGroup", "sg", "groupId", E("groupName", _p["GroupName"]),
                        E("groupDescription", _p["GroupDescription"]), E("ownerId", Owner), E("vpcId", _p["VpcId"] ?? string.Empty),
                        E("ipPermissions"), E("ipPermissionsEgress"))) };
                // Only GroupId is read; EC2 also accepts GroupName.
                case "DeleteSecurityGroup": return Remove("securityGroup", "GroupId");
                case "DescribeSecurityGroups": return Set("securityGroupInfo", Describe("securityGroup", "GroupId"));

                case "CreateKeyPair":
                    if (Records("keyPair").Any(k => Value(k, "keyName") == _p["KeyName"]))
                        throw new Ec2Error("InvalidKeyPair.Duplicate", $"The keypair '{_p["KeyName"]}' already exists.");
                    var fingerprint = string.Join(":", Guid.NewGuid().ToByteArray().Take(16).Select(b => b.ToString("x2")));
                    Add("keyPair", "key", "keyPairId", E("keyName", _p["KeyName"]), E("keyFingerprint", fingerprint));
                    // Key material is fixed text and the fingerprint is random bytes, unlike EC2,
                    // which returns a real private key and its fingerprint.
                    return new object[] { E("keyName", _p["KeyName"]), E("keyFingerprint", fingerprint), E("keyMaterial", "stand-in key material") };
                case "DeleteKeyPair":
                    Records("keyPair").RemoveAll(k => Value(k, "keyName") == _p["KeyName"]);
                    return True();
                case "DescribeKeyPairs": return Set("keySet", Describe("keyPair", "KeyPairId"));

                case "CreateTags":
                    foreach (var resource in List("ResourceId").Select(Tagged))
                        foreach (var tag in Tags("Tag"))
                        {
                            resource.Element(Ns + "tagSet").Elements().Where(t => Value(t, "key") == tag.Key).ToList().ForEach(t => t.Remove());
                            resource.Element(Ns + "tagSet").Add(Item(E("key", tag.Key), E("value", tag.Value)));
                        }
                    return True();
                case "DeleteTags":
                    foreach (var resource in List("ResourceId").Select(Tagged))
                        resource.Element(Ns + "tagSet").Elements().Where(t => Tags("Tag").Any(d => d.Key == Value(t, "key")
                            && (d.Value == null || d.Value == Value(t, "value")))).ToList().ForEach(t => t.Remove());
                    return True();
                case "DescribeTags":
                    var filters = Filters();
                    return Set("tagSet", _store.Values.SelectMany(l => l).SelectMany(r => r.Element(Ns + "tagSet")?.Elements() ?? Enumerable.Empty<XElement>(),
                            (r, t) => Item(E("resourceId", Id(r)), E("resourceType", (string)r.Attribute("kind")), E("key", Value(t, "key")), E("value", Value(t, "value"))))
                        .Where(t => Matches(t, filters)));

                default:
                    throw new Ec2Error("InvalidAction", $"The action {action} is not valid for this web service.");
            }
        }

        private object[] RunInstances()
        {
            var image = Find("image", "ImageId", _p["ImageId"]);
            var count = int.Parse(_p["MaxCount"] ?? "1");
            var reservation = $"r-{++_next:x8}";
            var zone = _p["Placement.AvailabilityZone"] ?? Zones[0];
            var created = Enumerable.Range(0, count).Select(i =>
            {
                var instance = Record("instance", Add("instance", "i", "instanceId", E("imageId", Value(image, "imageId")),
                    E("instanceState", E("code", 0), E("name", "pending")), E("privateDnsName", string.Empty), E("dnsName", string.Empty),
                    E("keyName", _p["KeyName"] ?? string.Empty), E("amiLaunchIndex", i), E("productCodes"),
                    E("instanceType", _p["InstanceType"] ?? "m1.small"), E("launchTime", Now()),
                    E("placement", E("availabilityZone", zone), E("groupName", _p["Placement.GroupName"] ?? string.Empty), E("tenancy", _p["Placement.Tenancy"] ?? "default")),
                    E("monitoring", E("state", _p["Monitoring.Enabled"] == "true" ? "enabled" : "disabled")),
                    E("subnetId", _p["SubnetId"] ?? string.Empty), E("privateIpAddress", _p["PrivateIpAddress"] ?? $"10.0.0.{100 + _next}"),
                    E("groupSet", List("SecurityGroupId").Select(g => Item(E("groupId", g), E("groupName", Value(Records("securityGroup")
                        .FirstOrDefault(s => Value(s, "groupId") == g), "groupName"))))),
                    E("architecture", Value(image, "architecture") ?? "x86_64"), E("rootDeviceType", "ebs"), E("rootDeviceName", "/dev/sda1"),
                    E("blockDeviceMapping"), E("networkInterfaceSet"), E("ebsOptimized", _p["EbsOptimized"] == "true")));
                instance.SetAttributeValue("reservation", reservation);
                // The stored instance is running at once, while in EC2 it stays pending for a
                // while; only the RunInstances answer shows pending.
                instance.Element(Ns + "instanceState").Element(Ns + "code").Value = "16";
                instance.Element(Ns + "instanceState").Element(Ns + "name").Value = "running";
                return instance;
            }).ToList();
            return new object[] { E("reservationId", reservation), E("ownerId", Owner), E("requesterId", Owner), E("groupSet"),
                Set("instancesSet", created.Select(c => { var copy = new XElement(c); copy.Element(Ns + "instanceState").Element(Ns + "code").Value = "0";
                    copy.Element(Ns + "instanceState").Element(Ns + "name").Value = "pending"; return copy; }))[0] };
        }

        /// <summary>Moves the named instances to a state; a terminated one moves no more, and only <paramref name="from"/> may change.</summary>
        private object[] ChangeState(string set, string to, int code, string from)
        {
            var changes = List("InstanceId").Select(id =>
            {
                var instance = Find("instance", "InstanceId", id);
                var state = instance.Element(Ns + "instanceState");
                var previous = new XElement(Ns + "previousState", state.Elements());
                var name = state.Element(Ns + "name").Value;
                if (name == "terminated" && to != "terminated")
                    throw new Ec2Error("IncorrectInstanceState", $"The instance '{id}' is not in a state from which it can be {(to == "running" ? "started" : "stopped")}.");
                if (from == null || name == from)
                {
                    state.Element(Ns + "code").Value = code.ToString();
                    state.Element(Ns + "name").Value = to;
                }
                return Item(E("instanceId", id), new XElement(Ns + "currentState", state.Elements()), previous);
            }).ToList();
            return Set(set, changes);
        }

        private IEnumerable<XElement> Describe(string kind, string idName)
        {
            var ids = List(idName);
            var missing = ids.FirstOrDefault(id => Records(kind).All(r => Id(r) != id));
            if (missing != null) Find(kind, idName, missing);
            var filters = Filters();
            // MaxResults and NextToken are ignored, so every match comes in one answer, where EC2
            // pages most Describe results.
            return Records(kind).Where(r => (ids.Count == 0 || ids.Contains(Id(r))) && Matches(r, filters)).Select(r => new XElement(r));
        }

        /// <summary>EC2 filter names (volume-id, attachment.instance-id, tag:Name, tag-key) matched against the item's elements by name.</summary>
        private static bool Matches(XElement item, List<KeyValuePair<string, List<string>>> filters)
        {
            return filters.All(f =>
            {
                if (f.Key.StartsWith("tag:"))
                    return item.Descendants(Ns + "tagSet").Elements().Any(t => Value(t, "key") == f.Key.Substring(4) && f.Value.Contains(Value(t, "value")));
                if (f.Key == "tag-key" || f.Key == "tag-value")
                    return item.Descendants(Ns + "tagSet").Elements().Any(t => f.Value.Contains(Value(t, f.Key.Substring(4))));
                var last = f.Key.Split('.').Last().Split('-');
                var element = last[0] + string.Concat(last.Skip(1).Select(w => char.ToUpperInvariant(w[0]) + w.Substring(1)));
                // Values match whole strings only; EC2 also reads * and ? in filter values as
                // wildcards.
                return item.DescendantsAndSelf(Ns + element).Any(d => f.Value.Contains(d.Value));
            });
        }

        private List<KeyValuePair<string, List<string>>> Filters()
        {
            return Enumerable.Range(1, int.MaxValue).TakeWhile(i => _p[$"Filter.{i}.Name"] != null)
                .Select(i => new KeyValuePair<string, List<string>>(_p[$"Filter.{i}.Name"], List($"Filter.{i}.Value"))).ToList();
        }

        private List<string> List(string prefix)
        {
            return Enumerable.Range(1, int.MaxValue).TakeWhile(i => _p[$"{prefix}.{i}"] != null).Select(i => _p[$"{prefix}.{i}"]).ToList();
        }

        private List<KeyValuePair<string, string>> Tags(string prefix)
        {
            return Enumerable.Range(1, int.MaxValue).TakeWhile(i => _p[$"{prefix}.{i}.Key"] != null)
                .Select(i => new KeyValuePair<string, string>(_p[$"{prefix}.{i}.Key"], _p[$"{prefix}.{i}.Value"])).ToList();
        }

        private string Add(string kind, string prefix, string idElement, params object[] content)
        {
            var id = $"{prefix}-{++_next:x8}";
            var item = Item(E(idElement, id), content);
            if (item.Element(Ns + "tagSet") == null) item.Add(E("tagSet"));
            item.SetAttributeValue("kind", kind);
            item.SetAttributeValue("id", id);
            foreach (var tag in Enumerable.Range(1, int.MaxValue).TakeWhile(i => _p[$"TagSpecification.{i}.ResourceType"] != null)
                         .SelectMany(i => Tags($"TagSpecification.{i}.Tag")))
                item.Element(Ns + "tagSet").Add(Item(E("key", tag.Key), E("value", tag.Value)));
            Records(kind).Add(item);
            return id;
        }

        private XElement Record(string kind, string id) => Records(kind).First(r => Id(r) == id);

        private XElement Tagged(string id) => _store.Values.SelectMany(l => l).FirstOrDefault(r => Id(r) == id)
            ?? throw new Ec2Error("InvalidID", $"The ID '{id}' is not valid");

        private XElement Find(string kind, string idName, string id)
        {
            return Records(kind).FirstOrDefault(r => Id(r) == id)
                ?? throw new Ec2Error($"Invalid{idName.Replace("Id", "ID")}.NotFound", $"The {kind} ID '{id}' does not exist");
        }

        private object[] Remove(string kind, string idName)
        {
            Records(kind).Remove(Find(kind, idName, _p[idName]));
            return True();
        }

        private static string Id(XElement record) => (string)record.Attribute("id");

        private static string Value(XElement item, string name) => item?.Element(Ns + name)?.Value;

        private static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");

        private static object[] True() => new object[] { E("return", true) };

        private static object[] Set(string name, IEnumerable<XElement> items) => new object[] { new XElement(Ns + name, items.Select(Strip)) };

        private static XElement Strip(XElement item)
        {
            return new XElement(Ns + "item", item.Elements());
        }

        private static XElement Item(params object[] content) => new XElement(Ns + "item", content);

        private static XElement E(string name, params object[] content) =>
            new XElement(Ns + name, content.Select(c => c is bool b ? (object)(b ? "true" : "false") : c));

        private class Ec2Error : Exception
        {
            public Ec2Error(string code, string message, int status = 400) : base(message)
            {
                Code = code;
                Status = status;
            }

            public string Code { get; }

            public int Status { get; }
        }
    }
}
