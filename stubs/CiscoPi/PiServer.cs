// Stand-in for the Cisco Prime Infrastructure REST API (GET https://{server}/webacs/api/v4/data/{Collection}.json).
// Records are kept in memory; each request is checked for Basic auth and answered with the filters, .full,
// .case_sensitive, .sort, .group, _ctx.domain and paging (.firstResult/.maxResults) it carries really applied.
// TLS runs on a self-signed certificate made when the server starts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CiscoPi.Server
{
    public class PiServer : IDisposable
    {
        private const string DataPath = "/webacs/api/v4/data/";
        private const string RootDomain = "ROOT-DOMAIN";
        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

        /// <summary>
        /// Only these four collections exist until Add or Load names another, so any other
        /// collection name answers 404 here, while the real API serves many more data collections.
        /// </summary>
        private readonly Dictionary<string, List<Record>> _collections = new[] { "Alarms", "Events", "Devices", "AccessPointDetails" }
            .ToDictionary(n => n, n => new List<Record>());
        private readonly TcpListener _listener;
        private readonly X509Certificate2 _certificate = MakeCertificate();
        private readonly string _authorization;
        private int _nextId = 1000;

        private class Record
        {
            public JObject Dto;
            public string Group;
            public string Domain;
        }

        public PiServer(string userName, string password, int port = 0)
        {
            _authorization = "Basic " + Convert.ToBase64String(Latin1.GetBytes(userName + ":" + password));
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>The value for the pack's server setting.</summary>
        public string Server => "127.0.0.1:" + Port;

        public PiServer Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose() => _listener.Stop();

        /// <summary>Adds a record and returns the id given to it; "@group" and "@domain" keys place it in a device group and virtual domain.</summary>
        public string Add(string collection, JObject record)
        {
            lock (_collections)
            {
                var dto = (JObject)record.DeepClone();
                var added = new Record { Dto = dto, Group = (string)dto["@group"], Domain = (string)dto["@domain"] };
                dto.Remove("@group");
                dto.Remove("@domain");
                dto["@id"] = (_nextId++).ToString(CultureInfo.InvariantCulture);
                if (!_collections.TryGetValue(collection, out var list)) _collections[collection] = list = new List<Record>();
                list.Add(added);
                return (string)dto["@id"];
            }
        }

        /// <summary>Adds the records of a JSON object of collections, e.g. {"Alarms": [{...}], "Devices": [...]}.</summary>
        public void Load(string json)
        {
            foreach (var collection in JObject.Parse(json).Properties())
                foreach (var record in collection.Value.Children<JObject>()) Add(collection.Name, record);
        }

        private static X509Certificate2 MakeCertificate()
        {
            var random = new Org.BouncyCastle.Security.SecureRandom();
            var generator = new Org.BouncyCastle.Crypto.Generators.RsaKeyPairGenerator();
            generator.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(random, 2048));
            var keys = generator.GenerateKeyPair();
            var name = new Org.BouncyCastle.Asn1.X509.X509Name("CN=127.0.0.1");
            var builder = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            builder.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            builder.SetIssuerDN(name);
            builder.SetSubjectDN(name);
            builder.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            builder.SetNotAfter(DateTime.UtcNow.AddDays(30));
            builder.SetPublicKey(keys.Public);
            var certificate = builder.Generate(new Org.BouncyCastle.Crypto.Operators.Asn1SignatureFactory("SHA256WITHRSA", keys.Private));
            var store = new Org.BouncyCastle.Pkcs.Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("pi", new Org.BouncyCastle.Pkcs.AsymmetricKeyEntry(keys.Private), new[] { new Org.BouncyCastle.Pkcs.X509CertificateEntry(certificate) });
            using (var pfx = new MemoryStream())
            {
                store.Save(pfx, "pi".ToCharArray(), random);
                return new X509Certificate2(pfx.ToArray(), "pi", X509KeyStorageFlags.Exportable);
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var ssl = new SslStream(client.GetStream()))
            {
                try
                {
                    ssl.AuthenticateAsServer(_certificate, false, SslProtocols.Tls12, false);
                    var reader = new StreamReader(ssl, Encoding.ASCII);
                    var request = (reader.ReadLine() ?? string.Empty).Split(' ');
                    var authorization = string.Empty;
                    for (var line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                        if (line.StartsWith("Authorization:", StringComparison.OrdinalIgnoreCase)) authorization = line.Substring(14).Trim();

                    var (status, body) = Handle(request[0], request.Length > 1 ? request[1] : "/", authorization);
                    var bytes = Encoding.UTF8.GetBytes(body);
                    var head = $"HTTP/1.1 {status} {(HttpStatusCode)status}\r\nContent-Type: application/json\r\nContent-Length: {bytes.Length}\r\n" +
                               (status == 401 ? "WWW-Authenticate: Basic realm=\"webacs\"\r\n" : "") + "Connection: close\r\n\r\n";
                    ssl.Write(Encoding.ASCII.GetBytes(head));
                    ssl.Write(bytes);
                    ssl.Flush();
                }
                catch (Exception e) when (e is IOException || e is AuthenticationException) { }
            }
        }

        private (int, string) Handle(string method, string target, string authorization)
        {
            if (authorization != _authorization) return (401, string.Empty);
            if (method != "GET") return Error(405, "Only GET is served.");

            var split = target.IndexOf('?');
            var path = split < 0 ? target : target.Substring(0, split);
            var name = path.StartsWith(DataPath) && path.EndsWith(".json") ? path.Substring(DataPath.Length, path.Length - DataPath.Length - 5) : null;
            Record[] records;
            lock (_collections)
            {
                if (name == null || !_collections.TryGetValue(name, out var list)) return Error(404, $"No resource at {path}.");
                records = list.ToArray();
            }
            try
            {
                return (200, Query(name, records, split < 0 ? string.Empty : target.Substring(split + 1)).ToString(Formatting.None));
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                return Error(400, e.Message);
            }
            catch (Exception e)
            {
                return Error(500, e.Message);
            }
        }

        private static (int, string) Error(int status, string message) =>
            (status, new JObject { ["errorDocument"] = new JObject { ["httpResponseCode"] = status, ["message"] = message } }.ToString(Formatting.None));

        private static JObject Query(string name, IEnumerable<Record> records, string queryString)
        {
            bool full = false, caseSensitive = true;
            int first = 0, max = 100;
            string sort = null, group = null, domain = RootDomain;
            var filters = new List<(string Field, string Operator, string Argument)>();
            foreach (var pair in queryString.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var at = pair.IndexOf('=');
                var key = HttpUtility.UrlDecode(at < 0 ? pair : pair.Substring(0, at));
                var value = at < 0 ? string.Empty : HttpUtility.UrlDecode(pair.Substring(at + 1));
                switch (key)
                {
                    case ".full": full = bool.Parse(value); break;
                    case ".case_sensitive": caseSensitive = bool.Parse(value); break;
                    case ".firstResult": first = int.Parse(value, CultureInfo.InvariantCulture); break;
                    // No upper bound is put on .maxResults in this stub, while the real API caps a
                    // page at 1000 records.
                    case ".maxResults": max = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case ".sort": sort = value; break;
                    case ".group": group = value; break;
                    case "_ctx.domain": domain = value; break;
                    default:
                        var match = Regex.Match(value, "^(\\w+)\\((?:\"(.*)\")?\\)$", RegexOptions.Singleline);
                        if (!match.Success) throw new ArgumentException($"Invalid filter '{value}' on '{key}'.");
                        filters.Add((key, match.Groups[1].Value, match.Groups[2].Value));
                        break;
                }
            }

            var matched = records.Where(r => (group == null || r.Group == group) && (domain == RootDomain || r.Domain == domain)
                                             && filters.All(f => Matches(Resolve(r.Dto, f.Field), f.Operator, f.Argument, caseSensitive)));
            if (!string.IsNullOrWhiteSpace(sort))
            {
                // A "+" prefix arrives decoded as a space; "-" sorts descending.
                var field = sort.TrimStart('+', '-', ' ');
                var comparer = Comparer<JToken>.Create((a, b) => Compare(a, b, caseSensitive));
                matched = sort.TrimStart().StartsWith("-")
                    ? matched.OrderByDescending(r => Resolve(r.Dto, field), comparer)
                    : matched.OrderBy(r => Resolve(r.Dto, field), comparer);
            }

            var all = matched.ToList();
            var page = all.Skip(first).Take(max).ToList();
            var dtoName = char.ToLowerInvariant(name[0]) + name.Substring(1) + "DTO";
            return new JObject
            {
                ["queryResponse"] = new JObject
                {
                    ["@type"] = name,
                    ["@count"] = all.Count,
                    ["@first"] = first,
                    ["@last"] = first + page.Count - 1,
                    ["entity"] = new JArray(page.Select(r => full
                        ? new JObject { ["@dtoType"] = dtoName, [dtoName] = r.Dto }
                        : new JObject { ["@dtoType"] = dtoName, ["@url"] = DataPath + name + "/" + r.Dto["@id"] }))
                }
            };
        }

        /// <summary>The value at a dotted path ("category.value"); "id" is the record's own id, and an object of one value
        /// (such as ipAddress {address}) stands for that value.</summary>
        private static JToken Resolve(JObject dto, string path)
        {
            JToken token = dto;
            foreach (var part in path.Split('.'))
                token = token is JObject o ? o[part] ?? (part == "id" && o == dto ? o["@id"] : null) : null;
            return token is JObject single && single.Count == 1 ? single.Properties().First().Value : token;
        }

        private static bool Matches(JToken token, string op, string argument, bool caseSensitive)
        {
            var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var text = Text(token);
            switch (op)
            {
                case "isNull": return token == null || token.Type == JTokenType.Null;
                case "notIsNull": return token != null && token.Type != JTokenType.Null;
                case "contains": return text.IndexOf(argument, comparison) >= 0;
                case "notContains": return text.IndexOf(argument, comparison) < 0;
                case "startsWith": return text.StartsWith(argument, comparison);
                case "endsWith": return text.EndsWith(argument, comparison);
            }
            var other = token?.Type == JTokenType.Date
                ? new JValue(DateTime.Parse(argument, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal))
                : new JValue(argument);
            var order = Compare(token, other, caseSensitive);
            switch (op)
            {
                case "eq": return order == 0;
                case "ne": return order != 0;
                case "gt": return order > 0;
                case "ge": return order >= 0;
                case "lt": return order < 0;
                case "le": return order <= 0;
                default: throw new ArgumentException($"Unsupported filter operator '{op}'.");
            }
        }

        /// <summary>Dates compare as instants, numbers as numbers, everything else as text.</summary>
        private static int Compare(JToken a, JToken b, bool caseSensitive)
        {
            if (a?.Type == JTokenType.Date && b?.Type == JTokenType.Date)
                return ((DateTime)a).ToUniversalTime().CompareTo(((DateTime)b).ToUniversalTime());
            string x = Text(a), y = Text(b);
            if (decimal.TryParse(x, NumberStyles.Number, CultureInfo.InvariantCulture, out var dx) && decimal.TryParse(y, NumberStyles.Number, CultureInfo.InvariantCulture, out var dy))
                return dx.CompareTo(dy);
            return string.Compare(x, y, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }

        private static string Text(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null) return string.Empty;
            if (token.Type == JTokenType.Date) return ((DateTime)token).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
            return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
        }
    }
}
