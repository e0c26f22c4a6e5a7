/*
 * Code-side identifiers, as opposed to the user-facing labels in Display: generic property names,
 * one dotted object-and-property path, and object names such as Node, Poller and the alert
 * objects.
 */
namespace Evmeto.IntegrationPack.SolarWinds.Strings
{
    public static class Internal
    {
        public const string Name = "Name";
        public const string EntityName = "EntityName";
        public const string Type = "Type";

        /// <summary>
        /// The dotted form qualifies TimeStamp with AlertHistory, which is one of the object names
        /// below.
        /// </summary>
        public const string AlertHistoryTimeStamp = "AlertHistory.TimeStamp";

        public const string AlertActive = "AlertActive";
        public const string AlertHistory = "AlertHistory";
        public const string AlertObject = "AlertObject";
        public const string AlertActiveObject = "AlertActiveObject";
        public const string AlertSuppression = "AlertSuppression";
        public const string Engine = "Engine";
        public const string Node = "Node";
        public const string Poller = "Poller";
    }
}
