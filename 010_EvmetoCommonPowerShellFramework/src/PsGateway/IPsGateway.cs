using System;
using System.Collections.Generic;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// Owns a shell runspace; dispose it to release the runspace.
    /// </summary>
    public interface IPsGateway : IDisposable
    {
        PsResponse Execute(PsRequest request);
        PsResponse Execute(IEnumerable<PsStatement> statements);
        PsResponse ExecuteScript(string script);
        PsResponse ExecuteScript(string script, IDictionary<string, object> parameters);
        /// <summary>
        /// Opens the runspace that Execute and ExecuteScript run in, then loads the snap-ins and
        /// modules into it.
        /// </summary>
        void OpenRunspace(ICollection<string> snapIns, ICollection<string> modules);
        void IgnorePsWarning(string substring);
        DateTime LastInvokeTime { get; }
    }
}
