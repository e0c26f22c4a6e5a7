namespace Evmeto.IntegrationLibrary.Salesforce.Service
{
    // The interface is created to facilitate logging from inside the library.
    // Calling classes are free to utilize any logging framework, but should
    // implement this interface as a facade. 
    public interface ILogger
    {
        void LogInfo(string message, params object[] arguments);
        void LogWarning(string message, params object[] arguments);
        void LogError(string message, params object[] arguments);
        /// <summary>
        /// Report methods take a short summary in addition to the formatted message.
        /// </summary>
        void ReportInfo(string summary, string message, params object[] arguments);
        void ReportWarning(string summary, string message, params object[] arguments);
        void ReportError(string summary, string message, params object[] arguments);
    }
}
