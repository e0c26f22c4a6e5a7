/*
 * Declares the contracts that activity commands work against. In Design a command receives an
 * IDesignContext, through which it declares inputs, outputs, filters and correlated outputs. In
 * Execute it receives an IExecuteContext, which adds the activity response, a logger, a PowerShell
 * gateway and the SharePoint service. IPublisher writes results into an activity response.
 */
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain
{
    public interface IDesignContext : IInputContext, IDesignContextSp
    {
        DesignContextBase.InputDesigner DesignInput(string name);
        IActivityOutput DesignOutput(string name);
        IActivityFilter DesignFilter(string name);
        void DesignCorrelatedOutputs(System.Type type);
    }

    /// <summary>
    /// Both the design and the execute contexts expose SpService, so SharePoint can be reached in
    /// either phase.
    /// </summary>
    public interface IDesignContextSp
    {
        ISharePointService SpService { get; }
    }

    public interface IExecuteContext : IInputContext, IExecuteContextPs, IExecuteContextSp
    {
        IActivityResponse ActivityResponse { get; }
        Common.Integration.Activity.Log.IActivityLogger Logger { get; }
    }

    public interface IExecuteContextPs
    {
        IPsGateway PsGateway { get; }        
    }

    public interface IExecuteContextSp
    {
        ISharePointService SpService { get; }
    }
}

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command
{
    public interface IActivityCommand
    {
        void Design(IDesignContext ctx);
        void Execute(IExecuteContext ctx);
        string Name { get; }
    }

    public interface IPublisher
    {
        void Publish(IActivityResponse activityResponse);
    }
}
