namespace Evmeto.IntegrationPack.RunbookManagement.SCOService
{
    /// <summary>
    /// Representation of an event as retrieved from the Orchestrator OData 2.0 web service.
    /// </summary>
    [System.Data.Services.Common.DataServiceKeyAttribute("Id")]
    public partial class Event
    {
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Guid _Id;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _Type;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _SourceName;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Guid _SourceId;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _CreationTime;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _Summary;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _Description;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private RunbookServer _RunbookServer;

        /// <summary>
        /// Create a new Event object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="type">Initial value of the Type property.</param>
        /// <param name="sourceId">Initial value of the SourceId property.</param>
        /// <param name="creationTime">Initial value of the CreationTime property.</param>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static Event CreateEvent(System.Guid ID, string type, System.Guid sourceId, System.DateTime creationTime)
        {
            Event eventData = new Event();
            eventData.Id = ID;
            eventData.Type = type;
            eventData.SourceId = sourceId;
            eventData.CreationTime = creationTime;
            return eventData;
        }

        /// <summary>
        /// The unique identifier for the event record.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Guid Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }

        /// <summary>
        /// The category that the event record belongs to.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }

        /// <summary>
        /// The name of the job or runbook server that initiated the event.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string SourceName
        {
            get
            {
                return _SourceName;
            }
            set
            {
                _SourceName = value;
            }
        }

        /// <summary>
        /// The unique identifier for the source that is initiating the event.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Guid SourceId
        {
            get
            {
                return _SourceId;
            }
            set
            {
                _SourceId = value;
            }
        }

        /// <summary>
        /// The time when the event record was created.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime CreationTime
        {
            get
            {
                return _CreationTime;
            }
            set
            {
                _CreationTime = value;
            }
        }

        /// <summary>
        /// A short description of the event that can be used in the job details.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string Summary
        {
            get
            {
                return _Summary;
            }
            set
            {
                _Summary = value;
            }
        }

        /// <summary>
        /// A longer description of the event that can be used in job details.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public RunbookServer RunbookServer
        {
            get
            {
                return _RunbookServer;
            }
            set
            {
                _RunbookServer = value;
            }
        }
    }
}
