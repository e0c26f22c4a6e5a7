/*
 * Wraps one-to-many relationship metadata only to print it as
 * "referencingEntity.referencingAttribute ==> referencedEntity.referencedAttribute", pointing from
 * the referencing side to the referenced side.
 */
using Microsoft.Xrm.Sdk.Metadata;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata
{
	public class RelationshipInfo
	{
		private readonly OneToManyRelationshipMetadata _rel;

		public RelationshipInfo(OneToManyRelationshipMetadata rel)
		{
			_rel = rel;
		}

	    public override string ToString()
	    {
	        return _rel.ReferencingEntity + "." + _rel.ReferencingAttribute + " ==> " + _rel.ReferencedEntity + "." + _rel.ReferencedAttribute;
	    }
    }
}
