/*
 * Declares creating and deleting attachments, reading one attachment's raw bytes by id, and
 * listing a ticket's attachments.
 */
using System;
using System.Collections.Generic;
using Evmeto.HaloItsm.Core.Models;

namespace Evmeto.HaloItsm.Core
{
    public interface IAttachmentClient
    {
        Attachment Create(AttachmentRequest request);
        void Delete(Int32 id);
        byte[] Get(Int32 id);
        IList<Attachment> List(Int32 ticketId);
    }
}
