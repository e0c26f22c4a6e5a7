/*
 * Wraps each raw user in a User record, publishes the records, then publishes "User Count".
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using Evmeto.IntegrationPack.Vmware.Vrops.Activity.ActivityData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Publisher
{
    internal class UserPublisher : RecordPublisher<VropsUser>, IPublisher
    {
        public UserPublisher(IList<VropsUser> users)
            :base(users)
        {
            
        }

        public override void Publish(IActivityResponse response)
        {
            // The count comes from the built list, so it is 0 when no users matched.
            var userData = Records.Select(user => new User(user)).ToList();
            response.PublishRange(userData);
            response.Publish("User Count", userData.Count);
        }
    }
}
