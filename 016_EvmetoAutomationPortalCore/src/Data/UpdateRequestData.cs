/*
 * Body for updating a request: the state as its description text, plus message, state reason and
 * runbook owner.
 */
using Evmeto.AutomationPortal.Core.Internal;
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

public sealed class UpdateRequestData
{
    [JsonProperty("state")]
    public string StateText { get; set; }

    /// <summary>
    /// A typed view over StateText that is not serialized itself. Reading returns null when
    /// StateText matches no description, and assigning null clears StateText.
    /// </summary>
    [JsonIgnore]
    public RequestState? State
    {
        get
        {
            if (EnumHelper.TryGetValueFromDescription<RequestState>(StateText, out var state))
                return state;
            return default;
        }
        set => StateText = value?.GetEnumDescription();
    }

    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("stateReason")]
    public string StateReason { get; set; }

    [JsonProperty("runbookOwner")]
    public string RunbookOwner { get; set; }
}
