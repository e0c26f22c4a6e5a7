/*
 * Binds one named form to a HelixClient and turns the form's field metadata into typed field
 * objects. Each Core override passes the form's Name and its own arguments straight to the
 * matching client call, so the shared _client is the only state beyond what the base class holds.
 * InitFieldsCore asks the client for field metadata, drops entries that fail IsSupported, and maps
 * the rest through CreateField. CreateField picks a type-specific factory by DataType, then sets
 * the properties every field shares. The explicit IHelixFormResource members forward to the
 * inherited members of the same name.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    /// <summary>
    /// Represents a form resource for the BMC Helix ITSM platform.
    /// </summary>
    public sealed class HelixFormResource : HelixFormResourceBase, IHelixFormResource
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; every Core override and every
        /// character menu created by CreateCharacterField use this same client.
        /// </summary>
        private readonly HelixClient _client;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelixFormResource"/> class.
        /// </summary>
        /// <param name="client">The associated client.</param>
        /// <param name="id">The form identifier.</param>
        /// <param name="name">The form name.</param>
        public HelixFormResource(HelixClient client, int id, string name)
            : base(id, name)
        {
            // EnsureThat throws on a null client, so no instance can exist without one.
            _client = Ensure.Any.IsNotNull(client, nameof(client));
        }

        /// <inheritdoc />
        protected override string CreateEntryCore(IDictionary<string, object> values)
        {
            // The form is addressed by Name, not Id, here and in every other Core override.
            return _client.CreateEntry(Name, values);
        }

        /// <inheritdoc />
        protected override byte[] GetAttachmentCore(string entryId, string fieldName)
        {
            // Arguments keep the order form, entry, field, which is the client's order.
            return _client.GetAttachment(Name, entryId, fieldName);
        }

        /// <inheritdoc />
        protected override IList<IDictionary<string, object>> GetEntriesCore(
            string query,
            string fields,
            int? offset,
            int? limit,
            string sort,
            bool isAscending)
        {
            // Paging and sort values pass through unchanged, including null offset or limit.
            return _client.GetEntries(Name, query, fields, offset, limit, sort, isAscending);
        }

        /// <inheritdoc />
        protected override IDictionary<string, object> GetEntryCore(string entryId, string fields)
        {
            return _client.GetEntry(Name, entryId, fields);
        }

        /// <inheritdoc />
        protected override IEnumerable<HelixField> InitFieldsCore()
        {
            // GetFieldMetadata runs at once, but Where and Select are deferred. CreateField, and
            // any exception it throws, runs only when the returned sequence is enumerated. A field
            // that passes IsSupported but whose DataType has no case in CreateField's switch still
            // throws there.
            return _client.GetFieldMetadata(Name)
                .Where(field => field.IsSupported())
                .Select(CreateField);
        }

        /// <inheritdoc />
        protected override void RemoveEntryCore(string entryId, RemoveEntryOptions options)
        {
            // Options are passed through as given.
            _client.RemoveEntry(Name, entryId, options);
        }

        /// <inheritdoc />
        protected override void UpdateEntryCore(string entryId, IDictionary<string, object> values)
        {
            _client.UpdateEntry(Name, entryId, values);
        }

        /// <inheritdoc />
        protected override void UploadAttachmentCore(string entryId, AttachmentContent attachment, string fieldName)
        {
            // The Core signature takes the attachment before the field name, while the client
            // takes the field name first, so the two are swapped here.
            _client.UploadAttachment(Name, entryId, fieldName, attachment);
        }

        /// <summary>
        /// Besides the default value, help text, field type and label are copied from the metadata.
        /// </summary>
        private static AttachmentField CreateAttachmentField(FieldMetadata fieldMetadata)
        {
            return new AttachmentField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                HelpText = fieldMetadata.HelpText,
                FieldType = fieldMetadata.Option.ToFieldType(),
                Label = fieldMetadata.GetLabelFromDisplayProperties()
            };
        }

        /// <summary>
        /// Only the default value is copied; no limits apply to bitmask fields here.
        /// </summary>
        private static BitmaskField CreateBitmaskField(FieldMetadata fieldMetadata)
        {
            return new BitmaskField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue
            };
        }

        private static BytesField CreateBytesField(FieldMetadata fieldMetadata)
        {
            return new BytesField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue
            };
        }

        /// <summary>
        /// Not static, unlike the other factories, because a menu resource needs _client.
        /// </summary>
        private CharacterField CreateCharacterField(FieldMetadata fieldMetadata)
        {
            var charMenuName = fieldMetadata.Limit.CharMenu;

            // A menu is created only for a non-empty name that is not the Helix null keyword. For
            // example, "" or the null keyword yields a field with no menu. Any other name gives a
            // CharacterMenuResource bound to the same client.
            var characterMenu = string.IsNullOrEmpty(charMenuName) || charMenuName.IsHelixNullKeyword()
                ? null
                : new CharacterMenuResource(_client, charMenuName);

            // MaxLength comes from the same Limit object as the menu name.
            return new CharacterField(fieldMetadata.Id, fieldMetadata.Name, characterMenu)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                MaxLength = fieldMetadata.Limit.MaxLength
            };
        }

        /// <summary>
        /// Currency fields get only id and name; no default value is copied.
        /// </summary>
        private static CurrencyField CreateCurrencyField(FieldMetadata fieldMetadata)
        {
            return new CurrencyField(fieldMetadata.Id, fieldMetadata.Name);
        }

        private static DateField CreateDateField(FieldMetadata fieldMetadata)
        {
            return new DateField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue
            };
        }

        /// <summary>
        /// Bounds come from the metadata's decimal helpers.
        /// </summary>
        private static DecimalField CreateDecimalField(FieldMetadata fieldMetadata)
        {
            return new DecimalField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                Minimum = fieldMetadata.GetMinDecimalValue(),
                Maximum = fieldMetadata.GetMaxDecimalValue()
            };
        }

        private static DiaryField CreateDiaryField(FieldMetadata fieldMetadata)
        {
            return new DiaryField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue
            };
        }

        /// <summary>
        /// The allowed values are wrapped in a resource built from the field's Limit data, which
        /// the EnumField receives through its constructor.
        /// </summary>
        private static EnumField CreateEnumField(FieldMetadata fieldMetadata)
        {
            var enumValue = new EnumValueResource(fieldMetadata.Limit);

            return new EnumField(fieldMetadata.Id, fieldMetadata.Name, enumValue)
            {
                DefaultValue = fieldMetadata.DefaultValue
            };
        }

        /// <summary>
        /// The factory builds the typed field first. The shared properties are then assigned on
        /// top, so they replace whatever the factory set.
        /// </summary>
        private HelixField CreateField(FieldMetadata fieldMetadata)
        {
            var field = CreateFieldCore();
            field.FieldType = fieldMetadata.Option.ToFieldType();
            field.HelpText = fieldMetadata.HelpText;
            field.Label = fieldMetadata.GetLabelFromDisplayProperties();
            // Only CreateMode.Protected gives true. For example, a value of "PROTECTED_AT_CREATE"
            // maps to Protected through its EnumMember attribute, so the field is protected at
            // create. Open gives false.
            field.IsProtectedAtCreate = fieldMetadata.CreateMode == CreateMode.Protected;

            return field;

            // Local function capturing fieldMetadata, so each case can call its factory without
            // extra parameters.
            HelixField CreateFieldCore()
            {
                // Thirteen data types have cases. Unknown, Control, Trim, AttachmentPool, Column,
                // Table, PageHolder, Page, View and Display fall through to the throw.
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
                }

                // The message names the field so the failing metadata entry can be found.
                throw new HelixClientException("The field '" + fieldMetadata.Name + "' is not supported.");
            }
        }

        /// <summary>
        /// Minimum and Maximum come from the metadata's integer helpers.
        /// </summary>
        private static IntegerField CreateIntegerField(FieldMetadata fieldMetadata)
        {
            return new IntegerField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                Minimum = fieldMetadata.GetMinIntValue(),
                Maximum = fieldMetadata.GetMaxIntValue()
            };
        }

        /// <summary>
        /// Minimum and Maximum come from the metadata's real-number helpers.
        /// </summary>
        private static RealField CreateRealField(FieldMetadata fieldMetadata)
        {
            return new RealField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue,
                Minimum = fieldMetadata.GetMinRealValue(),
                Maximum = fieldMetadata.GetMaxRealValue()
            };
        }

        private static TimeField CreateTimeField(FieldMetadata fieldMetadata)
        {
            return new TimeField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue
            };
        }

        private static TimeOfDayField CreateTimeOfDayField(FieldMetadata fieldMetadata)
        {
            return new TimeOfDayField(fieldMetadata.Id, fieldMetadata.Name)
            {
                DefaultValue = fieldMetadata.DefaultValue
            };
        }

        /// <summary>
        /// Explicit implementations keep these members reachable through the interface; each one
        /// just returns the inherited member.
        /// </summary>
        int IHelixFormResource.Id => Id;

        string IHelixFormResource.Name => Name;

        string IHelixFormResource.CreateEntry(IDictionary<string, object> values)
        {
            return CreateEntry(values);
        }

        /// <summary>
        /// The interface's fieldIdentifier is passed as the inherited method's second argument.
        /// </summary>
        byte[] IHelixFormResource.GetAttachment(string entryId, string fieldIdentifier)
        {
            return GetAttachment(entryId, fieldIdentifier);
        }

        IList<IDictionary<string, object>> IHelixFormResource.GetEntries(
            string query,
            string fields,
            int? offset,
            int? limit,
            string sort,
            bool isAscending)
        {
            return GetEntries(query, fields, offset, limit, sort, isAscending);
        }

        IDictionary<string, object> IHelixFormResource.GetEntry(string entryId, string fields)
        {
            return GetEntry(entryId, fields);
        }

        /// <summary>
        /// Two overloads resolve a field by string identifier or by numeric id.
        /// </summary>
        HelixField IHelixFormResource.GetField(string fieldIdentifier)
        {
            return GetField(fieldIdentifier);
        }

        HelixField IHelixFormResource.GetField(int fieldId)
        {
            return GetField(fieldId);
        }

        IEnumerable<HelixField> IHelixFormResource.GetFields()
        {
            return GetFields();
        }

        IEnumerable<HelixField> IHelixFormResource.GetFieldsByName()
        {
            return GetFieldsByName();
        }

        IEnumerable<HelixField> IHelixFormResource.GetFieldsByLabel()
        {
            return GetFieldsByLabel();
        }

        void IHelixFormResource.RemoveEntry(string entryId, RemoveEntryOptions options)
        {
            RemoveEntry(entryId, options);
        }

        /// <summary>
        /// Returns the inherited TryGetField result and passes its out value through unchanged.
        /// </summary>
        bool IHelixFormResource.TryGetField(int fieldId, out HelixField result)
        {
            return TryGetField(fieldId, out result);
        }

        bool IHelixFormResource.TryGetField(string fieldIdentifier, out HelixField result)
        {
            return TryGetField(fieldIdentifier, out result);
        }

        void IHelixFormResource.UpdateEntry(string entryId, IDictionary<string, object> values)
        {
            UpdateEntry(entryId, values);
        }

        void IHelixFormResource.UploadAttachment(string entryId, string fieldIdentifier, AttachmentContent attachment)
        {
            // The interface and inherited method both take the field before the attachment. Only
            // the Core call further down reverses that order.
            UploadAttachment(entryId, fieldIdentifier, attachment);
        }
    }
}
