/*
 * Checkers for responses deserialized directly into lists. A record list passes when it is empty
 * or when at least one record passes its own test, so [bad, good] passes while [bad] fails. A
 * field list instead must be non-empty and hold at least one valid field. A dictionary record
 * fails only when it is null or its require_login is true; requester and agent records use their
 * response types' own checks.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Freshservice.Core.Extensions;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    abstract class GetRecordsResponseChecker<TRecord> : ResponseChecker<List<TRecord>>
    {
        protected override bool IsSuccessful(List<TRecord> records)
        {
            // A null list makes Any throw ArgumentNullException instead of returning false.
            return !records.Any() || records.Any(IsSuccessful);
        }

        protected abstract bool IsSuccessful(TRecord record);
    }

    class GetDictionaryRecordsResponseChecker : GetRecordsResponseChecker<Dictionary<string, object>>
    {
        protected override bool IsSuccessful(Dictionary<string, object> record)
        {
            return record != null && !RequiresLogin(record);
        }

        private static bool RequiresLogin(IReadOnlyDictionary<string, object> record)
        {
            if (record.TryGetValue("require_login", out var requiresLoginValue))
            {
                // The cast throws InvalidCastException when the value is present but is neither a
                // bool nor null. A null value leaves HasValue false, so the record counts as not
                // requiring login.
                bool? requiresLogin = (bool?) requiresLoginValue;
                if (requiresLogin.HasValue)
                {
                    return requiresLogin.Value;
                }
            }
            
            return false;
        }
    }

    class GetRequestersResponseChecker : GetRecordsResponseChecker<GetRequesterResponse>
    {
        protected override bool IsSuccessful(GetRequesterResponse response)
        {
            return response != null && response.IsSuccessful();
        }
    }

    class GetAgentsResponseChecker : GetRecordsResponseChecker<GetAgentResponse>
    {
        protected override bool IsSuccessful(GetAgentResponse response)
        {
            return response != null && response.IsSuccessful();
        }
    }

    abstract class GetFieldsResponseChecker<TRecord> : ResponseChecker<List<TRecord>>
    {
        protected override bool IsSuccessful(List<TRecord> records)
        {
            // An empty list fails here, unlike the record lists above: [] fails, while [field with
            // id 3 and name "x"] passes.
            return records.Any() && records.Any(IsSuccessful);
        }

        protected abstract bool IsSuccessful(TRecord record);
    }

    class GetProblemFieldsResponseChecker : GetFieldsResponseChecker<ProblemField>
    {
        protected override bool IsSuccessful(ProblemField field)
        {
            // A field counts as usable once it has a positive Id and a non-empty Name.
            return field.Id > 0 && field.Name.IsNotNullOrEmpty();
        }
    }
}
