/*
 * Wraps a remote PowerShell gateway. Every command call is forwarded to whichever inner gateway is
 * current. After opening the runspace, it runs a connect script with the configured admin
 * credentials and stores the connection id that comes back. On known throttling or session errors
 * it disposes the inner gateway, builds a new one and tries again, up to the configured count.
 * Dispose closes that connection first, making up to three attempts, and only then releases the
 * inner gateway.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.Common.PowerShellFramework.PsGateway;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Activities
{
    /// <summary>
    /// Implements IPsGateway by wrapping a remote gateway and extending the behavior of OpenRunspace and Dispose.
    /// 
    /// OpenRunspace will:
    /// 	- open the remote ps runspace
    /// 	- call Connect-ExchangeOnline with credential to establish our connection (retrying on throttling errors)
    /// 
    /// Dispose will:
    /// 	- call Disconnect-ExchangeOnline to close our Exchange Online connection
    /// 	- dispose the remote gateway
    /// </summary>
    public class ExchangeOnlineGateway : IPsGateway
    {
        private readonly ExchangeConfiguration _configuration;
        private readonly IActivityLogger _logger;
        /// <summary>
        /// Not readonly, because the retry loop replaces it and Dispose sets it to null.
        /// </summary>
        private IPsGateway _remotePsGateway;

        /// <summary>
        /// Message fragments matched against exception messages to decide whether a failed connect
        /// is retried. The "too frequent" fragment also lengthens the pause between attempts.
        /// </summary>
        public const string ExceededMaxConnections = "exceeded the maximum number of connections allowed";
        public const string ExceededRunspaceBudget = "exceeded your budget to create runspace";
        public const string RequestIsTooFrequent = "request is too frequent";
        public const string ShellNotFoundOnServer = "shell was not found on the server";

        private bool _isDisposed;
        /// <summary>
        /// Set once the connect script returns without throwing; it gates the disconnect step.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// First object emitted by the connect script, or null if it emitted none.
        /// </summary>
        private string _connectionId;

        public ExchangeOnlineGateway(
            ExchangeConfiguration configuration,
            IActivityLogger logger)
        {
            _configuration = configuration;
            _logger = logger;

            _remotePsGateway = CreateRemotePsGateway(configuration, logger);
        }

        private static IPsGateway CreateRemotePsGateway(
            ExchangeConfiguration configuration,
            IActivityLogger logger)
        {
            // Uses CredSSP over WSMan. The open timeout comes from settings, e.g. 60 s becomes
            // 60000 ms.
            var psConnectionInfo = PsConnectionInfo.Create(
                configuration.WinRmServer,
                configuration.WinRmPort,
                configuration.WinRmUser,
                configuration.WinRmPassword,
                appName: "WSMAN",
                authMech: "Credssp",
                useSsl: configuration.UseSsl,
                skipCaCheck: configuration.SkipCaCheck,
                skipCnCheck: configuration.SkipCnCheck,
                skipRevocationCheck: configuration.SkipRevocationCheck,
                openTimeoutMs: configuration.OpenTimeoutSeconds * 1000,
                shellUri: "http://schemas.microsoft.com/powershell/Microsoft.PowerShell");

            var remotePsGateway = new RemoteGateway(
                psConnectionInfo,
                logger);

            // Every gateway, including those rebuilt during retries, comes from this method, so
            // each one gets the same ignored-warning substrings.
            remotePsGateway.IgnorePsWarning("Your connection has been redirected to the following URI");
            remotePsGateway.IgnorePsWarning("unapproved verbs that might make them less discoverable");

            return remotePsGateway;
        }

        public PsResponse Execute(PsRequest request)
        {
            // Forwards to the current inner gateway, so the scripts run during connect and
            // disconnect also go through it.
            return _remotePsGateway.Execute(
                request: request);
        }

        public PsResponse ExecuteScript(string script)
        {
            return _remotePsGateway.ExecuteScript(
                script: script);
        }

        public PsResponse ExecuteScript(string script, System.Collections.Generic.IDictionary<string, object> parameters)
        {
            return _remotePsGateway.ExecuteScript(
                script: script,
                parameters: parameters);
        }

        public PsResponse Execute(System.Collections.Generic.IEnumerable<PsStatement> statements)
        {
            return _remotePsGateway.Execute(
                statements: statements);
        }

        public void OpenRunspace(
            System.Collections.Generic.ICollection<string> snapIns,
            System.Collections.Generic.ICollection<string> modules)
        {
            // The snapIns and modules arguments are not passed on. A failure opening the runspace
            // itself is not caught here; only a PsGatewayException from the connect step is.
            _remotePsGateway.OpenRunspace(null, null);

            // Now connect to Exchange Online
            try
            {
                ConnectExchangeOnline();
            }
            catch (PsGatewayException ex)
            {
                // Errors that cannot be retried, and any error when the retry count is zero,
                // propagate unchanged.
                if (!ShouldRetryOnEx(ex))
                    throw;

                ReportWarning(ex, "Exchange ImportSession error, retrying");
                RetryConnectExchangeOnline(ex);
            }
        }

        public void IgnorePsWarning(string substring)
        {
            _remotePsGateway.IgnorePsWarning(substring);
        }

        public DateTime LastInvokeTime => _remotePsGateway.LastInvokeTime;

        /// <summary>
        /// Uses a case-sensitive substring match on the message. A negative retry count passes the
        /// zero check, but the retry loop then runs no attempts and rethrows the first error.
        /// </summary>
        private bool ShouldRetryOnEx(Exception ex)
        {
            if (_configuration.ConnectRetryCount == 0)
                return false;

            return ex.Message.Contains(ExceededMaxConnections) ||
                   ex.Message.Contains(ExceededRunspaceBudget) ||
                   ex.Message.Contains(RequestIsTooFrequent) ||
                   ex.Message.Contains(ShellNotFoundOnServer);
        }

        /// <summary>
        /// Writes the summary and message both to the log and to the activity response.
        /// </summary>
        private void ReportWarning(Exception ex, string summary)
        {
            _logger.LogWarning(string.Format(CultureInfo.InvariantCulture, "{0}. {1}", summary, ex.Message));
            _logger.ReportWarning(summary: summary, message: ex.Message);
        }

        private void ReportError(Exception ex, string summary)
        {
            _logger.LogError(string.Format(CultureInfo.InvariantCulture, "{0}. {1}", summary, ex.Message));
            _logger.ReportError(summary: summary, message: ex.Message);
        }

        /// <summary>
        /// Each attempt disposes the current gateway, sleeps, builds a fresh gateway, opens it and
        /// connects again. The pause starts at the configured interval and grows only after a "too
        /// frequent" error. For example, with 40 s the first attempt waits 40 s, and after a "too
        /// frequent" failure the next waits 80 s. An error that cannot be retried ends the loop by
        /// throwing that error. If every attempt fails with retryable errors, the error from the
        /// first connect is thrown.
        /// </summary>
        private void RetryConnectExchangeOnline(Exception initialEx)
        {
            var basePauseInterval = _configuration.ConnectRetryIntervalSeconds * 1000;
            var pauseInterval = basePauseInterval;

            for (var retryTryNo = 1;
                retryTryNo <= _configuration.ConnectRetryCount;
                retryTryNo++)
            {
                try
                {
                    // sleep interval, reinstantiate remote gateway in case that was the cause for the error
                    _remotePsGateway.Dispose();
                    Thread.Sleep(pauseInterval);

                    _remotePsGateway = CreateRemotePsGateway(_configuration, _logger);
                    _remotePsGateway.OpenRunspace(null, null);

                    ConnectExchangeOnline();

                    return; // stop trying
                }
                catch (PsGatewayException ex)
                {
                    // The count is one-based, so the second attempt reports "ConnectExchangeOnline
                    // error on retry 2".
                    var retryErrorDetail = string.Format("{0} error on retry {1}",
                        nameof(ConnectExchangeOnline), retryTryNo);

                    if (!ShouldRetryOnEx(ex))
                        throw;

                    ReportWarning(ex, retryErrorDetail);

                    if (ex.Message.Contains(RequestIsTooFrequent))
                        pauseInterval += basePauseInterval;
                }
            }

            throw initialEx; // give up and rethrow original exception
        }

        private static string EscapeForSingleQuotes(string value)
        {
            // Doubles each ASCII apostrophe and each typographic single quote, which is how
            // PowerShell escapes them inside single-quoted strings. For example, O'Brien becomes
            // O''Brien. Null stays null and renders as empty text in the interpolated script.
            return value == null ? null : Regex.Replace(value, "['\u2018\u2019\u201A\u201B]", "$0$0");
        }

        /// <summary>
        /// The script runs in the remote runspace. It forces TLS 1.2 and builds a credential from
        /// the escaped user name and password. It passes -DisableWAM only when the installed
        /// Connect-ExchangeOnline definition declares that switch, then emits the connection id.
        /// Doubled braces are literal braces in the interpolated string.
        /// </summary>
        private void ConnectExchangeOnline()
        {
            var script = $@"
                [Net.ServicePointManager]::SecurityProtocol = [Net.SecurityProtocolType]::Tls12

                $userName = '{EscapeForSingleQuotes(_configuration.ExchangeAdminUser)}';
                $pwStr = '{EscapeForSingleQuotes(_configuration.ExchangeAdminPassword)}';
                $pw = ConvertTo-SecureString $pwStr -AsPlainText -Force;
                $cred = New-Object System.Management.Automation.PSCredential($userName, $pw);

                $connectCommand = Get-Command 'Connect-ExchangeOnline'
                if ($connectCommand.Definition.Contains('[switch] $DisableWAM')) {{ 
                    Connect-ExchangeOnline -Credential $cred -DisableWAM
                }} else {{
                    Connect-ExchangeOnline -Credential $cred
                }}

                $connectionInfo = Get-ConnectionInformation
                $connectionInfo.ConnectionId
                ";

            var res = ExecuteScript(script);
            // Takes the first object emitted, if any. _connected is set even when no id came back,
            // so Dispose still tries to disconnect.
            _connectionId = res?.PsObjects?.FirstOrDefault()?.ToString();
            _connected = true;
        }

        /// <summary>
        /// Skipped when never connected. Adds -ConnectionId when an id was captured. Makes up to
        /// three attempts, 15 s apart. Failures on the first two attempts are logged as warnings. A
        /// third failure is reported as an error and swallowed, leaving _connected true.
        /// </summary>
        private void DisconnectExchangeOnline()
        {
            if (!_connected)
                return;

            var attempt = 1;
            while (true)
            {
                try
                {
                    var script = "Disconnect-ExchangeOnline -Confirm:$false";

                    if (!_connectionId.IsNullOrEmpty())
                        script += $" -ConnectionId {_connectionId}";

                    ExecuteScript(script);
                    _connected = false;
                    _connectionId = null;
                    break;
                }
                catch (Exception ex)
                {
                    var detail = string.Format("{0} error on try {1}",
                        nameof(DisconnectExchangeOnline), attempt);

                    if (attempt >= 3)
                    {
                        ReportError(ex, detail);
                        return;
                    }

                    ReportWarning(ex, detail);
                    Thread.Sleep(TimeSpan.FromSeconds(15)); // try to minimize conflicts
                    attempt++;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return at once.
            if (_isDisposed)
                return;

            // Only the disposing path disconnects and releases the inner gateway. The finalizer
            // path skips all of this, because other managed objects may already have been
            // finalized.
            if (disposing)
                if (_remotePsGateway != null)
                {
                    DisconnectExchangeOnline();
                    _remotePsGateway.Dispose();
                    _remotePsGateway = null;
                }

            _isDisposed = true;
        }

        ~ExchangeOnlineGateway()
        {
            // Only marks the instance as disposed.
            Dispose(false);
        }
    }
}
