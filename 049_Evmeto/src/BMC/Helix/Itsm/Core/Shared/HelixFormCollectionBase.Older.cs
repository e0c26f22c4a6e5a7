/*
 * Base class for a collection of forms: public methods call the abstract Core methods that
 * subclasses implement, remove duplicate form names, and rewrap any HelixClientException with a
 * message that says which form lookup failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public abstract class HelixFormCollectionBase
    {
        protected abstract IList<string> GetFormNamesCore();

        protected abstract IHelixFormResource GetFormCore(string formName);

        public IList<string> GetFormNames()
        {
            try
            {
                return GetFormNamesCore().ToHashSet().ToList();
            }
            catch (HelixClientException e)
            {
                throw new HelixClientException("Failed to retrieve BMC Helix ITSM form metadata. " + e.Message);
            }
        }

        public IHelixFormResource GetForm(string formName)
        {
            Ensure.String.IsNotNullOrEmpty(formName, nameof(formName));

            try
            {
                // A null form raises an exception here that the catch below wraps again, so its
                // message repeats the form name.
                return GetFormCore(formName) ?? throw new HelixClientException($"Failed to load BMC Helix ITSM form '{formName}'.");
            }
            catch (HelixClientException e)
            {
                throw new HelixClientException($"Failed to load BMC Helix ITSM form '{formName}'. {e.Message}");
            }
        }
    }
}
