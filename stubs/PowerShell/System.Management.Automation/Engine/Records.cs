// Stand-in for Windows PowerShell's engine: the records and exceptions a pipeline run reports, and script blocks.
namespace System.Management.Automation
{
    public class WarningRecord
    {
        public WarningRecord(string message) { Message = message; }
        public string Message { get; }
        public override string ToString() => Message;
    }

    /// <summary>What a command run on a remote runspace fails with.</summary>
    public class RemoteException : RuntimeException
    {
        public RemoteException(string message) : base(message) { }
        public RemoteException(string message, Exception innerException, ErrorRecord errorRecord) : base(message, innerException, errorRecord) { }
    }

    public class CommandNotFoundException : RuntimeException
    {
        public CommandNotFoundException(string commandName)
            : base($"The term '{commandName}' is not recognized as the name of a cmdlet, function, script file, or operable program. Check the spelling of the name, or if a path was included, verify that the path is correct and try again.")
        {
            CommandName = commandName;
            ErrorRecord = new ErrorRecord(this, nameof(CommandNotFoundException), ErrorCategory.ObjectNotFound, commandName);
        }

        public string CommandName { get; }
        public override ErrorRecord ErrorRecord { get; }
    }

    public class InvalidRunspaceStateException : SystemException
    {
        public InvalidRunspaceStateException(string message) : base(message) { }
    }

    /// <summary>Script text handed to a command as a value (e.g. Invoke-Command -ScriptBlock).</summary>
    public class ScriptBlock
    {
        private readonly string script;

        private ScriptBlock(string script) { this.script = script; }

        public static ScriptBlock Create(string script) => new ScriptBlock(script);

        public override string ToString() => script;
    }
}
