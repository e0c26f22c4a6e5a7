/*
 * Assigns a user to, or removes a user from, a shared desktop group identified by UID. The
 * abstract base requires "Shared (Random) Group UID" and passes it as a string to
 * DesktopGroupResolver. From the resolver it keeps the group name and the integer UID. The
 * concrete handlers then update two rule sets: access policy rules keyed by the group name and
 * entitlement policy rules keyed by the group UID. Both handlers then publish the user, group name
 * and UID.
 */
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers {
    using Core;

    using Interface;

    using PsGateway;

    using Resolvers;

    public class AssignUserToSharedGroupCmdHandler : UserSharedGroupAssignmentCmdHandler {
        public AssignUserToSharedGroupCmdHandler( IPsGateway psGateway, IActivityLogger logger ) : base( psGateway, logger ) {
        }

        public override IPsObjectPublisher ExecuteCommand( ActivityCommand command ) {
            this.XenDesktop.AddUserToGroupAccessPolicyRules( this.UserName, this.SharedGroupName );
            // Access rules take the resolved name while entitlement rules take the UID, so both
            // values from the resolver are needed.
            this.XenDesktop.AddUserToGroupEntitlementPolicyRules( this.UserName, this.SharedGroupUid );
            return new UserSharedGroupAssignmentPublisher( this.UserName, this.SharedGroupName, this.SharedGroupUid );
        }
    }

    public class RemoveUserFromSharedGroupCmdHandler : UserSharedGroupAssignmentCmdHandler {
        public RemoveUserFromSharedGroupCmdHandler( IPsGateway psGateway, IActivityLogger logger ) : base( psGateway, logger ) {
        }

        public override IPsObjectPublisher ExecuteCommand( ActivityCommand command ) {
            // Removal mirrors assignment in the same order: access rules by name, then entitlement
            // rules by UID.
            this.XenDesktop.RemoveUserFromGroupAccessPolicyRules( this.UserName, this.SharedGroupName );
            this.XenDesktop.RemoveUserFromGroupEntitlementPolicyRules( this.UserName, this.SharedGroupUid );
            return new UserSharedGroupAssignmentPublisher( this.UserName, this.SharedGroupName, this.SharedGroupUid );
        }
    }

    public abstract class UserSharedGroupAssignmentCmdHandler : UserAssignmentCmdHandler {
        protected string SharedGroupName {
            get;
            set;
        }

        protected int SharedGroupUid {
            get;
            set;
        }

        protected UserSharedGroupAssignmentCmdHandler( IPsGateway psGateway, IActivityLogger logger ) : base( psGateway, logger ) {
        }

        public override void Validate( ActivityCommand command ) {
            base.Validate( command );

            CmdHandlerBase.ValidateRequiredProperty( command, "Shared (Random) Group UID" );
        }

        public override void ResolveInputs( ActivityCommand command ) {
            base.ResolveInputs( command );

            this.ResolveDesktopGroup( command );
        }

        /// <summary>
        /// Protected so a subclass can resolve again from a command, while the string overload
        /// stays private.
        /// </summary>
        protected void ResolveDesktopGroup( ActivityCommand command ) {
            // The UID is read as a string and handed to the resolver unparsed; the integer
            // SharedGroupUid comes back from the resolver.
            string groupUid = command.GetPropertyValue<string>( "Shared (Random) Group UID" );
            this.ResolveDesktopGroup( groupUid );
        }

        private void ResolveDesktopGroup( string groupUid ) {
            DesktopGroupResolver resolver = new DesktopGroupResolver( this.XenDesktop );
            // Here the UID is the first argument and the name is empty, the reverse of the machine
            // and private desktop lookups, which pass an empty first argument and a name.
            resolver.ResolveDesktopGroup( groupUid, string.Empty );

            this.SharedGroupName = resolver.GroupName;
            this.SharedGroupUid = resolver.GroupUid;
        }
    }

    public class UserSharedGroupAssignmentPublisher : IPsObjectPublisher {
        private readonly string _userName;
        private readonly string _groupName;
        private readonly int _groupUid;

        public UserSharedGroupAssignmentPublisher( string userName, string groupName, int groupUid ) {
            this._userName = userName;
            this._groupName = groupName;
            this._groupUid = groupUid;
        }

        /// <summary>
        /// Publishes the user and the resolved group name and UID under fixed keys, with the UID as
        /// an int.
        /// </summary>
        public void Publish( Microsoft.SystemCenter.Orchestrator.Integration.IActivityResponse response ) {
            response.Publish( "User Name", this._userName );
            response.Publish( "Shared (Random) Group Name", this._groupName );
            response.Publish( "Shared (Random) Group UID", this._groupUid );
        }
    }
}
