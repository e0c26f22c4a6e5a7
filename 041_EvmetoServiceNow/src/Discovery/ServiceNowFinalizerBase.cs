/*
 * Abstract base for activity finalizers that adds GetFieldsExpression to the shared explorer
 * helpers.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;
using Newtonsoft.Json;
using System.Linq;

namespace Evmeto.ServiceNow.Discovery
{
    public abstract class ServiceNowFinalizerBase : ServiceNowDiscoverableBase, IServiceNowActivityFinalizer
    {
        public abstract void FinalizeActivity(IFinalizeContext context);

        protected ServiceNowFinalizerBase(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        /// <summary>
        /// Serializes every field of the table, read-only ones included, to a JSON array of
        /// element, field-type name and label.
        /// </summary>
        protected string GetFieldsExpression(string tableName)
        {
            return JsonConvert.SerializeObject(
                ListFields(tableName)
                .Select(x => new ServiceNowField { Element = x.Element, FieldType = x.FieldType.Name, Label = x.Label }));
        }
    }
}
