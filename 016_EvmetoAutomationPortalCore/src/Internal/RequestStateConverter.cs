/*
 * Reads a request state from JSON as either an integer or a description string, and always writes
 * it back as the description. Writing an integer-read state therefore changes its JSON form to a
 * string.
 */
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Internal;

public sealed class RequestStateConverter : JsonConverter<AutomationPortal.Core.Data.RequestState>
{
    public override AutomationPortal.Core.Data.RequestState ReadJson(JsonReader reader, System.Type objectType, AutomationPortal.Core.Data.RequestState existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        switch (reader.TokenType)
        {
            case JsonToken.Integer:
                {
                    // Integer tokens may arrive boxed as int or long, so both are cast; a number
                    // that matches no enum member still casts without error.
                    if (reader.Value is int state)
                        return (AutomationPortal.Core.Data.RequestState)state;
                    if (reader.Value is long longState)
                        return (AutomationPortal.Core.Data.RequestState)longState;
                    break;
                }

            case JsonToken.String:
                {
                    if (reader.Value is string state)
                        return EnumHelper.GetValueFromDescription<AutomationPortal.Core.Data.RequestState>(state);
                    break;
                }
        }

        // Any token other than Integer or String, such as Null or Float, ends here with a
        // JsonException.
        throw new JsonException("Failed to parse request state");
    }

    public override void WriteJson(JsonWriter writer, AutomationPortal.Core.Data.RequestState value, JsonSerializer serializer)
    {
        writer.WriteValue(value.GetEnumDescription());
    }
}
