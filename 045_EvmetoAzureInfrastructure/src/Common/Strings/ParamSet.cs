/*
 * Names the parameter sets; GetAzureResourceGroupCmdProcessor switches on three of them, and any
 * other name there, Default included, returns every group.
 */
namespace Evmeto.Azure.Infrastructure.Common.Strings
{
    public static class ParamSet
    {
		public const string Default = "Default";
		public const string GetByName = "GetByName";
        public const string GetByTagName = "GetByTagName";
        public const string GetByTagNameAndValue = "GetByTagNameAndValue";
        public const string GetById = "GetById";
        public const string Vm = "VM";
        public const string Resources = "Resources";
    }
}
