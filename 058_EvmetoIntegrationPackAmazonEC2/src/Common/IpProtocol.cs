/*
 * Holds a fixed table of IP protocol numbers and short names, built once in the static
 * constructor, and resolves user text to an entry. Numeric text becomes a new entry with that
 * number and an empty name. Any other text is matched against the table's names without regard to
 * case. The table is a public list that can still be changed, so anything added to it later is
 * also matched by Parse. Entries keep insertion order, which matters because several names repeat
 * and the first match wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Common
{
    /// <summary>
    /// Instances come only from the private constructor, so outside code gets them from
    /// AllProtocols or Parse.
    /// </summary>
    public class IpProtocol
    {
        /// <summary>
        /// Takes number and name as given, with no range or null check, so Parse can build an entry
        /// for a number that is not in the table.
        /// </summary>
        IpProtocol(int number, string name)
        {
            Number = number;
            Name = name;
        }

        /// <summary>
        /// The ALL entry uses -1. Numeric Parse results carry whatever integer was parsed,
        /// negatives included.
        /// </summary>
        public int Number { get; private set; }

        /// <summary>
        /// Used for name lookups; it is empty for entries that Parse builds from numeric text.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Shared by every caller and filled in the static constructor before the type is first
        /// used. Readonly only stops the field from being reassigned; the list itself can still be
        /// changed.
        /// </summary>
        public static readonly List<IpProtocol> AllProtocols = new List<IpProtocol>();

        /// <summary>
        /// Runs once, before AllProtocols is first read, so the list is complete before any Parse.
        /// Entries are listed in ascending number order, but 99, 114 and 130 have no entry, and
        /// some names appear under more than one number.
        /// </summary>
        static IpProtocol()
        {
            // ALL comes first, so a name lookup for all, in any case, resolves to -1.
            AllProtocols.Add(new IpProtocol(-1, "ALL"));
            AllProtocols.Add(new IpProtocol(0, "HOPOPT"));
            AllProtocols.Add(new IpProtocol(1, "ICMP"));
            AllProtocols.Add(new IpProtocol(2, "IGMP"));
            AllProtocols.Add(new IpProtocol(3, "GGP"));
            AllProtocols.Add(new IpProtocol(4, "IPv4"));
            AllProtocols.Add(new IpProtocol(5, "ST"));
            AllProtocols.Add(new IpProtocol(6, "TCP"));
            AllProtocols.Add(new IpProtocol(7, "CBT"));
            AllProtocols.Add(new IpProtocol(8, "EGP"));
            AllProtocols.Add(new IpProtocol(9, "IGP"));
            AllProtocols.Add(new IpProtocol(10, "BBN"));
            AllProtocols.Add(new IpProtocol(11, "NVP"));
            AllProtocols.Add(new IpProtocol(12, "PUP"));
            AllProtocols.Add(new IpProtocol(13, "ARGUS"));
            AllProtocols.Add(new IpProtocol(14, "EMCON"));
            AllProtocols.Add(new IpProtocol(15, "XNET"));
            AllProtocols.Add(new IpProtocol(16, "CHAOS"));
            AllProtocols.Add(new IpProtocol(17, "UDP"));
            AllProtocols.Add(new IpProtocol(18, "MUX"));
            AllProtocols.Add(new IpProtocol(19, "DCN"));
            AllProtocols.Add(new IpProtocol(20, "HMP"));
            AllProtocols.Add(new IpProtocol(21, "PRM"));
            AllProtocols.Add(new IpProtocol(22, "XNS"));
            AllProtocols.Add(new IpProtocol(23, "TRUNK"));
            // TRUNK also names 23, and a name lookup for TRUNK returns 23 because the earlier
            // entry is found first.
            AllProtocols.Add(new IpProtocol(24, "TRUNK"));
            AllProtocols.Add(new IpProtocol(25, "LEAF"));
            AllProtocols.Add(new IpProtocol(26, "LEAF"));
            AllProtocols.Add(new IpProtocol(27, "RDP"));
            AllProtocols.Add(new IpProtocol(28, "IRTP"));
            AllProtocols.Add(new IpProtocol(29, "ISO"));
            AllProtocols.Add(new IpProtocol(30, "NETBLT"));
            AllProtocols.Add(new IpProtocol(31, "MFE"));
            AllProtocols.Add(new IpProtocol(32, "MERIT"));
            AllProtocols.Add(new IpProtocol(33, "DCCP"));
            AllProtocols.Add(new IpProtocol(34, "3PC"));
            AllProtocols.Add(new IpProtocol(35, "IDPR"));
            AllProtocols.Add(new IpProtocol(36, "XTP"));
            AllProtocols.Add(new IpProtocol(37, "DDP"));
            AllProtocols.Add(new IpProtocol(38, "IDPR"));
            AllProtocols.Add(new IpProtocol(39, "TP"));
            AllProtocols.Add(new IpProtocol(40, "IL"));
            // IPv6 is reused for 43, 44, 58, 59 and 60, so Parse of IPv6 always yields 41.
            AllProtocols.Add(new IpProtocol(41, "IPv6"));
            AllProtocols.Add(new IpProtocol(42, "SDRP"));
            AllProtocols.Add(new IpProtocol(43, "IPv6"));
            AllProtocols.Add(new IpProtocol(44, "IPv6"));
            AllProtocols.Add(new IpProtocol(45, "IDRP"));
            AllProtocols.Add(new IpProtocol(46, "RSVP"));
            AllProtocols.Add(new IpProtocol(47, "GRE"));
            AllProtocols.Add(new IpProtocol(48, "MHRP"));
            AllProtocols.Add(new IpProtocol(49, "BNA"));
            AllProtocols.Add(new IpProtocol(50, "ESP"));
            AllProtocols.Add(new IpProtocol(51, "AH"));
            AllProtocols.Add(new IpProtocol(52, "I"));
            AllProtocols.Add(new IpProtocol(53, "SWIPE"));
            AllProtocols.Add(new IpProtocol(54, "NARP"));
            AllProtocols.Add(new IpProtocol(55, "MOBILE"));
            AllProtocols.Add(new IpProtocol(56, "TLSP"));
            AllProtocols.Add(new IpProtocol(57, "SKIP"));
            AllProtocols.Add(new IpProtocol(58, "IPv6"));
            AllProtocols.Add(new IpProtocol(59, "IPv6"));
            AllProtocols.Add(new IpProtocol(60, "IPv6"));
            AllProtocols.Add(new IpProtocol(61, "Any host internal protocol"));
            AllProtocols.Add(new IpProtocol(62, "CFTP"));
            AllProtocols.Add(new IpProtocol(63, "Any local network"));
            AllProtocols.Add(new IpProtocol(64, "SAT"));
            AllProtocols.Add(new IpProtocol(65, "KRYPTOLAN"));
            AllProtocols.Add(new IpProtocol(66, "RVD"));
            AllProtocols.Add(new IpProtocol(67, "IPPC"));
            AllProtocols.Add(new IpProtocol(68, "Any distributed file system"));
            AllProtocols.Add(new IpProtocol(69, "SAT"));
            AllProtocols.Add(new IpProtocol(70, "VISA"));
            AllProtocols.Add(new IpProtocol(71, "IPCV"));
            AllProtocols.Add(new IpProtocol(72, "CPNX"));
            AllProtocols.Add(new IpProtocol(73, "CPHB"));
            AllProtocols.Add(new IpProtocol(74, "WSN"));
            AllProtocols.Add(new IpProtocol(75, "PVP"));
            AllProtocols.Add(new IpProtocol(76, "BR"));
            AllProtocols.Add(new IpProtocol(77, "SUN"));
            AllProtocols.Add(new IpProtocol(78, "WB"));
            AllProtocols.Add(new IpProtocol(79, "WB"));
            AllProtocols.Add(new IpProtocol(80, "ISO"));
            AllProtocols.Add(new IpProtocol(81, "VMTP"));
            AllProtocols.Add(new IpProtocol(82, "SECURE"));
            AllProtocols.Add(new IpProtocol(83, "VINES"));
            AllProtocols.Add(new IpProtocol(84, "TTP"));
            // 84 appears twice, under TTP and IPTM. Each name still resolves to 84, and the
            // numeric text 84 does not consult the table.
            AllProtocols.Add(new IpProtocol(84, "IPTM"));
            AllProtocols.Add(new IpProtocol(85, "NSFNET"));
            AllProtocols.Add(new IpProtocol(86, "DGP"));
            AllProtocols.Add(new IpProtocol(87, "TCF"));
            AllProtocols.Add(new IpProtocol(88, "EIGRP"));
            AllProtocols.Add(new IpProtocol(89, "OSPF"));
            AllProtocols.Add(new IpProtocol(90, "Sprite"));
            AllProtocols.Add(new IpProtocol(91, "LARP"));
            AllProtocols.Add(new IpProtocol(92, "MTP"));
            AllProtocols.Add(new IpProtocol(93, "AX"));
            AllProtocols.Add(new IpProtocol(94, "IPIP"));
            AllProtocols.Add(new IpProtocol(95, "MICP"));
            AllProtocols.Add(new IpProtocol(96, "SCC"));
            AllProtocols.Add(new IpProtocol(97, "ETHERIP"));
            AllProtocols.Add(new IpProtocol(98, "ENCAP"));
            AllProtocols.Add(new IpProtocol(100, "GMTP"));
            AllProtocols.Add(new IpProtocol(101, "IFMP"));
            AllProtocols.Add(new IpProtocol(102, "PNNI"));
            AllProtocols.Add(new IpProtocol(103, "PIM"));
            AllProtocols.Add(new IpProtocol(104, "ARIS"));
            AllProtocols.Add(new IpProtocol(105, "SCPS"));
            AllProtocols.Add(new IpProtocol(106, "QNX"));
            AllProtocols.Add(new IpProtocol(107, "A/N"));
            AllProtocols.Add(new IpProtocol(108, "IPComp"));
            AllProtocols.Add(new IpProtocol(109, "SNP"));
            AllProtocols.Add(new IpProtocol(110, "Compaq"));
            AllProtocols.Add(new IpProtocol(111, "IPX"));
            AllProtocols.Add(new IpProtocol(112, "VRRP"));
            AllProtocols.Add(new IpProtocol(113, "PGM"));
            AllProtocols.Add(new IpProtocol(115, "L2TP"));
            AllProtocols.Add(new IpProtocol(116, "DDX"));
            AllProtocols.Add(new IpProtocol(117, "IATP"));
            AllProtocols.Add(new IpProtocol(118, "STP"));
            AllProtocols.Add(new IpProtocol(119, "SRP"));
            AllProtocols.Add(new IpProtocol(120, "UTI"));
            AllProtocols.Add(new IpProtocol(121, "SMP"));
            AllProtocols.Add(new IpProtocol(122, "SM"));
            AllProtocols.Add(new IpProtocol(123, "PTP"));
            AllProtocols.Add(new IpProtocol(124, "ISIS Over IPv4"));
            AllProtocols.Add(new IpProtocol(125, "FIREa"));
            AllProtocols.Add(new IpProtocol(126, "CRTP"));
            AllProtocols.Add(new IpProtocol(127, "CRUDP"));
            AllProtocols.Add(new IpProtocol(128, "SSCOPMCE"));
            AllProtocols.Add(new IpProtocol(129, "IPLT"));
            AllProtocols.Add(new IpProtocol(131, "PIPE"));
            AllProtocols.Add(new IpProtocol(132, "SCTP"));
            AllProtocols.Add(new IpProtocol(133, "FC"));
            AllProtocols.Add(new IpProtocol(134, "RSVP"));
            AllProtocols.Add(new IpProtocol(135, "Mobility"));
            AllProtocols.Add(new IpProtocol(136, "UDPLite"));
            AllProtocols.Add(new IpProtocol(137, "MPLS"));
            AllProtocols.Add(new IpProtocol(138, "manet"));
            AllProtocols.Add(new IpProtocol(139, "HIP"));
            AllProtocols.Add(new IpProtocol(140, "Shim6"));
        }

        /// <summary>
        /// Accepts either a protocol number or a name. The number path is tried first, so text that
        /// parses as an integer is never looked up by name.
        /// </summary>
        public IpProtocol Parse(string value)
        {
            //TCP/UDP/Whatever

            if (int.TryParse(value, out var result))
            {
                // The number is taken as parsed, without checking the table, so 99 or 1000 both
                // succeed here and the result has an empty Name.
                return new IpProtocol(result, string.Empty);
            }

            // Both sides are upper-cased with the current culture, so tcp, Tcp and TCP all match
            // TCP. When names repeat, FirstOrDefault returns the earliest entry.
            var item = AllProtocols.FirstOrDefault(x => x.Name.ToUpper() == value.ToUpper());

            // No entry has that name, so the text is rejected with an exception instead of
            // returning null.
            if (item == null)
            {
                throw new ArgumentOutOfRangeException("The value {0} is not a valid IP protocol".FormatWith(value));
            }

            // The returned object is the shared table entry itself.
            return item;

        }
    }
}
