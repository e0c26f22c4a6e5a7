/*
 * Copies each key/value pair of a dictionary into a new PSObject as a note property named by the
 * key's ToString() text.
 */
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.SqlServer.Domain
{
    public static class DictionaryEx
    {
        public static PSObject ToPsObject<TKey, TValue>( this IDictionary<TKey, TValue> values )
        {
            var psObject = new PSObject();

            foreach ( var keyValue in values )
            {
                psObject.Properties.Add( new PSNoteProperty( keyValue.Key.ToString(), keyValue.Value ) );
            }

            return psObject;
        }
    }
}
