namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    /// <summary>
    /// String constants for DalnoVik object type names.
    /// </summary>
    public class DalnoVikObjectTypes
    {
        public const string Action = "Action";
        public const string Asset = "Asset";
        public const string Request = "Request";
        public const string Department = "Department";
        public const string Employee = "Employee";
        public const string Location = "Location";
    }
}
