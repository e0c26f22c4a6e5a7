/*
 * Holds a deployment template as a JSON object and checks at construction that it has a top-level
 * "resources" child. Its parameters and outputs are built from that JSON by separate factories on
 * first read and then cached. ParametersJson uses those parameters to produce the parameter-values
 * document for a deployment. Text input is parsed first, and an object input must already be a
 * JObject.
 */
using System;
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureTemplate : IAzureTemplate
    {
        private readonly JObject _template;

        private IEnumerable<AzureTemplateParameter> _parameters;
        private IEnumerable<AzureTemplateOutput> _outputs;

        public AzureTemplate(JObject template)
        {
            ParametersJson = new AzureTemplateParametersJson(this);
            _template = template ?? throw new ArgumentNullException(nameof(template));
            // Throws through ExceptionFactory when "resources" is absent, so any constructed
            // instance has that child.
            Validate(template);
        }

        /// <summary>
        /// JObject.Parse throws on malformed JSON before the main constructor runs.
        /// </summary>
        public AzureTemplate(string jsonTemplate) : this(JObject.Parse(jsonTemplate))
        {
            ParametersJson = new AzureTemplateParametersJson(this);
        }

        public AzureTemplate(object template) : this(GetJObject(template))
        {
            ParametersJson = new AzureTemplateParametersJson(this);
        }

        /// <summary>
        /// A null argument also fails the type test, so it raises ArgumentException rather than
        /// ArgumentNullException.
        /// </summary>
        private static JObject GetJObject(object template)
        {
            if (template is JObject jtemplate)
            {
                return jtemplate;
            }

            throw new ArgumentException(@"Invalid template argument type.");
        }

        private static void Validate(JObject template)
        {
            ValidateRequiredChild(template, "resources");
        }

        private static void ValidateRequiredChild(JObject template, string name)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }

            if (template[name] == null)
            {
                throw ExceptionFactory.MissingTemplateChildPropertyEx(name);
            }
        }

        /// <summary>
        /// Built on first access and cached in _parameters; the JSON is not read again afterwards,
        /// and Outputs follows the same pattern.
        /// </summary>
        public IEnumerable<AzureTemplateParameter> Parameters => _parameters ?? (_parameters = AzureTemplateParameterFactory.CreateParameters(_template));

        public IEnumerable<AzureTemplateOutput> Outputs => _outputs ?? (_outputs = AzureTemplateOutputFactory.CreateOutputs(_template));

        public AzureTemplateParametersJson ParametersJson { get; }

        public override string ToString()
        {
            return _template.ToString();
        }
    }
}
