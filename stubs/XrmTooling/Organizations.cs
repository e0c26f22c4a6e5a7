// Stand-in registry for the organizations that the XRM Tooling stand-in (CrmServiceClient) reaches: each is kept in
// memory under its service Url. On first use it loads XrmTooling.seed.json beside this assembly; tests register
// their own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;

namespace Microsoft.Xrm.Tooling.Connector
{
    public static class Organizations
    {
        private static readonly Dictionary<string, Organization> ByUrl = new Dictionary<string, Organization>(StringComparer.OrdinalIgnoreCase);
        private static bool _seeded;

        public static void Register(Organization org)
        {
            lock (ByUrl) ByUrl[Key(org.Url)] = org;
        }

        public static Organization Find(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            lock (ByUrl)
            {
                Seed();
                return ByUrl.TryGetValue(Key(url), out var org) ? org : null;
            }
        }

        /// <summary>The organizations whose discovery URL, user and password match; null when none accepts them.</summary>
        public static IList<Organization> Discover(string discoveryUrl, string userName, string password)
        {
            lock (ByUrl)
            {
                Seed();
                var orgs = ByUrl.Values.Where(o => Key(o.DiscoveryUrl) == Key(discoveryUrl) && o.UserName == userName && o.Password == password).ToList();
                return orgs.Count == 0 ? null : orgs;
            }
        }

        /// <summary>Reads a seed file: {"organizations":[{url, uniqueName, clientId, clientSecret, ...}], "entities":[...], "records":[...]}.</summary>
        public static IList<Organization> Load(string path)
        {
            var seed = (Dictionary<string, object>)new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(File.ReadAllText(path));
            var result = new List<Organization>();
            foreach (Dictionary<string, object> o in (object[])seed["organizations"])
            {
                result.Add(new Organization(o, (object[])seed["entities"], seed.TryGetValue("records", out var r) ? (object[])r : new object[0]));
            }
            return result;
        }

        private static void Seed()
        {
            if (_seeded) return;
            _seeded = true;
            var path = Path.Combine(Path.GetDirectoryName(typeof(Organizations).Assembly.Location) ?? ".", "XrmTooling.seed.json");
            if (!File.Exists(path)) return;
            foreach (var org in Load(path))
            {
                if (!ByUrl.ContainsKey(Key(org.Url))) ByUrl[Key(org.Url)] = org;
            }
        }

        private static string Key(string url) => (url ?? "").TrimEnd('/');
    }
}
