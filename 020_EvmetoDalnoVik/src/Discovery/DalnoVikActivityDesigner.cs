/*
 * Builds the design-time parameters and the finalized PowerShell command for request activities.
 * An input designer turns each InputInfo into a dynamic parameter whose .NET type comes from the
 * input's type string. The new-request designer reads the "Create With" selection, offers it as a
 * discovery choice and adds a mandatory parameter named after it. Its finalizer maps that same
 * selection to a parameter set. The set-request pair reuse update-request base classes, supplying
 * only their input list and how Values is emitted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.DalnoVik.Common;
using static Evmeto.DalnoVik.Common.Strings;
using Evmeto.DalnoVik.Extensions;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class DalnoVikInputDesigner
    {
        private readonly IDesignContext _context;

        public DalnoVikInputDesigner(IDesignContext context)
        {
            // A null context fails here at construction, so the methods below use _context without
            // further checks.
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public void DesignDynamicInputParameter(InputInfo inputInfo)
        {
            var param = _context.AddParameter(inputInfo.Name)
                .WithDisplayName(inputInfo.Label)
                .IsDynamic(true);

            // Type strings are matched exactly and case-sensitively: "Date" and "DateTime" both
            // become DateTime, while any other string, such as "Int32", throws. By then the
            // parameter has already been added to the context.
            switch (inputInfo.Type)
            {
                case "string":
                    param.WithDataType(typeof(string));
                    // Only string inputs get a fixed value list; for the other types a ValueList
                    // is ignored.
                    if (inputInfo.ValueList != null)
                        param.WithValues(BrowserList(inputInfo));
                    break;

                case "bool":
                    param.WithDataType(typeof(bool));
                    break;

                case "decimal":
                    param.WithDataType(typeof(decimal));
                    break;

                case "double":
                    param.WithDataType(typeof(double));
                    break;

                case "int32":
                    param.WithDataType(typeof(int));
                    break;

                case "int64":
                    param.WithDataType(typeof(long));
                    break;

                case "Date":
                case "DateTime":
                    param.WithDataType(typeof(DateTime));
                    break;

                default:
                    throw ExceptionFactory.InvalidInputType(inputInfo.Type);
            }

            if (inputInfo.Required)
            {
                param.IsMandatory(true);
            }
        }

        /// <summary>
        /// Returns each entry's Label rather than its value, sorted with the default string
        /// comparer; duplicate labels are kept.
        /// </summary>
        private static IEnumerable<string> BrowserList(FieldInfo inputInfo)
        {
            var list = inputInfo.ValueList.Select(item => item.Label).ToList();
            
            // Sort the list alphabetically
            list.Sort();

            return list;
        }
    }

    public class NewRequestDesigner : ActivityDesignerBase
    {
        private static readonly List<string> CreateWithOptionsRequest = Display.CreateWithOptionsRequest.List;

        public NewRequestDesigner(IDesignContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            var createWith = DesignCreateWith();

            // Connection is typed as a Hashtable and is always mandatory, whatever option is
            // chosen.
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            // The parameter is named after the chosen option. For example, "Catalog GUID" yields a
            // mandatory parameter "Catalog GUID", which the finalizer reads back through
            // ToParameter("Catalog GUID").
            Context.AddParameter(createWith).WithDataType(typeof(string)).IsMandatory(true);
            Context.AddOutputType(typeof(string));

            DesignDynamicInputs(Provider.NewRequestInputs);
        }

        private string DesignCreateWith()
        {
            // Falls back to "Catalog Code" when nothing has been selected, so the designer always
            // has an option to work with.
            var createWithOptionValue = Context.GetSelectionOrDefault("Create With", "Catalog Code");

            Context.AddDiscovery("Create With")
                .WithValues(CreateWithOptionsRequest)
                .WithValue(createWithOptionValue);

            return createWithOptionValue;
        }
    }

    public class NewRequestFinalizer : ActivityFinalizerBase
    {
        public NewRequestFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            var createWithOption = GetPropertyValue("Create With");
            // These case labels must match the option strings the designer offers; any other value
            // throws instead of choosing a parameter set.
            switch (createWithOption)
            {
                case "Catalog Code":
                    // Each branch binds Connection, the option-specific identifier and Values,
                    // which is built as a hashtable expression from the dynamic inputs.
                    Context.UseParameterSet("WithCatalogCode")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("CatalogCode").ToParameter("Catalog Code")
                        .SetParameter("Values").ToHashTableExpression(new PowerShellFormatProvider());
                    break;
                case "Catalog GUID":
                    Context.UseParameterSet("WithCatalogGuid")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("CatalogGuid").ToParameter("Catalog GUID")
                        .SetParameter("Values").ToHashTableExpression(new PowerShellFormatProvider());
                    break;
                default:
                    throw ExceptionFactory.InvalidOption("Create With", createWithOption);
            }
        }
    }

    public class SetRequestDesigner : UpdateRequestDesigner
    {
        public SetRequestDesigner(IDesignContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }
        /// <summary>
        /// Only the input list differs from the base update designer.
        /// </summary>
        public override IList<InputInfo> Inputs => Provider.SetRequestInputs;
    }

    public class SetRequestFinalizer : UpdateRequestFinalizer
    {
        public SetRequestFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        protected override void SetValuesParameter(ICommandActivityBuilder cmdBuilder)
        {
            // When there is nothing to set, this throws instead of producing a command with no
            // Values.
            if (HaveValuesToSet)
            {
                cmdBuilder.SetParameter("Values").ToHashTableExpression(new PowerShellFormatProvider());
            }
            else
            {
                throw ExceptionFactory.NoUpdateParameter();
            }
        }
    }
}
