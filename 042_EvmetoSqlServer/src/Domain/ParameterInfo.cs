/*
 * Describes one stored procedure parameter: its name, types, size, direction, nullability and
 * default value.
 */
namespace Evmeto.SqlServer.Domain;

using System;
using System.Data;


[Serializable]
public class ParameterInfo
{
    public Type DataType { get; set; }

    public object DefaultValue { get; set; }

    public ParameterDirection Direction { get; set; }

    public int Size { get; set; }

    public string Name { get; set; }

    public SqlDbType ProviderType { get; set; }

    /// <summary>
    /// InputOutput counts as writable; only Output and ReturnValue are read-only.
    /// </summary>
    public bool IsReadOnly => Direction is (ParameterDirection.Output or ParameterDirection.ReturnValue);

    public bool IsNullable { get; set; }
}
