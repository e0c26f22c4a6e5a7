/*
 * Translates between locale names and LCIDs over a fixed list. The two direction maps are filled
 * together on the first lookup in either direction. A miss falls back to the input: numeric text
 * is returned as the LCID, and an unmapped LCID is returned as its digits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class LocaleCollection
    {
        private Dictionary<string, uint> _localeNameToLcidMap; //e.g. "English" keys -> 1033
        private Dictionary<uint, string> _lcidToLocaleNameMap;
        /// <summary>
        /// Read only when the maps are built, so later changes to the list are not reflected in
        /// lookups.
        /// </summary>
        private readonly IList<Locale> _localeList;

        public LocaleCollection(IList<Locale> list)
        {
            _localeList = list;
        }

        public IList<string> GetLocaleNames()
        {
            var localeNames = new List<string>(_localeList.Count);
            localeNames.AddRange(_localeList.Select(l => l.Name));
            return localeNames;
        }
        
        public uint LcidFrom(string localeName)
        {   
            if (_localeNameToLcidMap == null)
            {
                BuildMaps();
            }

            if (_localeNameToLcidMap != null && _localeNameToLcidMap.ContainsKey(localeName))
            {
                return _localeNameToLcidMap[localeName];
            }
            
            // If we can't find a match then try a straight cast
            uint lcid;
            // For example, "2057" with no matching name parses to 2057, while "xyz" yields 0.
            return !uint.TryParse(localeName, out lcid) ? 0 : lcid;
        }

        public string LocaleNameFrom(uint lcid)
        {   
            if (_lcidToLocaleNameMap == null)
            {
                BuildMaps();
            }

            if (_lcidToLocaleNameMap != null && _lcidToLocaleNameMap.ContainsKey(lcid))
            {
                return _lcidToLocaleNameMap[lcid];
            }
            
            // An unknown LCID such as 4242 is returned as "4242".
            return lcid.ToString();
        }

        private void BuildMaps()
        {
            _localeNameToLcidMap = new Dictionary<string, uint>(_localeList.Count);
            _lcidToLocaleNameMap = new Dictionary<uint, string>(_localeList.Count);

            foreach (Locale locale in _localeList)
            {
                // When two entries share a name or an LCID, the later entry overwrites the earlier
                // one in that map.
                _localeNameToLcidMap[locale.Name] = locale.Lcid;
                _lcidToLocaleNameMap[locale.Lcid] = locale.Name;
            }
        }
    }
}
