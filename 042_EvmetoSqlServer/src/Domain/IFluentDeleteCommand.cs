/*
 * Fluent delete builder: each Where returns the builder for chaining, and Execute runs it with an
 * optional timeout.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.SqlServer.Domain
{
    public interface IFluentDeleteCommand : IDatabaseCommandBuilder
    {
        int Execute(int? commandTimeout = default(int?));

        IFluentDeleteCommand Where(IEnumerable<PSObject> filterValues);
        IFluentDeleteCommand Where(IEnumerable<FilterDescriptor> filters);
    }
}
