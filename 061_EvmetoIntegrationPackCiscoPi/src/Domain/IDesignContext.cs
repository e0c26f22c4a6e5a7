/*
 * Design-time context for an activity. It adds designers for inputs, outputs and filters to the
 * input lookups, along with the service configuration. DesignCorrelatedOutputs takes a data type.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using static Evmeto.IntegrationPack.Cisco.Pi.Domain.DesignContext;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain
{
    public interface IDesignContext : IInputContext
    {
        InputDesigner DesignInput(string name);

        IActivityOutput DesignOutput(string name);

        IActivityFilter DesignFilter(string name);

        void DesignCorrelatedOutputs(Type type);

        CiscoPiServiceConfig Config { get; }
    }
}
