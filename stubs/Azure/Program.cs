// Starts the Azure stand-in (see AzureServer.cs) beside a host run: Program PORT [seed.json].
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Azure.Stub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new AzureServer();
            if (args.Length > 1)
            {
                var seed = JObject.Parse(File.ReadAllText(args[1]));
                foreach (var g in seed["resourceGroups"] ?? new JArray())
                    server.AddResourceGroup((string)g["name"], (string)g["location"], g["tags"]?.ToObject<System.Collections.Generic.Dictionary<string, string>>());
                foreach (var r in seed["resources"] ?? new JArray())
                    server.AddResource((string)r["group"], (string)r["type"], (string)r["name"], (string)r["location"], r["tags"]?.ToObject<System.Collections.Generic.Dictionary<string, string>>(), r["properties"] as JObject);
                foreach (var a in seed["alerts"] ?? new JArray())
                    server.AddAlert((string)a["name"], (string)a["severity"], (string)a["state"], (string)a["monitorService"], (string)a["target"], DateTime.UtcNow.AddHours(-(double)a["hoursAgo"]));
            }
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine($"Serving {server.Url} (tenant {server.TenantId}, client {server.ClientId}/{server.ClientSecret}, subscription {server.SubscriptionId})");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
