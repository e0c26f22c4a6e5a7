/*
 * Supplies a fixed in-memory list of ticket sources as id and name pairs, built through the base
 * constructor rather than read from JSON.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Models
{
    public sealed class Source : NamedResource
    {
        public Source(int id, string name): base(id, name)
        {
        }

        /// <summary>
        /// Entries keep the listed order, not id order, and ids run both negative and positive; the
        /// field is static and shared by every caller.
        /// </summary>
        public static List<Source> Sources = new List<Source>
        {
            new Source(41, "Zoom"),
            new Source(40, "Tanium"),
            new Source(-36, "Event Management"),
            new Source(-34, "PRTG"),
            new Source(-33, "Datto RMM"),
            new Source(-31, "Dynatrace"),
            new Source(-16, "Chat"),
            new Source(-13, "SolarWinds Orion"),
            new Source(-8, "Azure Monitor"),
            new Source(0, "Email"),
            new Source(1, "Web"),
            new Source(2, "Auto"),
            new Source(3, "Manual"),
            new Source(6, "Microsoft Teams"),
            new Source(11, "Manual - Email"),
            new Source(12, "Manual - Phone"),
            new Source(13, "Manual - In Person")
        };
    }
}
