using Flurl.Http;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;
using System;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service
{
    /// <summary>
    /// Provides centralized exception handling for vROPS service operations.
    /// </summary>
    /// <remarks>This class offers methods to convert Flurl HTTP exceptions and general exceptions into a
    /// standardized VropsServiceException, including context-specific error reporting and detailed messages for
    /// troubleshooting. All exceptions returned include relevant context and details to aid in diagnosing issues
    /// encountered during service operations.</remarks>
    public class ExceptionHandler
    {
        /// <summary>
        /// Prefix placed at the start of every message built here, and the only text left when
        /// building a message fails.
        /// </summary>
        private readonly string _context;

        public ExceptionHandler(string context)
        {
            _context = context;
        }

        /// <summary>
        /// Converts a Flurl HTTP exception that occurred during vROPS Service operations into a VropsException.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public VropsServiceException FlurlHttpException(FlurlHttpException ex)
        {
            try
            {
                // FlurlParsingException derives from FlurlHttpException, so it has to be tested
                // first or deserialization failures would be reported as HTTP errors.
                if (ex is FlurlParsingException parseEx)
                {
                    var msg1 = $"{_context} deserialization error: {parseEx.Message}";
                    if (parseEx.InnerException != null)
                        msg1 += $" Inner exception: {parseEx.InnerException.Message}";


                    return new VropsServiceException(msg1, parseEx);
                }

                var msg = $"{_context} HTTP error: {ex.Message}";
                if (ex.InnerException != null)
                    msg += $" Inner exception: {ex.InnerException.Message}";

                var res = ex.GetResponseContent();
                // Blank or whitespace-only response content adds nothing, so the message ends
                // after the inner exception text.
                if (string.IsNullOrWhiteSpace(res))
                    return new VropsServiceException(msg, ex);

                msg += $" Response content: {res}";
                return new VropsServiceException(msg, ex);
            }
            catch (Exception)
            {
                // If building the message fails, the fallback is thrown rather than returned, with
                // the original exception kept as the inner exception.
                throw new VropsServiceException($"{_context} error.", ex);
            }
        }

        /// <summary>
        /// Converts an exception that occurred during vROPS Service operations into a VropsException.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public VropsServiceException Exception(Exception ex)
        {
            try
            {
                var msg = $"{_context} unexpected error: {ex.Message}";
                if (ex.InnerException != null)
                    msg += $" Inner exception: {ex.InnerException.Message}";

                return new VropsServiceException(msg, ex);
            }
            catch (Exception)
            {
                throw new VropsServiceException($"{_context} error.", ex);
            }
        }
    }
}
