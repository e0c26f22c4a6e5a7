/*
 * Lets an activity declare its inputs, outputs and correlated data types at design time, and read
 * back values entered for named inputs.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Activities.Context
{
    public interface IDesignContext
    {
        IActivityInput AddInput(string name);
        IActivityOutput AddOutput(string name);
        void AddCorrelatedData(Type type);
        IRuntimeValue GetInputValue(string name);
    }
}
