/*
 * Fluent select builder whose Top, OrderBy, Descending and Where calls each return a builder for
 * chaining. Where by column name continues through IFluentWhere, and Execute yields the rows as
 * PSObjects.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.SqlServer.Domain
{
    public interface IFluentSelectCommand : IDatabaseCommandBuilder
    {
        IFluentSelectCommand Descending(bool? value);
        IEnumerable<PSObject> Execute(int? commandTimeout = default(int?));
        IFluentSelectCommand OrderBy(string value);
        IFluentSelectCommand Top(int? value);

        IFluentSelectCommand Where(IEnumerable<PSObject> filterValues);
        IFluentSelectCommand Where(IEnumerable<FilterDescriptor> filters);

        IFluentWhere<IFluentSelectCommand> Where(string name);
    }
}
