/*
 * Base for REST response bodies: Error holds the service's error code and message, and each
 * response type inherits it next to its own fields.
 */
namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public class AzureRestResponse
    {
        #region Properties

        public AzureRestError Error { get; set; }

        #endregion //Properties
    }

    public class AzureRestError
    {
        #region Properties

        public string Code { get; set; }
        public string Message { get; set; }

        #endregion //Properties
    }
}
