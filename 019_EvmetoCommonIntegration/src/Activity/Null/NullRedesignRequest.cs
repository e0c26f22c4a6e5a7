/*
 * An IRedesignRequest that reports no inputs and an empty changed-property name.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.Common.Integration.Activity.Null
{
    public class NullRedesignRequest : IRedesignRequest
    {
        private NullRedesignRequest()
        {
        }

        public static readonly NullRedesignRequest Instance = new NullRedesignRequest();

        public IInputCollection RedesignInputs
        {
            get { return NullInputCollection.Instance; }
        }

        /// <summary>
        /// An empty string, so no property name is reported as changed.
        /// </summary>
        public string ChangedPropertyName
        {
            get { return String.Empty; }
        }
    }
}
