/*
 * Publishes Get-Mailbox output through the base PsObjectPublisher while adding two things. The
 * mailbox identity supplied by the caller is published as Mailbox Identity after the base outputs,
 * and a UTC hold date is computed from LitigationHoldDate.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public class MailboxLitigationHoldPublisher : PsObjectPublisher
    {
        public MailboxLitigationHoldPublisher(PsResponse psResponse, IEnumerable<OutputBinding> bindings, string mailboxId) : base(psResponse, bindings)
        {
            _mailboxId = mailboxId;
        }

        public override void Publish(IActivityResponse response)
        {
            base.Publish(response);
            response.Publish("Mailbox Identity", _mailboxId);
        }

        protected override object GetPublishValue(string propertyName, OutputSerializeType serialize, IPsObject obj)
        {
            // A date whose Kind is Local or Unspecified is converted from local time to UTC, while
            // one whose Kind is Utc comes back unchanged. A null date publishes null.
            if(propertyName == "LitigationHoldDateUtc")
            {
                // If the hold date is null, it throws an exception from PS when you try to convert it to UTC; instead 
                // publish this as null
                var value = obj.GetValue("LitigationHoldDate");

                if(value == null)
                {
                    return null;
                }

                return ((DateTime)value).ToUniversalTime();
            }
            return base.GetPublishValue(propertyName, serialize, obj);
        }

        /// <summary>
        /// Held only so it can be published back as Mailbox Identity.
        /// </summary>
        private readonly string _mailboxId;
    }
}
