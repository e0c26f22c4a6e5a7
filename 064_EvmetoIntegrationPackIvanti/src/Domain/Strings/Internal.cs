/*
 * Raw Ivanti field names for code that compares field.Name, as the monitor designer does to skip
 * the timestamp filters.
 */
namespace Evmeto.IntegrationPack.Ivanti.Domain.Strings
{
    public static class Internal
    {
        public const string LastModDateTime = "LastModDateTime";
        public const string CreatedDateTime = "CreatedDateTime";

        public const string CiType = "CIType";
        public const string AttachmentName = "ATTACHNAME";
    }
}
