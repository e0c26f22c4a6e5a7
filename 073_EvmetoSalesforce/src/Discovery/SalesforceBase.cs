/*
 * Shared base for discovery-time designers and finalizers. Each instance builds a design-time
 * SalesforceProvider from the service in its constructor, so schema comes through local storage
 * rather than the runtime cache. Designers add parameters and outputs to an IDesignContext,
 * optionally one per field of an object. Finalizers read the selections back from IFinalizeContext
 * properties and bind cmdlet parameters to them.
 */
using System;
using System.Linq;

using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Salesforce.Common;
using Evmeto.Salesforce.Extensions;

using FieldInfo = Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject.FieldInfo;

namespace Evmeto.Salesforce.Discovery
{
    public abstract class SalesforceBase
    {
        protected SalesforceBase(ISalesforceService service)
        {
            Service = service;
            // A provider is created per instance. Because design-time providers have no cache,
            // every list or detail request reaches the schema provider.
            Provider = SalesforceProvider.CreateForDesignTime(service);
        }

        protected ISalesforceService Service { get; }
        protected ISalesforceProvider Provider { get; }

    }

    public abstract class SalesforceDesigner : SalesforceBase
    {
        public abstract void DesignActivity();

        protected SalesforceDesigner(IDesignContext context, ISalesforceService service)
            : base(service)
        {
            // Context is kept for subclasses; the base constructor has already built Provider by
            // this point.
            Context = context;
        }

        protected IDesignContext Context { get; set; }

        protected void DesignDynamicInputs(string objType, Func<FieldInfo, bool> fieldPredicate, bool forCreate)
        {
            var obj = Provider.GetObjectInfo(objType);

            DesignDynamicInputs(obj, fieldPredicate, forCreate);
        }

        protected void DesignDynamicInputs(ObjectInfo obj, Func<FieldInfo, bool> fieldPredicate, bool forCreate)
        {
            // An object without field metadata adds no dynamic inputs instead of failing.
            if (obj.Fields == null)
            {
                return;
            }
            // fieldPredicate picks which fields become inputs, for example
            // InputParameterDesigner.CanUpdateField for updates.
            foreach (var field in obj.Fields.Where(fieldPredicate))
            {
                // forCreate is passed through unchanged; SetRecordDesigner passes false.
                var inputParameter = new InputParameterDesigner(Context, Provider, forCreate);
                inputParameter.DesignInputParameter(field, obj);
            }
        }

        protected void DesignDynamicOutputs(string objType, bool publishAllFields, bool designFilters)
        {
            var obj = Provider.GetObjectInfo(objType);

            DesignDynamicOutputs(obj, publishAllFields, designFilters);
        }

        /// <summary>
        /// Every field is passed on; publishAllFields and designFilters decide inside the output
        /// designer what is published or filterable. One output designer serves all fields, so it
        /// sees the labels that earlier outputs took.
        /// </summary>
        protected void DesignDynamicOutputs(ObjectInfo obj, bool publishAllFields, bool designFilters)
        {
            // No field metadata means no outputs and no filters.
            if (obj.Fields == null)
            {
                return;
            }

            var getRecordOutput = new GetRecordOutputDesigner(Context, publishAllFields, designFilters);
            foreach (var field in obj.Fields)
            {
                getRecordOutput.DesignOutputAndFilter(field);
            }

        }
    }

    public abstract class SalesforceFinalizer : SalesforceBase
    {
        public abstract void FinalizeActivity();

        protected SalesforceFinalizer(IFinalizeContext context, ISalesforceService service)
            : base(service)
        {
            Context = context;
        }

        protected IFinalizeContext Context { get; set; }

        protected string GetContextProperty(string name)
        {
            string value;
            // An absent key gives null, which the mandatory variant treats like an empty value.
            return Context.Properties.TryGetValue(name, out value) ? value : null;
        }

        protected string GetContextPropertyMandatory(string name)
        {
            var value = GetContextProperty(name);

            if (value.IsNullOrEmpty())
            {
                // Raises a DiscoveryException such as "Property Object Type not specified.".
                throw ExceptionFactory.DiscoveryPropertyNotSpecifiedEx(name);
            }

            return value;
        }
    }
}
