/*
 * Base for activity command handlers that share a three-step flow. Validate checks the command's
 * inputs. ResolveInputs turns them into state on the handler and on the shared XenDesktop object.
 * ExecuteCommand uses that state and returns a publisher, so it depends on ResolveInputs having
 * run first on the same instance. The shown subclasses call each base step before their own work,
 * so the server and port checks and the admin address always come first. The static helpers throw
 * through ExceptionFactory on the first problem they find.
 */
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers {
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Core;

    using Interface;

    using PsGateway;

    public abstract class CmdHandlerBase : IActivityCommandHandler {
        private PsGateway PsGateway {
            get;
            set;
        }

        protected XenDesktop XenDesktop {
            get;
            private set;
        }

        protected IActivityLogger Logger {
            get;
            private set;
        }

        protected CmdHandlerBase( IPsGateway psGateway, IActivityLogger logger ) {
            // The injected gateway and the logger are wrapped once here, and XenDesktop is built
            // on that wrapper, so every XenDesktop call from this handler goes through the same
            // instance.
            this.PsGateway = new PsGateway( psGateway, logger );
            this.XenDesktop = new XenDesktop( this.PsGateway, logger );
            this.Logger = logger;
        }

        public virtual void Validate( ActivityCommand command ) {
            CmdHandlerBase.ValidateRequiredProperty( command, "XenDesktop Server" );
            CmdHandlerBase.ValidateRequiredProperty( command, "XenDesktop Server Port" );
        }

        /// <summary>
        /// Credentials are all-or-nothing. The check passes when neither property exists, or when
        /// both hold values. It throws otherwise, for example when both properties exist but the
        /// password is empty.
        /// </summary>
        protected static void ValidateCredentialInputs( ActivityCommand command, string userDisplayName, string passwordDisplayName ) {
            if ( !command.ContainsProperty( userDisplayName ) && !command.ContainsProperty( passwordDisplayName ) ) {
                return;
            }

            if ( !command.IsNullOrEmpty( userDisplayName ) && !command.IsNullOrEmpty( passwordDisplayName ) ) {
                return;
            }

            throw ExceptionFactory.CredentialException( userDisplayName, passwordDisplayName );
        }

        protected static void ValidateRequiredProperties( ActivityCommand command, IEnumerable<string> requiredInputs ) {
            // Throws for the first name, in the order given, whose value is null or empty; names
            // after it are not checked.
            foreach ( string missing in requiredInputs.Where( command.IsNullOrEmpty ) ) {
                throw ExceptionFactory.MissingRequiredPropertyException( command.Name, missing );
            }
        }

        protected static void ValidateRequiredProperty( ActivityCommand command, string propertyName ) {
            if ( command.IsNullOrEmpty( propertyName ) ) {
                throw ExceptionFactory.MissingRequiredPropertyException( command.Name, propertyName );
            }
        }

        /// <summary>
        /// Passes when neither password property exists; otherwise both must be non-empty and equal
        /// under the ordinal string comparison of !=.
        /// </summary>
        protected static void ValidatePasswordsMatch( ActivityCommand command, string passwordDisplayName, string passwordConfirmDisplayName ) {
            if ( !command.ContainsProperty( passwordDisplayName ) && !command.ContainsProperty( passwordConfirmDisplayName ) ) {
                return;
            }

            if ( command.IsNullOrEmpty( passwordDisplayName ) || command.IsNullOrEmpty( passwordConfirmDisplayName ) ) {
                throw ExceptionFactory.PasswordMismatchException( passwordDisplayName, passwordConfirmDisplayName );
            }

            string password = command.GetPropertyValue<string>( passwordDisplayName );
            string passwordConfirm = command.GetPropertyValue<string>( passwordConfirmDisplayName );

            if ( password != passwordConfirm ) {
                throw ExceptionFactory.PasswordMismatchException( passwordDisplayName, passwordConfirmDisplayName );
            }
        }

        public virtual void ResolveInputs( ActivityCommand command ) {
            this.ResolveAdminAddress( command );
        }

        /// <summary>
        /// Builds "server:port" with invariant formatting, so server "xd01" and port "80" give
        /// "xd01:80". Validate rejects empty values for both, so it should run before this.
        /// </summary>
        private void ResolveAdminAddress( ActivityCommand command ) {
            this.XenDesktop.AdminAddress = string.Format( CultureInfo.InvariantCulture, "{0}:{1}", command.GetPropertyValue<string>( "XenDesktop Server" ), command.GetPropertyValue<string>( "XenDesktop Server Port" ) );
        }

        public abstract IPsObjectPublisher ExecuteCommand( ActivityCommand command );

        /// <summary>
        /// Returns a new NullPublisher on every read rather than a shared instance.
        /// </summary>
        protected static IPsObjectPublisher NullPublisher {
            get {
                return new NullPublisher();
            }
        }
    }
}
