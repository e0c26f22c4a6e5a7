/*
 * Integer ids of the core fields shared by Helix ITSM forms, used as named constants in place of
 * the raw field numbers.
 */
namespace Evmeto.Bmc.Helix.Itsm.Core
{
    public static class CoreFields
    {
        // Helix ITSM specific core fields    
        public const int RequestId = 1;
        public const int Submitter = 2;
        public const int CreateDate = 3;
        public const int AssignedTo = 4;
        public const int LastModifiedBy = 5;
        public const int ModifiedDate = 6;
        public const int Status = 7;
        public const int ShortDescription = 8;
        public const int StatusHistory = 15;
    }
}
