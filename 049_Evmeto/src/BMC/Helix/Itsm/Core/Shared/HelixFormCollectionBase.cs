/*
 * Fronts a catalogue of forms whose lookups subclasses supply through GetFormNamesCore and
 * GetFormCore. The public methods add argument checks and remove duplicate names. They also rewrap
 * any HelixClientException with a message that names the failed operation or form while keeping
 * the inner message text. Exceptions of other types pass through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public abstract class HelixFormCollectionBase
    {
        protected abstract IList<string> GetFormNamesCore();
        protected abstract IHelixFormResource GetFormCore(string formName);

        public IList<string> GetFormNames()
        {
            try
            {
                // Duplicates collapse through a HashSet, so the returned order is not guaranteed
                // to match the order the subclass produced.
                return GetFormNamesCore().ToHashSet().ToList(); // filter out duplicates
            }
            catch (HelixClientException ex)
            {
                throw new HelixClientException($"Failed to retrieve BMC Helix ITSM form metadata. {ex.Message}");
            }
        }

        public IHelixFormResource GetForm(string formName)
        {
            Ensure.That(formName, nameof(formName)).IsNotNullOrEmpty();

            try
            {
                // A null form is reported as a HelixClientException. Because that exception is
                // thrown inside the try, the catch below wraps it once more.
                return GetFormCore(formName) ?? throw new HelixClientException($"Failed to load BMC Helix ITSM form '{formName}'.");
            }
            catch (HelixClientException ex)
            {
                throw new HelixClientException($"Failed to load BMC Helix ITSM form '{formName}'. {ex.Message}");
            }
        }
    }
}
