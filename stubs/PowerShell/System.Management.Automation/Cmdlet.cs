// Stand-in for Windows PowerShell's cmdlet base classes: the host in stubs/PowerShell/Host drives them
// and receives what they write through ICommandRuntime.
using System.Collections.Generic;

namespace System.Management.Automation
{
    /// <summary>Receives what a cmdlet writes; the host implements it.</summary>
    public interface ICommandRuntime
    {
        void WriteObject(object sendToPipeline, bool enumerateCollection);
        void WriteError(ErrorRecord errorRecord);
        void WriteWarning(string text);
        void WriteVerbose(string text);
        void WriteDebug(string text);
    }

    public class InvocationInfo
    {
        public InvocationInfo(string invocationName, Dictionary<string, object> boundParameters)
        {
            InvocationName = invocationName;
            BoundParameters = boundParameters;
        }

        public string InvocationName { get; }
        public Dictionary<string, object> BoundParameters { get; }
    }

    public abstract class Cmdlet
    {
        public ICommandRuntime CommandRuntime { get; set; }
        public string ParameterSetName { get; set; } = "__AllParameterSets";
        public InvocationInfo MyInvocation { get; set; }
        /// <summary>
        /// Always false in this stub, unlike PowerShell, where it turns true once the pipeline is
        /// asked to stop.
        /// </summary>
        public bool Stopping => false;

        protected virtual void BeginProcessing() { }
        protected virtual void ProcessRecord() { }
        protected virtual void EndProcessing() { }
        protected virtual void StopProcessing() { }

        /// <summary>Runs the three stages in order, as the pipeline does for one input.</summary>
        public void Invoke()
        {
            BeginProcessing();
            ProcessRecord();
            EndProcessing();
        }

        public void WriteObject(object sendToPipeline) => CommandRuntime.WriteObject(sendToPipeline, false);
        public void WriteObject(object sendToPipeline, bool enumerateCollection) => CommandRuntime.WriteObject(sendToPipeline, enumerateCollection);
        public void WriteError(ErrorRecord errorRecord) => CommandRuntime.WriteError(errorRecord);
        public void WriteWarning(string text) => CommandRuntime.WriteWarning(text);
        public void WriteVerbose(string text) => CommandRuntime.WriteVerbose(text);
        public void WriteDebug(string text) => CommandRuntime.WriteDebug(text);

        public void ThrowTerminatingError(ErrorRecord errorRecord) =>
            throw new PipelineStoppedException(errorRecord);
    }

    public abstract class PSCmdlet : Cmdlet
    {
    }

    /// <summary>What ThrowTerminatingError ends the pipeline with.</summary>
    public class PipelineStoppedException : RuntimeException
    {
        public PipelineStoppedException(ErrorRecord errorRecord)
            : base(errorRecord.Exception?.Message ?? errorRecord.FullyQualifiedErrorId, errorRecord.Exception, errorRecord)
        {
        }
    }
}
