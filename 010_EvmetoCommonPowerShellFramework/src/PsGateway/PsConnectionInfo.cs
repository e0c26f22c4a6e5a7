/*
 * Wraps WSManConnectionInfo for remote PowerShell connections. Create validates the required
 * strings, turns the user name and password into a PSCredential, replaces non-positive timeouts
 * with one-minute defaults, and calls the private constructor. That constructor builds the
 * underlying connection object and maps the authentication name to an enum value. Most properties
 * read straight from the wrapped object, and an implicit conversion hands that object to APIs
 * expecting WSManConnectionInfo.
 */
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Evmeto.Common.PowerShellFramework;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    public class PsConnectionInfo
    {
        private readonly WSManConnectionInfo _connInfo;

        /// <summary>
        /// Both defaults are in milliseconds and apply when a caller passes zero or a negative
        /// timeout.
        /// </summary>
        private const int DefaultOpenTimeoutMilliseconds = 60000; //1min
        private const int DefaultIdleTimeoutMilliseconds = 60000; // 1 min
        public const string PowerShell64Uri = "http://schemas.microsoft.com/powershell/Microsoft.PowerShell";
        public const string PowerShell32Uri = "http://schemas.microsoft.com/powershell/Microsoft.PowerShell32";
        public const string Wsman = "WSMAN";
        public const string Credssp = "Credssp";

        /// <summary>
        /// Port and shellUri are not checked here. Timeout example: an openTimeoutMs of 0 or -5
        /// becomes 60000, while 30000 is kept. UserName and UseSsl are set by the initializer
        /// because the class keeps its own copies of them rather than reading the wrapped object.
        /// </summary>
        public static PsConnectionInfo Create(string computerName, int port, string userName,
            string password, string appName = Wsman, string authMech = Credssp, bool useSsl = false,
            bool skipCaCheck = false, bool skipCnCheck = false, bool skipRevocationCheck = false,
            int openTimeoutMs = DefaultOpenTimeoutMilliseconds, int idleTimeoutMs = DefaultIdleTimeoutMilliseconds,
            string shellUri = PowerShell64Uri)
        {
            ValidateRequiredParameter("Computer Name", computerName);
            ValidateRequiredParameter("User Name", userName);
            ValidateRequiredParameter("Password", password);
            ValidateRequiredParameter("App Name", appName);
            ValidateRequiredParameter("Authentication mechanism", authMech);

            return new PsConnectionInfo(computerName, port,
                MakePsCredentials(userName, password), appName,
                authMech, useSsl, skipCaCheck,
                skipCnCheck, skipRevocationCheck, 
                openTimeoutMs > 0 ? openTimeoutMs : DefaultOpenTimeoutMilliseconds, 
                idleTimeoutMs > 0 ? idleTimeoutMs : DefaultIdleTimeoutMilliseconds,
                shellUri) { UserName = userName, UseSsl=useSsl };
        }

        /// <summary>
        /// Rejects both null and empty strings, naming the parameter in the
        /// PowerShellFrameworkException message.
        /// </summary>
        private static void ValidateRequiredParameter(string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw ExceptionFactory.RequiredParameterNotSpecified(name);
            }
        }

        /// <summary>
        /// Every setting is applied once here. The wrapped object is held in a readonly field, and
        /// the class's properties expose no setters for its settings.
        /// </summary>
        private PsConnectionInfo(string computerName, int port,
            PSCredential cred, string appName, string authMech,
            bool useSsl, bool skipCaCheck, bool skipCnCheck,
            bool skipRevocationCheck, int openTimeoutMs, int idleTimeoutMs, string shellUri)
        {
            //ignore the fact that openTimeout is obsolete it doesn't seem
            //to know about new one enabling changing open timeout via PSSessionOption.
            var connInfo = new WSManConnectionInfo(useSsl, computerName, port, appName,
                shellUri, cred, openTimeoutMs)
            {
                AuthenticationMechanism = GetAuthMechanism(authMech),
                SkipCACheck = skipCaCheck,
                SkipCNCheck = skipCnCheck,
                SkipRevocationCheck = skipRevocationCheck,
                IdleTimeout = idleTimeoutMs
            };

            _connInfo = connInfo;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "kerberos" is rejected, and any unlisted name
        /// throws a PowerShellFrameworkException. Create already rejects null or empty names before
        /// this runs.
        /// </summary>
        private static AuthenticationMechanism GetAuthMechanism(string authMech)
        {
            switch (authMech)
            {
                case "Default":
                    return AuthenticationMechanism.Default;
                case "Basic":
                    return AuthenticationMechanism.Basic;
                case "Negotiate":
                    return AuthenticationMechanism.Negotiate;
                case "NegotiateWithImplicitCredential":
                    return AuthenticationMechanism.NegotiateWithImplicitCredential;
                case Credssp:
                    return AuthenticationMechanism.Credssp;
                case "Digest":
                    return AuthenticationMechanism.Digest;
                case "Kerberos":
                    return AuthenticationMechanism.Kerberos;
                default:
                    throw ExceptionFactory.InvalidAuthenticationMechanismEx(authMech);
            }
        }

        public PSCredential Credential { get { return _connInfo.Credential; } }
        public AuthenticationMechanism AuthenticationMechanism { get { return _connInfo.AuthenticationMechanism; } }
        public string ComputerName { get { return _connInfo.ComputerName; } }
        public string AppName { get { return _connInfo.AppName; } }
        public string UserName { get; private set; }
        public int Port { get { return _connInfo.Port; } }
        public bool SkipCaCheck { get { return _connInfo.SkipCACheck; } }
        public bool SkipCnCheck { get { return _connInfo.SkipCNCheck; } }
        public bool SkipRevocationCheck { get { return _connInfo.SkipRevocationCheck; } }
        public bool UseSsl { get; private set; }

        /// <summary>
        /// Returns the wrapped instance itself, not a copy, so changes made through the converted
        /// value are visible through this object's properties.
        /// </summary>
        public static implicit operator WSManConnectionInfo(PsConnectionInfo connInfo)
        {
            return connInfo._connInfo;
        }

        /// <summary>
        /// Delegates to PsCredentialHelper, which copies the password characters into a
        /// SecureString. Create validates the password first, so it is non-empty on that path.
        /// </summary>
        public static PSCredential MakePsCredentials(string userName, string password)
        {
            return PsCredentialHelper.Create(userName, password);
        }

        /// <summary>
        /// Lists the connection settings and user name but leaves out the password and credential.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture, 
                "ComputerName: {0}, Port: {1}, UseSsl: {2}, AppName: {3}, UserName: {4}, AuthMech: {5}, SkipCaCheck: {6}, SkipCnCheck: {7}, SkipRevocationCheck {8}",
                ComputerName, Port, UseSsl, AppName, UserName, AuthenticationMechanism, 
                SkipCaCheck, SkipCnCheck, SkipRevocationCheck);
        }
    }
}
