/*
 * Represents one form on the server through the v1 legacy client. Entry, attachment and query
 * operations forward to the client with the form's name, while fields are built from metadata.
 * When the base class initializes fields, the default view is resolved, the display properties of
 * that view are joined with supported field metadata, and each pair goes through CreateField to a
 * typed field labeled for that view. Character-field details and enum choices are each loaded once
 * per instance through lazy caches, and enum fields read their choices back through this object as
 * IEnumValueResource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public sealed class HelixFormResource : HelixFormResourceBase, IHelixFormResource, IEnumValueResource
    {
        /// <summary>
        /// Character-field metadata keyed by field id, loaded by InitCharFields on first read of
        /// CharFields.
        /// </summary>
        private readonly Lazy<IDictionary<int, CharFieldMetadata>> _charFields;
        /// <summary>
        /// The client shared with the owning collection and with every character menu this form
        /// creates.
        /// </summary>
        private readonly LegacyHelixClient _client;
        /// <summary>
        /// Enum choices grouped by field id with header entries removed, loaded by InitEnumValues
        /// on first read of EnumValues.
        /// </summary>
        private readonly Lazy<IDictionary<int, List<EnumValue>>> _enumValues;

        public HelixFormResource(LegacyHelixClient client, FormMetadata metadata)
            : base(metadata.Id, metadata.Name)
        {
            _client = Ensure.Any.IsNotNull(client, nameof(client));

            // Both caches use PublicationOnly: concurrent first readers may each call the server,
            // one result is kept, and a thrown exception is not cached, so the next read tries
            // again.
            _charFields = new Lazy<IDictionary<int, CharFieldMetadata>>(InitCharFields, LazyThreadSafetyMode.PublicationOnly);
            _enumValues = new Lazy<IDictionary<int, List<EnumValue>>>(InitEnumValues, LazyThreadSafetyMode.PublicationOnly);
            // Kept so that GetDefaultView can match it against the names of the form's views.
            DefaultViewName = metadata.DefaultViewName;
        }

        /// <summary>
        /// First read triggers InitCharFields; in this file that happens only when a character
        /// field is created.
        /// </summary>
        private IDictionary<int, CharFieldMetadata> CharFields => _charFields.Value;

        /// <summary>
        /// The explicit IHelixFormResource members here and below only forward to the base class,
        /// so the interface and the base methods give the same results.
        /// </summary>
        string IHelixFormResource.Name
        {
            get { return base.Name; }
        }

        int IHelixFormResource.Id
        {
            get { return base.Id; }
        }

        public string DefaultViewName { get; }

        /// <summary>
        /// First read triggers InitEnumValues; in this file that happens only in GetValues.
        /// </summary>
        private IDictionary<int, List<EnumValue>> EnumValues => _enumValues.Value;

        /// <summary>
        /// Returns the map from enum id to text for one field, using the third argument of
        /// SafeToDictionary to pick the first of the entries it is given. A field id absent from
        /// the cache yields a new empty dictionary, and a field whose values were all headers maps
        /// to nothing as well.
        /// </summary>
        public IDictionary<int, string> GetValues(int fieldId)
        {
            return EnumValues.TryGetValue(fieldId, out var values)
                    ? values.SafeToDictionary(x => x.EnumId, x => x.Value, x => x.First())
                    : new Dictionary<int, string>();
        }

        /// <summary>
        /// Each Core override passes the form's Name as the first argument to the matching client
        /// call, so the base class's public operations reach the server through these.
        /// </summary>
        protected override string CreateEntryCore(IDictionary<string, object> values)
        {
            return _client.CreateEntry(Name, values);
        }

        protected override byte[] GetAttachmentCore(string entryId, string fieldName)
        {
            return _client.GetAttachment(Name, entryId, fieldName);
        }

        protected override IList<IDictionary<string, object>> GetEntriesCore(
                string query,
                string fields,
                int? offset,
                int? limit,
                string sort,
                bool isAscending)
        {
            return _client.GetEntries(Name, query, fields, offset, limit, sort, isAscending);
        }

        protected override IDictionary<string, object> GetEntryCore(string entryId, string fields)
        {
            return _client.GetEntry(Name, entryId, fields);
        }

        protected override void RemoveEntryCore(string entryId, RemoveEntryOptions options)
        {
            _client.RemoveEntry(Name, entryId, options);
        }

        protected override void UpdateEntryCore(string entryId, IDictionary<string, object> values)
        {
            _client.UpdateEntry(Name, entryId, values);
        }

        protected override void UploadAttachmentCore(string entryId, AttachmentContent attachment, string fieldName)
        {
            // The client takes fieldName before the attachment, the reverse of this override's
            // parameter order.
            _client.UploadAttachment(Name, entryId, fieldName, attachment);
        }

        /// <summary>
        /// The interface members call the base public methods rather than the Core overrides, so
        /// calls through the interface take the same route as calls on the base class.
        /// </summary>
        string IHelixFormResource.CreateEntry(IDictionary<string, object> values)
        {
            return base.CreateEntry(values);
        }

        byte[] IHelixFormResource.GetAttachment(string entryId, string fieldIdentifier)
        {
            return base.GetAttachment(entryId, fieldIdentifier);
        }

        IList<IDictionary<string, object>> IHelixFormResource.GetEntries(
                string query,
                string fields,
                int? offset,
                int? limit,
                string sort,
                bool isAscending)
        {
            return base.GetEntries(query, fields, offset, limit, sort, isAscending);
        }

        IDictionary<string, object> IHelixFormResource.GetEntry(string entryId, string fields)
        {
            return base.GetEntry(entryId, fields);
        }

        HelixField IHelixFormResource.GetField(string fieldIdentifier)
        {
            return base.GetField(fieldIdentifier);
        }

        HelixField IHelixFormResource.GetField(int fieldId)
        {
            return base.GetField(fieldId);
        }

        IEnumerable<HelixField> IHelixFormResource.GetFields()
        {
            return base.GetFields();
        }

        IEnumerable<HelixField> IHelixFormResource.GetFieldsByName()
        {
            return base.GetFieldsByName();
        }

        IEnumerable<HelixField> IHelixFormResource.GetFieldsByLabel()
        {
            return base.GetFieldsByLabel();
        }

        void IHelixFormResource.RemoveEntry(string entryId, RemoveEntryOptions options)
        {
            base.RemoveEntry(entryId, options);
        }

        bool IHelixFormResource.TryGetField(int fieldId, out HelixField result)
        {
            return base.TryGetField(fieldId, out result);
        }

        bool IHelixFormResource.TryGetField(string fieldIdentifier, out HelixField result)
        {
            return base.TryGetField(fieldIdentifier, out result);
        }

        void IHelixFormResource.UpdateEntry(string entryId, IDictionary<string, object> values)
        {
            base.UpdateEntry(entryId, values);
        }

        void IHelixFormResource.UploadAttachment(string entryId, string fieldIdentifier, AttachmentContent attachment)
        {
            base.UploadAttachment(entryId, fieldIdentifier, attachment);
        }

        /// <summary>
        /// Each simple factory passes Id and Name to the field's constructor and copies
        /// DefaultValue, HelpText and the option mapped by ToFieldType into its properties.
        /// </summary>
        private static AttachmentField CreateAttachmentField(FieldMetadata fieldMetadata)
        {
            return new AttachmentField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }

        private static BitmaskField CreateBitmaskField(FieldMetadata fieldMetadata)
        {
            return new BitmaskField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }

        private static BytesField CreateBytesField(FieldMetadata fieldMetadata)
        {
            return new BytesField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }

        private CharacterField CreateCharacterField(FieldMetadata fieldMetadata)
        {
            // Reading CharFields here loads the whole char-field cache on the first call; a
            // character field missing from it fails the field build with a ClientException naming
            // the field.
            if (!CharFields.TryGetValue(fieldMetadata.Id, out var charField))
            {
                throw ClientException(
                        $"Failed to get character field metadata for '{fieldMetadata.Name}'");
            }

            var menuName = charField.MenuName;
            // A menu resource is attached only for a non-empty name that IsHelixNullKeyword does
            // not flag; an empty name or the null keyword leaves the field without a menu.
            var menu = string.IsNullOrEmpty(menuName) || menuName.IsHelixNullKeyword()
                    ? null
                    : new CharacterMenuResource(_client, charField.MenuName);

            return new CharacterField(fieldMetadata.Id, fieldMetadata.Name, menu)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType(),
                MaxLength = charField.MaxLength
            };
        }

        private static CurrencyField CreateCurrencyField(FieldMetadata fieldMetadata)
        {
            // Unlike the other factories, this one leaves DefaultValue unset, in line with
            // CleanDefaultValue, which also discards currency defaults.
            return new CurrencyField(fieldMetadata.Id, fieldMetadata.Name)
            {
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }

        private static DateField CreateDateField(FieldMetadata fieldMetadata)
        {
            return new DateField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }

        private static DecimalField CreateDecimalField(FieldMetadata fieldMetadata)
        {
            return new DecimalField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }

        private static DiaryField CreateDiaryField(FieldMetadata fieldMetadata)
        {
            return new DiaryField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }

        private EnumField CreateEnumField(FieldMetadata fieldMetadata)
        {
            // The field receives this form, which implements IEnumValueResource, so its choices
            // are served by GetValues from the EnumValues cache.
            return new EnumField(fieldMetadata.Id, fieldMetadata.Name, this)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }

        private HelixField CreateField(FieldMetadata fieldMetadata)
        {
            // The cases match FieldDataType.IsSupported, and InitFieldsCore filters by that test,
            // so the throwing default is reached only by metadata that bypassed the filter.
            switch (fieldMetadata.DataType)
            {
                case FieldDataType.Integer:
                    return CreateIntegerField(fieldMetadata);
                case FieldDataType.Real:
                    return CreateRealField(fieldMetadata);
                case FieldDataType.Char:
                    return CreateCharacterField(fieldMetadata);
                case FieldDataType.Diary:
                    return CreateDiaryField(fieldMetadata);
                case FieldDataType.Enum:
                    return CreateEnumField(fieldMetadata);
                case FieldDataType.Time:
                    return CreateTimeField(fieldMetadata);
                case FieldDataType.Bitmask:
                    return CreateBitmaskField(fieldMetadata);
                case FieldDataType.Bytes:
                    return CreateBytesField(fieldMetadata);
                case FieldDataType.Decimal:
                    return CreateDecimalField(fieldMetadata);
                case FieldDataType.Currency:
                    return CreateCurrencyField(fieldMetadata);
                case FieldDataType.Date:
                    return CreateDateField(fieldMetadata);
                case FieldDataType.TimeOfDay:
                    return CreateTimeOfDayField(fieldMetadata);
                case FieldDataType.Attachment:
                    return CreateAttachmentField(fieldMetadata);
                default:
                    throw new HelixClientException($"The field '{fieldMetadata.Name}' is not supported.");
            }
        }

        private static IntegerField CreateIntegerField(FieldMetadata fieldMetadata)
        {
            return new IntegerField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }


        private static RealField CreateRealField(FieldMetadata fieldMetadata)
        {
            return new RealField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }

        private static TimeField CreateTimeField(FieldMetadata fieldMetadata)
        {
            return new TimeField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }

        private static TimeOfDayField CreateTimeOfDayField(FieldMetadata fieldMetadata)
        {
            return new TimeOfDayField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType()
            };
        }

        private ViewMetadata GetDefaultView()
        {
            var allViews = _client.GetViewMetadata(Id);

            // With no default view name the first view is used; otherwise the name is matched
            // case-insensitively, falling back to the first view when none matches, and no views
            // at all give null. Example: default "Support" with views ["Default", "SUPPORT"] picks
            // "SUPPORT", while default "Missing" picks "Default".
            return string.IsNullOrEmpty(DefaultViewName)
                    ? allViews.FirstOrDefault()
                    : allViews.FirstOrDefault(view => view.ViewName.Equals(DefaultViewName, StringComparison.OrdinalIgnoreCase))
                      ?? allViews.FirstOrDefault();
        }

        protected override IEnumerable<HelixField> InitFieldsCore()
        {
            // Labels come from a single view, so a form with no views cannot produce fields and
            // raises an error naming the form.
            var defaultView = GetDefaultView() ?? throw new HelixClientException("Unable to resolve default view for form " + Name);

            // Only the default view's display properties are kept, so a field not placed in that
            // view has no partner in the join below.
            var displayPropColl = _client.GetFieldDisplayProperties(Id)
                .Where(x => x.ViewId ==defaultView.ViewId);

            // Drops field 15 and unsupported data types before any field object is built.
            var fieldMetadataColl = _client.GetFieldMetadata(Id).Where(field => field.IsSupported());

            // An inner join on field id: a field is produced only when it is supported and appears
            // in the default view, and one listed twice for that view is built twice. The join is
            // deferred, so CreateField, and with it any char-field cache load or its exception,
            // runs only as the base class enumerates the result.
            return fieldMetadataColl.Join(
                    displayPropColl,
                    field => field.Id,
                    display => display.FieldId,
                    (fieldMetadata, fieldDisplayProp) =>
                    {
                        var field = CreateField(fieldMetadata);
                        field.Label = fieldDisplayProp.Label;
                        // Create modes other than Protected leave the field unprotected at create
                        // time.
                        field.IsProtectedAtCreate = fieldMetadata.CreateMode == CreateMode.Protected;
                        return field;
                    });
        }

        private IDictionary<int, CharFieldMetadata> InitCharFields()
        {
            try
            {
                // One client call fetches the char metadata of every field on the form; entries
                // sharing a field id are reduced by the x.First() selector.
                return _client.GetCharFieldMetadata(Id).SafeToDictionary(
                        x => x.FieldId,
                        x => x,
                        x => x.First());
            }
            catch (HelixClientException ex)
            {
                // A client failure is rethrown through ClientException with the form name put
                // before the original message, for example "Failed to get character field metadata
                // for form 'Incident'. " followed by that message.
                throw ClientException(
                        $"Failed to get character field metadata for form '{Name}'. " + ex.Message);
            }
        }

        private IDictionary<int, List<EnumValue>> InitEnumValues()
        {
            try
            {
                // Lookup by fieldId, then by enumId

                return _client.GetEnumValues(Id)
                        .GroupBy(x => x.FieldId)
                        .ToDictionary(
                                x => x.Key,
                                x => x.Where(value => !value.Value.IsEnumHeader()).ToList());
            }
            catch (HelixClientException ex)
            {
                // As with char fields, the failure is rethrown with the form name prefixed, and
                // because the cache is PublicationOnly the next read calls the server again.
                throw ClientException(
                        $"Failed to get enum values for form '{Name}'. " + ex.Message);
            }
        }
    }
}
