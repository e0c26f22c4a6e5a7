/*
 * Groups fixed human-readable strings under one static class as compile-time constants, in
 * sections for activity titles, provider settings, object and runbook or job properties, event
 * fields and ordering options. Because they are const, each value is copied into every assembly
 * that references it, so changed text reaches that assembly only after it is rebuilt.
 */
namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
	/// <summary>
	/// Names used in the Runbook Management activities
	/// </summary>
	public static class Names
	{
		/// <summary>
		/// Activity titles; unlike its neighbours, the monitor title's text ends in the word
		/// Activity, while the events title does not.
		/// </summary>
		public const string GetRunbooks = "Get Runbooks";
		public const string GetJobsActivity = "Get Runbook Jobs";
		public const string StartRunbook = "Start Runbook";
		public const string StopRunbook = "Stop Runbook";
		public const string GetEventsActivity = "Get Events";
		public const string MonitorEventsActivity = "Monitor Events Activity";

		// Provider properties
		public const string RunbookManagement = "Runbook Management";
		public const string WebServiceUrl = "Web Service URL";
		public const string Username = "Username";
		public const string Password = "Password";
		public const string Domain = "Domain";
		public const string SkipCertificateValidation = "Skip Certificate Validation";
		public const string UseLegacyWebService = "Use Legacy Web Service";

		// Object properties
		public const string ParameterCount = "Parameter Count";
		public const string RunbookCount = "Runbook Count";
		public const string JobCount = "Job Count";
		public const string EventCount = "Event Count";
		public const string RunbookServer = "Runbook Server";
		public const string WaitForCompletion = "Wait for Completion";

		// Runbook & Job properties
		public const string RunbookId = "Runbook ID";
		public const string RunbookName = "Runbook Name";
		public const string FolderId = "Folder ID";
		public const string FolderPath= "Folder Path";
		/// <summary>
		/// The text here is "Created", not the member name spelled out, so anything matching on
		/// text must use this short form.
		/// </summary>
		public const string CreationTime = "Created";
		public const string StartTime = "Start Time";
		public const string LastModifiedTime = "Last Modified Time";
		public const string Path = "Path";
		public const string IsMonitor = "Is Monitor";
		public const string JobId = "Job ID";
		public const string RunbookServerId = "Runbook Server ID";
		public const string Status = "Status";
		public const string ReturnData = "Return Data";
		public const string Details = "Details";

		// Event activities
		public const string EventId = "Event ID";
		public const string SourceId = "Source ID";
		public const string SourceName = "Source Name";
		public const string Summary = "Summary";
		public const string EventType = "Event Type";

		// Get Events activity
		public const string PollingInterval = "Polling Interval";

		// Object model properties
		public const string OrderBy = "Order By";
		/// <summary>
		/// Kept as its own named option beside OrderBy rather than folded into that text.
		/// </summary>
		public const string Descending = "Descending";
	}
}
