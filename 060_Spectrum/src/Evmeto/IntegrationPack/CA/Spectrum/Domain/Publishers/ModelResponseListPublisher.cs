/*
 * Publishes one dictionary per model in a single model response, keyed by attribute label, with
 * values looked up by attribute id and converted by type or label. Unlike the alarm publisher, it
 * maps no choices and publishes no count.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Data;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Utils;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers
{
    public class ModelResponseListPublisher : IActivityPublisher
    {
        private readonly modelresponselist _modelResponseList;
        private readonly IListProvider<AttributeInfo> _modelAttributeProvider;

        public ModelResponseListPublisher(modelresponselist modelResponseList, IListProvider<AttributeInfo> modelAttributeProvider)
        {
            _modelResponseList = modelResponseList;
            _modelAttributeProvider = modelAttributeProvider;
        }

        public void Publish(IActivityResponse response)
        {
            foreach (var modelResponse in _modelResponseList.modelresponses)
            {
                var data = new Dictionary<string, object>();

                foreach (var spectrumAttributes in modelResponse.attribute)
                {
                    // Single requires each returned attribute id to appear exactly once in the
                    // provider's attributes. With the file-backed provider, each lookup reads the
                    // file again.
                    var attribute = _modelAttributeProvider.GetItems().Single(type => type.Id == spectrumAttributes.id);

                    if (attribute.AttributeType.DataType == typeof (DateTime))
                    {
                        data.Add(attribute.Label, DateUtils.TimeStampToDateTime(spectrumAttributes.Text != null ? Convert.ToInt32(spectrumAttributes.Text[0]) : 0).ToLocalTime());
                    }
                    else if (attribute.Label == "Cause Code" || attribute.Label == "Model ID" || attribute.Label == "Model Type ID" )
                    {
                        // These three labels become uppercase hex text, for example 4096 as
                        // 0x1000. Other non-date attributes keep their raw first text value.
                        data.Add(attribute.Label, "0x" + Convert.ToInt32(spectrumAttributes.Text != null ? spectrumAttributes.Text[0] : "0").ToString("X"));
                    }
                    else
                    {
                        data.Add(attribute.Label, spectrumAttributes.Text != null ? spectrumAttributes.Text[0] : "");
                    }
                }

                response.Publish(data);
            }
        }
    }
}
