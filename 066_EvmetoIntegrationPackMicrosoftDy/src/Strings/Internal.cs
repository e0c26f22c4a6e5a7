/*
 * Fixed lowercase logical names for Dynamics 365 requests: two entity names under Entity, the
 * annotation entity name, and attribute names under Attribute.
 */
namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Strings
{
    public static class Internal
    {
        public static class Entity
        {
            public const string Incident = "incident";
            public const string IncidentResolution = "incidentresolution";
        }

        /// <summary>
        /// Annotation sits outside the Entity class, so callers use Internal.Annotation rather than
        /// Internal.Entity.Annotation.
        /// </summary>
        public const string Annotation = "annotation";

        /// <summary>
        /// Each value is the lowercase logical name as the Dynamics schema spells it, so changing
        /// the spelling changes which field is read or written.
        /// </summary>
        public static class Attribute
        {
            public const string CreatedOn = "createdon";
            public const string ModifiedOn = "modifiedon";
            public const string FileName = "filename";
            public const string DocumentBody = "documentbody";
            public const string IsDocument = "isdocument";
            public const string MimeType = "mimetype";
            public const string ObjectId = "objectid";
            public const string Subject = "subject";

            public const string TimeSpent = "timespent";
            public const string Description = "description";
            public const string ActivityId = "activityid";
            public const string IncidentId = "incidentid";
            public const string StateCode = "statecode";
            public const string StatusCode = "statuscode";

        }
    }
}
