/*
 * Groups the filter relations, combined as bit flags, that each kind of activity data field may
 * offer; EventData picks one of these sets per property in its ActivityFilter attributes.
 */
using Newtonsoft.Json;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Data
{
    public class ActivityDataBase
    {
        public const Relation IdFilterRelations = Relation.Equal | Relation.NotEqual;

        public const Relation BoolFilterRelations = Relation.Equal | Relation.NotEqual;

        public const Relation StringFilterRelations = Relation.Equal | Relation.NotEqual
            | Relation.LeftLike | Relation.RightLike | Relation.Like | Relation.In | Relation.NotLike | Relation.NotIn;

        public const Relation DateTimeFilterRelations = Relation.GreaterThanOrEqual | Relation.LessThanOrEqual;
    }
}
