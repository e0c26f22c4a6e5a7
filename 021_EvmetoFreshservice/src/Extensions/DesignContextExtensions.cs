using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Freshservice.Extensions
{
    /// <summary>
    /// Reads the selections saved in the designer's properties.
    /// </summary>
    public static class DesignContextExtensions
    {
        public static string GetSelection(this IDesignContext context, string name)
        {
            return context.Properties.GetValueOrDefault(name);
        }

        /// <summary>
        /// A missing or empty selection gives the default.
        /// </summary>
        public static string GetSelectionOrDefault(this IDesignContext context, string name, string defaultValue)
        {
            var value = GetSelection(context, name);
            return value.IsNullOrEmpty() ? defaultValue : value;
        }
    }
}
