/*
 * Converts the portal's Core.Data transfer records into the module's domain objects: services,
 * folders, offerings with their fields and field values, requests, request history, attachments
 * and request updates. Each Map overload builds the target through its constructor plus an object
 * initializer, copying properties one to one and passing nullable timestamps through
 * TrimMilliseconds. Offering mapping calls field mapping, which calls field-value mapping, so one
 * call converts a whole offering tree. Request mapping hands its output data to
 * RequestDataOutputMapper, which in turn calls the attachment overload here for file-attachment
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.AutomationPortal.Internal
{
    public static class MappingExtensions
    {
        /// <summary>
        /// Copies the four update fields into the data-side update type, the one mapping here that
        /// goes toward Core.Data. A null source throws NullReferenceException, since the extension
        /// method reads it without a check.
        /// </summary>
        public static UpdateRequestDataData Map(this UpdateRequestData source)
        {
            return new UpdateRequestDataData
            {
                    Message = source.Message,
                    RunbookOwner = source.RunbookOwner,
                    State = source.State,
                    StateReason = source.StateReason
            };
        }

        public static AutomationAttachment Map(this AutomationAttachmentData data)
        {
            // Deleted is renamed to IsDeleted here and in most overloads below; a null Created
            // stays null because of the ?. operator, so TrimMilliseconds only sees real values.
            var result = new AutomationAttachment(data.Id)
            {
                    Content = data.Content,
                    ContentType = data.ContentType,
                    Created = data.Created?.TrimMilliseconds(),
                    IsDeleted = data.Deleted,
                    FieldId = data.FieldId,
                    FileName = data.FileName,
                    RequestId = data.RequestId,
            };

            return result;
        }

        public static AutomationFolder Map(this AutomationFolderData data)
        {
            var result = new AutomationFolder(data.Id, data.Name)
            {
                    Active = data.Active,
                    Created = data.Created?.TrimMilliseconds(),
                    IsDeleted = data.Deleted,
                    Description = data.Description,
                    ServiceId = data.ServiceId,
                    ServiceName = data.ServiceName,
                    Updated = data.Updated?.TrimMilliseconds()
            };

            return result;
        }

        public static AutomationRequestHistory Map(this AutomationRequestHistoryData data)
        {
            // The history's User is stored as CreatedBy, so callers read the acting user from that
            // property.
            var result = new AutomationRequestHistory(data.Id)
            {
                    Action = data.Action,
                    ActionType = data.ActionType,
                    Created = data.Created?.TrimMilliseconds(),
                    CreatedBy = data.User,
                    IsDeleted = data.Deleted,
                    RequestId = data.RequestId,
                    RequestState = data.RequestState,
            };

            return result;
        }

        public static AutomationService Map(this AutomationServiceData data)
        {
            // Owner maps to CreatedBy; the same renaming is used for offerings.
            var result = new AutomationService(data.Id, data.Name)
            {
                    Active = data.Active,
                    Created = data.Created?.TrimMilliseconds(),
                    IsDeleted = data.Deleted,
                    Description = data.Description,
                    CreatedBy = data.Owner,
                    Updated = data.Updated?.TrimMilliseconds()
            };

            return result;
        }

        public static AutomationOffering Map(this AutomationOfferingData data)
        {
            // Id and Name go through the constructor, and every other property is set in the
            // initializer.
            var result = new AutomationOffering(data.Id, data.Name)
            {
                    Active = data.Active,
                    Created = data.Created?.TrimMilliseconds(),
                    IsDeleted = data.Deleted,
                    Description = data.Description,
                    CostSaved = data.CostSaved,
                    FolderId = data.FolderId,
                    MobileActive = data.MobileActive,
                    CreatedBy = data.Owner,
                    RequiresApproval = data.RequiresApproval,
                    RequiresExternalId = data.RequiresExternalId,
                    ServiceId = data.ServiceId,
                    ServiceName = data.ServiceName,
                    Tag = data.Tag,
                    TimeSaved = data.TimeSaved,
                    Updated = data.Updated?.TrimMilliseconds(),
                    Fields = data.Fields?.Select(x => Map(x)).ToList() ?? new List<AutomationField>()
            };

            return result;
        }

        public static AutomationField Map(this AutomationFieldData data)
        {
            // The numeric FieldType is cast straight to the FieldType enum; a number with no
            // matching member still casts and keeps its raw value.
            var result = new AutomationField(data.Id, data.Name)
            {
                    ConfirmPassword = data.ConfirmPassword,
                    Created = data.Created?.TrimMilliseconds(),
                    DefaultValue = data.DefaultValue,
                    IsDeleted = data.Deleted,
                    Description = data.Description,
                    FieldType = (FieldType) data.FieldType,
                    HelpText = data.HelpText,
                    IsRequired = data.IsRequired,
                    Masked = data.Masked,
                    OfferingId = data.OfferingId,
                    Order = data.Order,
                    IsReadonly = data.IsReadonly,
                    RegEx =  data.RegEx,
                    RegexFlags = data.RegexFlags,
                    TypeName = data.TypeName,
                    Updated = data.Updated?.TrimMilliseconds(),
                    Value = data.Value,
                    Values = data.Values?.Select(x => Map(x)).ToList() ?? new List<FieldValue>()
            };

            return result;
        }

        public static FieldValue Map(this FieldValueData data)
        {
            var result = new FieldValue(data.Id)
            {
                    Created = data.Created?.TrimMilliseconds(),
                    IsDeleted = data.Deleted,
                    Value = data.Value
            };

            return result;
        }

        public static AutomationRequest Map(this AutomationRequestData data)
        {
            // Updated is copied as it is here, while Created still goes through TrimMilliseconds.
            var result = new AutomationRequest(data.Id)
            {
                    CanApprove = data.CanApprove,
                    Created = data.Created?.TrimMilliseconds(),
                    CostSaved = data.CostSaved,
                    ExternalId = data.ExternalId,
                    IsDeleted = data.IsDeleted,
                    Message = data.Message,
                    MustSetRejectReason = data.MustSetRejectReason,
                    OfferingId = data.OfferingId,
                    OfferingName = data.OfferingName,
                    RequestedBy = data.RequestedBy,
                    RequiresApproval = data.RequiresApproval,
                    RunbookOwner = data.RunbookOwner,
                    ServiceId = data.ServiceId,
                    ServiceName = data.ServiceName,
                    State = data.State,
                    StateReason = data.StateReason,
                    Updated = data.Updated,
                    Tag = data.Tag,
                    TimeSaved = data.TimeSaved,
                    Data = RequestDataOutputMapper.Map(data.Data)
            };

            return result;
        }

        public static IList<AutomationService> MapRange(this IEnumerable<AutomationServiceData> items)
        {
            // ToList runs the mapping at once, so later changes to the source do not affect the
            // result; a null sequence makes Select throw ArgumentNullException.
            return items.Select(x => x.Map()).ToList();
        }
    }
}
