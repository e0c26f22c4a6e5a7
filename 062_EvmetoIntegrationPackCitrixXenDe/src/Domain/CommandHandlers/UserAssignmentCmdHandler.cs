/*
 * Shared base for handlers that act on a user: it adds a required "User Name" check to validation
 * and copies that value into UserName during input resolution, after the server checks and admin
 * address from the base class.
 */
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers {
    using Core;
    using Interface;

    using PsGateway;

    public abstract class UserAssignmentCmdHandler : CmdHandlerBase {
        protected string UserName {
            get;
            set;
        }

        protected UserAssignmentCmdHandler( IPsGateway psGateway, IActivityLogger logger ) : base( psGateway, logger ) {
        }

        public override void Validate( ActivityCommand command ) {
            base.Validate( command );

            CmdHandlerBase.ValidateRequiredProperty( command, "User Name" );
        }

        public override void ResolveInputs( ActivityCommand command ) {
            base.ResolveInputs( command );

            this.ResolveUserName( command );
        }

        protected void ResolveUserName( ActivityCommand command ) {
            this.UserName = command.GetPropertyValue<string>( "User Name" );
        }
    }
}
