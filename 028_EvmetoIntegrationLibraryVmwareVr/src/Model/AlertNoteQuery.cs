/*
 * Request body for the alert notes query: an embedded AlertQuery picks the alerts, and optional
 * note ID and note text lists (the text under the Content key) narrow the notes. Null lists are
 * left out of the JSON.
 */
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class AlertNoteQuery
{
    // https://developer.vmware.com/apis/vrealize-operations/latest/sdkandcodesamples/restapi-alert-notes-query/

    [JsonPropertyName("compositeOperator")]
    public string CompositeOperator => "AND";

    [JsonPropertyName("alert-query")]
    public AlertQuery? AlertQuery { get; set; }

    [JsonPropertyName("alertNoteId")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? AlertNoteId { get; set; }

    [JsonPropertyName("Content")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? Note { get; set; }

}
