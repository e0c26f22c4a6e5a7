/*
 * Builds the inputs, outputs and filters an Orchestrator activity shows at design time from the
 * metadata of a Remedy server, and passes each addition on to a wrapped IActivityDesigner. Input
 * values already entered are copied in at construction and reused as defaults when inputs are
 * added again. Callers choose an application or form by name through WithApplication and WithForm,
 * which return cached nested contexts that fetch forms and fields lazily through this class's
 * base. A null or empty name yields a context that does nothing, so chained calls still complete.
 * Field-based methods map each Remedy field's data type onto an output type or filter relations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Evmeto.IntegrationPack.BMC.Remedy.Extensions;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    public class DesignContext : RemedyContextBase, IDesignContext, IActivityDesigner
    {
        /// <summary>
        /// Receives every input, output, filter and correlated-data call; the field-aware overloads
        /// here only add defaults and browsers on top of it.
        /// </summary>
        private readonly IActivityDesigner _designer;
        /// <summary>
        /// Copy of the values passed in at construction, keyed by input name; ToDictionary throws
        /// if the collection repeats a key. ClearInput overwrites entries here, not in the original
        /// collection.
        /// </summary>
        private readonly Dictionary<string, IRuntimeValue> _inputs;
        /// <summary>
        /// The application list is fetched on the first read of Applications and then kept for the
        /// life of this context.
        /// </summary>
        private readonly Lazy<List<string>> _applications;
        /// <summary>
        /// Cache by name, so repeated WithApplication calls for the same application return one
        /// instance and its lazy form lists load at most once.
        /// </summary>
        private readonly IDictionary<string, IDesignContextWithApplication> _selectedApps =
            new Dictionary<string, IDesignContextWithApplication>();

        /// <summary>
        /// Same per-name cache for WithForm; each cached form context keeps its own lazily loaded
        /// field lists.
        /// </summary>
        private readonly IDictionary<string, IDesignContextWithForm> _selectedForms = new Dictionary<string, IDesignContextWithForm>();

        public DesignContext(IRemedySession remedySession, IActivityDesigner designer,
        IInputCollection inputs) : base(remedySession)
        {
            _designer = designer;
            _inputs = inputs.ToDictionary(x => x.Key, x => x.Value);
            _applications = new Lazy<List<string>>(() => GetApplications().ToList());
        }


        /// <summary>
        /// Used when there are no saved input values, so every GetInputValue lookup falls back to
        /// the null value.
        /// </summary>
        public DesignContext(IRemedySession remedySession, IActivityDesigner designer) : this(remedySession, designer, NullInputCollection.Instance)
        {
        }

        public IEnumerable<string> Applications
        {
            get { return _applications.Value; }
        }
        /// <summary>
        /// Read on every access to a form context's MutableFields, so changing it after WithForm
        /// still changes which fields later count as editable.
        /// </summary>
        public bool EditDisplayOnlyFields { get; set; }

        /// <summary>
        /// Replaces the entry rather than removing it, so GetInputValue returns the null value for
        /// this name from then on.
        /// </summary>
        public void ClearInput(string name)
        {
            _inputs[name] = NullRuntimeValue.Instance;
        }

        public IActivityInput AddInput(string name)
        {
            var input = _designer.AddInput(name);
            input.WithDefaultValue(GetInputValue(name).AsString());
            return input;
        }

        public IActivityInput AddInput(RemedyField field)
        {
            var input = _designer.AddInput(field.Name);
            var inputValue = GetInputValue(field.Name);

            // A stored value wins when present; otherwise the field's server default is converted
            // for Orchestrator with FieldLimit passed along. For example, a saved 'Assigned' stays
            // 'Assigned', while a cleared input falls back to the field default.
            var defaultValue = inputValue.IsNullOrEmpty() ? field.DefaultValue.ToOrchestratorValue(field.FieldLimit) : inputValue.AsString();

            input.WithDefaultValue(defaultValue);
            input.WithFieldValueBrowser(field);

            return input;
        }

        public IActivityOutput AddOutput(string name)
        {
            return _designer.AddOutput(name);
        }

        public void AddOutput(RemedyField field)
        {
            var output = AddOutput(field.Name);

            // Real, Decimal and Currency become numbers, and Date and JulianDate become
            // date-times; every other Remedy type falls to the default branch and is published as
            // a string.
            switch (field.DataType)
            {
                case RemedyDataType.Real:
                case RemedyDataType.Decimal:
                case RemedyDataType.Currency:
                    output.AsNumber();
                    break;

                case RemedyDataType.Date:
                case RemedyDataType.JulianDate:
                    output.AsDateTime();
                    break;

                default:
                    output.AsString();
                    break;
            }
        }

        public IActivityFilter AddFilter(string name)
        {
            return _designer.AddFilter(name);
        }

        public void AddFilter(RemedyField field)
        {
            var filter = AddFilter(field.Name);
            // The relations offered in the filter depend on the field's data type.
            filter.WithRelations(field.DataType);
            filter.WithFieldValueBrowser(field);
        }

        public void AddCorellatedData(Type type)
        {
            _designer.AddCorellatedData(type);
        }

        /// <summary>
        /// Never throws for an unknown name and does not add it; a missing key and a cleared key
        /// both give NullRuntimeValue.Instance.
        /// </summary>
        public IRuntimeValue GetInputValue(string name)
        {
            if (!_inputs.ContainsKey(name))
            {
                var input = NullRuntimeValue.Instance;

                return input;
            }

            return _inputs[name];
        }

        /// <summary>
        /// A null or empty application gives the shared null context, whose form lists are empty.
        /// </summary>
        public IDesignContextWithApplication WithApplication(string application)
        {
            if (string.IsNullOrEmpty(application))
            {
                return NullDesignContext.Instance;
            }

            IDesignContextWithApplication context;

            if (_selectedApps.TryGetValue(application, out context)) return context;

            context = new DesignContextWithApplication(this, application);

            // The assignment expression stores the new context and returns it in one step.
            return _selectedApps[application] = context;
        }

        public IDesignContextWithForm WithForm(string form)
        {
            if (string.IsNullOrEmpty(form))
            {
                return NullDesignContext.Instance;
            }

            IDesignContextWithForm context;

            if (_selectedForms.TryGetValue(form, out context)) return context;

            context = new DesignContextWithForm(this, form);

            _selectedForms[form] = context;

            return context;
        }

        /// <summary>
        /// Returned in place of a real context for a missing application or form name: its lists
        /// are empty and each Add method does nothing and returns the same instance, so a chain
        /// such as WithForm("").AddOutputs().AddFilters() completes without touching the designer.
        /// </summary>
        private class NullDesignContext : IDesignContextWithApplication, IDesignContextWithForm
        {
            public static NullDesignContext Instance = new NullDesignContext();
            private NullDesignContext()
            {
            }

            public IEnumerable<string> RegularForms
            {
                get { return new string[0]; }
            }

            public IEnumerable<string> DataForms
            {
                get { return new string[0]; }
            }

            public IEnumerable<string> AllFields
            {
                get { yield break; }
            }

            public IDesignContextWithForm AddInputsForNewRequest()
            {
                return this;
            }

            public IDesignContextWithForm AddInputsToUpdateRequest()
            {
                return this;
            }

            public IDesignContextWithForm AddInputsForUploadAttachment()
            {
                return this;
            }

            public IDesignContextWithForm AddInputsForDownloadAttachment()
            {
                return this;
            }  

            public IDesignContextWithForm AddOutputs()
            {
                return this;
            }

            public IDesignContextWithForm AddFilters()
            {
                return this;
            }
        }


        /// <summary>
        /// Form lists load through the parent only when RegularForms or DataForms is first read;
        /// each later read sorts the cached forms by name again and yields only the names.
        /// </summary>
        private class DesignContextWithApplication : IDesignContextWithApplication
        {
            private readonly Lazy<IEnumerable<RemedyForm>> _regularForms;
            private readonly Lazy<IEnumerable<RemedyForm>> _dataForms;

            public DesignContextWithApplication(DesignContext parent, string application)
            {
                _regularForms = new Lazy<IEnumerable<RemedyForm>>(() => parent.GetRegularForms(application));
                _dataForms = new Lazy<IEnumerable<RemedyForm>>(() => parent.GetDataForms(application));
            }

            public IEnumerable<string> RegularForms
            {
                get { return _regularForms.Value.OrderBy(x => x.Name).Select(x => x.Name); }
            }

            public IEnumerable<string> DataForms
            {
                get { return _dataForms.Value.OrderBy(x => x.Name).Select(x => x.Name); }
            }
        }


        /// <summary>
        /// Holds the fields and attachment fields of one form, each loaded through the parent on
        /// first use and then kept. The Add methods register on the parent's designer and return
        /// this, so calls can be chained.
        /// </summary>
        private class DesignContextWithForm : IDesignContextWithForm
        {
            private readonly DesignContext _parent;
            private readonly Lazy<List<RemedyField>> _fields;
            private readonly Lazy<List<RemedyField>> _attachmentFields;

            public DesignContextWithForm(DesignContext parent, string remedyForm)
            {
                _parent = parent;
                _fields = new Lazy<List<RemedyField>>(() => parent.GetFields(remedyForm).ToList());
                _attachmentFields = new Lazy<List<RemedyField>>(() => parent.GetAttachmentFields(remedyForm).ToList());
            }

            public IEnumerable<RemedyField> OptionalFields
            {
                get { return MutableFields.WhereOptional(); }
            }

            public IEnumerable<RemedyField> RequiredFields
            {
                get { return MutableFields.WhereRequired(); }
            }

            public IEnumerable<RemedyField> MutableFields
            {
                get
                {
                    // Display-only fields are dropped unless the parent's EditDisplayOnlyFields is
                    // set.
                    var fields = AllFields.WhereMutable();

                    return _parent.EditDisplayOnlyFields ? fields : fields.Where(x => !x.DisplayOnly);
                }
            }

            public IEnumerable<RemedyField> AllFields
            {
                get { return _fields.Value; }
            }

            public IEnumerable<RemedyField> AllAttachmentFields
            {
                get { return _attachmentFields.Value; }
            }

            /// <summary>
            /// The explicit interface member exposes only field names, while the public AllFields
            /// returns the RemedyField objects.
            /// </summary>
            IEnumerable<string> IDesignContextWithForm.AllFields
            {
                get
                {
                    return AllFields.Select(x => x.Name);
                }
            }

            /// <summary>
            /// Required fields are added as inputs in the designer's default state, and optional
            /// ones are marked NotRequired. Both sets come from MutableFields, so display-only
            /// filtering applies.
            /// </summary>
            public IDesignContextWithForm AddInputsForNewRequest()
            {
                AddInputs(RequiredFields);
                foreach (var field in OptionalFields)
                {
                    _parent.AddInput(field).NotRequired();
                }

                return this;

            }

            public IDesignContextWithForm AddInputsToUpdateRequest()
            {
                // Uses AllFields.WhereMutable directly, so the EditDisplayOnlyFields filter is not
                // applied here, and every input is marked not required.
                var fields = AllFields.WhereMutable();

                foreach (var field in fields)
                {
                    _parent.AddInput(field).NotRequired();
                }

                return this;
            }

            public IDesignContextWithForm AddInputsForUploadAttachment()
            {
                // The field choice is limited to the form's attachment fields through a list
                // browser. As with any AddInput(string), a saved value under this name becomes the
                // default.
                _parent.AddInput("Remedy Field")
                       .WithListBrowser(AllAttachmentFields.Select(x => x.Name));
                _parent.AddInput("File Path").WithFileBrowser();
                return this;
            }

            public IDesignContextWithForm AddInputsForDownloadAttachment()
            {
                _parent.AddInput("Remedy Field")
                    .WithListBrowser(AllAttachmentFields.Select(x => x.Name));
                _parent.AddInput("Download Folder").WithFolderBrowser();
                // Offers three fixed choices for a file that already exists;
                // WithDefaultValue("Overwrite") is called after AddInput has applied any saved
                // value.
                _parent.AddInput("If File Exists")
                    .WithListBrowser(new List<string>
                    {
                        "Skip",
                        "Overwrite",
                        "Create a file with unique name"
                    }).WithDefaultValue("Overwrite");
                return this;
            }

            /// <summary>
            /// Every field, mutable or not, becomes an output typed by the parent's data-type
            /// mapping.
            /// </summary>
            public IDesignContextWithForm AddOutputs()
            {
                foreach (var field in AllFields)
                {
                    _parent.AddOutput(field);
                }

                return this;

            }

            public IDesignContextWithForm AddFilters()
            {
                foreach (var field in AllFields)
                {
                    _parent.AddFilter(field);
                }

                return this;
            }

            /// <summary>
            /// ToList forces the Select to run. AddInputsForNewRequest discards the result, so
            /// without ToList the lazy query would never execute and no required inputs would be
            /// added.
            /// </summary>
            private IEnumerable<IActivityInput> AddInputs(IEnumerable<RemedyField> fields)
            {
                return fields.Select(x => _parent.AddInput(x)).ToList();
            }
        }
    }
}
