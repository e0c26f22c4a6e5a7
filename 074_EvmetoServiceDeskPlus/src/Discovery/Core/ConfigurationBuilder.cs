/*
 * Builds a `ServiceDeskInfo` model of a service desk REST API, then optionally fills it with live
 * lookup data fetched from the same API. `Build` first registers each resource type's schema
 * through fluent chains: primary key, display value, typed fields, attributes and links to other
 * types. When `IncludeReferences` is set, it then fetches lists such as statuses, priorities,
 * sites, the category → subcategory → item tree, departments and full request templates, storing
 * each as `ResourceReference` values. All results accumulate in the single `_serviceDeskInfo`
 * instance. Every request is built by `CreateRequestFor` from `RootUri` and `_authenticator`,
 * which only the two-argument constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.Serialization;
using EnsureThat;
using Flurl;
using Evmeto.ServiceDeskPlus.Core;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Helpers;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;
using Microsoft.CSharp.RuntimeBinder;
using ResourceTypes = Evmeto.ServiceDeskPlus.Model.ResourceTypes;

namespace Evmeto.ServiceDeskPlus.Discovery.Core
{
    /// <summary>
    /// Single-use builder: each call to `Build` adds resource types and resources to the same
    /// `_serviceDeskInfo`, so its result reflects every call made so far.
    /// </summary>
    internal sealed class ConfigurationBuilder : IConfigurationBuilder
    {
        /// <summary>
        /// Accumulates every schema definition and fetched reference, and is the object `Build`
        /// returns.
        /// </summary>
        private readonly FluentServiceDeskInfo _serviceDeskInfo;
        /// <summary>
        /// Passed to every `ResourceCollection` that `CreateRequestFor` creates, so every fetch is
        /// authenticated the same way.
        /// </summary>
        private readonly IAuthenticator _authenticator;

        /// <summary>
        /// Base address ending in "api/v3"; `CreateRequestFor` clones it before adding a resource's
        /// plural path, so it keeps that value.
        /// </summary>
        private Url RootUri { get; }
        /// <summary>
        /// Decides whether `Build` stops after the schema definitions or goes on to query the API
        /// for lookup data.
        /// </summary>
        public bool IncludeReferences { get; set; }

        /// <summary>
        /// Used when live lookup data is wanted: it sets the request root and authenticator, and
        /// turns `IncludeReferences` on by default.
        /// </summary>
        public ConfigurationBuilder(Url uri, IAuthenticator authenticator)
        {
            // `IsNotNullOrEmpty` returns the validated string, and Flurl's string extension turns
            // it into a new `Url`, so the root becomes the given address plus "api/v3".
            RootUri = Ensure.String.IsNotNullOrEmpty(uri).AppendPathSegment("api/v3");
            _authenticator = Ensure.Any.IsNotNull(authenticator);

            Ensure.String.IsNotNullOrEmpty(uri);
            // The model is created from the plain address, not from `RootUri`, so it does not
            // include the "api/v3" segment.
            _serviceDeskInfo = new FluentServiceDeskInfo(uri);
            IncludeReferences = true;
        }

        /// <summary>
        /// Sets neither `RootUri` nor the authenticator, and sets `IncludeReferences` to false, so
        /// `Build` returns after the schema definitions without any network call.
        /// </summary>
        public ConfigurationBuilder(string uri)
        {
            Ensure.String.IsNotNullOrEmpty(uri);

            _serviceDeskInfo = new FluentServiceDeskInfo(uri);

            IncludeReferences = false;
        }

        /// <summary>
        /// Schema registration runs first and needs no network. The `IncludeReferences` check then
        /// decides whether the fetch phase runs, and every fetch step issues requests synchronously
        /// before `Build` returns.
        /// </summary>
        public ServiceDeskInfo Build()
        {
            // The more complex types (users, technicians, requests and their notes, tasks and
            // worklogs) have their own definition methods. The simpler lookup types below are
            // declared inline.
            WithUserInfo();
            WithTechnicianInfo();
            WithRequestInfo();
            WithRequestNoteInfo();
            WithRequestTaskInfo();
            WithRequestWorklogInfo();
            WithRequestTaskWorklogInfo();

            // Each lookup type follows the same pattern: key "id" and display value "name", plus
            // its own flags and descriptions. Modifier calls that follow a field call configure
            // that field.
            AddResourceInfoFor(ResourceTypes.ApprovalStatus)
                .WithPrimaryKey("id")
                .WithDisplayValue("name");

            // `RefersTo` links the field to another registered resource type; here a category's
            // technician refers to the `Technician` definition.
            AddResourceInfoFor(ResourceTypes.Category)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("deleted")
                .WithStringField("description")
                .WithReferredField("technician")
                    .RefersTo(ResourceTypes.Technician);

            AddResourceInfoFor(ResourceTypes.ClosureCode)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("inactive")
                .WithStringField("description");

            // The site reference is marked to use its primary key, and the department head points
            // at the `User` type rather than `Technician`.
            AddResourceInfoFor(ResourceTypes.Department)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithReferredField("site")
                    .RefersTo(ResourceTypes.Site)
                    .MustUsePrimaryKey(true)
                .WithReferredField("department_head")
                    .RefersTo(ResourceTypes.User)
                .WithBoolField("deleted")
                .WithStringField("description");

            AddResourceInfoFor(ResourceTypes.Impact)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithStringField("description")
                .WithBoolField("deleted");

            AddResourceInfoFor(ResourceTypes.Item)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("deleted")
                .WithStringField("description")
                .WithReferredField("subcategory")
                    .RefersTo(ResourceTypes.Subcategory);

            AddResourceInfoFor(ResourceTypes.Level)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("deleted")
                .WithStringField("description");

            AddResourceInfoFor(ResourceTypes.Mode)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("deleted")
                .WithStringField("description");

            AddResourceInfoFor(ResourceTypes.OrgRoles)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("is_editable")
                .WithStringField("description");

            AddResourceInfoFor(ResourceTypes.Priority)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithStringField("description")
                .WithBoolField("deleted");

            AddResourceInfoFor(ResourceTypes.Region)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("deleted")
                .WithStringField("description");

            AddResourceInfoFor(ResourceTypes.RequestType)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithStringField("description")
                .WithBoolField("deleted");

            AddResourceInfoFor(ResourceTypes.RequestTemplate)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("has_user_group")
                .WithBoolField("is_service_template")
                .WithBoolField("show_to_requester")
                .WithReferredField("created_by")
                    .RefersTo(ResourceTypes.User)
                .WithStringField("comments")
                .WithBoolField("is_default")
                .WithBoolField("inactive");
            
            // The "email_id" field also passes the name "Email". `ShowAs("state")` follows the
            // "dor_no" field, so it applies to that field.
            AddResourceInfoFor(ResourceTypes.Site)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithReferredField("region")
                    .RefersTo(ResourceTypes.Region)
                .WithStringField("country")
                .WithDateTimeField("created_time")
                .WithStringField("email_id", "Email")
                .WithStringField("city")
                .WithStringField("timezone")
                .WithStringField("description")
                .WithBoolField("deleted")
                .WithStringField("web_url")
                .WithStringField("street")
                .WithStringField("dor_no")
                .ShowAs("state")
                .WithStringField("landline")
                .WithStringField("postal_code")
                .WithStringField("fax");

            // The in-progress flag, internal name and stop-timer flag are marked `Immediate`,
            // unlike the deleted flag and description that follow.
            AddResourceInfoFor(ResourceTypes.Status)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("in_progress")
                    .Immediate()
                .WithStringField(("internal_name"))
                    .Immediate()
                .WithBoolField("stop_timer")
                    .Immediate()
                .WithBoolField("deleted")
                .WithStringField("description");

            AddResourceInfoFor(ResourceTypes.Subcategory)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("deleted")
                .WithStringField("description")
                .WithReferredField("category")
                    .RefersTo(ResourceTypes.Category);

            AddResourceInfoFor(ResourceTypes.TaskType)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("deleted")
                .WithStringField("description");

            AddResourceInfoFor(ResourceTypes.TechnicianGroup)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("deleted")
                .WithStringField("description")
                .WithStringField("sender_name")
                .WithStringField("sender_email_id", "SenderEmail");

            AddResourceInfoFor(ResourceTypes.Urgency)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("deleted")
                .WithStringField("description");

            AddResourceInfoFor(ResourceTypes.WorklogType)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("deleted")
                .WithStringField("description");

            // Both timestamps of a module are marked read-only. Its other fields are plain
            // strings.
            AddResourceInfoFor(ResourceTypes.Module)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithDateTimeField("created_time").ReadOnly()
                .WithDateTimeField("last_updated_time").ReadOnly()
                .WithStringField("display_name")
                .WithStringField("description")
                .WithStringField("category");

            AddResourceInfoFor(ResourceTypes.ClosureCode)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithBoolField("inactive")
                .WithStringField("description");

            // Without references, the builder returns the schema-only model here. Everything below
            // performs HTTP requests through `CreateRequestFor`.
            if (!IncludeReferences) return _serviceDeskInfo;
            
            // Request templates come first and are each fetched in full, one request per template,
            // after the list request.
            AddRequestTemplates();

            // Each call pages through the whole collection of the type and stores every element as
            // an id/name reference.
            AddReferredObjectsFor(ResourceTypes.ClosureCode);
            AddReferredObjectsFor(ResourceTypes.TechnicianGroup);
            AddReferredObjectsFor(ResourceTypes.Impact);
            AddReferredObjectsFor(ResourceTypes.TechnicianGroup);
            AddReferredObjectsFor(ResourceTypes.Level);
            AddReferredObjectsFor(ResourceTypes.Mode);
            AddReferredObjectsFor(ResourceTypes.OrgRoles);
            AddReferredObjectsFor(ResourceTypes.Priority);
            AddReferredObjectsFor(ResourceTypes.RequestType);
            AddReferredObjectsFor(ResourceTypes.Region);
            AddReferredObjectsFor(ResourceTypes.Site);
            AddReferredObjectsFor(ResourceTypes.Status);
            AddReferredObjectsFor(ResourceTypes.TaskType);
            AddReferredObjectsFor(ResourceTypes.WorklogType);
            AddReferredObjectsFor(ResourceTypes.Urgency);
            // Categories, subcategories and items need nested URLs, and departments need a display
            // name built from their site, so both use dedicated methods instead of
            // `AddReferredObjectsFor`.
            AddCategoriesSubcategoriesAndItems();
            AddDepartments();

            return _serviceDeskInfo;
        }

        /// <summary>
        /// Stores departments under display names that include their site, using
        /// `ToDepartmentReference` instead of the plain id/name conversion.
        /// </summary>
        private void AddDepartments()
        {
            // `Execute` has already fetched every page; only the conversion to references is
            // deferred until `WithResources` enumerates the sequence.
            var departments = Execute(CreateRequestFor(ResourceTypes.Department))
                .Select(ToDepartmentReference);

            AddReferredObjectsFor(ResourceTypes.Department, departments);
        }

        /// <summary>
        /// Walks the category tree with one request per category for its subcategories, plus one
        /// request per subcategory for its items. For example, 3 categories with 4 subcategories
        /// each cost 1 paged category fetch plus 3 + 12 requests.
        /// </summary>
        private void AddCategoriesSubcategoriesAndItems()
        {
            foreach (var category in GetDomainObjects(ResourceTypes.Category))
            {
                AddReferredObject(ResourceTypes.Category, category);
                // `ToList` runs the subcategory request once. Without it, the sequence would be
                // enumerated twice, once when stored and once by `SelectMany`, and would repeat
                // its HTTP call.
                var subcategories = AddSubcategories(category.Id).ToList();
                AddReferredObjectsFor(ResourceTypes.Subcategory, subcategories);

                // Deferred LINQ: the item requests run only when `WithResources` enumerates this
                // sequence, with one request per subcategory.
                var items = subcategories.SelectMany(subcategory => GetItems(category.Id, subcategory.Id));
                
                AddReferredObjectsFor(ResourceTypes.Item, items);
            }
        }

        /// <summary>
        /// Gets the template list, then replaces each list entry with the full template fetched by
        /// its id, so the mandatory and optional fields can be read.
        /// </summary>
        private void AddRequestTemplates()
        {
            var requestTemplateReferences = GetRequestTemplates();
            
            // `Select` is lazy, so the per-template GET requests run while `WithRequestTemplates`
            // enumerates them. A template that fails to parse throws `SerializationException` from
            // `ToRequestTemplate` at that point.
            _serviceDeskInfo.WithRequestTemplates(requestTemplateReferences.Select(x => GetRequestTemplate(x.Id)));
        }

        /// <summary>
        /// Returns the fluent resource definition for the type so the caller can chain field
        /// declarations onto it.
        /// </summary>
        private FluentResourceInfo AddResourceInfoFor(ResourceType resourceType)
        {
            return _serviceDeskInfo.WithResourceType(resourceType);
        }

        /// <summary>
        /// Stores references that the caller has already built, such as departments with site names
        /// or nested subcategories and items.
        /// </summary>
        private void AddReferredObjectsFor(ResourceType resourceType, IEnumerable<ResourceReference> items)
        {
            _serviceDeskInfo.WithResources(resourceType, items);
        }

        /// <summary>
        /// Adds one reference at a time, which lets the category loop store each category before
        /// fetching its subcategories.
        /// </summary>
        private void AddReferredObject(ResourceType resourceType, ResourceReference item)
        {
            _serviceDeskInfo.WithResource(resourceType, item);
        }

        /// <summary>
        /// Default path for flat lookup types: fetch every page of the type's collection and
        /// convert each element with `ToReference`.
        /// </summary>
        private void AddReferredObjectsFor(ResourceType resourceType)
        {
            // `ToList` forces all conversions now, so a malformed element throws here rather than
            // later inside the model.
            var collection = GetDomainObjects(resourceType).ToList();
            _serviceDeskInfo.WithResources(resourceType, collection);
        }

        #region Resource type definitions
        
        /// <summary>
        /// The display value of a request is the numeric "display_id" instead of a name. Most
        /// references print their display value, and "approval_status" restricts values to the
        /// three listed strings.
        /// </summary>
        private void WithRequestInfo()
        {
            // Field calls describe the request's columns, and the attribute calls near the end
            // (scheduled time, comments, held_by, status change, requester acknowledgement,
            // closure code and comments) add a separate group of values.
            _serviceDeskInfo.WithResourceType(ResourceTypes.Request)
                .WithPrimaryKey("id")
                .WithDisplayValue("display_id", ResourceFieldType.Long)
                .WithDateTimeField("due_by_time")
                    .Immediate()
                .WithReferredField("group")
                    .Immediate()
                    .RefersTo(ResourceTypes.TechnicianGroup)
                    .OutputDisplayValue()
                .WithReferredField("requester")
                    .Immediate()
                    .RefersTo(ResourceTypes.User)
                .WithReferredField("technician")
                    .Immediate()
                    .RefersTo(ResourceTypes.Technician)
                .WithReferredField("status")
                    .Immediate()
                    .RefersTo(ResourceTypes.Status)
                    .OutputDisplayValue()
                .WithReferredField("template")
                    .Immediate()
                    .RefersTo(ResourceTypes.RequestTemplate)
                    .OutputDisplayValue()
                .WithStringField("subject")
                    .Immediate()
                .WithReferredField("category")
                    .RefersTo(ResourceTypes.Category)
                    .OutputDisplayValue()
                .WithStringField("description")
                .WithReferredField("impact")
                    .RefersTo(ResourceTypes.Impact)
                    .OutputDisplayValue()
                .WithStringField("impact_details")
                .WithReferredField("item")
                    .RefersTo(ResourceTypes.Item)
                    .OutputDisplayValue()
                .WithReferredField("level")
                    .RefersTo(ResourceTypes.Level)
                    .OutputDisplayValue()
                .WithReferredField("mode")
                    .RefersTo(ResourceTypes.Mode)
                    .OutputDisplayValue()
                .WithReferredField("priority")
                    .RefersTo(ResourceTypes.Priority)
                    .OutputDisplayValue()
                .WithReferredField("site")
                    .RefersTo(ResourceTypes.Site)
                    .OutputDisplayValue()
                .WithReferredField("subcategory")
                    .RefersTo(ResourceTypes.Subcategory)
                    .OutputDisplayValue()
                .WithReferredField("urgency")
                    .RefersTo(ResourceTypes.Urgency)
                    .OutputDisplayValue()
                .WithReferredField("request_type")
                    .RefersTo(ResourceTypes.RequestType)
                    .OutputDisplayValue()
                .WithReferredField("department")
                    .RefersTo(ResourceTypes.Department)
                    .MustUsePrimaryKey(true)
                    .ReadOnly()
                    .OutputDisplayValue()
                .WithReferredField("created_by")
                    .RefersTo(ResourceTypes.User)
                    .ReadOnly()
                .WithDateTimeField("responded_time").ReadOnly()
                .WithDateTimeField("resolved_time").ReadOnly()
                .WithDateTimeField("completed_time").NotSearchable().ReadOnly()
                .WithDateTimeField("last_updated_time").ReadOnly()
                .WithDateTimeField("created_time").Immediate().ReadOnly()
                .WithResolutionField("resolution").NotSearchable().ReadOnly()
                .WithDateTimeField("time_elapsed").ReadOnly()
                .WithDoubleField("total_cost").NotSearchable().ReadOnly()
                .WithDateTimeField("assigned_time").ReadOnly()
                .WithBoolField("is_overdue").ReadOnly()
                .WithBoolField("is_escalated").ReadOnly()
                .WithBoolField("is_read").NotSearchable().ReadOnly()
                .WithBoolField("is_reopened").NotSearchable().ReadOnly()
                .WithBoolField("is_service_request").ReadOnly().NotSearchable().Immediate()
                .WithBoolField("is_first_response_overdue").ReadOnly()
                .WithBoolField("is_fcr", "IsFirstCallResolution")
                .WithReferredField("approval_status")
                    .RefersTo(ResourceTypes.ApprovalStatus)
                    .FieldValues("Approved", "Pending Approval", "Reject")
                    .ReadOnly()
                .WithOnHoldSchedulerField("onhold_scheduler").NotSearchable().ReadOnly()
                .WithDateTimeAttribute("scheduled_time")
                .WithStringAttribute("comments")
                .WithReferredAttribute("held_by").RefersTo(ResourceTypes.User).ReadOnly()
                .WithReferredAttribute("change_to_status")
                    .RefersTo(ResourceTypes.Status)
                    .OutputDisplayValue()
                .WithClosureInfoField("closure_info").ReadOnly()
                .WithBoolAttribute("requester_ack_resolution", "RequesterAcknowledgedResolution")
                .WithStringAttribute("requester_ack_comments", "RequesterComments")
                .WithReferredAttribute("closure_code").RefersTo(ResourceTypes.ClosureCode).MustUsePrimaryKey(true).OutputDisplayValue()
                .WithStringAttribute("closure_comments");
        }

        /// <summary>
        /// Tasks are children of a request: the parent key "request" is declared but not
        /// searchable, the title is mandatory, and the estimated effort is given both as day, hour
        /// and minute parts and as a read-only time difference.
        /// </summary>
        private void WithRequestTaskInfo()
        {
            // `WithResourceInfo` is used here, while the other definition methods use
            // `WithResourceType`.
            _serviceDeskInfo.WithResourceInfo(ResourceTypes.RequestTask)
                .WithPrimaryKey("id")
                .WithParentKey("request").NotSearchable()
                .WithStringField("title").Mandatory().Immediate()
                .WithStringField("description").Immediate().Immediate()
                .WithDateTimeField("scheduled_start_time").Immediate()
                .WithDateTimeField("scheduled_end_time").Immediate()
                .WithDateTimeField("actual_start_time").Immediate()
                .WithDateTimeField("actual_end_time").Immediate()
                .WithIntegerField("percentage_completion").Immediate()
                .WithDoubleField("additional_cost").Immediate()
                .WithLongField("estimated_effort_days").NotSearchable().Immediate()
                .WithLongField("estimated_effort_hours").NotSearchable().Immediate()
                .WithLongField("estimated_effort_minutes").NotSearchable().Immediate()
                .WithTimeDiffField("estimated_effort").ReadOnly()
                .WithReferredField("status").RefersTo(ResourceTypes.Status).OutputDisplayValue().Immediate()  
                .WithReferredField("owner").RefersTo(ResourceTypes.User).Immediate()
                .WithReferredField("marked_technician").RefersTo(ResourceTypes.Technician).Immediate()
                .WithReferredField("priority").RefersTo(ResourceTypes.Priority).OutputDisplayValue().Immediate()
                .WithReferredField("group").RefersTo(ResourceTypes.TechnicianGroup).OutputDisplayValue().Immediate()
                .WithReferredField("task_type").RefersTo(ResourceTypes.TaskType).OutputDisplayValue().Immediate()
                .WithReferredField("created_by").ReadOnly().RefersTo(ResourceTypes.User).Immediate()
                .WithDateTimeField("created_date").ReadOnly().Immediate()
                .WithBoolField("overdue").ReadOnly().Immediate();
        }

        /// <summary>
        /// A request worklog needs an owner and records time spent, start and end times and
        /// charges. The total charge is read-only, and the first-response flag is input-only.
        /// </summary>
        private void WithRequestWorklogInfo()
        {
            _serviceDeskInfo.WithResourceType(ResourceTypes.RequestWorklog)
                .WithPrimaryKey("id")
                .WithReferredField("owner").RefersTo(ResourceTypes.User).Mandatory().Immediate()
                .WithStringField("description").Immediate()
                .WithTimeDiffField("time_spent").Immediate().NotSearchable()
                .WithDateTimeField("start_time").Immediate()
                .WithDateTimeField("end_time").Immediate()
                .WithDoubleField("other_charge").Immediate()
                .WithDoubleField("tech_charge").Immediate()
                .WithBoolField("mark_first_response").InputOnly().NotSearchable()
                .WithBoolField("include_nonoperational_hours", "IncludeNonOperationalHours").NotSearchable().Immediate()
                .WithReferredField("worklog_type").RefersTo(ResourceTypes.WorklogType).OutputDisplayValue().Immediate()
                .WithReferredField("created_by").ReadOnly().RefersTo(ResourceTypes.User).Immediate()
                .WithDoubleField("total_charge").ReadOnly().Immediate();
        }

        /// <summary>
        /// Same shape as the request worklog, minus the flag for non-operational hours.
        /// </summary>
        private void WithRequestTaskWorklogInfo()
        {
            _serviceDeskInfo.WithResourceType(ResourceTypes.RequestTaskWorklog)
                .WithPrimaryKey("id")
                .WithReferredField("owner").RefersTo(ResourceTypes.User).Mandatory().Immediate()
                .WithStringField("description").Immediate()
                .WithTimeDiffField("time_spent").Immediate().NotSearchable()
                .WithDateTimeField("start_time").Immediate()
                .WithDateTimeField("end_time").Immediate()
                .WithDoubleField("other_charge").Immediate()
                .WithDoubleField("tech_charge").Immediate()
                .WithBoolField("mark_first_response").InputOnly().NotSearchable()
                .WithReferredField("worklog_type").RefersTo(ResourceTypes.WorklogType).OutputDisplayValue().Immediate()
                .WithReferredField("created_by").ReadOnly().RefersTo(ResourceTypes.User).Immediate()
                .WithDoubleField("total_charge").ReadOnly().Immediate();
        }

        /// <summary>
        /// Notes belong to a request through the "request" parent key and need a description. The
        /// notify, first-response and linked-request flags are input-only and not searchable.
        /// </summary>
        private void WithRequestNoteInfo()
        {
            _serviceDeskInfo.WithResourceType(ResourceTypes.RequestNote)
                .WithPrimaryKey("id")
                .WithParentKey("request").NotSearchable()
                .WithStringField("description").Mandatory().Immediate()
                .WithBoolField("show_to_requester").Immediate().NotSearchable()
                .WithBoolField("notify_technician").InputOnly().NotSearchable()
                .WithBoolField("mark_first_response").InputOnly().NotSearchable()
                .WithBoolField("add_to_linked_requests").InputOnly().NotSearchable()
                .WithReferredField("created_by").ReadOnly().RefersTo(ResourceTypes.User).Immediate()
                .WithDateTimeField("created_time").ReadOnly().Immediate();
        }

        /// <summary>
        /// Technician schema: contact and employment details marked `Immediate`, plus a reference
        /// to `Department`. The approval fields and "sms_mail" cannot be searched.
        /// </summary>
        private void WithTechnicianInfo()
        {
            _serviceDeskInfo.WithResourceType(ResourceTypes.Technician)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithStringField("email_id", "Email").Immediate()
                .WithStringField("last_name").Immediate()
                .WithStringField("first_name").Immediate()
                .WithReferredField("department").RefersTo(ResourceTypes.Department).Immediate()
                .WithStringField("employee_id").Immediate()
                .WithDoubleField("cost_per_hour").Immediate()
                .WithStringField("sms_mail").NotSearchable()
                .WithStringField("phone").Immediate()
                .WithStringField("mobile").Immediate()
                .WithStringField("job_title").Immediate()
                .WithDoubleField("approval_limit").NotSearchable()
                .WithBoolField("purchase_order_approver").NotSearchable();
        }

        /// <summary>
        /// Users share the department reference and contact fields with technicians, and add the
        /// technician and VIP flags.
        /// </summary>
        private void WithUserInfo()
        {
            _serviceDeskInfo.WithResourceType(ResourceTypes.User)
                .WithPrimaryKey("id")
                .WithDisplayValue("name")
                .WithReferredField("department").RefersTo(ResourceTypes.Department).Immediate()
                .WithBoolField("is_technician").NotSearchable().Immediate()
                .WithStringField("sms_mail").NotSearchable()
                .WithStringField("mobile").Immediate()
                .WithStringField("employee_id").Immediate()
                .WithBoolField("is_vip_user")
                    .Immediate()
                .WithStringField("job_title")
                    .Immediate();
        }
        #endregion

        #region Queryable Resources
        /// <summary>
        /// Fetches every page of the type through `Execute` and lazily converts each
        /// `ResourceObject` with `ToReference`.
        /// </summary>
        private IEnumerable<ResourceReference> GetDomainObjects(ResourceType resourceType)
        {
            var response = Execute(CreateRequestFor(resourceType)).Select(x => x.ToReference());
            return response;
        }

        /// <summary>
        /// Returns the raw paged objects without conversion, so callers can choose a conversion
        /// that fits the type.
        /// </summary>
        private IEnumerable<object> GetResourceCollection(ResourceType resourceType)
        {
            return Execute(CreateRequestFor(resourceType));
        }

        /// <summary>
        /// Collects every page. While the response reports more items, the next request starts at
        /// an offset equal to the items collected so far. For example, after two pages of 100 items
        /// the next asks from offset 200. An empty collection returns an empty list after a single request.
        /// </summary>
        private static IEnumerable<ResourceObject> Execute(ResourceCollection request)
        {
            var items = new List<ResourceObject>();

            // The first request has no offset. A response with no items and no further pages ends
            // the loop without another request.
            var response = request.GetResourceCollection().Execute();
            items.AddRange(response.Items);

            // Each new page is requested from a fresh collection query, with `Offset` set to the
            // running item count.
            while (response.HasMoreItems)
            {
                response = request.GetResourceCollection().Offset(items.Count).Execute();
                items.AddRange(response.Items);
            }

            return items;
        }

        /// <summary>
        /// One GET for a single template by id. `ValidOrThrow` raises on a failed response before
        /// the item is parsed.
        /// </summary>
        private RequestTemplate GetRequestTemplate(string resourceId)
        {
            return ToRequestTemplate(CreateRequestFor(ResourceTypes.RequestTemplate).GetResource(resourceId).Execute().ValidOrThrow().Item);
        }

        /// <summary>
        /// Converts each list element with the `Category` type, so the conversion follows the
        /// category's parent rules; only the id is used later, by `AddRequestTemplates`.
        /// </summary>
        private IEnumerable<ResourceReference> GetRequestTemplates()
        {
            return GetResourceCollection(ResourceTypes.RequestTemplate)
                .Select(x => ToReferenceObject(ResourceTypes.Category, x));
        }

        /// <summary>
        /// Pages through categories and converts them with the parent-aware `ToReferenceObject`.
        /// </summary>
        private IEnumerable<ResourceReference> GetCategories()
        {
            return GetResourceCollection(ResourceTypes.Category)
                .Select(x => ToReferenceObject(ResourceTypes.Category, x));
        }

        /// <summary>
        /// Despite the name, only fetches; storing is left to the caller. The path is
        /// category/{id}/subcategories, sent as a single request limited to 250 results, with no
        /// further paging.
        /// </summary>
        private IEnumerable<ResourceReference> AddSubcategories(string categoryId)
        {
            // Each subcategory is converted with the `Subcategory` type, so if that type declares
            // a parent, the nested parent object must be present or the conversion throws.
            return CreateRequestFor(ResourceTypes.Category)
                .WithResource(categoryId)
                .WithSubResourceType(ResourceTypes.Subcategory)
                .GetResourceCollection()
                .LimitTo(250)
                .Execute()
                .ValidOrThrow()
                .Items
                .Select(x => ToReferenceObject(ResourceTypes.Subcategory, x));
        }

        /// <summary>
        /// Builds the two-level nested path category/{id}/subcategories/{id}/items, and fetches up
        /// to 250 items in one request.
        /// </summary>
        private IEnumerable<ResourceReference> GetItems(string categoryId, string subcategoryId)
        {
            // The response's items are converted with the `Item` type, whose parent rules decide
            // whether a nested parent reference is required.
            return CreateRequestFor(ResourceTypes.Category)
                .WithResource(categoryId)
                .WithSubResourceType(ResourceTypes.Subcategory)
                .WithResource(subcategoryId)
                .WithSubResourceType(ResourceTypes.Item)
                .GetResourceCollection()
                .LimitTo(250)
                .Execute()
                .Items.Select(x => ToReferenceObject(ResourceTypes.Item, x));
        }
        #endregion

        /// <summary>
        /// Each call gives a fresh request rooted at `RootUri` plus the type's plural name; this
        /// builder only uses that request for GETs.
        /// </summary>
        private ResourceCollection CreateRequestFor(ResourceType resourceType)
        {
            // Flurl's `AppendPathSegment` changes the `Url` it is called on, so without `Clone`
            // every request would keep appending segments to the shared root.
            return new ResourceCollection(
                            RootUri.Clone().AppendPathSegment(resourceType.PluralName), 
                            resourceType,
                            _authenticator);
        }

        /// <summary>
        /// Reads a fetched template through dynamic binding into a `RequestTemplate` with its
        /// default flag and its field names split into mandatory and optional lists.
        /// </summary>
        private static RequestTemplate ToRequestTemplate(dynamic value)
        {
            try
            {
                // Each assignment binds at run time; a missing or wrongly typed member raises
                // `RuntimeBinderException`, which the catch below turns into a
                // `SerializationException`.
                string id = value.id;
                string name = value.name;
                bool isDefault = value.is_default;
                var template = new RequestTemplate(id, name) { IsDefault = isDefault };
                // The layouts property must be a sequence of dynamic objects for this conversion
                // to bind.
                IEnumerable<dynamic> layouts = value.layouts;
                // Prefers the layout named "technician_layout" and otherwise takes the first one.
                var defaultLayout = layouts.FirstOrDefault(x => x.name.Equals("technician_layout")) ?? layouts.First() ?? throw ExceptionFactory.DefaultRequestTemplateNotFoundException();
                // Flattens the fields of all the layout's sections into one sequence, so the field
                // lists keep section order.
                foreach (var section in ((IEnumerable<dynamic>)defaultLayout.sections).SelectMany(x => (IEnumerable<dynamic>)x.fields))
                {
                    // The name is in the format "udf_fields.xxx" where xxx is the name of the UDF. Strip off the prefix and add to the collection.
                    var fieldName = ((string)section.name).RemovePrefix("udf_fields.", StringComparison.Ordinal);

                    // Each field goes into exactly one of the two lists, chosen by its mandatory
                    // flag.
                    if (section.mandatory)
                    {
                        template.MandatoryFields.Add(fieldName);
                    }
                    else
                    {
                        template.OptionalFields.Add(fieldName);
                    }
                }

                return template;
            }
            catch(RuntimeBinderException)
            {
                // If any binding fails due to inconsistently filled templates, throw a serialization exception.
                throw new SerializationException("Failed to read request template.");
            }
        }

        /// <summary>
        /// Converts an object converted from dynamic JSON into a reference object.
        /// </summary>
        /// <param name="resourceType">Resource type.</param>
        /// <param name="value">Object value.</param>
        /// <returns>Reference object.</returns>
        public ResourceReference ToReferenceObject(ResourceType resourceType, object value)
        {
            Ensure.Any.IsNotNull(value);

            // Objects parsed from dynamic JSON arrive as `ExpandoObject`, which implements
            // `IDictionary<string, object>`; any other shape is rejected.
            if (!(value is IDictionary<string, object> obj)) throw new ServiceDeskPlusException("Invalid reference object");
            // Both "id" and "name" are required as strings, and a missing key throws the matching
            // property-not-found exception.
            if (!obj.TryGetValue("id", out string id)) throw ExceptionFactory.PropertyNotFoundException("id");
            if (!obj.TryGetValue("name", out string name)) throw ExceptionFactory.PropertyNotFoundException("name");

            var reference = new ResourceReference(id, name);
            // Only types that declare a parent type attach a parent reference; others return the
            // flat id/name pair.
            var parentResourceType = resourceType.ParentType;

            // If the type declares no parent, no further properties are read.
            if (parentResourceType == null)
                return reference;

            // The parent is read from the property named by the parent's singular name. For
            // example, if the subcategory type declares category as its parent, a subcategory
            // element must carry a nested object under that name.
            if (!obj.TryGetValue(parentResourceType.SingularName, out ExpandoObject parent)) throw ExceptionFactory.PropertyNotFoundException(parentResourceType.SingularName);
            // The parent is converted with the one-argument overload, which reads only id and
            // name, so a reference carries at most one level of parent.
            reference.Parent = ToReferenceObject(parent);
            
            return reference;
        }

        /// <summary>
        /// Builds a department reference whose name also shows its site, so departments with the
        /// same name under different sites can be told apart.
        /// </summary>
        public ResourceReference ToDepartmentReference(object value)
        {
            Ensure.Any.IsNotNull(value);

            if (!(value is IDictionary<string, object> obj)) throw new ServiceDeskPlusException("Invalid reference object");
            if (!obj.TryGetValue("id", out string id)) throw ExceptionFactory.PropertyNotFoundException("id");
            if (!obj.TryGetValue("name", out string name)) throw ExceptionFactory.PropertyNotFoundException("name");

            // The "site" key must exist, but its value may be null.
            if (!obj.TryGetValue("site", out var site)) throw ExceptionFactory.PropertyNotFoundException("site");

            // A department without a site keeps its plain name, for example "IT".
            if (site == null)
                return new ResourceReference(id, name);

            // A site that is present must itself be a dictionary with a name.
            if (!(site is IDictionary<string, object> asDictionary)) throw new ServiceDeskPlusException("Invalid reference object");
            if (!asDictionary.TryGetValue("name", out string siteName)) throw ExceptionFactory.PropertyNotFoundException("name");

            // For example, department "IT" at site "Main" becomes "IT (Main)", with the
            // department's own id.
            return new ResourceReference(id, name + " (" + siteName + ")");
        }

        /// <summary>
        /// Flat conversion that reads only "id" and "name", ignoring any other properties;
        /// `ToReferenceObject` uses it for parent objects.
        /// </summary>
        public ResourceReference ToReferenceObject(object value)
        {
            Ensure.Any.IsNotNull(value);

            if (!(value is IDictionary<string, object> obj)) throw new ServiceDeskPlusException("Invalid reference object");
            if (!obj.TryGetValue("id", out string id)) throw ExceptionFactory.PropertyNotFoundException("id");
            if (!obj.TryGetValue("name", out string name)) throw ExceptionFactory.PropertyNotFoundException("name");
            
            var reference = new ResourceReference(id, name);

            return reference;
        }
    }
}
