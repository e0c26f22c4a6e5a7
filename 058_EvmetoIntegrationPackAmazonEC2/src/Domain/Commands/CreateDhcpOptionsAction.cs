/*
 * Creates a DHCP option set from variable numbers of servers and names. Each count input, ranging
 * from 0 to 5, is marked WithRedesign and read back at once to decide how many numbered inputs
 * DoDesign declares. DoExecute reads the same counts and turns each non-zero group into one
 * DhcpConfiguration keyed by its EC2 option name. The optional NetBIOS node type is added last,
 * and then the created options ID is published.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateDhcpOptionsAction : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Domain Name Server Count").WithIntegerBrowser(0, 5).WithDefault(0)
                .WithRedesign();
            // The count is read right after it is declared, so the numbered inputs follow its
            // current value. For example, a count of 3 declares Domain Name Server 1, 2 and 3, and
            // a count of 0 declares none.
            int domainNameServerCount = context["Domain Name Server Count"].AsInt32();
            // ToList forces the lazy Select to run. Nothing else enumerates the sequence, so
            // without ToList no numbered inputs would be declared.
            Enumerable.Range(1, domainNameServerCount)
                .Select(i => context.WithInput("Domain Name Server", i))
                .ToList();

            context.WithInput("Domain Name Count").WithIntegerBrowser(0, 5).WithDefault(0)
                .WithRedesign();
            int domainNameCount = context["Domain Name Count"].AsInt32();
            Enumerable.Range(1, domainNameCount)
                .Select(i => context.WithInput("Domain Name", i))
                .ToList();

            context.WithInput("NTP Server Count").WithIntegerBrowser(0, 5).WithDefault(0)
                .WithRedesign();
            int ntpServerCount = context["NTP Server Count"].AsInt32();
            Enumerable.Range(1, ntpServerCount)
                .Select(i => context.WithInput("NTP Server", i))
                .ToList();

            context.WithInput("NetBIOS Name Server Count").WithIntegerBrowser(0, 5).WithDefault(0)
                .WithRedesign();
            int nbnsServerCount = context["NetBIOS Name Server Count"].AsInt32();
            Enumerable.Range(1, nbnsServerCount)
                .Select(i => context.WithInput("NetBIOS Name Server", i))
                .ToList();

            // Node types are limited to 1, 2, 4 and 8, with 2 as the default.
            context.WithInput("NetBIOS Node Type").WithListBrowser(1, 2, 4, 8).WithDefault(2).Optional();

            context.WithOutput("DHCP Options ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // The request starts with no configurations. Groups are appended in a fixed order:
            // domain name servers, domain names, NTP servers, NetBIOS name servers, then node
            // type.
            var request = new CreateDhcpOptionsRequest();

            // A count of 0 skips the whole group, so no option with an empty value list is sent.
            // Indexes run from 1 to match the names declared in DoDesign.
            int domainNameServerCount = context["Domain Name Server Count"].AsInt32();
            if (domainNameServerCount != 0)
            {
                // The query stays lazy until ToList builds the configuration, which reads each
                // numbered input once.
                IEnumerable<string> domainNameServers = Enumerable.Range(1, domainNameServerCount)
                    .Select(x => context["Domain Name Server", x].AsString());
                request.DhcpConfigurations.Add(
                    new DhcpConfiguration { Key = "domain-name-servers", Values = domainNameServers.ToList() });
            }

            int domainNameCount = context["Domain Name Count"].AsInt32();
            if (domainNameCount != 0)
            {
                IEnumerable<string> domainNames = Enumerable.Range(1, domainNameCount)
                    .Select(x => context["Domain Name", x].AsString());
                // Domain names travel under the "domain-name" key, one value per numbered input.
                request.DhcpConfigurations.Add(new DhcpConfiguration { Key = "domain-name", Values = domainNames.ToList() });
            }

            int ntpServerCount = context["NTP Server Count"].AsInt32();
            if (ntpServerCount != 0)
            {
                IEnumerable<string> ntpServers = Enumerable.Range(1, ntpServerCount)
                    .Select(x => context["NTP Server", x].AsString());
                request.DhcpConfigurations.Add(new DhcpConfiguration { Key = "ntp-servers", Values = ntpServers.ToList() });
            }

            int nbnsServerCount = context["NetBIOS Name Server Count"].AsInt32();
            if (nbnsServerCount != 0)
            {
                IEnumerable<string> netbiosNameServers = Enumerable.Range(1, nbnsServerCount)
                    .Select(x => context["NetBIOS Name Server", x].AsString());
                request.DhcpConfigurations.Add(new DhcpConfiguration { Key = "netbios-name-servers", Values = netbiosNameServers.ToList() });
            }

            // A node type of 0 leaves netbios-node-type out. Otherwise the value is sent in string
            // form, so 2 becomes "2" in a one-element list.
            var netbiosNodeType = context["NetBIOS Node Type"];
            if (netbiosNodeType.AsInt32() != 0)
            {
                List<string> list = new List<string> { netbiosNodeType.AsString() };
                request.DhcpConfigurations.Add(new DhcpConfiguration { Key = "netbios-node-type", Values = list });
            }
            // DhcpOptions is read directly from the response to get the new ID for the output.
            CreateDhcpOptionsResponse response = context.CreateDhcpOptions(request);
            context.Publish("DHCP Options ID", response.DhcpOptions.DhcpOptionsId);

            return response.ResponseMetadata;
        }
    }
}
