/*
 * Base for typed responses. A response is successful unless require_login is true or the error or
 * errors text is non-empty. Subclasses add their own payload checks on top.
 */
using Evmeto.Freshservice.Core.Extensions;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    abstract class FreshserviceResponse
    {
        public string error { get; set; }

        public object status { get; set; }

        public string errors { get; set; }

        public virtual bool IsSuccessful()
        {
            // A null require_login counts as not requiring login.
            return require_login != true &&
                   error.IsNullOrEmpty() &&
                   errors.IsNullOrEmpty();
        }

        public bool? require_login { get; set; }
    }
}
