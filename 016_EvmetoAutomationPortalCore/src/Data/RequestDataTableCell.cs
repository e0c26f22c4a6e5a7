/*
 * A name/value cell whose constructor throws on a null or empty name, while the value may be null.
 * It renders as "Name: Value".
 */
using EnsureThat;
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

public sealed class RequestDataTableCell
{
    [JsonConstructor]
    public RequestDataTableCell(string name, string value)
    {
        Name = Ensure.String.IsNotNullOrEmpty(name);
        Value = value;
    }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("value")]
    public string Value { get; set; }

    public override string ToString()
    {
        return $"{Name}: {Value}";
    }
}
