using System.Collections.Generic;
using Evmeto.IntegrationPack.RunbookManagement.Data;

namespace Evmeto.IntegrationPack.RunbookManagement.Service
{
	/// <summary>
	/// Provide access to Orchestrator data
	/// </summary>
	public interface IOrchestratorService
	{
		/// <summary>
		/// Creates a job by invoking a runbook in Orchestrator
		/// </summary>
		/// <param name="newJobData">Data for the job to create</param>
		/// <returns>Created job data</returns>
		JobData CreateJob(NewJobData newJobData);

		/// <summary>
		/// Update a job
		/// </summary>
		/// <param name="jobId">Update job with this ID</param>
		/// <param name="newJobData">Update job with this data</param>
		/// <returns>Updated job</returns>
		JobData UpdateJob(string jobId, NewJobData newJobData);

		/// <summary>
		/// Returns a list of events
		/// </summary>
		/// <param name="requestInfo">Query filters and parameters</param>
		/// <returns>List of events</returns>
		IList<EventData> GetEvents(RequestInfo requestInfo);

		/// <summary>
		/// Returns a list of folders in Orchestrator
		/// </summary>
		/// <param name="requestInfo">Query filters and parameters</param>
		/// <returns>List of folders</returns>
		IList<FolderData> GetFolders(RequestInfo requestInfo);

		/// <summary>
		/// Returns a list of runbook jobs in Orchestrator
		/// </summary>
		/// <param name="requestInfo">Query filters and parameters</param>
		/// <returns>List of runbook jobs</returns>
		IList<JobData> GetJobs(RequestInfo requestInfo);

		/// <summary>
		/// Returns a list of runbooks
		/// </summary>
		/// <param name="requestInfo">Query filters and parameters</param>
		/// <returns>List of runbooks</returns>
		IList<RunbookData> GetRunbooks(RequestInfo requestInfo);

		/// <summary>
		/// Returns a list of runbook instances
		/// </summary>
		/// <param name="jobId">ID of job which is parent of runbook instances</param>
		/// <returns>List of runbook instances</returns>
		IList<RunbookInstanceData> GetRunbookInstances(string jobId);

		/// <summary>
		/// Returns list of parameters for a runbook instance
		/// </summary>
		/// <param name="runbookInstanceId">Runbook instance ID</param>
		/// <returns>List of runbook instance parameters</returns>
		IEnumerable<RunbookInstanceParameterData> GetRunbookInstanceParameters(string runbookInstanceId);

		/// <summary>
		/// Returns a list of parameters in a runbook
		/// </summary>
		/// <param name="runbookId">Runbook ID</param>
		/// <param name="direction">Return parameters of this direction</param>
		/// <returns>List of runbook parameters</returns>
		IList<RunbookParameterData> GetRunbookParameters(string runbookId, string direction);

		/// <summary>
		/// Returns a list of Runbook Servers
		/// </summary>
		/// <param name="requestInfo">Query filters</param>
		/// <returns>List of runbook servers</returns>
		IList<RunbookServerData> GetRunbookServers(RequestInfo requestInfo);

		/// <summary>
		/// Complete configuration for this service
		/// </summary>
		OrchestratorServiceConfiguration Configuration { get; }
	}
}
