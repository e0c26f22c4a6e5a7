/*
 * Defines what activities and commands use at design time: reading current input values, checking
 * for changes, adding inputs, outputs and filters, and adding a chosen command's inputs.
 */
using System.Collections.Generic;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Amazon.EC2.Common
{
    public interface IDesignContext
    {
        bool IsChanged(string name);

        IInputDesignContext WithInput(string name);

        IInputDesignContext WithInput(string name, int index);

        /// <summary>
        /// Takes a prefix, an index and a name, for inputs that repeat under a numbered prefix.
        /// </summary>
        IInputDesignContext WithInput(string prefix, int index, string name);

        IActivityOutput WithOutput(string name);

        IDesignContext WithFilters(IEnumerable<FilterMap> filters);

        IRuntimeValue ValueOf(string name);

        /// <summary>
        /// Returns the context, so further design calls can be chained.
        /// </summary>
        IDesignContext DesignCommand(string categoryName, string actionLabel);

        void Reset(string name);

        IRuntimeValue this[string name] { get; }

        bool IsNullOrEmpty(string name);
    }
}
