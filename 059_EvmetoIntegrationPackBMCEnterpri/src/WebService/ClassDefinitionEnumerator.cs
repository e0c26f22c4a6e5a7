/*
 * Enumerates a ClassDefinitions collection by position; EnumeratorBase receives the item count and
 * keeps track of the position.
 */
using System;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Helpers;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
    public class ClassDefinitionEnumerator :
        EnumeratorBase<ClassDefinition>
    {
        private readonly ClassDefinitions _definitions;

        public ClassDefinitionEnumerator(ClassDefinitions definitions) :
            base(definitions.Count)
        {
            _definitions = definitions;
        }

        public override ClassDefinition Current
        {
            get
            {
                try
                {
                    return _definitions[Position];
                }
                catch (IndexOutOfRangeException)
                {
                    // An index outside the array comes out as InvalidOperationException, the
                    // exception IEnumerator.Current uses when the enumerator is not on an item.
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
