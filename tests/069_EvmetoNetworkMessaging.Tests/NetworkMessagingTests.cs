/*
 * Exercises the network messaging pack's HTTP and TCP send and monitor code against peers on the
 * loopback interface. One XML configuration, deserialised once, provides the named send requests
 * and the monitor used throughout. Send reads inputs onto a DataBus and passes a SendContext to
 * RequestSender, while HttpPeer answers a single request and returns what it received. Ports come
 * from FreePort, and waits are bounded by Within or explicit timeouts, so a stuck peer fails a
 * test instead of hanging it. Some non-public SendTcpActivity methods are called through
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Evmeto.NetworkMessaging.Activities;
using Evmeto.NetworkMessaging.Configuration;
using Evmeto.NetworkMessaging.Monitor;
using Evmeto.NetworkMessaging.Publish;
using Evmeto.NetworkMessaging.Send;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;

public class NetworkMessagingTests
{
    static readonly Assembly Pack = typeof(SendHttpActivity).Assembly;

    /// <summary>
    /// Create sends $name in header X-Item and in an XML body, and its regex Tag output can publish
    /// several values from one reply. Form builds a text body. Find has no path template, so its
    /// inputs become query parameters. Get and Versioned build their paths from templates, and
    /// Versioned takes its prefix from a Variable.
    /// </summary>
    const string Xml = @"<HttpApplications xmlns='http://www.evmeto.com'>
  <SendRequest name='Create' method='post' timeout='3000' contentType='text/xml'>
    <Input id='name'/><Input id='color' mandatory='no'/>
    <Header name='X-Item' value='$name'/>
    <Output name='Item Id'>/item/@id</Output>
    <Output name='Tag' parser='regex'>tag=(\w+)</Output>
    <MessageTemplate format='xml' omitXmlDeclaration='yes' encoding='utf-8'><Item xmlns=''><ka:Attribute name='color' xmlns:ka='http://www.evmeto.com'><ka:ValueOf select='$color'/></ka:Attribute><ka:ValueOf select='$name' xmlns:ka='http://www.evmeto.com'/></Item></MessageTemplate>
  </SendRequest>
  <SendRequest name='Form' method='post' contentType='application/x-www-form-urlencoded'>
    <Input id='name'/>
    <MessageTemplate format='text'><ka:Text xmlns:ka='http://www.evmeto.com'>name=</ka:Text><ka:ValueOf select='$name' xmlns:ka='http://www.evmeto.com'/></MessageTemplate>
  </SendRequest>
  <SendRequest name='Find' method='get'><Input id='q'/><Input id='page' mandatory='no'/></SendRequest>
  <SendRequest name='Get' method='get'><Input id='id'/><PathTemplate><Text>items/</Text><ValueOf select='$id'/></PathTemplate></SendRequest>
  <SendRequest name='Versioned' method='get'><Input id='id'/><Variable name='v'>v2</Variable><PathTemplate><ValueOf select='$v'/><Text>/items/</Text><ValueOf select='$id'/></PathTemplate></SendRequest>
  <MonitorRequest name='Orders'>
    <Output name='Order'>/order/@no</Output>
    <Output name='Customer' parser='none'></Output>
    <Response contentType='text/plain'>Thanks</Response>
  </MonitorRequest>
</HttpApplications>";

    /// <summary>
    /// Static, so the XML is parsed once and every test shares the result.
    /// </summary>
    static readonly CustomRequests Config = new ConfigurationSerializer().DeserializeFromString(Xml);

    /// <summary>
    /// Keys end at the first '='; a repeated key makes ToDictionary throw.
    /// </summary>
    static Dictionary<string, string> Inputs(params string[] pairs) =>
        pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));

    static int FreePort()
    {
        // Port 0 lets the operating system pick a free port, which is read back and then released
        // for the test to bind.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static T Within<T>(Func<T> work)
    {
        var task = Task.Run(work);
        // Allows 5000 ms; task.Result rethrows a failure from work wrapped in an
        // AggregateException.
        Assert.True(task.Wait(5000), "timed out");
        return task.Result;
    }

    /// <summary>An HTTP peer on 127.0.0.1 that answers one request and hands back what it received.</summary>
    static Task<string> HttpPeer(string prefix, int status, string reply)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        // The listener is started before returning, so a request sent right afterwards is already
        // accepted.
        listener.Start();
        return Task.Run(() =>
        {
            try
            {
                var context = listener.GetContextAsync();
                // Returns null if no request arrives within 5 seconds.
                if (!context.Wait(5000)) return null;
                var request = context.Result.Request;
                // Records "METHOD path X-Item body"; a missing header leaves an empty slot between
                // spaces.
                var seen = $"{request.HttpMethod} {request.Url.PathAndQuery} {request.Headers["X-Item"]} {new StreamReader(request.InputStream).ReadToEnd()}";
                // Status 0 means never answer: the peer holds the request for 4 seconds, longer
                // than Create's 3000 ms timeout, then returns.
                if (status == 0) { Task.Delay(4000).Wait(); return seen; }
                context.Result.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Result.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Result.Response.Close();
                return seen;
            }
            finally { listener.Close(); }
        });
    }

    static ActivityResponse Send(ActivityResponse response, string name, string baseUri, params string[] inputs)
    {
        var configuration = Config.Requests.Single(r => r.Name == name);
        // Log entries are read back through response.Log in the failure test.
        using (new OpalisLogger(response))
        {
            var dataBus = new DataBus(new ActivityRequest(Inputs(inputs)), response);
            // A missing mandatory input throws KeyNotFoundException here, before anything is sent.
            dataBus.ReadInputs(configuration.Inputs);
            new RequestSender(new Uri(baseUri), CredentialCache.DefaultCredentials, new SendContext(configuration, dataBus) { SecurityProtocols = "Tls12" }).Send();
        }
        return response;
    }

    [Fact]
    public void Host_DesignsEveryActivityAndRunsEndInLicenceRefusal()
    {
        // Exactly these four activities exist, compared in name order.
        Assert.Equal(new[] { "Monitor Request", "Monitor TCP", "Send Request", "Send TCP" }, ActivityHost.Activities(Pack).Select(ActivityHost.NameOf).OrderBy(n => n));
        var designer = ActivityHost.Design(ActivityHost.Find(Pack, "Monitor TCP"), Inputs("Port=1"), null);
        Assert.Contains(designer.Inputs, i => i.Name == "Local Address");
        Assert.Contains(designer.Outputs, o => o.Name == "Local Address");
        var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(ActivityHost.Find(Pack, "Send TCP"), Inputs("Port=1", "Server Address=127.0.0.1"), Inputs("Text Encoding=UTF-8", "Outgoing Text=x"), null));
        Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
    }

    [Theory]
    [InlineData("Monitor Request", "Monitor Configuration")]
    [InlineData("Send Request", "Send Configuration")]
    [InlineData("Monitor TCP", "Text Encoding", "Control Character Handling", "Local Address")]
    public void Redesign_BeforeAnyChoiceOffersOnlyTheSelectors(string activity, params string[] inputs)
    {
        var file = Path.GetTempFileName();
        File.WriteAllText(file, Xml);
        var designer = new ActivityDesigner();
        ((IActivityWithRedesign)ActivityHost.Create(ActivityHost.Find(Pack, activity), Inputs("Configuration File=" + file))).Redesign(designer, new ActivityRequest(Inputs()));
        File.Delete(file);
        // With nothing chosen yet, only the selector inputs are offered, and no output other than
        // Local Address.
        Assert.Equal(inputs, designer.Inputs.Select(i => i.Name));
        Assert.DoesNotContain(designer.Outputs, o => o.Name != "Local Address");
    }

    [Fact]
    public void SendRequest_PostsTemplatedBodyAndPublishesParsedResponse()
    {
        var port = FreePort();
        // The reply holds id 7 and two "tag=" matches.
        var peer = HttpPeer($"http://127.0.0.1:{port}/", 200, "<item id='7' tags='tag=a tag=b'/>");
        var response = Send(new ActivityResponse(), "Create", $"http://127.0.0.1:{port}/api", "name=widget", "color=blue");

        // The body has no XML declaration and takes color from its ka:Attribute.
        Assert.Equal("POST /api widget <Item color=\"blue\">widget</Item>", Within(() => peer.Result));
        // The regex parser publishes one Tag value per match, in match order.
        Assert.Equal(new[] { "a", "b" }, response.Published.Where(p => p.Key == "Tag").Select(p => p.Value));
        var published = response.Published.Where(p => p.Key != "Tag").ToDictionary(p => p.Key, p => p.Value);
        Assert.Equal("7", published["Item Id"]);
        // Status Code is published as an HttpStatusCode value, not as a number.
        Assert.Equal(HttpStatusCode.OK, published["Status Code"]);
    }

    [Theory]
    [InlineData(500, "event error: Internal Server Error: boom")]
    [InlineData(0, null)]
    public void SendRequest_FailureAndTimeoutEndInApplicationException(int status, string logged)
    {
        var port = FreePort();
        var peer = HttpPeer($"http://127.0.0.1:{port}/", status, "boom");
        var response = new ActivityResponse();
        var error = Assert.Throws<ApplicationException>(() => Send(response, "Create", $"http://127.0.0.1:{port}/api", "name=widget"));
        Assert.Contains($"Request URI: http://127.0.0.1:{port}/api", error.Message);
        Assert.Equal(logged != null, response.Log.Contains(logged));
        // Waits for the peer so its listener is closed before the test ends.
        Within(() => peer.Result);
    }

    [Fact]
    public void XPathOutput_StringResultIsOneValue()
    {
        // An XPath that returns a string, such as concat, gives a single value.
        Assert.Equal(new[] { "7-x" }, OutputParser.GetParser(new CustomOutput { Select = "concat(/item/@id, '-x')" }).Parse("<item id='7'/>"));
    }

    /// <summary>
    /// In the query a space becomes "+" and "&amp;" becomes "%26", and the optional page input is
    /// sent empty; in a path a space becomes "%20"; Create is a POST and gets no query.
    /// </summary>
    [Theory]
    [InlineData("Find", "http://h/api?q=a+b%26c&page=")]
    [InlineData("Get", "http://h/api/items/a%20b")]
    [InlineData("Versioned", "http://h/api/v2/items/a%20b")]
    [InlineData("Create", "http://h/api")]
    public void UriBuilder_PathTemplateThenQueryForGetOnly(string name, string expected)
    {
        // All cases share these inputs; each request reads only those it declares.
        var dataBus = new DataBus(new ActivityRequest(Inputs("q=a b&c", "id=a b", "name=n")), new ActivityResponse());
        var configuration = Config.Requests.Single(r => r.Name == name);
        dataBus.ReadInputs(configuration.Inputs);
        Assert.Equal(expected, new CustomUriBuilder(new Uri("http://h/api"), configuration, dataBus).Uri.AbsoluteUri);
    }

    [Fact]
    public void MessageWriter_FormEncodesValuesAndMissingMandatoryInputThrows()
    {
        var configuration = Config.Requests.Single(r => r.Name == "Form");
        var dataBus = new DataBus(new ActivityRequest(Inputs("name=a b&c")), new ActivityResponse());
        dataBus.ReadInputs(configuration.Inputs);
        // The form body is URL-encoded: "a b&c" becomes "a+b%26c".
        Assert.Equal("name=a+b%26c", new SendContext(configuration, dataBus).GetBodyText());
        Assert.Throws<KeyNotFoundException>(() => new DataBus(new ActivityRequest(Inputs()), new ActivityResponse()).ReadInputs(configuration.Inputs));
    }

    [Fact]
    public void MonitorRequest_RepliesAndPublishesRequestThatPassesFilters()
    {
        var port = FreePort();
        var monitor = new HttpRequestMonitor(new MonitorContext(Config.Monitors.Single()) { ServerUri = $"http://127.0.0.1:{port}/orders", Realm = "", SecurityProtocols = "Tls12" });
        monitor.Start();
        try
        {
            foreach (var order in new[] { "41", "42" })
            {
                // The Customer output, with parser none and no select, is expected to take the
                // query parameter of that name.
                var client = (HttpWebRequest)WebRequest.Create($"http://127.0.0.1:{port}/orders/?Customer=ann");
                client.Method = "POST";
                client.Timeout = 5000;
                using (var body = new StreamWriter(client.GetRequestStream())) body.Write($"<order no='{order}'/>");
                // Each caller gets the configured "Thanks" reply whether or not its order passes
                // the filter.
                using (var reply = client.GetResponse()) Assert.Equal("Thanks", reply.ReadResponse());
            }
            var filters = new FilterCollection(new[] { new FilterCriteria("Order", Relation.EqualTo, "42") });
            var response = new ActivityResponse();
            // The first call is expected to take order 41, which fails the filter, and the second
            // order 42.
            Assert.False(Within(() => monitor.ShouldTrigger(filters, response)));
            Assert.True(Within(() => monitor.ShouldTrigger(filters, response)));
            var published = response.Published.ToDictionary(p => p.Key, p => p.Value);
            Assert.Equal("42", published["Order"]);
            Assert.Equal("ann", published["Customer"]);
            Assert.Equal("POST", published["Http Method"]);
        }
        finally { monitor.Stop(); }
    }

    [Theory]
    [InlineData("<order no='42'/>", "Order", true)]
    [InlineData("<order no='42'><line sku='a'/></order>", "Line", false)]
    public void MonitorFilter_CommonMatchWithoutCorrelatedRowsTriggers(string body, string filtered, bool expected)
    {
        // Line is correlated, so its rows are matched row by row against the filters.
        var outputs = new[] { new CustomOutput { Name = "Order", Select = "/order/@no" }, new CustomOutput { Name = "Line", Select = "/order/line/@sku", Correlated = YesNoType.Yes } };
        // Order is filtered on "42", which the body holds, and Line on "b", which no sku matches;
        // a failing correlated filter must block the trigger.
        var filter = new DataSetFilter(new DataSetBuilder(outputs, body).BuildSet(), new FilterCollection(new[] { new FilterCriteria(filtered, Relation.EqualTo, filtered == "Order" ? "42" : "b") }));
        filter.FilterSet();
        Assert.Equal(expected, filter.ShouldTrigger());
    }

    [Theory]
    [InlineData("UTF-8")]
    [InlineData("UTF-16BE")]
    public void SendTcp_WritesTextAndReadsReplyInChosenEncoding(string encoding)
    {
        var peer = new TcpListener(IPAddress.Loopback, 0);
        peer.Start();
        var activity = new SendTcpActivity();
        // Finds non-public instance methods by name, so the names must match exactly.
        Func<string, object[], object> call = (name, args) => typeof(SendTcpActivity).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(activity, args);
        try
        {
            var served = Task.Run(() =>
            {
                using (var client = peer.AcceptTcpClient())
                {
                    var buffer = new byte[64];
                    // One Read of up to 64 bytes, echoed back unchanged.
                    var read = client.GetStream().Read(buffer, 0, buffer.Length);
                    client.GetStream().Write(buffer, 0, read);
                    return read;
                }
            });
            using (var client = new TcpClient("127.0.0.1", ((IPEndPoint)peer.LocalEndpoint).Port) { ReceiveTimeout = 5000 })
            {
                // "héllo" has 5 characters: UTF-8 gives 6 bytes because é takes two, and UTF-16BE
                // gives 10; no byte order mark is counted.
                var bytes = (byte[])call("GetEncodeBytes", new object[] { "héllo", encoding });
                client.GetStream().Write(bytes, 0, bytes.Length);
                // Wait For Response=True makes ReceiveResponse read the echo and decode it into
                // ResponseText.
                call("ReceiveResponse", new object[] { new ActivityRequest(Inputs("Text Encoding=" + encoding, "Wait For Response=True")), new ActivityResponse(), client.GetStream() });
            }
            Assert.Equal("héllo", activity.ResponseText);
            Assert.Equal(encoding == "UTF-8" ? 6 : 10, Within(() => served.Result));
        }
        finally { peer.Stop(); }
    }

    [Theory]
    [InlineData(false, "", "hithere")]
    [InlineData(true, "?", "hi??there")]
    public void MonitorTcp_RepliesAndPublishesTextWithControlCharactersHandled(bool replace, string replacement, string expected)
    {
        var port = FreePort();
        // The monitor answers "ack" in UTF-8; replace and replacement decide what happens to
        // control characters.
        var monitor = new TcpMonitor(new TcpMonitorContent("127.0.0.1", new MonitorTcpOptions { Port = port }, "ack", "UTF-8", replace, replacement));
        monitor.Start();
        try
        {
            using (var client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 })
            {
                // "\r\n" is two control characters: dropped gives "hithere", and each replaced by
                // "?" gives "hi??there".
                var bytes = Encoding.UTF8.GetBytes("hi\r\nthere");
                client.GetStream().Write(bytes, 0, bytes.Length);
                var reply = new byte[3];
                // The reply must be exactly the three bytes of "ack".
                Assert.Equal(3, client.GetStream().Read(reply, 0, 3));
                Assert.Equal("ack", Encoding.UTF8.GetString(reply));
            }
            var response = new ActivityResponse();
            Assert.True(Within(() => monitor.ShouldTrigger(response)));
            var item = response.Items.Single().ToDictionary(p => p.Key, p => p.Value);
            Assert.Equal(expected, item["Incoming Text"]);
            // Client Address holds the peer as "address:port".
            Assert.StartsWith("127.0.0.1:", (string)item["Client Address"]);
        }
        finally { monitor.Stop(); }
    }
}
