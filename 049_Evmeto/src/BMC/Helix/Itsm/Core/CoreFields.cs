/*
 * Numeric field IDs of a form's standard fields, so code can refer to request ID, status and
 * similar fields by constant rather than by number.
 */
namespace Evmeto.BMC.Helix.Itsm.Core
{
    public static class CoreFields
    {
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
