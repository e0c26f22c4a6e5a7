/*
 * Runs each configured output's parser on response text and publishes the results to the data bus,
 * correlated outputs first and non-correlated outputs second. Correlated outputs are published row
 * by row as dictionaries keyed by output name, so the nth values of all of them travel together.
 * Each non-correlated output is published on its own. The NameValueCollection overload does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.NetworkMessaging.Configuration;
using System.Collections.Specialized;

namespace Evmeto.NetworkMessaging.Publish
{
    public class CustomOutputPublisher : IOutputPublisher
    {
        private readonly IEnumerable<CustomOutput> _outputs;
        private readonly Send.IDataBus _dataBus;

        public CustomOutputPublisher(IEnumerable<CustomOutput> outputs, Send.IDataBus dataBus)
        {
            _outputs = outputs;
            _dataBus = dataBus;
        }

        public void Publish(string text)
        {
            Logger.Instance.LogInfo("Publishing custom outputs.");
            PublishCorrelatedOutput(text);
            PublishNonCorrelatedOutput(text);
        }

        public void Publish(NameValueCollection values)
        {

        }

        private void PublishNonCorrelatedOutput(string text)
        {
            Logger.Instance.LogInfo("Publishing non-correlated outputs.");
            foreach (var config in _outputs.Where(config => config.Correlated == YesNoType.No))
            {
                var parserOutput = OutputParser.GetParser(config).Parse(text);
                // One value is published as a plain value and two or more go through PublishRange.
                // An output with no values publishes nothing.
                if (parserOutput.ToList().Count == 1)
                {
                    _dataBus.Publish(config.Name, parserOutput.FirstOrEmptyString());
                }
                else if (parserOutput.ToList().Count > 0)
                {
                    PublishRange(config, parserOutput);
                }
            }
        }

        private void PublishCorrelatedOutput(string text)
        {
            Logger.Instance.LogInfo("Publishing correlated outputs.");
            // This query is deferred, so each ToList, Max and ToDictionary below gets a new parser
            // from GetParser and runs Parse on the text again.
            var parserOutput = _outputs
                .Where(config => config.Correlated == YesNoType.Yes)
                .Select(config => new
                {
                    Id = config.Name,
                    Values = OutputParser.GetParser(config).Parse(text)
                });

            if (parserOutput.ToList().Count > 0)
            {
                // The row count is the length of the longest output, and shorter outputs fill
                // their missing rows with empty strings. For example, A with values x,y and B with
                // only z publish {A=x,B=z} and then {A=y,B=""}. Two correlated outputs with the
                // same Name make ToDictionary throw.
                var maximum = parserOutput.Max(t => t.Values.Count());
                for (var index = 0; index < maximum; index++)
                {
                    var dataBusValue = parserOutput.ToDictionary(data => data.Id, data => data.Values.ElementAtOrEmptyString(index));
                    _dataBus.Publish(dataBusValue);
                }
            }
        }

        private void PublishRange(CustomOutput outputConfiguration, IEnumerable<string> parserOutput)
        {
            _dataBus.PublishRange(outputConfiguration.Name, parserOutput);
        }
    }
}
