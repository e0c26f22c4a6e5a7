/*
 * Fluent update builder: Set takes a hashtable of values or one column name, and Where accepts
 * PSObject values or filter descriptors, including as a params array. Execute returns an int.
 */
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.SqlServer.Domain
{
    public interface IFluentUpdateCommand : IDatabaseCommandBuilder
    {
        int Execute(int? commandTimeout = default(int?));

        IFluentUpdateCommand Set(Hashtable values);

        IFluentSet<IFluentUpdateCommand> Set(string name);

        IFluentUpdateCommand Where(IEnumerable<PSObject> filterValues);
        IFluentUpdateCommand Where(params FilterDescriptor[] filters);
        IFluentUpdateCommand Where(IEnumerable<FilterDescriptor> filters);
    }
}
