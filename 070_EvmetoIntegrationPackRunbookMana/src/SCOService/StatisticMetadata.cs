namespace Evmeto.IntegrationPack.RunbookManagement.SCOService
{
    /// <summary>
    /// Representation of an runbook statistic as retrieved from the Orchestrator OData 2.0 web service.
    /// </summary>
    [System.Data.Services.Common.DataServiceKeyAttribute("Id")]
    public partial class Statistic
    {
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Guid _Id;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Guid _RunbookId;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _RunbookPath;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Guid _ResourceId;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _ResourceType;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _Counter;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _Criteria;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _Value;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _StartTime;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _EndTime;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Runbook _Runbook;

        /// <summary>
        /// Create a new Statistic object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="runbookId">Initial value of the RunbookId property.</param>
        /// <param name="runbookPath">Initial value of the RunbookPath property.</param>
        /// <param name="resourceId">Initial value of the ResourceId property.</param>
        /// <param name="resourceType">Initial value of the ResourceType property.</param>
        /// <param name="counter">Initial value of the Counter property.</param>
        /// <param name="criteria">Initial value of the Criteria property.</param>
        /// <param name="value">Initial value of the Value property.</param>
        /// <param name="startTime">Initial value of the StartTime property.</param>
        /// <param name="endTime">Initial value of the EndTime property.</param>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static Statistic CreateStatistic(System.Guid ID, System.Guid runbookId, string runbookPath, System.Guid resourceId, string resourceType, string counter, string criteria, int value, System.DateTime startTime, System.DateTime endTime)
        {
            Statistic statistic = new Statistic();
            statistic.Id = ID;
            statistic.RunbookId = runbookId;
            statistic.RunbookPath = runbookPath;
            statistic.ResourceId = resourceId;
            statistic.ResourceType = resourceType;
            statistic.Counter = counter;
            statistic.Criteria = criteria;
            statistic.Value = value;
            statistic.StartTime = startTime;
            statistic.EndTime = endTime;
            return statistic;
        }

        /// <summary>
        /// The unique identifier for the statistic record.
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
        /// The Id of the runbook.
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
        /// The path of the runbook.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string RunbookPath
        {
            get
            {
                return _RunbookPath;
            }
            set
            {
                _RunbookPath = value;
            }
        }

        /// <summary>
        /// The Id of the resource on which the statistic was collected.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Guid ResourceId
        {
            get
            {
                return _ResourceId;
            }
            set
            {
                _ResourceId = value;
            }
        }

        /// <summary>
        /// The type of the resource.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string ResourceType
        {
            get
            {
                return _ResourceType;
            }
            set
            {
                _ResourceType = value;
            }
        }

        /// <summary>
        /// The counter type.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string Counter
        {
            get
            {
                return _Counter;
            }
            set
            {
                _Counter = value;
            }
        }

        /// <summary>
        /// The criteria for which the statistic of this type is collected.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string Criteria
        {
            get
            {
                return _Criteria;
            }
            set
            {
                _Criteria = value;
            }
        }

        /// <summary>
        /// The value of the statistic.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        /// <summary>
        /// The time at which the gathering of this statistic started.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                _StartTime = value;
            }
        }

        /// <summary>
        /// The time at which the gathering of this statistic ended.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                _EndTime = value;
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
