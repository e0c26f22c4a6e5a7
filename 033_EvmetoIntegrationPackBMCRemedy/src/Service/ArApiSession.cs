using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Newtonsoft.Json.Linq;
using RemedyServer;

namespace Evmeto.IntegrationPack.BMC.Remedy.Service
{
    /// <summary>
    /// A session through the AR System API client: field values cross as the server keeps them
    /// (numbers, text, attachments as name and content) and are typed by the field's data type.
    /// </summary>
    public class ArApiSession : IRemedySession
    {
        /// <summary>
        /// Options are compared for equality, so a field is either required or display-only, never
        /// both.
        /// </summary>
        private const int FieldRequired = 1;
        private const int FieldDisplayOnly = 4;

        private ArClient _client;

        public void Initialize(RemedyConfiguration configuration)
        {
            _client = Call(() => new ArClient(configuration.RemedyServer, configuration.UserName, configuration.Password, configuration.Authentication));
        }

        public IEnumerable<RemedyApplication> GetApplications()
        {
            // ToList runs the client call and the mapping inside Call; a deferred Select would run
            // outside its try and let ArException through unwrapped.
            return Call(() => _client.GetApplications().Select(x => new RemedyApplication(x)).ToList());
        }

        public IEnumerable<RemedyForm> GetDataForms()
        {
            return Call(() => _client.GetForms("data").Select(x => new RemedyForm(x)).ToList());
        }

        public IEnumerable<RemedyForm> GetRegularForms()
        {
            return Call(() => _client.GetForms("regular").Select(x => new RemedyForm(x)).ToList());
        }

        public IEnumerable<RemedyForm> GetApplicationForms(string application)
        {
            return Call(() => _client.GetApplicationForms(application).Select(x => new RemedyForm(x)).ToList());
        }

        public RemedyForm GetForm(string name)
        {
            // Only data forms are searched, by exact, case-sensitive name, and the whole list is
            // fetched on every call; null when none matches.
            return GetDataForms().FirstOrDefault(x => x.Name == name);
        }

        public IEnumerable<RemedyField> GetFields(string name)
        {
            return Call(() => _client.GetFields(name).Select(x => ToField((JObject)x)).ToList());
        }

        public IEnumerable<RemedyRequest> GetRequests(string form, string qualification, IEnumerable<RemedyField> fields)
        {
            return GetRequests(form, qualification, fields, null, 0, 0, true);
        }

        public IEnumerable<RemedyRequest> GetRequests(string form, string qualification, IEnumerable<RemedyField> fields, RemedyField sortBy, int firstRetrieve, int maxItems, bool ascending)
        {
            // Materialized once, because the list is used for both the ids sent and the values
            // read back.
            var list = fields.ToList();
            // With no sort field given, entries are sorted on field id 1.
            var entries = Call(() => _client.GetEntries(form, qualification, list.Select(x => x.Id), sortBy == null ? 1u : sortBy.Id, ascending, firstRetrieve, maxItems));
            return entries.Select(entry =>
            {
                var request = new RemedyRequest { Id = (string)entry["id"] };
                foreach (var field in list)
                {
                    var value = entry["values"][field.Id.ToString()];
                    // A field absent from the entry is left unset, while a JSON null is stored as
                    // RemedyValue.Null. GetValue reads both the same; TryGetValue does not.
                    if (value != null)
                    {
                        request.SetValue(field.Id, ToValue(field.DataType, value));
                    }
                }

                return request;
            }).ToList();
        }

        public string CreateRequest(string form, RemedyRequest request)
        {
            return Call(() => _client.CreateEntry(form, ToValues(request)));
        }

        public void UpdateRequest(string form, RemedyRequest request)
        {
            // Call needs a result, so the void client calls return 0.
            Call(() => { _client.SetEntry(form, request.Id, ToValues(request)); return 0; });
        }

        public void DeleteRequest(string form, string requestId)
        {
            Call(() => { _client.DeleteEntry(form, requestId); return 0; });
        }

        public string GetAttachmentFileName(string form, string requestId, int fieldId)
        {
            var attachment = Call(() => _client.GetAttachment(form, requestId, (uint)fieldId));
            return (string)attachment["name"];
        }

