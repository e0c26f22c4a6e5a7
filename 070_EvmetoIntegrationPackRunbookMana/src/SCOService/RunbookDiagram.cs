namespace Evmeto.IntegrationPack.RunbookManagement.SCOService
{
    /// <summary>
    /// Representation of a runbook diagram as retrieved from the Orchestrator OData 2.0 web service.
    /// </summary>
    [System.Data.Services.Common.DataServiceKeyAttribute("RunbookId")]
    public partial class RunbookDiagram
    {
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Guid _RunbookId;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _LastModifiedTime;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _ContentType;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Runbook _Runbook;

        /// <summary>
        /// Create a new RunbookDiagram object.
        /// </summary>
        /// <param name="runbookId">Initial value of the RunbookId property.</param>
        /// <param name="lastModifiedTime">Initial value of the LastModifiedTime property.</param>
        /// <param name="contentType">Initial value of the ContentType property.</param>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static RunbookDiagram CreateRunbookDiagram(System.Guid runbookId, System.DateTime lastModifiedTime, string contentType)
        {
            var runbookDiagram = new RunbookDiagram();
            runbookDiagram.RunbookId = runbookId;
            runbookDiagram.LastModifiedTime = lastModifiedTime;
            runbookDiagram.ContentType = contentType;

            return runbookDiagram;
        }

        /// <summary>
        /// The runbook id.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Guid RunbookId
        {
            get
            {
                return _RunbookId;
            }
            set
            {
                _RunbookId = value;
            }
        }

        /// <summary>
        /// The last modified time.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime LastModifiedTime
        {
            get
            {
                return _LastModifiedTime;
            }
            set
            {
                _LastModifiedTime = value;
            }
        }

        /// <summary>
        /// The Content type.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string ContentType
        {
            get
            {
                return _ContentType;
            }
            set
            {
                _ContentType = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Runbook Runbook
        {
            get
            {
                return _Runbook;
            }
            set
            {
                _Runbook = value;
            }
        }
    }
}
