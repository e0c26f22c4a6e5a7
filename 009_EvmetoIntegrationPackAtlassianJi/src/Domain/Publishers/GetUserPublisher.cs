/*
 * Publishes an already built sequence of User records to the activity response, then publishes the
 * count returned by the filtered PublishRange.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class GetUserPublisher : IActivityPublisher
    {
        private readonly IEnumerable<User> _users;

        public GetUserPublisher(IEnumerable<User> users)
        {
            _users = users;
        }

        public void Publish(IActivityResponse response)
        {
            var count = response.WithFiltering().PublishRange(_users);
            response.Publish("Count", count);
        }
    }
}
