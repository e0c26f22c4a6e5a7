/*
 * Delete builder whose Execute returns an int; conditions come as filter descriptors or as a
 * fluent Where chain.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Oracle.Domain
{
    public interface IDeleteCommandBuilder
        : IDatabaseCommand<int>
    {
        IDeleteCommandBuilder Where(
            IEnumerable<FilterDescriptor> filters);

        IConditionBuilder Where(
            string name);
    }
}
