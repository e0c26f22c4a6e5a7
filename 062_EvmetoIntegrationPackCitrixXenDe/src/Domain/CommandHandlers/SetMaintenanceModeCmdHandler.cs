/*
 * Puts one machine into or out of maintenance mode. Validate requires the machine name.
 * ResolveInputs looks the machine up through MachineResolver and keeps its UID and resolved name.
 * ExecuteCommand reads the on/off flag, applies it to that machine and publishes the machine's UID
 * and name.
 */
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers {
    using Core;

    using Interface;

    using PsGateway;

    using Resolvers;

    public class SetMaintenanceModeCmdHandler : CmdHandlerBase {
        private int MachineUid {
            get;
            set;
        }

        private string MachineName {
            get;
            set;
        }

        public SetMaintenanceModeCmdHandler( IPsGateway psGateway, IActivityLogger logger )
            : base( psGateway, logger ) {
        }

        public override void Validate( ActivityCommand command ) {
            base.Validate( command );

            CmdHandlerBase.ValidateRequiredProperty( command, "Machine Name" );
        }

        public override void ResolveInputs( ActivityCommand command ) {
            base.ResolveInputs( command );

            this.ResolveMachine( command );
        }

        private void ResolveMachine( ActivityCommand command ) {
            string machineName = command.GetPropertyValue<string>( "Machine Name" );

            MachineResolver resolver = new MachineResolver( this.XenDesktop );
            // The first argument is left empty so the lookup goes by name. The resolver's name,
            // not the raw input string, is what gets stored and used later.
            resolver.ResolveMachine( string.Empty, machineName );

            this.MachineUid = resolver.MachineUid;
            this.MachineName = resolver.MachineName;
        }

        public override IPsObjectPublisher ExecuteCommand( ActivityCommand command ) {
            // The flag is read at execution time, not during validation or input resolution.
            bool enableMaintenance = command.GetPropertyValue<bool>( "Maintenance Mode Enabled" );

            // Uses MachineName set by ResolveInputs on this instance; without that step it is
            // still null.
            this.XenDesktop.SetMaintenanceMode( this.MachineName, enableMaintenance );
            return new MachineInfoPublisher( this.MachineUid, this.MachineName );
        }
    }
}
