/*
 * Offers record operations by object type name, such as Incident or User, on top of
 * SolarWindsRestClient. Each call first maps the type name to a resource path through GetResource,
 * which throws for unknown names. Writes also wrap the values in a body from RequestBody. Reading
 * a User adds a group_user_id found by fetching the user's groups, and GetCustomFields combines
 * custom forms with dynamic form rules to list a type's custom fields. The only state is the REST
 * client built from the configuration.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using RestSharp;
    using Service.Data;

    public class SolarWindsService : ISolarWindsService
    {
        private readonly SolarWindsRestClient _restClient;

        public SolarWindsService(SolarWindsServiceConfig config)
        {
            _restClient = new SolarWindsRestClient(config);
        }

        public long CreateComment(string objectType, long recordId, string comment)
        {
            // E.g. Incident and 42 give incidents/42/comments, which the client turns into
            // incidents/42/comments.json.
            var resource = string.Format("{0}/{1}/{2}", GetResource(objectType), recordId, Resources.Comments);
            var body = new RequestBodyCreateComment(comment, false);
            return _restClient.CreateRecord(resource, body);
        }

        public long CreateRecord(string objectType, IDictionary<string, object> values)
        {
            var resource = GetResource(objectType);
            var body = RequestBody.ForCreate(objectType, values);
            return _restClient.CreateRecord(resource, body);
        }

        public long CreateRecord(string objectType, IDictionary<string, object> values, long catalogId)
        {
            // A zero or negative id throws before the type is checked; a bad type with a valid id
            // fails later, in GetResource.
            if (catalogId <= 0)
            {
                throw ExceptionFactory.CatalogIdRequired(objectType);
            }

            // Only ServiceRequest is accepted here; the client posts it to
            // catalog_items/{catalogId}/service_requests.json.
            var resource = GetResource(objectType, catalogId);
            var body = RequestBody.ForCreate(objectType, values);
            return _restClient.CreateRecord(resource, body);
        }

        public void DeleteRecord(string objectType, long recordId)
        {
            var resource = GetResource(objectType);
            _restClient.DeleteRecord(resource, recordId);
        }

        public IEnumerable<Comment> GetComments(string objectType, long recordId)
        {
            object commentsVal;
            // The whole record is fetched in long layout just to read its comments; a record
            // without a comments key gives an empty list.
            if (!GetRecord(objectType, recordId).TryGetValue("comments", out commentsVal))
            {
                return new List<Comment>();
            }

            return Comment.Convert(commentsVal);
        }

        public IDictionary<string, object> GetRecord(string objectType, long recordId)
        {
            var resource = GetResource(objectType);
            var record = _restClient.GetRecord(resource, recordId);

            // The match is exact and case-sensitive; only User records get the extra group_user_id
            // key.
            if (objectType == "User")
            {
                AddGroupUserId(record);
            }

            return record;
        }

        /// <summary>
        /// Looks for the group that stands for the user: a group with is_user true whose name
        /// equals the user's name. Its group_id is copied into the record as group_user_id. Each
        /// group id costs one GET, in array order, and the loop stops at the first match; with no
        /// match the record stays unchanged.
        /// </summary>
        private void AddGroupUserId(IDictionary<string, object> record)
        {
            object groupIdsVal;
            if (!record.TryGetValue("group_ids", out groupIdsVal))
            {
                return;
            }

            var groupIds = groupIdsVal as JsonArray;
            if (groupIds == null)
            {
                return;
            }

            var groupResource = GetResource("Group");

            foreach (var groupIdVal in groupIds)
            {
                // Ids that were not deserialized as long are skipped without a request.
                if (groupIdVal is long)
                {
                    var groupId = (long)groupIdVal;
                    var group = _restClient.GetRecord(groupResource, groupId);

                    object isUserVal, nameVal, groupUserIdVal;
                    if (group.TryGetValue("is_user", out isUserVal) && isUserVal.Equals(true)
                        && group.TryGetValue("name", out nameVal) && nameVal.Equals(record["name"])
                        && group.TryGetValue("group_id", out groupUserIdVal))
                    {
                        record["group_user_id"] = groupUserIdVal;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Uses default options: up to 500 records, short layout, no sort and no filters.
        /// </summary>
        public IList<Dictionary<string, object>> GetRecords(string objectType)
        {
            return GetRecords(objectType, new GetRecordsInfo());
        }

        public IList<T> GetRecords<T>(string objectType)
        {
            return GetRecords<T>(objectType, new GetRecordsInfo());
        }

        public IList<Dictionary<string, object>> GetRecords(string objectType, GetRecordsInfo info)
        {
            var resource = GetResource(objectType);
            return _restClient.GetRecords(resource, info);
        }

        public IList<T> GetRecords<T>(string objectType, GetRecordsInfo info)
        {
            var resource = GetResource(objectType);
            return _restClient.GetRecords<T>(resource, info);
        }

        public IList<CustomField> GetCustomFields(string objectType)
        {
            var fields = new List<CustomField>();

            // Only Change, Incident and Problem have a module; any other type returns an empty
            // list without making a request.
            if (string.IsNullOrEmpty(GetModule(objectType)))
            {
                return fields;
            }

            // Custom forms and dynamic form rules are listed with default options, so each list is
            // capped at 500 records.
            var customForms = GetRecords<CustomForm>("CustomForm");

            // A rule is kept only when its Scope equals the object type name exactly, e.g.
            // Incident.
            var dynamicFormRules = GetRecords<DynamicFormRule>("DynamicFormRule")
                .Where(rule => rule.Scope == objectType);

            foreach (var dynamicFormRule in dynamicFormRules)
            {
                // The greedy group takes everything before the last colon, so a rule named A:B:C
                // gives A:B; a name with no colon is skipped.
                var match = Regex.Match(dynamicFormRule.Name, @"(.*):.*");
                if (match.Success)
                {
                    var dynamicFormRuleName = match.Groups[1].Value;
                    foreach (var customForm in customForms)
                    {
                        // Every form with a matching name contributes, so fields from forms that
                        // share a name are merged.
                        if (customForm.Name == dynamicFormRuleName)
                        {
                            // Form fields with no CustomField are dropped. A field whose Id is
                            // already in the result is not added again, so the first form that
                            // lists a field is the one kept.
                            var customFormFields = customForm.CustomFormFields.Where(formField =>
                                formField.CustomField != null &&
                                fields.All(f => f.Id != formField.CustomField.Id));
                            fields.AddRange(customFormFields.Select(formField => formField.CustomField));
                        }
                    }
                }
            }

            return fields;
        }

        public void UpdateRecord(string objectType, long recordId, IDictionary<string, object> values)
        {
            var resource = GetResource(objectType);
            var body = RequestBody.ForUpdate(objectType, values);
            _restClient.UpdateRecord(resource, recordId, body);
        }

        public IDictionary<string, object> GetServiceRequestCatalog(string name)
        {
            var info = new GetRecordsInfo();
            // The name[] filter narrows the catalog listing by name; if several entries match, the
            // first one returned is used.
            info.Filters.Add(new Filter("name[]", name));

            var catalog = GetRecords("ServiceRequestCatalog", info).FirstOrDefault();
            if (catalog == null)
            {
                throw ExceptionFactory.CannotFindServiceRequestCatalog(name);
            }
            return catalog;
        }

        public IList<VariableInfo> GetServiceRequestCatalogVariables(string name)
        {
            object variables;
            // Throws if no catalog has that name; a catalog with no variables key gives an empty
            // list.
            if (GetServiceRequestCatalog(name).TryGetValue("variables", out variables))
            {
                return VariableInfo.Convert(variables);
            }
            return new List<VariableInfo>();
        }

        public long UploadAttachment(string objectType, long recordId, string fileName, byte[] bytes)
        {
            // objectType is passed on unchanged as the attachable type and does not go through
            // GetResource.
            return _restClient.UploadAttachment(objectType, recordId, fileName, bytes);
        }

        /// <summary>
        /// Maps object type names to API resource segments, which are not always the same words:
        /// Computer maps to hardwares and ServiceRequestCatalog to catalog_items. ServiceRequest is
        /// not listed, so it can only be used through the catalog overload.
        /// </summary>
        private static string GetResource(string objectType)
        {
            switch (objectType)
            {
                case "Asset":
                    return Resources.Assets;

                case "Change":
                    return Resources.Changes;

                case "ChangeType":
                    return Resources.ChangeTypes;

                case "Computer":
                    return Resources.Hardwares;

                case "ConfigurationItem":
                    return Resources.ConfigurationItems;

                case "CustomForm":
                    return Resources.CustomForms;

                case "DynamicFormRule":
                    return Resources.DynamicFormRules;

                case "Group":
                    return Resources.Groups;

                case "Incident":
                    return Resources.Incidents;

                case "Mobile":
                    return Resources.Mobiles;

                case "OtherAsset":
                    return Resources.OtherAssets;

                case "Requester":
                    return Resources.Requesters;

                case "Problem":
                    return Resources.Problems;

                case "Release":
                    return Resources.Releases;

                case "ServiceRequestCatalog":
                    return Resources.CatalogItems;

                case "Solution":
                    return Resources.Solutions;

                case "User":
                    return Resources.Users;

                default:
                    throw ExceptionFactory.InvalidObjectType(objectType);
            }
        }

        private static string GetResource(string objectType, long catalogId)
        {
            // E.g. catalog 7 gives catalog_items/7/service_requests.
            if (objectType == "ServiceRequest")
            {
                return string.Format("{0}/{1}/{2}", Resources.CatalogItems, catalogId, Resources.ServiceRequests);
            }

            throw ExceptionFactory.InvalidObjectType(objectType);
        }

        /// <summary>
        /// GetCustomFields uses the result only to test whether a type has a module.
        /// </summary>
        private static string GetModule(string objectType)
        {
            switch (objectType)
            {
                case "Change":
                    return Modules.Change;

                case "Incident":
                    return Modules.Incident;

                case "Problem":
                    return Modules.Problem;

                default:
                    return null;
            }
        }

        private static class Modules
        {
            public const string Change = "change";

            public const string Incident = "incident";

            public const string Problem = "problem";
        }

        /// <summary>
        /// Path segments appended to the service URL, without the .json suffix that
        /// SolarWindsRestClient adds.
        /// </summary>
        private static class Resources
        {
            public const string Assets = "assets";
            public const string CatalogItems = "catalog_items";
            public const string Changes = "changes";
            public const string ChangeTypes = "change_types";
            public const string Comments = "comments";
            public const string ConfigurationItems = "configuration_items";
            public const string CustomForms = "custom_forms";
            public const string DynamicFormRules = "dynamic_form_rules";
            public const string Hardwares = "hardwares";
            public const string Groups = "groups";
            public const string Incidents = "incidents";
            public const string Mobiles = "mobiles";
            public const string OtherAssets = "other_assets";
            public const string Requesters = "requesters";
            public const string Problems = "problems";
            public const string Releases = "releases";
            public const string ServiceRequests = "service_requests";
            public const string Solutions = "solutions";
            public const string Users = "users";
        }
    }
}
