/*
 * Fluent insert builder: Set names one column and returns to the builder, Values supplies several,
 * and Execute runs it.
 */
using System.Collections;
using System.Management.Automation;

namespace Evmeto.SqlServer.Domain
{
    public interface IFluentInsertCommand : IDatabaseCommandBuilder
    {
        object Execute(int? commandTimeout = default(int?));

        IFluentSet<IFluentInsertCommand> Set(string name);
        IFluentInsertCommand Values(Hashtable values);
    }
}
