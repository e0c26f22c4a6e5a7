/*
 * Base class that gives derived factories access to the top-level children of one template JSON
 * object, either as optional (null when absent) or as required (throwing through ExceptionFactory
 * when absent).
 */
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Newtonsoft.Json.Linq;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public abstract class AzureTemplatePartFactory
    {
        private readonly JObject _template;

        protected AzureTemplatePartFactory(JObject template)
        {
            _template = template;
        }

        protected JToken GetTemplateChild(string name)
        {
            return _template[name];
        }

        protected JToken GetRequiredTemplateChild(string name)
        {
            var token = _template[name];
            if (token == null)
            {
                throw ExceptionFactory.MissingTemplateChildPropertyEx(name);
            }
            return token;
        }
    }
}
