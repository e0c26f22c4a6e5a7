/*
 * Wraps a VropsUser as activity data and forwards its fields as outputs. Its role permissions are
 * flattened into one comma-joined string. RoleName is a settable filter with no output and is not
 * read from the user.
 */
using System;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity.ActivityData
{
    [Microsoft.SystemCenter.Orchestrator.Integration.ActivityData]
    public class User
    {
        private readonly VropsUser _vropsUser;

        public User(VropsUser vropsUser)
        {
            // Null is rejected because every property dereferences the wrapped user.
            _vropsUser = vropsUser ?? throw new ArgumentNullException(nameof(vropsUser));
        }


        [ActivityOutput(Strings.UserId)]
        [ActivityFilter(Strings.UserId, Relations = Relation.Equals | Relation.DoesntEqual)]
        public string UserId => _vropsUser.UserId;


        [ActivityOutput(Strings.Username)]
        [ActivityFilter(Strings.Username, Relations = Relation.Like | Relation.RegEx)]
        public string Username => _vropsUser.Username;


        [ActivityOutput(Strings.DistinguishedName)]
        public string DistinguishedName => _vropsUser.DistinguishedName;


        [ActivityOutput(Strings.EmailAddress)]
        public string EmailAddress => _vropsUser.EmailAddress;


        [ActivityOutput(Strings.FirstName)]
        public string FirstName => _vropsUser.FirstName;


        [ActivityOutput(Strings.LastName)]
        public string LastName => _vropsUser.LastName;


        [ActivityOutput(Strings.RoleNames)]
        public string RoleNames => _vropsUser.RolePermissions != null ? string.Join(",", _vropsUser.RolePermissions.Select(rp => rp.RoleName)) : null;


        [ActivityFilter(Strings.RoleName, Relations = Relation.Equals | Relation.DoesntEqual)]
        public string RoleName { get; set; }
    }
}
