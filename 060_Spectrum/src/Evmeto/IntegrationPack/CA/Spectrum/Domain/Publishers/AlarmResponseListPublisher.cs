/*
 * Turns one or more pages of alarm responses into published data. Each alarm becomes one
 * dictionary keyed by attribute label, with values converted according to the attribute's
 * description, which is looked up by the id on each returned attribute. After all pages, an Alarm
 * Count is published.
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
    public class AlarmResponseListPublisher : IActivityPublisher
    {
        private readonly List<alarmresponselist> _alarmResponseList;
        private readonly IListProvider<AttributeInfo> _alarmAttributeProvider;

        public AlarmResponseListPublisher(List<alarmresponselist> alarmResponseList, IListProvider<AttributeInfo> alarmAttributeProvider)
        {
            _alarmResponseList = alarmResponseList;
            _alarmAttributeProvider = alarmAttributeProvider;
        }

        public void Publish(IActivityResponse response)
        {
            // The count runs across every page: pages of 100 and 40 alarms give an Alarm Count of
            // 140, and an empty page adds nothing.
            int count = 0;
            foreach (var alarmResponses in _alarmResponseList)
            {
                foreach (var alarm in alarmResponses.alarmresponses)
                {
                    count++;
                    var data = new Dictionary<string, object>();

                    foreach (var spectrumAttributes in alarm.attribute)
                    {
                        // Single throws when no description, or more than one, has this id, so
                        // every attribute the server returns must be described exactly once.
                        // GetItems is called again for each attribute.
                        var attribute = _alarmAttributeProvider.GetItems().Single(type => type.Id == spectrumAttributes.id);

                        // Date values are parsed from the first text value as a 32-bit integer
                        // timestamp, with 0 when Text is null, and published converted to local
                        // time.
                        if (attribute.AttributeType.DataType == typeof(DateTime))
                        {
                            data.Add(attribute.Label, DateUtils.TimeStampToDateTime(spectrumAttributes.Text != null ? Convert.ToInt32(spectrumAttributes.Text[0]) : 0).ToLocalTime());
                        }
                        else if (attribute.AttributeType.DataType == typeof(int))
                        {
                            // Cause Code is published as uppercase hex text: a raw 255 becomes
                            // 0xFF, and a missing value becomes 0x0.
                            if (attribute.Label == "Cause Code")
                            {
                                data.Add(attribute.Label, "0x" + Convert.ToInt32(spectrumAttributes.Text != null ? spectrumAttributes.Text[0] : "0").ToString("X"));
                            }
                            else if (attribute.HasChoices)
                            {
                                data.Add(attribute.Label, spectrumAttributes.Text != null ? GetChoiceFromValue(attribute, spectrumAttributes.Text[0]) : "");
                            }
                            else
                            {
                                data.Add(attribute.Label, spectrumAttributes.Text != null ? Convert.ToInt32(spectrumAttributes.Text[0]) : 0);
                            }
                        }
                        else if (attribute.Label == "Model ID" || attribute.Label == "Model Type ID")
                        {
                            // Model ID and Model Type ID are matched by label before the choice
                            // check and are formatted like Cause Code, so 4096 becomes 0x1000.
                            data.Add(attribute.Label, "0x" + Convert.ToInt32(spectrumAttributes.Text != null ? spectrumAttributes.Text[0] : "0").ToString("X"));
                        }
                        else if (attribute.HasChoices)
                        {
                            data.Add(attribute.Label, (spectrumAttributes.Text != null ? GetChoiceFromValue(attribute, spectrumAttributes.Text[0]) : ""));
                        }
                        else
                        {
                            data.Add(attribute.Label, spectrumAttributes.Text != null ? spectrumAttributes.Text[0] : "");
                        }
                    }

                    response.Publish(data);
                }
            }

            response.Publish("Alarm Count", count);
        }

        /// <summary>
        /// Values are compared by exact, case-sensitive string equality, so a raw 02 does not match
        /// a choice of 2 and throws.
        /// </summary>
        private static string GetChoiceFromValue(AttributeInfo attribute, string value)
        {
            var choice = attribute.Choices.FirstOrDefault(x => x.Value.Equals(value));

            if (choice == null)
            {
                throw new ApplicationException(string.Format("The value '{0}' is not a valid selection for the {1} field", value, attribute.Label));
            }

            return choice.Label;
        }
    }
}
