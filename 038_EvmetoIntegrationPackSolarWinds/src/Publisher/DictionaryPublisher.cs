/*
 * Publishes a prepared set of named values to the activity response in one call.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.SolarWinds.Publisher
{
    public class DictionaryPublisher : IPublisher
    {

        /// <summary>
        /// Holds the caller's dictionary itself, so changes made to it before Publish are what get
        /// published.
        /// </summary>
        private readonly Dictionary<string, object> _publishedData;

        public DictionaryPublisher(Dictionary<string, object> publishedData)
        {
            _publishedData = publishedData;
        }

        public void Publish(IActivityResponse response)
        {
            response.Publish(_publishedData);
        }

    }
}
