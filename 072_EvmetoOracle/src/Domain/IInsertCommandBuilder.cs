/*
 * Insert builder: values come as a dictionary or per column through Set(name).To(value); Execute
 * returns object.
 */
using System.Collections.Generic;

namespace Evmeto.Oracle.Domain
{
    public interface IInsertCommandBuilder
        : IDatabaseCommand<object>
    {
        IInsertCommandBuilder Values(
            IDictionary<string, object> values);

        IValuesBuilder Set(
            string name);
    }
}
