/*
 * Design-time view used by commands. It reads current input values, tells whether an input
 * changed, clears dependent inputs, and declares inputs, outputs, filters and server-backed inputs
 * through WithCollection.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Common
{
    public interface IDesignContext
    {
        IRuntimeValue this[string name] { get; }

        IRuntimeValue ValueOf(string name);

        bool IsNullOrEmpty(string name);

        bool IsChanged(string name);

        void Reset(string name);

        IActivityInputContext WithInput(string name);

        IActivityOutput WithOutput(string name);

        void WithCorrelatedData(Type type);

        IActivityFilter WithFilter(string name);

        ITfsDesignContext WithCollection(string collectionName);
    }
}
