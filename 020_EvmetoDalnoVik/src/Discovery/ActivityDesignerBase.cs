using Evmeto.IntegrationModule.Discovery;
using Evmeto.DalnoVik.Common;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.DalnoVik.Data;

namespace Evmeto.DalnoVik.Discovery
{
    /// <summary>
    /// Base for activity designers; subclasses get the design context and the provider that reads
    /// activity inputs and outputs from the configuration file.
    /// </summary>
    public abstract class ActivityDesignerBase
    {
        protected ActivityDesignerBase(IDesignContext context, IDalnoVikProvider provider)
        {
            Context = context;
            Provider = provider;
        }

        protected IDesignContext Context { get; }

        protected IDalnoVikProvider Provider { get; }

        public abstract void DesignActivity();

        protected void DesignDynamicInputs(IList<InputInfo> inputs)
        {
            // A new designer is made per item, so no state carries over from one input to the
            // next.
            foreach (var input in inputs)
            {
                var inputDesigner = new DalnoVikInputDesigner(Context);
                inputDesigner.DesignDynamicInputParameter(input);
            }
        }

        /// <summary>
        /// Designs output properties for fields as specified.
        /// </summary>
        /// <param name="outputs">List of output fields</param>
        protected void DesignDynamicOutputs(IList<OutputInfo> outputs)
        {
            foreach (var output in outputs)
            {
                var outputDesigner = new DalnoVikOutputDesigner(Context);
                // False is passed so only the output property is designed, with no matching
                // filter.
                outputDesigner.DesignDynamicOutput(output, false);
            }
        }

        /// <summary>
        /// Designs output and filter properties for fields as specified.
        /// </summary>
        /// <param name="outputs">List of output fields</param>
        protected void DesignDynamicOutputsAndFilters(IList<OutputInfo> outputs)
        {
            foreach (var output in outputs)
            {
                var outputDesigner = new DalnoVikOutputDesigner(Context);
                outputDesigner.DesignDynamicOutputAndFilter(output);
            }
        }

        /// <summary>
        /// Ubiquitous utility function which returns a sorted list of values,
        /// given a list of OutputInfos which can be sorted.  Used to populate 
        /// output filters and to validate configuration and so the logic is 
        /// defined here once to ensure they behave in the same way.
        /// </summary>
        protected static IEnumerable<string> OrderByValues(IEnumerable<OutputInfo> outputs)
        {
            // Only sortable outputs are kept, and they are compared by label, not by field name;
            // an empty input gives an empty list.
            var list = outputs.Where(o => o.CanSort).Select(o => o.Label).ToList();
            // Plain List.Sort uses the current culture's string comparison, so the order can
            // differ between machines with different cultures.
            list.Sort();

            return list;
        }
    }
}
