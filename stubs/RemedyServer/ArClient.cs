// Stand-in for the AR System API that the Remedy pack's session calls (login, forms, fields, entries,
// attachments). It speaks to ArServer over HTTP on the address given as "host:port".
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RemedyServer
{
    public class ArException : Exception
    {
        public ArException(string message) : base(message) { }
    }

    public class ArClient
    {
        private readonly string _url;
        private readonly string _user;
        private readonly string _password;

        /// <summary>Logs in; the server refuses a wrong user or password.</summary>
        public ArClient(string server, string user, string password, string authentication)
        {
            _url = "http://" + (server ?? string.Empty).Trim() + "/";
            _user = user;
            _password = password;
            Call("login", new JObject { ["authentication"] = authentication });
        }

        public JToken Call(string operation, JObject arguments)
        {
            arguments["user"] = _user;
            arguments["password"] = _password;
            using (var web = new WebClient { Encoding = Encoding.UTF8 })
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                try
                {
                    return JObject.Parse(web.UploadString(_url + operation, arguments.ToString(Formatting.None)))["result"];
                }
                catch (WebException e) when (e.Response != null)
                {
                    using (var reader = new System.IO.StreamReader(e.Response.GetResponseStream()))
                        throw new ArException((string)JObject.Parse(reader.ReadToEnd())["error"]);
                }
            }
        }

        public IEnumerable<string> GetApplications() => Call("applications", new JObject()).ToObject<List<string>>();

        /// <summary>kind: "data" (every form that holds entries) or "regular".</summary>
        public IEnumerable<string> GetForms(string kind) => Call("forms", new JObject { ["kind"] = kind }).ToObject<List<string>>();

        public IEnumerable<string> GetApplicationForms(string application) =>
            Call("appforms", new JObject { ["application"] = application }).ToObject<List<string>>();

        /// <summary>Each field: id, name, type (data type code), option (1 required, 2 optional, 3 system, 4 display only), default, enum (names or {name, number}), and what else the seed gives it.</summary>
        public JArray GetFields(string form) => (JArray)Call("fields", new JObject { ["form"] = form });

        /// <summary>Each entry: id and values keyed by field id. first/max 0 mean all.</summary>
        public JArray GetEntries(string form, string qualification, IEnumerable<uint> fields, uint sortField, bool ascending, int first, int max) =>
            (JArray)Call("entries", new JObject
            {
                ["form"] = form, ["qualification"] = qualification ?? string.Empty, ["fields"] = new JArray(fields),
                ["sort"] = sortField, ["ascending"] = ascending, ["first"] = first, ["max"] = max
            });

        /// <summary>An attachment value is {name, data (base64)}.</summary>
        public string CreateEntry(string form, JObject values) => (string)Call("create", new JObject { ["form"] = form, ["values"] = values });

        public void SetEntry(string form, string id, JObject values) => Call("set", new JObject { ["form"] = form, ["id"] = id, ["values"] = values });

        public void DeleteEntry(string form, string id) => Call("delete", new JObject { ["form"] = form, ["id"] = id });

        /// <summary>The attachment held in a field, or null where the field holds none.</summary>
        public JObject GetAttachment(string form, string id, uint field) =>
            Call("attachment", new JObject { ["form"] = form, ["id"] = id, ["field"] = field }) as JObject;
    }
}
