/*
 * Base for the design-time step of a Helix ITSM activity: Run offers a form picker and, once a
 * form is chosen, adds the mandatory Connection parameter and hands over to the subclass's
 * OnFormSelected to declare the rest. The chosen form comes from the "Helix ITSM Form" property
 * and is loaded lazily on first use of Form or FormName. After that load, the field lists below
 * all query the same cached resource. Field ID 1 is treated as the entry ID throughout.
 */
using System;
using System.Collections;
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
    public abstract class BaseActivityDesigner
    {
        /// <summary>
        /// Created in the constructor but resolved only on first access, so a designer with no form
        /// selected never calls GetForm.
        /// </summary>
        private readonly Lazy<IHelixFormResource> _formResource;
        private readonly IHelixFormCollection _formCollection;

        protected abstract void OnFormSelected();

        protected BaseActivityDesigner(IDesignContext designContext, IHelixFormCollection formCollection)
        {
            DesignContext = Any.IsNotNull(designContext, nameof(designContext));
            _formCollection = Any.IsNotNull(formCollection, nameof(formCollection));
            _formResource = new Lazy<IHelixFormResource>(LoadFormResource);

            // UseFieldLabels takes the activity's own "Display Field Labels" value when present,
            // otherwise the "UseFieldLabelsByDefault" setting, otherwise false.
            var useFieldsLabelsDefault = designContext.GetPropertyValueOrDefault("UseFieldLabelsByDefault", false);
            UseFieldLabels = designContext.GetPropertyValueOrDefault("Display Field Labels", useFieldsLabelsDefault); 
        }

        public bool UseFieldLabels { get; }

        protected Func<HelixField, string> DisplayNameSelector()
        {
            return field => UseFieldLabels ? field.Label : field.Name;
        }

        protected IEnumerable<HelixField> AllFields => Form.GetFields();
        
        protected IDesignContext DesignContext { get; }

        protected IEnumerable<HelixField> MutableFields => Form.GetFields().Where(@field => @field.FieldType.IsMutable());

        protected string FormName => _formResource.Value.Name;

        protected IHelixFormResource Form => _formResource.Value;

        private IEnumerable<string> FormNames => _formCollection.GetFormNames().OrderBy(x => x);

        /// <summary>
        /// Every field except status history, which is kept out of the fields offered for
        /// searching.
        /// </summary>
        protected IEnumerable<HelixField> SearchableFields => Form.GetFields().Where(@field => @field.Id != CoreFields.StatusHistory);

        /// <summary>
        /// Resolved by the fixed field ID 1 rather than by name, so it follows whatever name the
        /// form gives that field.
        /// </summary>
        protected string EntryIdName => Form.GetField(1).Name;

        public void Run()
        {
            AddDiscovery("Helix ITSM Form")
                .WithValue(FormName)
                .WithOptions(FormNames);

            // Reading FormName forces the lazy load. With no form chosen yet, only the picker is
            // shown, and neither Connection nor the subclass parameters are added.
            if (FormName.IsNullOrEmpty())
                return;

            AddSmartParameter("Connection")
                .WithDescription("Information used to connect to BMC Helix ITSM")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);
            OnFormSelected();
        }

        protected IDiscoveryParameterBuilder AddDiscovery(string name)
        {
            return DesignContext.AddDiscovery(name);
        }

        protected void AddOutputType(Type outputType)
        {
            Ensure.Any.IsNotNull(outputType, nameof(outputType));
            DesignContext.AddOutputType(outputType);
        }

        protected IActivityParameterBuilder AddEntryIdParameter(string helpText = null)
        {
            // Looks up field ID 1 in the loaded form and throws FieldNotFoundException if the form
            // lacks it. The parameter is named after that field so finalizers can map it back
            // through EntryIdName.
            var entryIdField = AllFields.FirstOrDefault(x => x.Id == 1) ?? throw new FieldNotFoundException("Request ID");

            return AddSmartParameter(entryIdField.Name)
                .WithDataType(typeof(string))
                .WithDescription(helpText.IfNullOrEmpty(entryIdField.HelpText))
                .WithDisplayName(entryIdField.Name);
        }
        
        protected IActivityParameterBuilder AddSmartParameter(string name)
        {
            Ensure.String.IsNotNullOrEmpty(name, nameof(name));

            return DesignContext.AddParameter(name);
        }
        
        protected string GetDiscoveryOrDefault(string propertyName, string defaultValue)
        {
            Ensure.String.IsNotNullOrEmpty(propertyName, nameof(propertyName));
            
            // Any null result, whether the property is absent or holds null, yields defaultValue.
            return DesignContext.Properties.GetValueOrDefault(propertyName) ?? defaultValue;
        }

        private IHelixFormResource LoadFormResource()
        {
            var formName = DesignContext.Properties.GetValueOrDefault("Helix ITSM Form");

            // An empty or missing form name gives a NullFormResource instead of a lookup, which
            // lets Run and the field properties work before a form is chosen.
            return string.IsNullOrEmpty(formName)
                ? new Core.Shared.NullFormResource()
                : _formCollection.GetForm(formName);
        }
    }
}
