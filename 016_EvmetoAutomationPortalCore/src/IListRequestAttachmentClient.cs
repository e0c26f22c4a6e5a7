/*
 * Synchronous listing of attachments, with optional list options supplied through a callback.
 */
using System;
using System.Collections.Generic;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Core;

public interface IListRequestAttachmentClient
{
    IList<AutomationAttachment> List(Action<ListOptions> options = null);
}
