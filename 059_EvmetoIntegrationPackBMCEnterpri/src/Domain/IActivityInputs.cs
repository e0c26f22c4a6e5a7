/*
 * Declares the name-to-string input store that activities build and that execution contexts take,
 * with Validate to check the inputs before use.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    /// <summary>
    /// Activity parameters, after argument rehydration.
    /// </summary>
    public interface IActivityInputs
    {
        void SetInput(string name, string value);
        string GetInput(string name);
        int Count { get; }
        Dictionary<string, string>.KeyCollection InputNames { get; }
        void Validate();
    }
}
