/*
 * Parameter set names; GetAzureAlertCmdProcessor.ProcessCmd handles the last three and sends any
 * other name, Default included, to its default branch.
 */
namespace Evmeto.Azure.Monitor.Common.Strings
{
    public static class ParamSet
    {
        public const string Default = "Default";
        public const string GetById = "GetById";
        public const string TimeRange = "TimeRange";
        public const string CustomTimeRange = "CustomTimeRange";
    }
}
