/*
 * Salesforce wire-format strings used by InputDataBuilder for date and time inputs, plus API names
 * of standard timestamp fields.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common
{
    public static class Internal
    {
        public const string DatetimeFormatSalesforce = "yyyy-MM-ddTHH:mm:ss";
        public const string TimeFormatSalesforce = "HH:mm:ss.000Z";

        public static class FieldNames
        {
            public const string CreatedDate = "CreatedDate";
            public const string LastModifiedDate = "LastModifiedDate";
        }
    }
}
