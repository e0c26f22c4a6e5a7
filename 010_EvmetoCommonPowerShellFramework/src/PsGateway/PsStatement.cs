using System.Collections.Generic;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// Represents a statement to be executed on the native PowerShell runspace.
    /// </summary>
    public class PsStatement
    {
        /// <summary>
        /// Kept in insertion order. Each part becomes one pipeline element, and output flows from
        /// earlier parts to later ones.
        /// </summary>
        private readonly IList<object> _pipelineParts = new List<object>();

        /// <summary>
        /// Gets the pipelines.
        /// </summary>
        /// <value>
        /// The pipelines.
        /// </value>
        public IEnumerable<object> PipelineParts
        {
            get { return _pipelineParts; }
        }

        public void AddScript( string script )
        {
            AddPipelinePart( script );
        }

        public void AddPsRequest( PsRequest request )
        {
            AddPipelinePart( request );
        }

        private void AddPipelinePart( object part )
        {
           _pipelineParts.Add(part);
        }
    }
}
