/*
 * Holds a runbook instance ID with its parameter values, each ParameterInstance built from either
 * a legacy service parameter or the string-based RunbookInstanceParameterData.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.RunbookManagement.Data
{
    public class RunbookExecutionData
    {
        public System.Guid RunbookInstanceId { get; set; }
        /// <summary>
        /// Starts as an empty list, so parameters can be added without a null check.
        /// </summary>
        public IList<ParameterInstance> Parameters { get; set; } = new List<ParameterInstance>();
    }

    public class ParameterInstance
    {
        public ParameterInstance(SCOService.RunbookInstanceParameter param)
        {
            this.ParameterInstanceId = param.Id;
            this.Name = param.Name;
            this.Value = param.Value;
        }

        public ParameterInstance(Data.RunbookInstanceParameterData param)
        {
            // new Guid throws when Id is null or not a valid Guid string.
            this.ParameterInstanceId = new Guid(param.Id);
            this.Name = param.Name;
            this.Value = param.Value;
        }

        public System.Guid ParameterInstanceId { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
