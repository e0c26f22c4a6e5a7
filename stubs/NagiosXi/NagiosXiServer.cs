// Stand-in for a Nagios XI server, over plain HTTP on 127.0.0.1:
// - REST API v1: GET /nagiosxi/api/v1/objects/{object}?outputtype=xml&apikey=KEY[&field=[op:]value ...] answers the
//   records of that object in XML, with the field filters (ne: gt: gte: lt: lte: lk: nlk: lks: lke: in:) and the
//   starttime/endtime window (Unix seconds) really applied;
// - Nagios Core's GET /nagios/cgi-bin/cmd.cgi?cmd_typ=N&cmd_mod=2&... behind Basic auth, which acknowledges problems,
//   removes acknowledgements and schedules downtime on the records kept in memory.
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace NagiosXi.Server
{
    public class NagiosXiServer : IDisposable
    {
        private const string ObjectsPath = "/nagiosxi/api/v1/objects/";
        private const string CmdCgiPath = "/nagios/cgi-bin/cmd.cgi";
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        private static readonly string[] TimeFormats = { TimeFormat, "yyyy-MM-dd HH.mm.ss", "yyyy-MM-ddTHH:mm:ss" };

        /// <summary>Object name of the API: table kept, list tag, item tag, field the time window applies to.</summary>
        private static readonly Dictionary<string, string[]> Objects = new Dictionary<string, string[]>
        {
            ["host"] = new[] { "host", "hostlist", "host", null },
            ["hoststatus"] = new[] { "hoststatus", "hoststatuslist", "hoststatus", null },
            ["service"] = new[] { "service", "servicelist", "service", null },
            ["servicestatus"] = new[] { "servicestatus", "servicestatuslist", "servicestatus", null },
            ["hostgroupmembers"] = new[] { "hostgroup", "hostgrouplist", "hostgroup", null },
            ["servicegroupmembers"] = new[] { "servicegroup", "servicegrouplist", "servicegroup", null },
            ["logentries"] = new[] { "logentries", "logentries", "logentry", "entry_time" },
            ["statehistory"] = new[] { "statehistory", "statehistory", "stateentry", "state_time" },
            ["downtime"] = new[] { "downtime", "scheduleddowntimelist", "scheduleddowntime", "entry_time" },
        };

        private readonly Dictionary<string, List<Dictionary<string, object>>> _tables =
            Objects.Values.Select(o => o[0]).Distinct().ToDictionary(t => t, t => new List<Dictionary<string, object>>());
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _authorization;
        private readonly string _user;
        private readonly string _key;
        private int _nextId = 1000;

        public NagiosXiServer(string userName, string password, string apiKey, int port = 0)
        {
            _user = userName;
            _key = apiKey;
            _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
            Port = port != 0 ? port : FreePort();
            _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        }

        public int Port { get; }

        /// <summary>The value for the pack's "Nagios XI Server URL" setting.</summary>
        public string Url => $"http://127.0.0.1:{Port}";

        public NagiosXiServer Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose() => _listener.Close();

        /// <summary>Adds a record to a table (host, hoststatus, service, servicestatus, hostgroup, servicegroup,
        /// logentries, statehistory, downtime); one without "id" gets the next free one.</summary>
        public void Add(string table, IDictionary<string, object> record)
        {
            lock (_tables)
            {
                var copy = new Dictionary<string, object>(record);
                if (!copy.ContainsKey("id")) copy["id"] = _nextId++;
                _tables[table].Add(copy);
            }
        }

        /// <summary>Adds the records of a JSON object of tables, e.g. {"host": [{...}], "hoststatus": [...]}.</summary>
        public void Load(string json)
        {
            foreach (var table in new JavaScriptSerializer().Deserialize<Dictionary<string, ArrayList>>(json))
                foreach (Dictionary<string, object> record in table.Value) Add(table.Key, record);
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Accept()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                new Thread(() => Serve(context)) { IsBackground = true }.Start();
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var query = HttpUtility.ParseQueryString(request.Url.Query);
            int status;
            string body, type = "text/html";
            try
            {
                lock (_tables)
                {
                    if (request.Url.AbsolutePath.StartsWith(ObjectsPath, StringComparison.Ordinal))
                    {
                        type = "application/xml";
                        (status, body) = Objects.TryGetValue(request.Url.AbsolutePath.Substring(ObjectsPath.Length).Trim('/'), out var o)
                            ? query["apikey"] == _key ? (200, List(o, query)) : (401, "<error>Invalid API Key</error>")
                            : (404, "<error>Unknown API endpoint.</error>");
                    }
                    else if (request.Url.AbsolutePath == CmdCgiPath)
                    {
                        if (request.Headers["Authorization"] != _authorization)
                        {
                            context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Nagios Access\"");
                            (status, body) = (401, "<html><body>Authorization Required</body></html>");
                        }
                        else (status, body) = (200, Command(query));
                    }
                    else (status, body) = (404, "<html><body>Not Found</body></html>");
                }
            }
            catch (Exception e)
            {
                (status, body) = (500, SecurityElement.Escape(e.Message));
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            try
            {
                context.Response.KeepAlive = false;
                context.Response.StatusCode = status;
                context.Response.ContentType = type + "; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // The client went away (a monitor's poll outliving its test, or the server stopping): nothing to answer.
            }
        }

        private string List(string[] obj, System.Collections.Specialized.NameValueCollection query)
        {
            IEnumerable<Dictionary<string, object>> records = _tables[obj[0]];
            foreach (var name in query.AllKeys.Where(k => k != null && k != "outputtype" && k != "apikey"))
            {
                var value = query[name];
                if (name == "starttime" || name == "endtime")
                {
                    if (obj[3] == null) continue;
                    var bound = DateTimeOffset.FromUnixTimeSeconds(long.Parse(value, CultureInfo.InvariantCulture)).LocalDateTime;
                    records = records.Where(r => name == "starttime" ? Time(Text(r, obj[3])) >= bound : Time(Text(r, obj[3])) <= bound);
                }
                else records = records.Where(r => Matches(Text(r, name), value)).ToList();
            }
            var found = records.ToList();
            var xml = new StringBuilder($"<{obj[1]}>\n  <recordcount>{found.Count}</recordcount>\n");
            foreach (var record in found) xml.Append(Item(obj[2], record, "  "));
            return xml.Append($"</{obj[1]}>\n").ToString();
        }

        private static string Item(string tag, IDictionary<string, object> record, string indent)
        {
            var xml = new StringBuilder(indent + "<" + tag + (record.TryGetValue("id", out var id) ? $" id=\"{id}\">\n" : ">\n"));
            foreach (var field in record.Where(f => f.Key != "id"))
            {
                if (field.Value is IEnumerable members && !(field.Value is string))
                {
                    xml.Append(indent + "  <members>\n");
                    foreach (IDictionary<string, object> member in members)
                        xml.Append(Item(member.ContainsKey("service_description") ? "service" : "host", member, indent + "    "));
                    xml.Append(indent + "  </members>\n");
                }
                else xml.Append($"{indent}  <{field.Key}>{SecurityElement.Escape(Format(field.Value))}</{field.Key}>\n");
            }
            return xml.Append(indent + "</" + tag + ">\n").ToString();
        }

        private static string Format(object value) =>
            value is bool b ? (b ? "1" : "0") : Convert.ToString(value, CultureInfo.InvariantCulture);

        private static string Text(IDictionary<string, object> record, string field) =>
            record.TryGetValue(field, out var value) ? Format(value) : string.Empty;

        private static DateTime Time(string text) =>
            DateTime.TryParseExact(text, TimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) ? t : DateTime.MinValue;

        /// <summary>Applies one filter, "[op:]value", to a field's text: numbers and times compare as such, text without case.</summary>
        private static bool Matches(string field, string filter)
        {
            var match = Regex.Match(filter, "^(ne|gte|gt|lte|lt|lks|lke|lkm|nlkm|lk|nlk|in):(.*)$", RegexOptions.Singleline);
            var op = match.Success ? match.Groups[1].Value : "eq";
            var value = match.Success ? match.Groups[2].Value : filter;
            switch (op)
            {
                case "in": return value.Split(',').Any(v => Compare(field, v) == 0);
                case "lk": case "lkm": return Like(field, "%" + value + "%");
                case "nlk": case "nlkm": return !Like(field, "%" + value + "%");
                case "lks": return Like(field, value + "%");
                case "lke": return Like(field, "%" + value);
            }
            var order = Compare(field, value);
            switch (op)
            {
                case "ne": return order != 0;
                case "gt": return order > 0;
                case "gte": return order >= 0;
                case "lt": return order < 0;
                case "lte": return order <= 0;
                default: return order == 0;
            }
        }

        private static int Compare(string field, string value)
        {
            if (double.TryParse(field, NumberStyles.Float, CultureInfo.InvariantCulture, out var a) &&
                double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var b)) return a.CompareTo(b);
            if (Time(field) != DateTime.MinValue && Time(value) != DateTime.MinValue) return Time(field).CompareTo(Time(value));
            return string.Compare(field, value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>SQL LIKE: % any run, _ one character, a backslash takes the next character as it is.</summary>
        private static bool Like(string field, string pattern)
        {
            var regex = new StringBuilder("^");
            for (var i = 0; i < pattern.Length; i++)
            {
                var c = pattern[i];
                if (c == '\\' && i + 1 < pattern.Length) regex.Append(Regex.Escape(pattern[++i].ToString()));
                else regex.Append(c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()));
            }
            return Regex.IsMatch(field, regex.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        private string Command(System.Collections.Specialized.NameValueCollection q)
        {
            try { return Execute(q); }
            catch (CommandException e) { return Error(e.Message, "The command was not submitted."); }
        }

        private string Execute(System.Collections.Specialized.NameValueCollection q)
        {
            var cmd = int.Parse(q["cmd_typ"] ?? "0", CultureInfo.InvariantCulture);
            // cmd_mod is never read here, so every request takes effect at once. Nagios Core's
            // cmd.cgi commits only with cmd_mod=2 and otherwise answers with a form. Nagios also
            // queues the command for the core to process later, while this stub changes the
            // records before answering, so the next API read already shows the change.
            switch (cmd)
            {
                case 33: case 34: case 51: case 52:
                    var status = cmd % 2 == 1 ? Single("hoststatus", r => Text(r, "name") == q["host"], "host", q["host"])
                        : Single("servicestatus", r => Text(r, "host_name") == q["host"] && Text(r, "name") == q["service"], "service", q["service"]);
                    if (cmd < 51)
                    {
                        if (Text(status, "current_state") == "0")
                            return Error("Sorry, but the host or service is not in a problem state.", "There is no problem to acknowledge.");
                        status["problem_acknowledged"] = 1;
                        // Only sticky is read in this stub. The notify and persistent options are
                        // ignored, and no acknowledgement comment is kept, whereas Nagios stores
                        // the comment and can notify contacts.
                        status["acknowledgement_type"] = q["sticky"] == "2" ? 2 : 1;
                    }
                    else
                    {
                        status["problem_acknowledged"] = 0;
                        status["acknowledgement_type"] = 0;
                    }
                    return Submitted();
                case 55: case 56: case 84: case 85: case 121: case 122:
                    var start = DateTime.ParseExact(q["start_time"], "MM-dd-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    var end = DateTime.ParseExact(q["end_time"], "MM-dd-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    if (end < start) return Error("Sorry, but the end time is before the start time.", "The downtime was not scheduled.");
                    foreach (var service in Targets(cmd, q)) ScheduleDowntime(service, q, start, end);
                    return Submitted();
                default:
                    return Error($"Sorry, but command {cmd} is not known here.", "The command was not submitted.");
            }
        }

        /// <summary>The hosts (service "") or services that a downtime command names, as host and service.</summary>
        private IEnumerable<string[]> Targets(int cmd, System.Collections.Specialized.NameValueCollection q)
        {
            IEnumerable<string[]> ServicesOf(string host) => _tables["service"].Where(s => Text(s, "host_name") == host)
                .Select(s => new[] { host, Text(s, "service_description") });
            IEnumerable<IDictionary<string, object>> Members(string table, string name, string value) =>
                ((IEnumerable)Single(table, g => Text(g, name) == value, name, value)["members"]).Cast<IDictionary<string, object>>();

            switch (cmd)
            {
                case 55: return new[] { new[] { Text(Single("host", h => Text(h, "host_name") == q["host"], "host", q["host"]), "host_name"), "" } };
                case 56:
                    Single("service", s => Text(s, "host_name") == q["host"] && Text(s, "service_description") == q["service"], "service", q["service"]);
                    return new[] { new[] { q["host"], q["service"] } };
                case 84: return Members("hostgroup", "hostgroup_name", q["hostgroup"]).Select(m => new[] { Text(m, "host_name"), "" }).ToList();
                case 85: return Members("hostgroup", "hostgroup_name", q["hostgroup"]).SelectMany(m => ServicesOf(Text(m, "host_name"))).ToList();
                case 121: return Members("servicegroup", "servicegroup_name", q["servicegroup"]).Select(m => Text(m, "host_name")).Distinct().Select(h => new[] { h, "" }).ToList();
                default: return Members("servicegroup", "servicegroup_name", q["servicegroup"]).Select(m => new[] { Text(m, "host_name"), Text(m, "service_description") }).ToList();
            }
        }

        private void ScheduleDowntime(string[] target, System.Collections.Specialized.NameValueCollection q, DateTime start, DateTime end)
        {
            var isService = target[1].Length > 0;
            var fixedTime = q["fixed"] == "1";
            var id = _nextId++;
            // The downtime is only stored, with was_started left at 0. Unlike Nagios, it never
            // starts, ends or marks the host or service as in downtime. Options for child hosts
            // are ignored here as well.
            Add("downtime", new Dictionary<string, object>
            {
                ["id"] = id, ["instance_id"] = 1, ["internal_id"] = id,
                ["object_id"] = Text(isService
                    ? _tables["service"].First(s => Text(s, "host_name") == target[0] && Text(s, "service_description") == target[1])
                    : _tables["host"].First(h => Text(h, "host_name") == target[0]), "id"),
                ["objecttype_id"] = isService ? 2 : 1, ["host_name"] = target[0], ["service_description"] = target[1],
                ["entry_time"] = DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture), ["author_name"] = _user,
                ["comment_data"] = q["com_data"], ["triggered_by"] = q["trigger"] ?? "0", ["fixed"] = fixedTime ? 1 : 0,
                ["duration"] = fixedTime ? (int)(end - start).TotalSeconds
                    : int.Parse(q["hours"] ?? "0", CultureInfo.InvariantCulture) * 3600 + int.Parse(q["minutes"] ?? "0", CultureInfo.InvariantCulture) * 60,
                ["scheduled_start_time"] = start.ToString(TimeFormat, CultureInfo.InvariantCulture),
                ["scheduled_end_time"] = end.ToString(TimeFormat, CultureInfo.InvariantCulture), ["was_started"] = 0,
            });
        }

        private Dictionary<string, object> Single(string table, Func<Dictionary<string, object>, bool> match, string what, string name) =>
            _tables[table].FirstOrDefault(match) ?? throw new CommandException($"Sorry, but {what} '{name}' does not exist.");

        private class CommandException : Exception
        {
            public CommandException(string message) : base(message) { }
        }

        private static string Submitted() =>
            "<html><body><DIV CLASS='infoMessage'>Your command request was successfully submitted to Nagios for processing.<BR><BR></DIV></body></html>";

        private static string Error(string message, string description) =>
            $"<html><body><DIV CLASS='errorMessage'>{HttpUtility.HtmlEncode(message)}</DIV><DIV CLASS='errorDescription'>{HttpUtility.HtmlEncode(description)}<BR></DIV></body></html>";
    }
}
