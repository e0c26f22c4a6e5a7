/*
 * Extends the binding-based publisher with extra name/value pairs that are published after the
 * objects, warnings and count. Pairs are added by name beforehand or set as a whole dictionary.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.PowerShellFramework.Context
{
    public class PsObjectPublisherWithCommonData : PsObjectPublisher
    {
        /// <summary>
        /// Starts empty, so Publish adds nothing beyond the base output until pairs are added.
        /// </summary>
        private Dictionary<string, object> _commonData = new Dictionary<string, object>();
       
        public PsObjectPublisherWithCommonData(PsResponse psResponse, IEnumerable<OutputBinding> bindings) : base(psResponse, bindings)
        {
        }

        public Dictionary<string, object> CommonData
        {
            get { return _commonData; }
            // Replaces the whole collection, dropping pairs added earlier.
            set { _commonData = value; }
        }

        public void AddCommonData(string name, object value)
        {
            // Dictionary.Add throws when the name is already present.
            _commonData.Add(name, value);
        }

        public override void Publish(IActivityResponse response)
        {
            base.Publish(response);
            PublishCommonData(response);
        }

        private void PublishCommonData(IActivityResponse response)
        {
            // Each pair is published separately, in the dictionary's enumeration order.
            foreach (KeyValuePair<string, object> data in CommonData)
            {
                response.Publish(data.Key, data.Value);
            }
        }
    }
}
