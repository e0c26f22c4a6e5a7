/*
 * Names a stored procedure and collects its parameters; IsSupported is true only when every
 * parameter's SQL type passes IsInputSupported, and also for a procedure with no parameters.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.SqlServer.Extensions;

namespace Evmeto.IntegrationPack.SqlServer.Data
{
    public class ProcedureInfo
    {
        /// <summary>
        /// A get-only list created once; callers fill it in place.
        /// </summary>
        public List<ParameterInfo> Parameters { get; } = new List<ParameterInfo>();

        public ProcedureInfo(string name)
        {
            Name = name;
        }
        public string Name { get; set; }

        public bool IsSupported()
        {
            return Parameters.All(x => x.ProviderType.IsInputSupported());
        }
    }
}
