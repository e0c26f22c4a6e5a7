namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service;

/// <summary>
/// Where the service writes its messages; the pack hands in a logger that writes to the activity's
/// response. Log methods take a format message with arguments; Report methods add a summary line.
/// </summary>
public interface ILogger
{
    void LogInfo(string message, params object[] arguments);
    void LogWarning(string message, params object[] arguments);
    void LogError(string message, params object[] arguments);

    void ReportInfo(string summary, string message, params object[] arguments);
    void ReportWarning(string summary, string message, params object[] arguments);
    void ReportError(string summary, string message, params object[] arguments);
}
