/*
 * Assigns a user to, or removes a user from, a private desktop. The abstract base requires the
 * desktop name. It then resolves that name through PrivateDesktopResolver into three values: the
 * desktop's UID, its resolved name and a desktop group name. Each concrete handler first changes
 * the user's access policy rules on that group and then the private desktop assignment itself, in
 * the same order for add and remove. Both then publish the user, desktop name and desktop UID.
 */
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers {
    using Core;

    using Interface;

    using PsGateway;

    using Resolvers;

    public class AssignUserToPrivateDesktopCmdHandler : UserPrivateDesktopAssignmentCmdHandler {
        public AssignUserToPrivateDesktopCmdHandler( IPsGateway psGateway, IActivityLogger logger ) : base( psGateway, logger ) {
        }

        public override IPsObjectPublisher ExecuteCommand( ActivityCommand command ) {
            // The group name here comes from the resolver, not from any input. If the next call
            // throws, the access policy change made here has already taken effect.
            this.XenDesktop.AddUserToGroupAccessPolicyRules( this.UserName, this.DesktopGroupName );
            this.XenDesktop.AssignUserToPrivateDesktop( this.UserName, this.PrivateDesktopName );
            return new UserPrivateDesktopAssignmentPublisher( this.UserName, this.PrivateDesktopName, this.PrivateDesktopUid );
        }
    }

    public class RemoveUserFromPrivateDesktopCmdHandler : UserPrivateDesktopAssignmentCmdHandler {
        public RemoveUserFromPrivateDesktopCmdHandler( IPsGateway psGateway, IActivityLogger logger ) : base( psGateway, logger ) {
        }

        public override IPsObjectPublisher ExecuteCommand( ActivityCommand command ) {
            // Removal follows the same order as assignment: group access rules first, then the
            // desktop.
            this.XenDesktop.RemoveUserFromGroupAccessPolicyRules( this.UserName, this.DesktopGroupName );
            this.XenDesktop.RemoveUserFromPrivateDesktop( this.UserName, this.PrivateDesktopName );
            return new UserPrivateDesktopAssignmentPublisher( this.UserName, this.PrivateDesktopName, this.PrivateDesktopUid );
        }
    }

    public abstract class UserPrivateDesktopAssignmentCmdHandler : UserAssignmentCmdHandler {
        protected int PrivateDesktopUid {
            get;
            set;
        }

        protected string PrivateDesktopName {
            get;
            set;
        }

        protected string DesktopGroupName {
            get;
            set;
        }

        protected UserPrivateDesktopAssignmentCmdHandler( IPsGateway psGateway, IActivityLogger logger ) : base( psGateway, logger ) {
        }

        public override void Validate( ActivityCommand command ) {
            base.Validate( command );

            CmdHandlerBase.ValidateRequiredProperty( command, "Private (Static) Desktop Name" );
        }

        public override void ResolveInputs( ActivityCommand command ) {
            base.ResolveInputs( command );

            this.ResolvePrivateDesktop( command );
        }

        /// <summary>
        /// Both overloads are private, so resolution can only start from the command's "Private
        /// (Static) Desktop Name" value.
        /// </summary>
        private void ResolvePrivateDesktop( ActivityCommand command ) {
            string pdName = command.GetPropertyValue<string>( "Private (Static) Desktop Name" );
            this.ResolvePrivateDesktop( pdName );
        }

        private void ResolvePrivateDesktop( string pdName ) {
            PrivateDesktopResolver resolver = new PrivateDesktopResolver( this.XenDesktop );
            // An empty first argument means lookup by name; UID, name and group name are all taken
            // from this single resolver call.
            resolver.ResolvePrivateDesktop( string.Empty, pdName );

            this.PrivateDesktopUid = resolver.PrivateDesktopUid;
            this.PrivateDesktopName = resolver.PrivateDesktopName;
            this.DesktopGroupName = resolver.DesktopGroupName;
        }
    }

    public class UserPrivateDesktopAssignmentPublisher : IPsObjectPublisher {
        private readonly string _userName;
        private readonly string _pdName;
        private readonly int _pdUid;

        public UserPrivateDesktopAssignmentPublisher( string userName, string pdName, int pdUid ) {
            this._userName = userName;
            this._pdName = pdName;
            this._pdUid = pdUid;
        }

        /// <summary>
        /// Publishes the user and the resolved desktop name and UID under fixed keys, with the UID
        /// as an int.
        /// </summary>
        public void Publish( Microsoft.SystemCenter.Orchestrator.Integration.IActivityResponse response ) {
            response.Publish( "User Name", this._userName );
            response.Publish( "Private (Static) Desktop Name", this._pdName );
            response.Publish( "Private (Static) Desktop UID", this._pdUid );
        }
    }
}
