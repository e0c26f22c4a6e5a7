/*
 * Base for the finalize step of a Helix ITSM activity: a subclass's Run picks a parameter set and
 * maps each command parameter either to a constant or to a smart parameter declared by the
 * matching designer. The form is loaded lazily from the "Helix ITSM Form" property on first use of
 * Form or EntryIdName. Unlike the designer, an empty name is passed straight to GetForm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Discovery.Internal;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using static EnsureThat.Ensure;

namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public abstract class BaseActivityFinalizer
    {
        private readonly IFinalizeContext _finalizeContext;
        private readonly IHelixFormCollection _formCollection;
        private readonly Lazy<IHelixFormResource> _formResource;

        protected BaseActivityFinalizer(IFinalizeContext finalizeContext, IHelixFormCollection formCollection)
        {
            _finalizeContext = Any.IsNotNull(finalizeContext, nameof(finalizeContext));
            _formCollection = Any.IsNotNull(formCollection, nameof(formCollection));
            _formResource = new Lazy<IHelixFormResource>(GetFormResource);
        }

        protected bool HasFilters => _finalizeContext.ListFiltersThatAreSet().Any();

        public abstract void Run();

        protected T GetDiscoveryOrDefault<T>(string propertyName, T defaultValue)
        {
            Ensure.String.IsNotNullOrEmpty(propertyName, nameof(propertyName));

            // Stored values are converted with Convert.ChangeType, so a stored "true" read as bool
            // yields true. An unconvertible value throws instead of falling back to defaultValue.
            return _finalizeContext.Properties.TryGetValue(propertyName, out var value)
                ? (T)Convert.ChangeType(value, typeof(T))
                : defaultValue;
        }

        protected string GetMandatoryProperty(string name)
        {
            return _finalizeContext.GetMandatoryProperty(name);
        }

        protected ICommandActivityBuilder UsingParameterSet(string parameterSetName)
        {
            Ensure.String.IsNotNullOrEmpty(parameterSetName, nameof(parameterSetName));
            
            return _finalizeContext.UseParameterSet(parameterSetName);
        }

        protected IHelixFormResource Form => _formResource.Value;

        /// <summary>
        /// Must match the parameter name that the designer's AddEntryIdParameter built from the
        /// same field 1.
        /// </summary>
        protected string EntryIdName => Form.GetField(1).Name;

        private IHelixFormResource GetFormResource()
        {
            var formName = _finalizeContext.Properties.GetValueOrDefault("Helix ITSM Form");
            return _formCollection.GetForm(formName);
        }
    }
}
