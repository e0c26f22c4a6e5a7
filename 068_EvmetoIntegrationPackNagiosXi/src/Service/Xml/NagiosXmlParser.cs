using System.Collections.Generic;
using System.IO;
using System.Xml;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;

namespace Evmeto.IntegrationPack.NagiosXi.Service.Xml
{
    public class NagiosXmlParser
    {
        private const string RecordCountTag = "recordcount";

        /// <summary>
        /// Each Parse method pairs the list's root tag with its item tag; items outside the root
        /// tag are ignored.
        /// </summary>
        public static ICollection<NagiosHost> ParseHostList(string xml)
        {
            return ParseList<NagiosHost>(xml, "hostlist", "host");
        }

        public static ICollection<NagiosHostGroup> ParseHostGroupMembersList(string xml)
        {
            return ParseGroupMembersList<NagiosHostGroup, NagiosHostGroup.HostInfo>(xml, "hostgrouplist", "hostgroup", "host");
        }

        public static ICollection<NagiosService> ParseServiceList(string xml)
        {
            return ParseList<NagiosService>(xml, "servicelist", "service");
        }

        public static ICollection<NagiosServiceGroup> ParseServiceGroupMembersList(string xml)
        {
            return ParseGroupMembersList<NagiosServiceGroup, NagiosServiceGroup.ServiceInfo>(xml, "servicegrouplist", "servicegroup", "service");
        }

        /// <summary>
        /// A blank response means no statuses; XmlReader would throw on it, so an empty list is
        /// returned early. A null string still falls through to ParseList.
        /// </summary>
        public static ICollection<NagiosHostStatus> ParseHostStatusList(string xml)
        {
            // Empty list may return an empty string- no need for the ParseList helper method to attempt parsing the XML.
            if (xml != null && xml.Trim().IsNullOrEmpty())
            {
                return new List<NagiosHostStatus>();
            }

            return ParseList<NagiosHostStatus>(xml, "hoststatuslist", "hoststatus");
        }

        public static ICollection<NagiosServiceStatus> ParseServiceStatusList(string xml)
        {
            // Empty list may return an empty string- no need for the ParseList helper method to attempt parsing the XML.
            if (xml != null && xml.Trim().IsNullOrEmpty())
            {
                return new List<NagiosServiceStatus>();
            }

            return ParseList<NagiosServiceStatus>(xml, "servicestatuslist", "servicestatus");
        }

        public static ICollection<NagiosStateEntry> ParseStateHistory(string xml)
        {
            return ParseList<NagiosStateEntry>(xml, "statehistory", "stateentry");
        }

        /// <summary>
        /// Alerts and log entries share the same tag names and differ only in the target type, so
        /// the property set of each type decides what is filled in.
        /// </summary>
        public static ICollection<NagiosAlert> ParseAlerts(string xml)
        {
            return ParseList<NagiosAlert>(xml, "logentries", "logentry");
        }

        public static ICollection<NagiosLogEntry> ParseLogEntries(string xml)
        {
            return ParseList<NagiosLogEntry>(xml, "logentries", "logentry");
        }

        public static ICollection<NagiosScheduledDowntime> ParseScheduledDowntime(string xml)
        {
            return ParseList<NagiosScheduledDowntime>(xml, "scheduleddowntimelist", "scheduleddowntime");
        }

        private static ICollection<TActivityData> ParseList<TActivityData>(string xml,
            string listType,
            string itemType)
            where TActivityData : new()
        {
            // Note the current logic does not use the recordcount tag. Some list types do contain it, but not all.
            // Tags that have no matching property - which happen to include recordcount - are ignored.

            var list = new List<TActivityData>();

            // Items are read only after the list root tag has been seen; everything before it is
            // skipped.
            var stringReader = new StringReader(xml);

            var settings = new XmlReaderSettings
            {
                IgnoreWhitespace = true,
                IgnoreComments = true
            };

            using (var listReader = XmlReader.Create(stringReader, settings))
            {
                bool listTypeHandled = false;

                while (listReader.Read())
                {
                    // Once the root tag is found the flag stays set, so the check becomes a no-op
                    // for the rest of the document.
                    if (!CheckListTypeTag(listType, listReader, ref listTypeHandled))
                        continue;

                    if (listReader.IsStartElement(itemType))
                    {
                        ParseItem(listReader, list);
                    }
                }
            }

            return list;
        }

