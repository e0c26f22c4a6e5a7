/*
 * Names a stored procedure and holds its parameter list, which starts empty for callers to fill.
 */
namespace Evmeto.SqlServer.Domain;

using System;
using System.Collections.Generic;


[Serializable]
public class ProcedureInfo
{
    public virtual List<ParameterInfo> Parameters { get; } = new List<ParameterInfo>();

    public ProcedureInfo(string name) => Name = name;

    public string Name { get; set; }
}
