/*
 * Defines the Advanced Search activity. It takes a required search criteria string plus optional
 * paging and sorting inputs for a chosen namespace and class. It passes itself to the execute
 * context as IAdvancedSearchActivity and publishes the count that comes back. The input-backed
 * properties only hold this request's values after the base class has loaded the request inputs.
 * Design only runs from the base Redesign once a namespace and a class are picked.
 */
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Activities
{
    using System.Linq;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;
    using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
    using Evmeto.IntegrationPack.Common;

    [Activity(Names.AdvancedSearch, ShowFilters = false)]
    public class AdvancedSearchActivity : AtriumActivityBase, IAdvancedSearchActivity
    {
        /// <summary>
        /// Read through GetInput on every access, so it reflects whatever inputs the base class
        /// loaded most recently rather than a value captured earlier.
        /// </summary>
        [ActivityOutput(Names.SearchCriteria, "Search criteria used to retrieve instances from Atrium CMDB.")]
        public string SearchCriteria
        {
            get { return GetInput(Names.SearchCriteria).AsString(); }
        }

        [ActivityOutput(Names.FirstRetrieve, "The index of the first instance to retrieve.")]
        public uint FirstRetrieve
        {
            get { return GetInput(Names.FirstRetrieve).AsUInt32(); }
        }

        [ActivityOutput(Names.MaxRetrieve, "The maximum number of instances to retrieve.")]
        public uint MaxRetrieve
        {
            get { return GetInput(Names.MaxRetrieve).AsUInt32(); }
        }

        [ActivityOutput(Names.SortBy, "The attribute used to sort the results.")]
        public string SortBy
        {
            get { return GetInput(Names.SortBy).AsString(); }
        }

        [ActivityOutput(Names.AscendingOrder, "Results returned in ascending order.")]
        public bool AscendingOrder
        {
            get { return GetInput(Names.AscendingOrder).AsBoolean(); }
        }


        [ActivityOutput(Names.InstanceCount, "The number of instances that were retrieved.")]
        public int InstanceCount
        {
            get;
            private set;
        }

        protected override void Design(IDesignContext context)
        {
            context.WithInput(Names.SearchCriteria);
            context.WithInput(Names.FirstRetrieve).WithOptional();
            context.WithInput(Names.MaxRetrieve).WithOptional();
            // The attribute browser is scoped to the current namespace and class, so the sort
            // choices follow the class picked in the designer.
            context.WithInput(Names.SortBy)
                .WithNamespace(Namespace)
                .WithClassName(ClassName)
                .WithAttributeBrowser()
                .WithOptional();
            context.WithInput(Names.AscendingOrder).WithDefaultValue(true).WithBooleanBrowser().WithOptional();

            context
                .WithNamespace(Namespace)
                .WithClass(ClassName)
                .WithClassOutputs();
        }

        protected override void Execute(IExecuteContext context)
        {
            // Overload resolution picks the IAdvancedSearchActivity overload, because that is the
            // only data interface this class implements; the returned count becomes the published
            // Instance Count.
            InstanceCount = context.Execute(this);
        }
    }
}
