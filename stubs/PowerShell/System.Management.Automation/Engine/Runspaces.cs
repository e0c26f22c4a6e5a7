// Stand-in for Windows PowerShell's engine: runspaces. Local and remote (WSMan) runspaces both run their
// commands on the in-memory engine (see CommandRegistry); a runspace keeps its session variables.
using System.Collections.Generic;

namespace System.Management.Automation.Runspaces
{
    public enum AuthenticationMechanism
    {
        Default,
        Basic,
        Negotiate,
        NegotiateWithImplicitCredential,
        Credssp,
        Digest,
        Kerberos
    }

    public abstract class RunspaceConnectionInfo
    {
        public string ComputerName { get; protected set; }
        public PSCredential Credential { get; set; }
        public AuthenticationMechanism AuthenticationMechanism { get; set; }
        public int OpenTimeout { get; set; }
        public int IdleTimeout { get; set; }
    }

    public sealed class WSManConnectionInfo : RunspaceConnectionInfo
    {
        public WSManConnectionInfo(bool useSsl, string computerName, int port, string appName, string shellUri, PSCredential credential, int openTimeout)
        {
            UseSsl = useSsl;
            ComputerName = computerName;
            Port = port;
            AppName = appName;
            ShellUri = shellUri;
            Credential = credential;
            OpenTimeout = openTimeout;
        }

        public WSManConnectionInfo(bool useSsl, string computerName, int port, string appName, string shellUri, PSCredential credential)
            : this(useSsl, computerName, port, appName, shellUri, credential, 180000)
        {
        }

        public WSManConnectionInfo(Uri uri, string shellUri, PSCredential credential)
            : this(uri.Scheme == Uri.UriSchemeHttps, uri.Host, uri.Port, uri.AbsolutePath.Trim('/'), shellUri, credential)
        {
        }

        public bool UseSsl { get; }
        public int Port { get; }
        public string AppName { get; }
        public string ShellUri { get; }
        public bool SkipCACheck { get; set; }
        public bool SkipCNCheck { get; set; }
        public bool SkipRevocationCheck { get; set; }
    }

    public class Runspace : IDisposable
    {
        internal Runspace(RunspaceConnectionInfo connectionInfo)
        {
            ConnectionInfo = connectionInfo;
        }

        /// <summary>Null for a local runspace.</summary>
        public RunspaceConnectionInfo ConnectionInfo { get; }

        internal bool IsOpen { get; private set; }

        internal Dictionary<string, object> Variables { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The filter functions scripts defined, by name: each says whether it writes the object piped in.</summary>
        internal Dictionary<string, Func<object, bool>> Functions { get; } = new Dictionary<string, Func<object, bool>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Only sets a flag, even for a remote runspace, while PowerShell connects to the computer
        /// here and throws if it cannot.
        /// </summary>
        public void Open() => IsOpen = true;

        public void Close() => IsOpen = false;

        public void Dispose() => Close();
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace() => new Runspace(null);

        public static Runspace CreateRunspace(RunspaceConnectionInfo connectionInfo) =>
            new Runspace(connectionInfo ?? throw new ArgumentNullException(nameof(connectionInfo)));
    }
}
