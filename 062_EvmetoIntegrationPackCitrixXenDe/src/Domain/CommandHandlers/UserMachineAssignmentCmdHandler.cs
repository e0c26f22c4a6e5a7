/*
 * Assigns a user to, or removes a user from, one machine. UserMachineAssignmentCmdHandler stacks
 * on the user base and requires and resolves the machine after the user name, so by ExecuteCommand
 * UserName, MachineName and MachineUid are all set. The two concrete handlers differ only in the
 * XenDesktop call they make, and both publish the same user, machine name and UID through
 * UserMachineAssignmentPublisher.
 */
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers {
    using Core;

    using Interface;

    using PsGateway;

    using Resolvers;

    public class AssignUserToMachineCmdHandler : UserMachineAssignmentCmdHandler {
        public AssignUserToMachineCmdHandler( IPsGateway psGateway, IActivityLogger logger ) : base( psGateway, logger ) {
        }

        public override IPsObjectPublisher ExecuteCommand( ActivityCommand command ) {
            // UserName and MachineName must have been filled by ResolveInputs on this same
            // instance, otherwise both are still null here.
            this.XenDesktop.AddUserToMachine( this.UserName, this.MachineName );
            return new UserMachineAssignmentPublisher( this.UserName, this.MachineName, this.MachineUid );
        }
    }

    public class RemoveUserFromMachineCmdHandler : UserMachineAssignmentCmdHandler {
        public RemoveUserFromMachineCmdHandler( IPsGateway psGateway, IActivityLogger logger ) : base( psGateway, logger ) {
        }

        public override IPsObjectPublisher ExecuteCommand( ActivityCommand command ) {
            this.XenDesktop.RemoveUserFromMachine( this.UserName, this.MachineName );
            return new UserMachineAssignmentPublisher( this.UserName, this.MachineName, this.MachineUid );
        }
    }

    public abstract class UserMachineAssignmentCmdHandler : UserAssignmentCmdHandler {
        protected string MachineName {
            get;
            private set;
        }

        protected int MachineUid {
            get;
            private set;
        }

        protected UserMachineAssignmentCmdHandler( IPsGateway psGateway, IActivityLogger logger ) : base( psGateway, logger ) {
        }

        public override void Validate( ActivityCommand command ) {
            base.Validate( command );

            CmdHandlerBase.ValidateRequiredProperty( command, "Machine Name" );
        }

        public override void ResolveInputs( ActivityCommand command ) {
            base.ResolveInputs( command );

            this.ResolveMachine( command );
        }

        /// <summary>
        /// Reads the raw name from the command and hands it to the string overload, which
        /// subclasses can also call directly with a name taken from elsewhere.
        /// </summary>
        private void ResolveMachine( ActivityCommand command ) {
            string machineName = command.GetPropertyValue<string>( "Machine Name" );
            this.ResolveMachine( machineName );
        }

        protected void ResolveMachine( string machineName ) {
            MachineResolver resolver = new MachineResolver( this.XenDesktop );
            // An empty first argument makes this a lookup by name; the stored MachineName comes
            // from the resolver rather than from the input string.
            resolver.ResolveMachine( string.Empty, machineName );

            this.MachineName = resolver.MachineName;
            this.MachineUid = resolver.MachineUid;
        }
    }

    public class UserMachineAssignmentPublisher : IPsObjectPublisher {
        private readonly string _userName;
        private readonly string _machineName;
        private readonly int _machineUid;

        public UserMachineAssignmentPublisher( string userName, string machineName, int machineUid ) {
            this._userName = userName;
            this._machineName = machineName;
            this._machineUid = machineUid;
        }

        /// <summary>
        /// Publishes three fixed output keys, with the UID published as an int.
        /// </summary>
        public void Publish( Microsoft.SystemCenter.Orchestrator.Integration.IActivityResponse response ) {
            response.Publish( "User Name", this._userName );
            response.Publish( "Machine Name", this._machineName );
            response.Publish( "Machine UID", this._machineUid );
        }
    }
}
