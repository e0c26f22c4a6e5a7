/*
 * Holds the input names that select a send or monitor configuration.
 */
using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging
{
    public static class XmlConfigurationType
    {
        public const string Send = "Send Configuration";
        public const string Monitor = "Monitor Configuration";
    }
}
