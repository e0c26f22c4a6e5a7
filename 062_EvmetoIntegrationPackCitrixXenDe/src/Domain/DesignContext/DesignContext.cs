/*
 * Base class for activity design contexts. It holds the designer, the admin address and the
 * PowerShell gateway, and subclasses implement Design for the initial layout and Redesign for a
 * layout built from a redesign request's current input values. Input helpers take their default
 * value from that request when one is given. Lists of hypervisor connection, desktop group and
 * catalog names are fetched through the gateway on first access and cached for the life of the
 * instance, so each list is requested at most once.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    public abstract class DesignContext : IDesignContext
    {
        /// <summary>
        /// Null until the matching property is first read. GetProperties returns a list even when
        /// no objects come back, so after the first read the field stays set.
        /// </summary>
        IEnumerable<string> _hyperConnNames;
        IEnumerable<string> _groupNames;
        IEnumerable<string> _catalogNames;


        public abstract void Design();

        public abstract void Redesign(IRedesignRequest request);

        protected IActivityDesigner Designer { get; private set; }

        protected string AdminAddress { get; private set; }

        protected IPsGateway PsGateway { get; private set; }


        protected DesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway)
        {
            Designer = designer;
            AdminAddress = adminAddress;
            PsGateway = psGateway;
        }

        protected IActivityInput DesignInput(string name)
        {
            return Designer.AddInput(name);
        }

        /// <summary>
        /// The default is the input's current value from the request. Without a request it is "".
        /// </summary>
        protected IActivityInput DesignStringInput(string name, IRedesignRequest request)
        {
            var defaultValue = string.Empty;

            if (request != null)
                defaultValue = GetInputValueAsString(name, request);

            return DesignInput(name)
                .WithDefaultValue(defaultValue);
        }

        /// <summary>
        /// The explicit default applies when the request has no usable value. For example, with a
        /// null request the value stays "" and becomes defaultValue. With a request holding
        /// "Machine", that value is kept.
        /// </summary>
        public IActivityInput DesignStringInput(string name, string defaultValue, IRedesignRequest request)
        {
            var value = string.Empty;

            if (request != null)
                value = GetInputValueAsString(name, request);

            // An input that is missing and an input whose value is "" are treated alike, so both
            // get the default.
            if (value == string.Empty)
                value = defaultValue;
                

            return DesignInput(name)
                .WithDefaultValue(value);
        }

        protected static string GetInputValueAsString(string name, IRedesignRequest request)
        {
            var value = GetInputValue(name, request);

            // A missing input and a value whose AsString returns null both become "".
            return value == null
                ? string.Empty
                : value.AsString() ?? string.Empty;
        }

        protected static bool GetInputValueAsBoolean(string name, IRedesignRequest request)
        {
            var value = GetInputValue(name, request);

            // A missing input reads as false.
            return value == null
                ? false
                : value.AsBoolean();
        }

        /// <summary>
        /// Returns null when there is no request or no inputs, or when the name is not among the
        /// inputs.
        /// </summary>
        static IRuntimeValue GetInputValue(string name, IRedesignRequest request)
        {
            if (request?.RedesignInputs == null)
                return null;

            // ToDictionary throws an ArgumentException if two inputs share a key.
            var inputs = request
                .RedesignInputs
                .ToDictionary(x => x.Key, x => x.Value);

            if (!inputs.ContainsKey(name))
                return null;

            return inputs[name];
        }

        /// <summary>
        /// Produces one entry per PSObject, in the same order, holding that object's named property
        /// read as a string. The list capacity is preset to the object count.
        /// </summary>
        protected static IEnumerable<string> GetProperties(ICollection<PSObject> psObjects, string propertyName)
        {
            var properties = new List<string>(psObjects.Count);

            properties.AddRange(
                psObjects.Select(
                    pd => pd
                        .GetProperty<string>(propertyName)));

            return properties;
        }

        /// <summary>
        /// Builds a full request for the given command and passes the admin address along with it.
        /// </summary>
        protected PsRequest NewRequest(string psCommand)
        {
            var builder  = new XenDesktopPsRequestBuilder(psCommand, AdminAddress);
            return builder.Build();
        }

        /// <summary>
        /// The limited-get variant is the one the cached name lists below use.
        /// </summary>
        protected PsRequest NewLimitedGetRequest(string commandName)
        {
            var builder = new XenDesktopLimitedGetPsRequestBuilder(commandName, AdminAddress);
            return builder.Build();
        }

        protected IEnumerable<string> HypervisorConnectionNames
        {
            get
            {
                // The first read runs the command through the gateway. Later reads return the
                // cached list, even if the broker's data has changed since then.
                if (_hyperConnNames == null)
                {
                    var request = NewLimitedGetRequest("Get-BrokerHypervisorConnection");
                    var response = PsGateway.Execute(request);

                    _hyperConnNames = GetProperties(response.Result, "Name");
                }

                return _hyperConnNames;
            }
        }

        protected IEnumerable<string> GroupNames
        {
            get
            {
                if (_groupNames == null)
                {
                    var request = NewLimitedGetRequest("Get-BrokerDesktopGroup");
                    var response = PsGateway.Execute(request);

                    _groupNames = GetProperties(response.Result, "Name");
                }

                return _groupNames;
            }
        }

        protected IEnumerable<string> CatalogNames
        {
            get
            {
                if (_catalogNames == null)
                {
                    var request = NewLimitedGetRequest("Get-BrokerCatalog");
                    var response = PsGateway.Execute(request);

                    _catalogNames = GetProperties(response.Result, "Name");
                }

                return _catalogNames;
            }
        }
    }
}