        public void DownloadAttachment(string form, string requestId, int fieldId, string filename)
        {
            var attachment = Call(() => _client.GetAttachment(form, requestId, (uint)fieldId));
            // A missing attachment becomes a RemedyServiceException, not an empty file.
            if (attachment == null)
            {
                throw new RemedyServiceException("Request " + requestId + " holds no attachment in field " + fieldId + ".");
            }

            // Content arrives base64-encoded; an existing file at filename is overwritten.
            File.WriteAllBytes(filename, Convert.FromBase64String((string)attachment["data"]));
        }

        public void Dispose()
        {
            // The session needs Initialize again before any further call.
            _client = null;
        }

        private static T Call<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (ArException e)
            {
                // Only ArException is wrapped, keeping its message and the original as inner
                // exception; other exceptions pass through.
                throw new RemedyServiceException(e.Message, e);
            }
        }

        private static RemedyField ToField(JObject source)
        {
            // An unknown type code still casts; ToValue then treats its values as text.
            var type = (RemedyDataType)(int)source["type"];
            // A missing option reads as 0, which is neither required nor display-only.
            var option = (int?)source["option"] ?? 0;
            var field = new RemedyField((uint)source["id"], (string)source["name"])
            {
                DataType = type,
                Required = option == FieldRequired,
                DisplayOnly = option == FieldDisplayOnly
            };
            if (source["default"] != null)
            {
                field.DefaultValue = ToValue(type, source["default"]);
            }

            var items = source["enum"] as JArray;
            if (type == RemedyDataType.Enum && items != null)
            {
                // Plain names are used only when every item is a string, so an empty array gives a
                // name list with no items and a mix is read as name/number objects.
                field.FieldLimit = items.All(x => x.Type == JTokenType.String)
                    ? new EnumFieldLimit(items.Select(x => (string)x))
                    : new EnumFieldLimit(items.Select(x => new EnumFieldItem((string)x["name"], (uint)x["number"])));
            }

            return field;
        }

        private static RemedyValue ToValue(RemedyDataType type, JToken value)
        {
            // JSON null maps to the shared RemedyValue.Null whatever the field's type, so its
            // DataType is Null.
            if (value.Type == JTokenType.Null)
            {
                return RemedyValue.Null;
            }

            switch (type)
            {
                case RemedyDataType.Integer:
                case RemedyDataType.Date:
                case RemedyDataType.JulianDate:
                case RemedyDataType.TimeOfDay:
                    // Dates and times are held as int, just like Integer.
                    return new RemedyValue(type, (int)value);
                case RemedyDataType.Enum:
                case RemedyDataType.Bitmask:
                    return new RemedyValue(type, (uint)value);
                case RemedyDataType.Real:
                    return new RemedyValue(type, (double)value);
                case RemedyDataType.Decimal:
                    return new RemedyValue(type, (decimal)value);
                case RemedyDataType.Currency:
                    // Currency arrives as text such as "12.50 USD".
                    return new RemedyValue(type, CurrencyValue.Parse((string)value));
                case RemedyDataType.Attachment:
                    // Only the attachment's name is kept. When a request is written, an Attachment
                    // value is read as a local file path.
                    return new RemedyValue(type, (string)value["name"]);
                default:
                    // Character and every other type are held as string.
                    return new RemedyValue(type, (string)value);
            }
        }

        private static JObject ToValues(RemedyRequest request)
        {
            var values = new JObject();
            foreach (var pair in request.Values)
            {
                var value = pair.Value.Value;
                JToken token;
                if (value == null)
                {
                    // Null values are sent as explicit JSON null.
                    token = JValue.CreateNull();
                }
                else if (pair.Value.DataType == RemedyDataType.Attachment)
                {
                    var file = (string)value;
                    // The whole file is read into memory and base64-encoded, and only its name
                    // without directory is sent; a missing file throws from ReadAllBytes.
                    token = new JObject { ["name"] = Path.GetFileName(file), ["data"] = Convert.ToBase64String(File.ReadAllBytes(file)) };
                }
                else
                {
                    // A CurrencyValue goes as "12.50 USD" text, the form Parse reads back.
                    token = value is CurrencyValue ? new JValue(value.ToString()) : JToken.FromObject(value);
                }

                // Keys are field ids in decimal, matching how entry values are read.
                values[pair.Key.ToString()] = token;
            }

            return values;
        }
    }
}
