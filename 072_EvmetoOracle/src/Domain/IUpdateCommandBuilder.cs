/*
 * Update builder whose Execute returns an int. Assignments and conditions can each be given as a
 * dictionary or as filter descriptors, or added one at a time fluently.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Oracle.Domain
{
    public interface IUpdateCommandBuilder
        : IDatabaseCommand<int>
    {
        IUpdateCommandBuilder Set(
            IDictionary<string, object> values);

        IUpdateCommandBuilder Where(
            IEnumerable<FilterDescriptor> filters);

        IConditionBuilder Where(
            string name);

        ISetBuilder Set(
            string name);
    }
}