        private static ICollection<TActivityData> ParseGroupMembersList<TActivityData, TMembers>(string xml,
            string listType,
            string itemType,
            string memberItemType)
            where TActivityData : new()
            where TMembers : new()
        {
            var list = new List<TActivityData>();

            var stringReader = new StringReader(xml);

            var settings = new XmlReaderSettings
            {
                IgnoreWhitespace = true,
                IgnoreComments = true
            };

            using (var listReader = XmlReader.Create(stringReader, settings))
            {
                bool listTypeHandled = false;

                while (listReader.Read())
                {
                    if (!CheckListTypeTag(listType, listReader, ref listTypeHandled))
                        continue;

                    if (listReader.IsStartElement(itemType))
                    {
                        ParseItemWithMembers<TActivityData, TMembers>(listReader, list, memberItemType);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns false only when a recordcount tag is present and its value is zero or less; any
        /// other case lets parsing continue.
        /// </summary>
        private static bool CheckRecordCountTag(XmlReader listReader, ref bool recordCountFound)
        {
            if (recordCountFound)
                return true;

            if (!listReader.IsStartElement(RecordCountTag))
                return true;

            recordCountFound = true;

            // This advances the reader into the tag's text node before reading the number.
            var foundCount = listReader.ReadContentAsInt(RecordCountTag);

            return foundCount > 0;
        }

        /// <summary>
        /// Returns false until the list root tag has been reached, which makes the callers skip
        /// preceding nodes.
        /// </summary>
        private static bool CheckListTypeTag(string listType, XmlReader reader, ref bool listFound)
        {
            if (listFound)
                return true;

            if (!reader.IsStartElement(listType))
                return false;

            listFound = true;
            return true;
        }

        private static void ParseItem<TActivityData>(XmlReader listReader, ICollection<TActivityData> listActivityData)
            where TActivityData : new()
        {
            // TActivityData needs a parameterless constructor because properties are set
            // afterwards by name.
            var nagiosActivityData = new TActivityData();

            // Transfer the id attribute value of the tag if the data object has a matching property. Property name formed by concatenating tag name and "_id".
            //       e.g. hostgroup has an attribute of id and the NagiosHostGroup class has the "hostgroup_id" property.
            TransferIdValue(listReader.Name, listReader, nagiosActivityData);

            // ReadSubtree confines reading to this item, and disposing it leaves the outer reader
            // on the item's end tag so the loop continues with the next item.
            using (var xmlSubTree = listReader.ReadSubtree())
            {
                while (xmlSubTree.Read())
                {
                    // Empty elements are skipped because reading their content would move into the
                    // next sibling.
                    if (xmlSubTree.IsStartElement() && !xmlSubTree.IsEmptyElement)
                    {
                        // Transfer values for inner tag if the data object has a matching property. If no
                        // property is found here we do not throw an exception to the caller. The logic will
                        // not transfer the value and hence it will be ignored.
                        TransferPropertyValue(xmlSubTree.Name, xmlSubTree, nagiosActivityData);
                    }
                }
            }

            listActivityData.Add(nagiosActivityData);
        }

        private static void ParseItemWithMembers<TActivityData, TMembers>(XmlReader listReader,
            ICollection<TActivityData> listActivityData,
            string memberItemType)
            where TActivityData : new()
            where TMembers : new()
        {
            var nagiosActivityData = new TActivityData();

            // Transfer attribute values for the tag if the data object has a matching attribute. Property Name formed by concatenating tag name and attribute name.
            //       e.g. hostgroup has and attribute of id and the NagiosHostGroup class has the "hostgroup_id"
            TransferIdValue(listReader.Name, listReader, nagiosActivityData);

            using (var xmlSubTree = listReader.ReadSubtree())
            {
                while (xmlSubTree.Read())
                {
                    if (xmlSubTree.IsStartElement() && !xmlSubTree.IsEmptyElement)
                    {
                        // Check to see if there are any members of the list. These include things like service
                        // groups for a list of hosts or host in a list of host groups. They are parsed and
                        // then added to the Members property.
                        if (listReader.IsStartElement("members"))
                        {
                            // ReadOuterXml is called on the outer reader, not the subtree, so its
                            // position after the members block decides what the subtree reads
                            // next.
                            var membersXml = listReader.ReadOuterXml();
                            var membersItemList = ParseList<TMembers>(membersXml, "members", memberItemType);

                            var membersProperty = ActivityData.GetProperty<TActivityData>("Members");
                            ActivityData.SetPropertyValue(nagiosActivityData, membersProperty, membersItemList);
                        }

                        // Transfer values for inner tag if the data object has a matching property. If no
                        // property is found here we do not throw an exception to the caller. The logic will
                        // not transfer the value and hence it will be ignored.
                        TransferPropertyValue(xmlSubTree.Name, xmlSubTree, nagiosActivityData);
                    }
                }
            }

            listActivityData.Add(nagiosActivityData);
        }

        private static void TransferIdValue<TActivityData>(string tag,
            XmlReader sourceReader,
            TActivityData destDataObj)
        {
            // With no matching "_id" property the id attribute is never read, so a missing
            // attribute throws only when the property exists.
            var propertyInfo = ActivityData.GetProperty<TActivityData>(tag + "_id");
            if (propertyInfo == null)
                return;

            // int.Parse throws on a non-numeric id; the parse exception from ReadAttributeValue
            // covers only a missing attribute.
            var idValue = int.Parse(sourceReader.ReadAttributeValue(tag, "id"));
            ActivityData.SetPropertyValue(destDataObj, propertyInfo, idValue);
        }

        private static void TransferPropertyValue<TActivityData>(string tag,
            XmlReader sourceReader,
            TActivityData destDataObj)
        {
            var propertyInfo = ActivityData.GetProperty<TActivityData>(tag);
            if (propertyInfo == null)
                return;

            // Enum properties are read as int, because XmlReader cannot convert straight to an
            // enum type.
            var returnType = propertyInfo.PropertyType.IsEnum
                ? typeof (int)
                : propertyInfo.PropertyType;

            var value = sourceReader.ReadContentAs(tag, returnType);

            ActivityData.SetPropertyValue(destDataObj, propertyInfo, value);
        }
    }
}
