/*
 * Same shortcuts as ActivityRequestExtensions but over a redesign request's RedesignInputs, so
 * redesign code reads a partly filled form with the same missing-means-default rules.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Extensions
{
    public static class RedesignRequestExtensions
    {
        /// <summary>
        /// Checks only that the name exists, unlike the getters, which also treat a blank value as
        /// missing.
        /// </summary>
        public static bool Contains(this IRedesignRequest request, string name)
        {
            return request.RedesignInputs.Contains(name);
        }

        public static string GetString(this IRedesignRequest request, string name)
        {
            return request.RedesignInputs.GetString(name);
        }

        public static int GetInt32(this IRedesignRequest request, string name)
        {
            return request.RedesignInputs.GetInt(name);
        }

        public static bool GetBool(this IRedesignRequest request, string name)
        {
            return request.RedesignInputs.GetValue<bool>(name);
        }
    }
}
