/*
 * Converts Slack client DTOs into the module's model objects, and attachments in both directions.
 * FromSlack chooses an overload by the runtime type of an untyped object. Each Map overload copies
 * fields one for one, turns Unix-second numbers into DateTimeOffset or TimeSpan values, and calls
 * the matching overload for nested DTOs such as purpose, topic, bot profile and user profile. A
 * null nested DTO stays null. The class keeps no state, so callers such as SlackResponseEx create
 * a fresh instance per use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.Slack.Client.Data;
using Evmeto.Slack.Models;

namespace Evmeto.Slack.Helpers
{
    internal sealed class ModelMapper
    {
        /// <summary>
        /// Only channel, message, team, user and user-group DTOs are dispatched. Other types,
        /// including attachments, profiles and bot profiles, reach the default branch and throw
        /// NotSupportedException with the runtime type in the message.
        /// </summary>
        public object FromSlack(object source)
        {
            switch (source)
            {
                case ChannelDto x:
                    return Map(x);
                case MessageDto x:
                    return Map(x);
                case TeamDto x:
                    return Map(x);
                case UserDto x:
                    return Map(x);
                case UserGroupDto x:
                    return Map(x);
                default:
                    throw new NotSupportedException(
                        $@"Cannot map objects of type {source.GetType()}");
            }
        }

        public Models.Channel Map(ChannelDto dto)
        {
            Ensure.Any.IsNotNull(dto, nameof(dto));

            // Created, like the other numeric times in this class, is Unix seconds: 0 becomes the
            // Unix epoch at offset zero. Purpose and Topic are mapped only when present, because
            // their overloads reject null.
            var result = new Models.Channel(dto.Id)
            {
                Name = dto.Name,
                CreatedAt = DateTimeOffset.FromUnixTimeSeconds(dto.Created),
                Creator = dto.Creator,
                IsArchived = dto.IsArchived,
                IsChannel = dto.IsChannel,
                IsExtShared = dto.IsExtShared,
                IsGeneral = dto.IsGeneral,
                IsGroup = dto.IsGroup,
                IsDirectMessage = dto.IsIm,
                IsMember = dto.IsMember,
                IsMultiparty = dto.IsMpim,
                IsOrgShared = dto.IsOrgShared,
                IsPendingExtShared = dto.IsPendingExtShared,
                IsPrivate = dto.IsPrivate,
                IsShared = dto.IsShared,
                NormalizedName = dto.NormalizedName,
                Purpose = dto.Purpose == null ? null : Map(dto.Purpose),
                Topic = dto.Topic == null ? null : Map(dto.Topic),
                Unlinked = dto.Unlinked,
                User = dto.User
            };

            // Each list is copied into a new List, so later changes to the DTO's collection do not
            // reach the model. A null list leaves the model property unassigned.
            if (dto.SharedTeamIds != null)
            {
                result.SharedTeamIds = new List<string>(dto.SharedTeamIds);
            }

            if (dto.PendingShared != null)
            {
                result.PendingShared = new List<string>(dto.PendingShared);
            }

            if (dto.PendingConnectedTeamIds != null)
            {
                result.PendingConnectedTeamIds = new List<string>(dto.PendingConnectedTeamIds);
            }

            return result;
        }

        public Message Map(MessageDto dto)
        {
            Ensure.Any.IsNotNull(dto, nameof(dto));

            // CreatedAt is derived from the same timestamp string that is stored unchanged in
            // Timestamp, so both describe one moment.
            var msg = new Message
            {
                BotId = dto.BotId,
                CreatedAt = DateTimeOffsetEx.ConvertTimestampToDateTimeOffset(dto.Timestamp),
                IsIntro = dto.IsIntro,
                IsStarred = dto.IsStarred,
                MessageType = dto.MessageType,
                MessageSubtype = dto.Subtype,
                TeamId = dto.Team,
                Text = dto.Text,
                Timestamp = dto.Timestamp,
                Thread = dto.Thread,
                UserId = dto.UserId
            };

            // The bot profile overload rejects null, so it is called only for messages that carry
            // one.
            if (dto.BotProfile != null)
            {
                msg.BotProfile = Map(dto.BotProfile);
            }

            return msg;
        }

        public BotProfile Map(BotProfileDto dto)
        {
            Ensure.Any.IsNotNull(dto, nameof(dto));

            // A missing icon set gives null for all three image sizes through the null-conditional
            // reads, instead of failing.
            return new BotProfile
            {
                AppId = dto.AppId,
                BotId = dto.BotId,
                Image36 = dto.IconsDto?.Image36,
                Image48 = dto.IconsDto?.Image48,
                Image72 = dto.IconsDto?.Image72,
                IsDeleted = dto.IsDeleted,
                Name = dto.Name,
                TeamId = dto.TeamId,
                Updated = DateTimeOffset.FromUnixTimeSeconds(dto.Updated)
            };
        }

        /// <summary>
        /// Each element goes through the single-attachment overload chosen by its type. A null
        /// sequence is rejected here, and a null element is rejected by that overload.
        /// </summary>
        public List<AttachmentDto> Map(IEnumerable<Attachment> items)
        {
            Ensure.Any.IsNotNull(items, nameof(items));

            return items.Select(Map).ToList();
        }

        public List<Attachment> Map(IEnumerable<AttachmentDto> items)
        {
            Ensure.Any.IsNotNull(items, nameof(items));

            return items.Select(Map).ToList();
        }

        /// <summary>
        /// Only id, text, title, fallback and color are written into the DTO on this model-to-DTO
        /// path.
        /// </summary>
        public AttachmentDto Map(Attachment model)
        {
            Ensure.Any.IsNotNull(model, nameof(model));

            return new AttachmentDto
            {
                Id = model.AttachmentId,
                Text = model.Text,
                Title = model.Title,
                Fallback = model.Fallback,
                Color = model.Color,
            };
        }

        public Attachment Map(AttachmentDto dto)
        {
            Ensure.Any.IsNotNull(dto, nameof(dto));

            return new Attachment
            {
                AttachmentId = dto.Id,
                Text = dto.Text,
                Title = dto.Title,
                Fallback = dto.Fallback,
                Color = dto.Color,
                AttachmentType = dto.AttachmentType,
                CallbackId = dto.CallbackId
            };
        }

        /// <summary>
        /// Unlike most overloads here, it has no argument check, so a null dto fails on the first
        /// property read.
        /// </summary>
        public Field Map(FieldDto dto)
        {
            return new Field
            {
                Title = dto.Title,
                Value = dto.Value,
                ValueShortEnough = dto.ValueShortEnough
            };
        }

        /// <summary>
        /// Keeps every key and maps each value through the field overload above. ToDictionary
        /// copies the entries into a new dictionary.
        /// </summary>
        private IDictionary<string, Field> Map(IDictionary<string, FieldDto> items)
        {
            return items.ToDictionary(x => x.Key, x => Map(x.Value));
        }

        public Purpose Map(PurposeDto dto)
        {
            Ensure.Any.IsNotNull(dto, nameof(dto));

            return new Purpose
            {
                Value = dto.Value,
                Creator = dto.Creator,
                LastSet = DateTimeOffset.FromUnixTimeSeconds(dto.LastSet)
            };
        }

        public Models.Profile Map(ProfileDto dto)
        {
            // Has no argument check; the user overload calls it only for a non-null profile.
            // Fields stays null when the DTO has none. A StatusExpiration of 0 means no expiry and
            // gives null, while 60 gives one minute after the Unix epoch.
            var profile = new Models.Profile
            {
                IsAlwaysActive = dto.AlwaysActive,
                AvatarHash = dto.AvatarHash,
                DisplayNameNormalized = dto.DisplayNameNormalized,
                Fields = dto.Fields == null ? null : Map(dto.Fields),
                FirstName = dto.FirstName,
                Image192 = dto.Image192,
                Image24 = dto.Image24,
                Image32 = dto.Image32,
                Image48 = dto.Image48,
                Image512 = dto.Image512,
                Image72 = dto.Image72,
                LastName = dto.LastName,
                Phone = dto.Phone,
                RealName = dto.RealName,
                RealNameNormalized = dto.RealNameNormalized,
                Skype = dto.Skype,
                StatusEmoji = dto.StatusEmoji,
                StatusExpiration = dto.StatusExpiration == 0
                    ? (DateTimeOffset?)null
                    : DateTimeOffset.FromUnixTimeSeconds(dto.StatusExpiration),
                StatusText = dto.StatusText,
                StatusTextCanonical = dto.StatusTextCanonical,
                Team = dto.Team,
                Title = dto.Title
            };

            return profile;
        }

        public Team Map(TeamDto record)
        {
            Ensure.Any.IsNotNull(record, nameof(record));

            // Id and Name go through the constructor. A null icon set leaves all six icon sizes
            // null instead of failing.
            return new Team(record.Id, record.Name)
            {
                Domain = record.Domain,
                EmailDomain = record.EmailDomain,
                Icon34 = record.Icons?.Image34,
                Icon44 = record.Icons?.Image44,
                Icon68 = record.Icons?.Image68,
                Icon88 = record.Icons?.Image88,
                Icon102 = record.Icons?.Image102,
                Icon132 = record.Icons?.Image132,
                EnterpriseId = record.EnterpriseId,
                EnterpriseName = record.EnterpriseName,
            };
        }

        public Topic Map(TopicDto dto)
        {
            Ensure.Any.IsNotNull(dto, nameof(dto));

            return new Topic
            {
                Value = dto.Value,
                Creator = dto.Creator,
                LastSet = DateTimeOffset.FromUnixTimeSeconds(dto.LastSet)
            };
        }

        public User Map(UserDto dto)
        {
            Ensure.Any.IsNotNull(dto, nameof(dto));

            // TimeZoneOffset is seconds, so -18000 becomes a TimeSpan of minus five hours. Profile
            // is mapped only when present.
            return new User(dto.Id)
            {
                Color = dto.Color,
                IsAdmin = dto.IsAdmin,
                IsAppUser = dto.IsAppUser,
                IsBot = dto.IsBot,
                IsDeleted = dto.IsDeleted,
                IsEmailConfirmed = dto.IsEmailConfirmed,
                IsPrimaryOwner = dto.IsPrimaryOwner,
                IsRestricted = dto.IsRestricted,
                IsUltraRestricted = dto.IsUltraRestricted,
                Name = dto.Name,
                Profile = dto.Profile == null ? null : Map(dto.Profile),
                RealName = dto.RealName,
                TeamId = dto.TeamId,
                TimeZone = dto.TimeZone,
                TimeZoneLabel = dto.TimeZoneLabel,
                TimeZoneOffset = TimeSpan.FromSeconds(dto.TimeZoneOffset),
                Updated = DateTimeOffset.FromUnixTimeSeconds(dto.Updated)
            };
        }

        public UserGroup Map(UserGroupDto dto)
        {
            Ensure.Any.IsNotNull(dto, nameof(dto));

            // The three times go through the long-to-nullable converter, so a value of 0 means not
            // set and yields null, for example DeletedAt of a group that was never deleted.
            return new UserGroup(dto.Id, dto.Name)
            {
                CreatedAt = ValueConverterEx.ConvertToDateTimeOffset(dto.CreatedAt),
                CreatedBy = dto.CreatedBy,
                DeletedAt = ValueConverterEx.ConvertToDateTimeOffset(dto.DeletedAt),
                DeletedBy = dto.DeletedBy,
                Description = dto.Description,
                Handle = dto.Handle,
                TeamId = dto.TeamId,
                UpdatedAt = ValueConverterEx.ConvertToDateTimeOffset(dto.UpdatedAt),
                UpatedBy = dto.UpdatedBy,
                UserCount = dto.UserCount
            };
        }
    }
}
