/*
 * Translates between language names and LCIDs over a fixed list. Two dictionaries, one for each
 * direction, are built together on the first lookup in either direction and reused after that. A
 * miss falls back to the raw value: a name that parses as a number is returned as that LCID, and
 * an unknown LCID is returned as its decimal text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class LanguageCollection
    {
        private Dictionary<string, uint> _languageNameToLcidMap; //e.g. "French" keys -> 1036
        private Dictionary<uint, string> _lcidToLanguageNameMap;
        /// <summary>
        /// Held by reference, but the maps are built only once, so entries added after the first
        /// lookup are not seen.
        /// </summary>
        private readonly IList<Language> _languageList;

        public LanguageCollection(IList<Language> list)
        {
            _languageList = list;
        }

        public IList<string> GetLanguageNames()
        {
            var languageNames = new List<string>(_languageList.Count);
            languageNames.AddRange(_languageList.Select(l => l.Name));
            return languageNames;
        }

        public uint LcidFrom(string languageName)
        {   
            if (_languageNameToLcidMap == null)
            {
                BuildMaps();
            }

            // After BuildMaps the map is never null, so this check only guards the key lookup.
            if (_languageNameToLcidMap != null && _languageNameToLcidMap.ContainsKey(languageName))
            {
                return _languageNameToLcidMap[languageName];
            }
            
            // If we can't find a match then try a straight cast
            uint lcid;
            // For example, an unmapped "1036" parses to 1036, while an unknown name such as "abc"
            // gives 0.
            return !uint.TryParse(languageName, out lcid) ? 0 : lcid;
        }

        public string LanguageNameFrom(uint lcid)
        {   
            if (_lcidToLanguageNameMap == null)
            {
                BuildMaps();
            }

            if (_lcidToLanguageNameMap != null && _lcidToLanguageNameMap.ContainsKey(lcid))
            {
                return _lcidToLanguageNameMap[lcid];
            }
            
            // An unknown LCID such as 9999 comes back as "9999", so callers always get printable
            // text.
            return lcid.ToString();
        }

        private void BuildMaps()
        {
            _languageNameToLcidMap = new Dictionary<string, uint>(_languageList.Count);
            _lcidToLanguageNameMap = new Dictionary<uint, string>(_languageList.Count);

            foreach (Language language in _languageList)
            {
                // Indexer assignment lets a later duplicate name or LCID overwrite the earlier
                // entry instead of throwing, so the last entry in the list wins.
                _languageNameToLcidMap[language.Name] = language.Lcid;
                _lcidToLanguageNameMap[language.Lcid] = language.Name;
            }
        }
    }
}
