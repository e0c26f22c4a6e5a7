/*
 * Runs PowerShell commands, pipelines and scripts in one runspace, either local or remote over
 * WSMan, turns warnings into log and report entries, and turns errors into exceptions. A
 * subclass's OpenRunspace fills the shared _runspace through OpenLocalRunspace or
 * OpenRemoteRunspace. Each Execute or ExecuteScript call builds a fresh PowerShell object and
 * passes it to InvokePowerShell, which binds it to that runspace and invokes it. CheckWarnings and
 * CheckErrors then read its streams before a PsResponse is returned. Opening, invoking and
 * disposing all lock _runspaceAccess, so they never overlap.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Text;
using Evmeto.Common.Integration.Activity.Log;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// PowerShell Gateway; provides access to running PowerShell cmdlets.
    /// </summary>
    public abstract class PsGatewayBase : IPsGateway, IDisposable
    {
        #region Instance variables

        /// <summary>
        /// Substrings registered through IgnorePsWarning. A warning whose message contains any of
        /// them, ignoring case, is left out of the log and the report.
        /// </summary>
        private readonly IList<string> _ignoredWarnings = new List<string>();

        /// <summary>
        /// Guards _runspace. C# locks are reentrant, so Execute(PsRequest) can hold this lock and
        /// still reach InvokePowerShell and DefineFilter, which take it again on the same thread.
        /// </summary>
        private readonly object _runspaceAccess = new object();
        private Runspace _runspace;

        /// <summary>
        /// Lets Dispose run more than once, and also from the finalizer, with only the first call
        /// doing any work.
        /// </summary>
        private bool _isDisposed;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PsGatewayBase"/> class. 
        /// Use PsGatewayFactory to access a an instance of this class.
        /// </summary>
        protected PsGatewayBase(IActivityLogger logger)
        {
            // ConnectionInfo stays null here. OpenLocalRunspace does not read it, but
            // OpenRemoteRunspace does.
            Logger = logger;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PsGatewayBase" /> class.
        /// </summary>
        /// <param name="connInfo">Connection info object.</param>
        /// <param name="logger">The logger.</param>
        protected PsGatewayBase(PsConnectionInfo connInfo, IActivityLogger logger)
        {
            ConnectionInfo = connInfo;
            Logger = logger;
        }

        /// <summary>
        /// RemoteGateway opens the remote runspace, then adds snap-ins, then imports modules.
        /// PsGatewayFactory calls this right after construction, before returning the gateway.
        /// </summary>
        public abstract void OpenRunspace(ICollection<string> snapIns, ICollection<string> modules);

        #endregion


        #region Properties

        /// <summary>
        /// Gets DateTime of when last PowerShell invocation was made.
        /// </summary>
        /// <value>
        /// The last invoked PowerShell command time.
        /// </value>
        public DateTime LastInvokeTime { get; private set; }

        /// <summary>
        /// Gets PowerShell logger.
        /// </summary>
        protected IActivityLogger Logger { get; set; }

        /// <summary>
        /// OpenRemoteRunspace casts this to WSManConnectionInfo, so the stored value must support
        /// that cast. A failed cast is caught there and rethrown as the open-runspace exception.
        /// </summary>
        protected PsConnectionInfo ConnectionInfo { get; private set; }

        /// <summary>
        /// The runspace that commands run in; set by the gateways that open their own.
        /// </summary>
        protected Runspace Runspace
        {
            get { return _runspace; }
            set { _runspace = value; }
        }

        #endregion


        #region Runspace initialization and maintenance

        /// <summary>
        /// Opens a local System.Management.Automation.Runspaces.Runspace.
        /// </summary>
        protected void OpenLocalRunspace()
        {
            // Holding the lock means no invocation can bind to the runspace while it is being
            // created and opened. Any failure in either step is wrapped and rethrown.
            lock (_runspaceAccess)
            {
                try
                {
                    _runspace = RunspaceFactory.CreateRunspace();
                    Logger.LogInfo("Trying to open a local runspace.");
                    _runspace.Open();
                    Logger.LogInfo("Successfully opened a local runspace.");
                }
                catch (Exception ex)
                {
                    throw ExceptionFactory.PowerShellOpenLocalRunspaceEx(ex);
                }
            }
        }

        /// <summary>
        /// Connects to a remote machine via WSMan and opens a remote System.Management.Automation.Runspaces.Runspace.
        /// </summary>
        protected void OpenRemoteRunspace()
        {
            lock (_runspaceAccess)
            {
                try
                {
                    // An InvalidCastException from this cast is caught by the catch below like any
                    // other failure.
                    var wsmanInfo = (WSManConnectionInfo) ConnectionInfo;
                    _runspace = RunspaceFactory.CreateRunspace(wsmanInfo);
                    Logger.LogInfo("Trying to open a remote runspace with parameters: {0}.", ConnectionInfo.ToString());
                    _runspace.Open();

                    Logger.LogInfo(
                        "Successfully opened a remote runspace with parameters {0}.", ConnectionInfo.ToString());
                }
                catch (Exception ex)
                {
                    throw ExceptionFactory.PowerShellOpenRemoteRunspaceEx(ConnectionInfo.ToString(), ex);
                }
            }
        }

        #endregion


        #region Invoke PowerShell

        /// <summary>
        /// Executes the specified PowerShell command.
        /// </summary>
        /// <param name="request"> <see cref="PsRequest"/> to execute.</param>
        public PsResponse Execute(PsRequest request)
        {
            // The lock covers the whole call, so defining the filter function and running the
            // command that uses it cannot be interleaved with another thread's invocation.
            lock (_runspaceAccess)
            using (var powerShell = PowerShell.Create())
            {
                // AddParameters with an IDictionary adds each entry as a named parameter.
                powerShell.AddCommand(request.PsCommandName);
                powerShell.AddParameters(request.Parameters);

                if (request.HasFilter())
                {
                    // The filter must exist in the runspace before the pipeline below refers to it
                    // by name. Each filtered request redefines it, replacing the expression used
                    // by the previous request.
                    DefineFilter("EvmetoObjectFilter", request.Filter);
                    powerShell.AddCommand("EvmetoObjectFilter");
                }

                // PsRequest.ToString leaves out parameters marked secret, so this text can appear
                // in logs and exception messages.
                var commandInfo = request.ToString();

                ICollection<PSObject> result = InvokePowerShell(powerShell, commandInfo);

                // Warnings are checked before errors so they are still logged when CheckErrors
                // throws.
                CheckWarnings(commandInfo, powerShell.Streams.Warning);
                CheckErrors(commandInfo, powerShell.Streams.Error, result);

                // The response carries the full warning stream, including warnings that
                // IgnorePsWarning kept out of the log.
                return new PsResponse(result, powerShell.Streams.Warning);
            }
        }

        /// <summary>
        /// All statements run in a single Invoke, and the returned collection holds the output of
        /// every statement together. Within a PsStatement, each PsRequest part becomes a command
        /// and each string part becomes a script, and together they form one pipeline. Parts of any
        /// other type are skipped.
        /// </summary>
        public PsResponse Execute(IEnumerable<PsStatement> statements)
        {
            using (var powerShell = PowerShell.Create())
            {
                // Setting $ErrorActionPreference to 'Stop' makes non-terminating errors stop
                // execution and surface as an exception from Invoke.
                powerShell.AddScript("$ErrorActionPreference = 'Stop';");
                // Without this separator, the first command added next would receive the
                // preference script's output as pipeline input instead of starting its own
                // statement.
                powerShell.AddStatement();

                foreach (PsStatement statement in statements)
                {
                    foreach (object part in statement.PipelineParts)
                    {
                        if (part is PsRequest)
                        {
                            PsRequest psRequest = part as PsRequest;
                            powerShell.AddCommand(psRequest.PsCommandName);
                            powerShell.AddParameters(psRequest.Parameters);
                        }
                        else if (part is string)
                        {
                            string pipeLineScript = part as string;
                            powerShell.AddScript(pipeLineScript);
                        }
                    }

                    // Closes the current pipeline so the next PsStatement starts a new statement
                    // rather than extending this one.
                    powerShell.AddStatement();
                }


                ICollection<PSObject> result = InvokePowerShell(powerShell, "statements");

                CheckWarnings("statements", powerShell.Streams.Warning);
                CheckErrors("statements", powerShell.Streams.Error, result);

                return new PsResponse(result, powerShell.Streams.Warning);
            }
        }

        /// <summary>
        /// Executes the specified PowerShell script.
        /// </summary>
        /// <param name="script">Script to be executed.</param>
        public PsResponse ExecuteScript(string script)
        {
            // No AddStatement separates the two scripts here, so they form one pipeline.
            using (var powerShell = PowerShell.Create())
            {
                powerShell.AddScript("$ErrorActionPreference = 'Stop';");
                powerShell.AddScript(script);

                ICollection<PSObject> result = InvokePowerShell(powerShell, "<script>");

               CheckWarnings("<script>", powerShell.Streams.Warning);
                CheckErrors("<script>", powerShell.Streams.Error, result);

                return new PsResponse(result, powerShell.Streams.Warning);
            }
        }

        /// <summary>
        /// AddParameter attaches to the last command added, which is the caller's script, so that
        /// script must declare parameters with these names. The dictionary must not be null,
        /// because the foreach enumerates it.
        /// </summary>
        public PsResponse ExecuteScript(string script, IDictionary<string, object> parameters)
        {
            using (PowerShell powerShell = PowerShell.Create())
            {
                powerShell.AddScript("$ErrorActionPreference = 'Stop';");
                powerShell.AddScript(script);

                foreach (var parameter in parameters)
                {
                    powerShell.AddParameter(parameter.Key, parameter.Value);
                }

                ICollection<PSObject> result = InvokePowerShell(powerShell, "<script>");

                CheckWarnings("<script>", powerShell.Streams.Warning);
                CheckErrors("<script>", powerShell.Streams.Error, result);

                return new PsResponse(result, powerShell.Streams.Warning);
            }
        }

        /// <summary>
        /// filterExpression is inserted as PowerShell code and tested against each object as $_.
        /// For example, "$_.Status -eq 'Running'" gives: filter EvmetoObjectFilter { if
        /// ($_.Status -eq 'Running') {$_} }
        /// </summary>
        private void DefineFilter(string filterName, string filterExpression)
        {
            // Braces are doubled because string.Format would otherwise read them as placeholders.
            // The expression is inserted into the script verbatim.
            var script = string.Format(CultureInfo.InvariantCulture,
                "filter {0} {{ if ({1}) {{$_}} }}", filterName, filterExpression);
            
            // The filter runs in the same runspace through InvokePowerShell, so the function stays
            // defined in that session for the pipeline that Execute invokes next.
            ExecuteScript(script);
        }

        /// <summary>
        /// Only a successful Invoke updates LastInvokeTime. When Invoke fails, the warnings are
        /// logged here before the exception is wrapped, because the caller never reaches its own
        /// CheckWarnings call.
        /// </summary>
        private ICollection<PSObject> InvokePowerShell(PowerShell powerShell, string commandInfo)
        {
            lock (_runspaceAccess)
            {
                try
                {
                    // The runspace must be bound to the PowerShell object before Invoke, since
                    // every PowerShell object here comes from PowerShell.Create() with no runspace
                    // of its own.
                    powerShell.Runspace = _runspace;
                    Logger.LogInfo("Invoking PowerShell {0}.", commandInfo);
                    var result = powerShell.Invoke();
                    Logger.LogInfo("Finished invoking PowerShell.");

                    LastInvokeTime = DateTime.UtcNow;

                    return result;
                }
                catch (RemoteException ex)
                {
                    CheckWarnings(commandInfo, powerShell.Streams.Warning);
                    throw ExceptionFactory.PowerShellInvokeEx(commandInfo, ex);
                }
                catch (Exception ex)
                {
                    CheckWarnings(commandInfo, powerShell.Streams.Warning);
                    throw ExceptionFactory.PowerShellInvokeEx(commandInfo, ex);
                }
            }
        }

        private static void CheckErrors(string commandText, ICollection<ErrorRecord> errors, 
            ICollection<PSObject> result)
        {
            // A single error record is enough to throw, even when output was produced. The output
            // is passed along with the errors.
            if (errors.Count > 0)
            {
                throw ExceptionFactory.PowerShellCommandEx(commandText, errors, result);
            }
        }

        /// <summary>
        /// Duplicate entries are allowed and have no extra effect. Only CheckWarnings calls made
        /// after registration are affected.
        /// </summary>
        public void IgnorePsWarning(string substring)
        {
            _ignoredWarnings.Add(substring);
        }

        /// <summary>
        /// Analyzes and logs PowerShell warnings
        /// </summary>
        /// <param name="commandText">Text of the command.</param>
        /// <param name="warnings">The warnings generated by PowerShell.</param>
        private void CheckWarnings(string commandText, ICollection<WarningRecord> warnings)
        {
            // With no warnings there is nothing to log, so the method returns before building a
            // message.
            if (warnings.Count == 0)
            {
                return;
            }

            string warningMessage = BuildWarningMessage(commandText, warnings, "Warning(s) executing PowerShell command");
            // An empty message means every warning matched an ignored substring, so nothing is
            // logged or reported.
            if (string.IsNullOrEmpty(warningMessage))
            {
                return;
            }

            //logs the full message
            Logger.LogInfo(warningMessage);
            //in reports uses only one summary line
            Logger.ReportWarning("Warning(s) executing PowerShell command", warningMessage);
        }

        private string BuildWarningMessage(string commandText, IEnumerable<WarningRecord> warnings, 
            string messageSummary)
        {
            StringBuilder sb = new StringBuilder();
            // Each warning that is not ignored becomes one line. For example, warning "Disk low"
            // for command "<script>" gives "Warning(s) executing PowerShell command: Disk low.
            // Command info: <script>".
            foreach (var warning in warnings.Where(warning => !IsIgnoredWarning(warning.Message)))
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1}. Command info: {2}",
                                                messageSummary, warning.Message, commandText));
            }

            return sb.ToString();
        }

        private bool IsIgnoredWarning(string warningMessage)
        {
            if (_ignoredWarnings.Count == 0)
            {
                return false;
            }

            foreach (var substring in _ignoredWarnings)
            {
                // The comparison is ordinal and ignores case. An empty substring matches every
                // message, because IndexOf returns 0 for an empty value.
                if (warningMessage.IndexOf(substring, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            
            return false;
        }

        #endregion


        #region Helper methods

        protected static PsRequest MakeImportModulesRequest(ICollection<string> modules)
        {
            // The whole collection goes in as a single Name value, so one Import-Module call loads
            // every module.
            return PsRequest.Create("Import-Module").WithParameter("Name", modules);
        }

        /// <summary>
        /// Produces one Add-PSSnapIn call per name. Each name is escaped by doubling single quotes,
        /// and a null name becomes ''. For example, ["A", "B'C"] gives "Add-PSSnapIn -Name 'A';
        /// Add-PSSnapIn -Name 'B''C'; ". An empty collection gives an empty string.
        /// </summary>
        protected static string MakeAddSnapinsScript(ICollection<string> snapIns)
        {
            var script = string.Empty;

            const string addSnapCmdletName = "Add-PSSnapIn";
            const string addSnapParamName = "Name";
            foreach (var snapIn in snapIns)
            {
                script += string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} -{1} '{2}'; ",
                    addSnapCmdletName,
                    addSnapParamName,
                    (snapIn ?? string.Empty).Replace("'", "''"));
            }

            return script;
        }

        #endregion


        #region Implement Dispose pattern

        /// <summary>
        /// Dispose of this object
        /// </summary>
        public void Dispose()
        {
            // GC.SuppressFinalize is not called, so the finalizer still runs later. By then
            // _isDisposed is already set, so that call does nothing.
            Dispose(true);
        }


        /// <summary>
        /// Disposes the of this object.
        /// </summary>
        /// <param name="disposing">indicates that this is called from Dispose()</param>
        protected virtual void Dispose(bool disposing)
        {
            // Taking the lock keeps the runspace from being closed while an invocation is using
            // it.
            lock (_runspaceAccess)
            {
                if (_isDisposed)
                {
                    return;
                }

                // Only the explicit Dispose path closes the managed runspace. After this,
                // _runspace is null, and later invocations bind a null runspace.
                if (disposing && (_runspace != null))
                {
                    _runspace.Close();
                    _runspace.Dispose();
                    _runspace = null;
                }

                _isDisposed = true;
            }
        }


        /// <summary>
        /// Finalizes an instance of the <see cref="PsGatewayBase"/> class
        /// </summary>
        ~PsGatewayBase()
        {
            // Passing false leaves the runspace untouched during finalization.
            Dispose(false);
        }

        #endregion
    }
}
