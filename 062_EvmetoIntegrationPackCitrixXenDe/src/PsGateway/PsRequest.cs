/*
 * A named PowerShell command with its parameters, built up one parameter at a time with fluent
 * helpers. The parameters are exposed as an IDictionary that PsGatewayBase passes to
 * PowerShell.AddParameters, and ToString renders the command and its parameters for logs and error
 * messages.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    public class PsRequest
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public PsRequest(string psCommand)
        {
            PsCommand = psCommand;
        }

        public string PsCommand
        {
            get;
            set;
        }

        public void AddParameter(string name, object value)
        {
            // Dictionary.Add throws ArgumentException if the same parameter name is added twice.
            _parameters.Add(name, value);
        }

        public PsRequest WithParameter(string name, object value)
        {
            AddParameter(name, value);
            return this;
        }

        /// <summary>
        /// A null or empty filter adds no Filter parameter and leaves the request unchanged.
        /// </summary>
        public PsRequest WithFilter(string filter)
        {
            if (!string.IsNullOrEmpty(filter))
            {
                AddParameter("Filter", filter);
            }

            return this;
        }

        public IDictionary Parameters => _parameters;


        public override string ToString()
        {
            return $"Command name: {PsCommand}.  Parameters: {GetParametersAsString()}.";
        }

        private string GetParametersAsString()
        {
            // Parameters Name = "a" and Count = 2 render as "[Name:a],[Count:2]"; values use their
            // own ToString.
            return string.Join(",", (from x in _parameters select $"[{x.Key}:{x.Value}]").ToArray());
        }
    }
}
