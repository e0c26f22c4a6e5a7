/*
 * Reads named inputs of an activity request through the IInputCollection helpers, so a missing or
 * blank input gives null, 0 or false and an unconvertible value throws InvalidActivityException.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Extensions
{
    public static class ActivityRequestExtensions
    {
        public static string GetString(this IActivityRequest request, string name)
        {
            return request.Inputs.GetString(name);
        }

        public static int GetInt32(this IActivityRequest request, string name)
        {
            return request.Inputs.GetInt(name);
        }

        public static bool GetBool(this IActivityRequest request, string name)
        {
            return request.Inputs.GetValue<bool>(name);
        }
    }
}
