// The SOAP direct web services of the ServiceNow stand-in, for pack 036, over the same Store as the REST API:
//   GET  {url}/{table}.do?WSDL   a document/literal WSDL (service ServiceNow_{table}) whose fields are the table's
//                                dictionary elements, the fields its records hold and the system fields, all xsd:string
//   POST {url}/{table}.do?SOAP   get, getKeys, getRecords (__encoded_query, __first_row, __last_row, __limit, __order_by,
//                                __order_by_desc, and field values as equality filters), insert (on an import set table the
//                                row is transformed as the REST import does; an ecc_queue AttachmentCreator record becomes
//                                an attachment), update, deleteRecord.
//   {url}/{service}.do?WSDL and ?SOAP for each sys_web_service record: a scripted web service whose execute operation runs
//                                the record's script (JavaScript, by Jint) with request (its sys_web_service_input values) and
//                                response (its sys_web_service_output values).
// A wsse:Security UsernameToken in the header must name the configured user. Errors come back as SOAP faults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace ServiceNow.Stub
{
    public partial class ServiceNowServer
    {
        private static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private static readonly string[] SystemFields = { "sys_id", "sys_created_on", "sys_created_by", "sys_updated_on", "sys_updated_by", "sys_mod_count", "sys_class_name" };

        private void Soap(HttpListenerRequest request, HttpListenerResponse response, string table, byte[] body, string user)
        {
            var scripted = Store.Table("sys_web_service").FirstOrDefault(w => w["name"] == table);
            if (scripted == null && !Store.Table("sys_db_object").Any(t => t["name"] == table) && Store.Table(table).Count == 0)
            {
                Fault(response, $"Invalid table {table}");
            }
            else if (request.HttpMethod == "GET" && request.Url.Query.Contains("WSDL"))
            {
                Send(response, 200, scripted == null ? Wsdl(table) : Wsdl(table, new Dictionary<string, (IEnumerable<XElement>, IEnumerable<XElement>)>
                {
                    ["execute"] = (Parameters("sys_web_service_input", scripted).Select(f => Field(f)), Parameters("sys_web_service_output", scripted).Select(f => Field(f)))
                }));
            }
            else if (request.HttpMethod == "POST")
            {
                var envelope = XDocument.Parse(Encoding.UTF8.GetString(body)).Root;
                var token = envelope.Element(Envelope + "Header")?.Element(Wsse + "Security")?.Element(Wsse + "UsernameToken");
                if (token != null && (token.Element(Wsse + "Username")?.Value != User || token.Element(Wsse + "Password")?.Value != Password))
                {
                    Fault(response, "WS-Security authentication failed");
                    return;
                }

                var call = envelope.Element(Envelope + "Body").Elements().First();
                var values = call.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value);
                var operation = call.Name.LocalName;
                var reply = scripted == null ? Operation(table, operation, values, user)
                    : operation == "execute" ? Execute(scripted, values) : null;
                if (reply == null)
                {
                    Fault(response, $"Operation {operation} is not supported on {table}");
                    return;
                }

                XNamespace ns = "http://www.service-now.com/" + table;
                var result = new XElement(ns + (operation + "Response"), new XAttribute(XNamespace.Xmlns + "tns", ns.NamespaceName), reply);
                Send(response, 200, new XElement(Envelope + "Envelope", new XElement(Envelope + "Body", result)).ToString(SaveOptions.DisableFormatting));
            }
            else
            {
                Fault(response, "Use ?WSDL or POST ?SOAP");
            }
        }

        private IEnumerable<XElement> Operation(string table, string operation, Dictionary<string, string> values, string user)
        {
            IEnumerable<XElement> Fields(IDictionary<string, string> record) => record.Select(p => new XElement(p.Key, p.Value));
            var fields = values.Where(p => !p.Key.StartsWith("__", StringComparison.Ordinal) && p.Value != "").ToDictionary(p => p.Key, p => p.Value);
            switch (operation)
            {
                case "get":
                    var found = Store.Get(table, values.TryGetValue("sys_id", out var id) ? id : "");
                    return found == null ? new XElement[0] : Fields(found);
                case "getKeys":
                    var keys = Select(table, values, fields).Select(r => r["sys_id"]).ToList();
                    return keys.Select(k => new XElement("sys_id", k)).Append(new XElement("count", keys.Count));
                case "getRecords":
                    return Select(table, values, fields).Select(r => new XElement("getRecordsResult", Fields(r)));
                case "insert":
                    if (IsImportSetTable(table))
                    {
                        return ImportReply(table, fields, user);
                    }

                    var inserted = Store.Insert(table, fields, user);
                    if (table == "ecc_queue" && fields.TryGetValue("topic", out var topic) && topic == "AttachmentCreator")
                    {
                        // source "table:sys_id", name "file:content type", payload the file in base64
                        var source = inserted["source"].Split(new[] { ':' }, 2);
                        var name = inserted["name"].Split(new[] { ':' }, 2);
                        Attach(source[0], source[1], name[0], name.Length > 1 && name[1] != "" ? name[1] : "application/octet-stream",
                            Convert.FromBase64String(inserted["payload"]), user);
                        inserted["state"] = "processed";
                    }

                    return new[] { new XElement("sys_id", inserted["sys_id"]), new XElement("table", table), new XElement("status", "inserted") };
                case "update":
                    var updated = Store.Update(table, values.TryGetValue("sys_id", out var sysId) ? sysId : "", fields, user);
                    return updated == null ? null : new[] { new XElement("sys_id", updated["sys_id"]) };
                case "deleteRecord":
                    var deleted = Store.Delete(table, values.TryGetValue("sys_id", out var key) ? key : "");
                    return new[] { new XElement("count", deleted ? 1 : 0) };
                default:
                    return null;
            }
        }

        /// <summary>The first transform result, as the insert reply of an import set table.</summary>
        private IEnumerable<XElement> ImportReply(string table, Dictionary<string, string> fields, string user)
        {
            var result = Transform(table, fields, user, out _).FirstOrDefault();
            return result == null
                ? new[] { new XElement("table", table), new XElement("status", "ignored") }
                : new[] { "sys_id", "table", "display_name", "display_value", "status" }.Select(n => new XElement(n, (string)result[n]));
        }

        private bool IsImportSetTable(string table)
        {
            var parent = Store.Table("sys_db_object").FirstOrDefault(t => t["name"] == table)?.GetValueOrDefault("super_class");
            return Store.Table("sys_db_object").Any(t => t["sys_id"] == parent && t["name"] == "sys_import_set_row");
        }

        private List<Dictionary<string, string>> Select(string table, Dictionary<string, string> values, Dictionary<string, string> fields)
        {
            string Value(string name) => values.TryGetValue(name, out var v) && v != "" ? v : null;
            var query = string.Join("^", new[] { Value("__encoded_query") }
                .Concat(fields.Select(f => f.Key + "=" + f.Value))
                .Concat(new[] { Value("__order_by") == null ? null : "ORDERBY" + Value("__order_by"), Value("__order_by_desc") == null ? null : "ORDERBYDESC" + Value("__order_by_desc") })
                .Where(q => q != null));
            var rows = Store.Query(table, query).AsEnumerable();
            var first = int.Parse(Value("__first_row") ?? "0", CultureInfo.InvariantCulture);
            rows = rows.Skip(first);
            if (Value("__last_row") != null) rows = rows.Take(int.Parse(Value("__last_row"), CultureInfo.InvariantCulture) - first);
            if (Value("__limit") != null) rows = rows.Take(int.Parse(Value("__limit"), CultureInfo.InvariantCulture));
            return rows.ToList();
        }

        /// <summary>The table's fields: its own and its parents' dictionary elements, what its records hold and the system fields.</summary>
        private IEnumerable<string> FieldNames(string table)
        {
            var names = new List<string>(SystemFields);
            for (var current = table; current != null;)
            {
                names.AddRange(Store.Query("sys_dictionary", $"name={current}^elementISNOTEMPTY").Select(d => d["element"]));
                var parent = Store.Table("sys_db_object").FirstOrDefault(t => t["name"] == current)?.GetValueOrDefault("super_class");
                current = Store.Table("sys_db_object").FirstOrDefault(t => t["sys_id"] == parent)?["name"];
            }

            names.AddRange(Store.Table(table).SelectMany(r => r.Keys));
            return names.Where(n => !n.StartsWith("__", StringComparison.Ordinal)).Distinct().OrderBy(n => n, StringComparer.Ordinal);
        }

        private static readonly XNamespace Xsd = "http://www.w3.org/2001/XMLSchema";

        private static XElement Field(string name, bool many = false) => new XElement(Xsd + "element", new XAttribute("name", name), new XAttribute("type", "xsd:string"),
            new XAttribute("minOccurs", "0"), many ? new XAttribute("maxOccurs", "unbounded") : null);

        private IEnumerable<string> Parameters(string table, Dictionary<string, string> service) =>
            Store.Query(table, "web_service=" + service["sys_id"] + "^ORDERBYname").Select(p => p["name"]);

        /// <summary>Runs the scripted web service's script with request and response objects and returns the response's values.</summary>
        private IEnumerable<XElement> Execute(Dictionary<string, string> service, Dictionary<string, string> values)
        {
            var engine = new Jint.Engine();
            engine.Execute("var request = " + Newtonsoft.Json.JsonConvert.SerializeObject(values) + "; var response = {};");
            engine.Execute(service.GetValueOrDefault("script") ?? "");
            var result = Newtonsoft.Json.Linq.JObject.Parse(engine.Execute("JSON.stringify(response)").GetCompletionValue().AsString());
            return Parameters("sys_web_service_output", service).Select(name => new XElement(name, (string)result[name]));
        }

        private string Wsdl(string table)
        {
            var fields = FieldNames(table).ToList();
            var paging = new[] { "__encoded_query", "__first_row", "__last_row", "__limit", "__order_by", "__order_by_desc" };
            return Wsdl(table, new Dictionary<string, (IEnumerable<XElement> Request, IEnumerable<XElement> Response)>
            {
                ["get"] = (new[] { Field("sys_id") }, fields.Select(f => Field(f))),
                ["getKeys"] = (fields.Concat(paging).Select(f => Field(f)), new[] { Field("sys_id", true), Field("count") }),
                ["getRecords"] = (fields.Concat(paging).Select(f => Field(f)), new[] { new XElement(Xsd + "element", new XAttribute("name", "getRecordsResult"),
                    new XAttribute("minOccurs", "0"), new XAttribute("maxOccurs", "unbounded"), new XElement(Xsd + "complexType", new XElement(Xsd + "sequence", fields.Select(f => Field(f))))) }),
                ["insert"] = (fields.Select(f => Field(f)), new[] { "sys_id", "table", "display_name", "display_value", "status", "status_message" }.Select(f => Field(f))),
                ["update"] = (fields.Select(f => Field(f)), new[] { Field("sys_id") }),
                ["deleteRecord"] = (new[] { Field("sys_id") }, new[] { Field("count") }),
            });
        }

        private string Wsdl(string table, Dictionary<string, (IEnumerable<XElement> Request, IEnumerable<XElement> Response)> operations)
        {
            XNamespace wsdl = "http://schemas.xmlsoap.org/wsdl/";
            XNamespace soap = "http://schemas.xmlsoap.org/wsdl/soap/";
            XNamespace xsd = Xsd;
            XNamespace tns = "http://www.service-now.com/" + table;
            XElement Element(string name, IEnumerable<XElement> content) =>
                new XElement(xsd + "element", new XAttribute("name", name), new XElement(xsd + "complexType", new XElement(xsd + "sequence", content)));
            var definitions = new XElement(wsdl + "definitions",
                new XAttribute(XNamespace.Xmlns + "wsdl", wsdl.NamespaceName), new XAttribute(XNamespace.Xmlns + "soap", soap.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "xsd", xsd.NamespaceName), new XAttribute(XNamespace.Xmlns + "tns", tns.NamespaceName),
                new XAttribute("targetNamespace", tns.NamespaceName),
                new XElement(wsdl + "types", new XElement(xsd + "schema", new XAttribute("elementFormDefault", "unqualified"), new XAttribute("targetNamespace", tns.NamespaceName),
                    operations.SelectMany(o => new[] { Element(o.Key, o.Value.Request), Element(o.Key + "Response", o.Value.Response) }))),
                operations.Keys.SelectMany(o => new[] { o, o + "Response" }).Select(m =>
                    new XElement(wsdl + "message", new XAttribute("name", m), new XElement(wsdl + "part", new XAttribute("name", table), new XAttribute("element", "tns:" + m)))),
                new XElement(wsdl + "portType", new XAttribute("name", "ServiceNowPortType"), operations.Keys.Select(o => new XElement(wsdl + "operation", new XAttribute("name", o),
                    new XElement(wsdl + "input", new XAttribute("message", "tns:" + o)), new XElement(wsdl + "output", new XAttribute("message", "tns:" + o + "Response"))))),
                new XElement(wsdl + "binding", new XAttribute("name", "ServiceNowSoap"), new XAttribute("type", "tns:ServiceNowPortType"),
                    new XElement(soap + "binding", new XAttribute("style", "document"), new XAttribute("transport", "http://schemas.xmlsoap.org/soap/http")),
                    operations.Keys.Select(o => new XElement(wsdl + "operation", new XAttribute("name", o),
                        new XElement(soap + "operation", new XAttribute("soapAction", tns.NamespaceName + "/" + o), new XAttribute("style", "document")),
                        new XElement(wsdl + "input", new XElement(soap + "body", new XAttribute("use", "literal"))),
                        new XElement(wsdl + "output", new XElement(soap + "body", new XAttribute("use", "literal")))))),
                new XElement(wsdl + "service", new XAttribute("name", "ServiceNow_" + table), new XElement(wsdl + "port", new XAttribute("name", "ServiceNowSoap"),
                    new XAttribute("binding", "tns:ServiceNowSoap"), new XElement(soap + "address", new XAttribute("location", $"{Url}/{table}.do?SOAP")))));
            return definitions.ToString(SaveOptions.DisableFormatting);
        }

        private static void Fault(HttpListenerResponse response, string message)
        {
            var fault = new XElement(Envelope + "Envelope", new XElement(Envelope + "Body", new XElement(Envelope + "Fault",
                new XElement("faultcode", "SOAP-ENV:Server"), new XElement("faultstring", message), new XElement("detail", message))));
            Send(response, 500, fault.ToString(SaveOptions.DisableFormatting));
        }

        private static void Send(HttpListenerResponse response, int status, string xml)
        {
            var bytes = Encoding.UTF8.GetBytes(xml);
            response.StatusCode = status;
            response.ContentType = "text/xml; charset=utf-8";
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
