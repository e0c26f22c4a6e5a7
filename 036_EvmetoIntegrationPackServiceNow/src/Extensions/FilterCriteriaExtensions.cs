/*
 * Translates an Orchestrator filter relation into the operator text used in a ServiceNow encoded
 * query, such as =, !=, LIKE or STARTSWITH. Relations it does not list throw ArgumentException.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Extensions
{
   public static class FilterCriteriaExtensions
   {
      /// <summary>
      /// Only single relation values match a case. A combined flag value such as Equals | NotEquals
      /// matches none of them and reaches the throw below.
      /// </summary>
      public static string Operator(this Relation relation)
      {
         switch (relation)
         {
            case Relation.GreaterOrEqualTo:
               return ">";
            case Relation.LessOrEqualTo:
               return "<";
            case Relation.Equals:
               return "=";
            case Relation.NotEquals:
               return "!=";
            case Relation.LessThan:
               return "<";
            case Relation.LessThanOrEqualTo:
               return "<=";
            case Relation.GreaterThan:
               return ">";
            case Relation.GreaterThanOrEqualTo:
               return ">=";
            case Relation.BeginsWith:
               return "STARTSWITH";
            case Relation.EndsWith:
               return "ENDSWITH";
            case Relation.Like:
               return "LIKE";
            case Relation.NotLike:
               return "NOT LIKE";
            case Relation.RegExp:
               return "MATCHES_PAT";
         }

         throw new ArgumentException("Relation not supported");
      }
   }
}
