/*
 * Holds the label "Specification File" under the ConfigurationFile constant.
 */
namespace Evmeto.DataManipulation.Domain
{
    public static class ConfigurationFields
    {
        public const string ConfigurationFile = "Specification File";
    }
}
