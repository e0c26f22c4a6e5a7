using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

/// <summary>
/// A history entry as the request history listing reads it.
/// </summary>
public sealed class AutomationRequestHistoryData : AutomationRequestHistory
{
    [JsonConstructor]
    public AutomationRequestHistoryData(int id)
        : base(id)
    {
    }
}
