/*
 * Merges the key-value lists returned by several adapters' ListData into one Hashtable. Merge
 * accepts a NameValueCollection or an IDictionary and copies each entry. When an adapter name is
 * given, it is put in front of each key with a '/' between them. A key that is already present
 * keeps its existing value, so earlier merges take precedence over later ones.
 * GetList(sectionName) then copies out only the entries whose keys start with the section name.
 */
using System;
using System.Collections;
using Agilent.TMFramework.ComponentModel.Services.Utility;
using System.Collections.Specialized;

namespace Agilent.TMFramework.ComponentModel.Services.Data
{
    /// <summary>
    /// ConfigurationDataManager
    /// </summary>
    public partial class ConfigurationDataManager
    {
        /// <summary>
        /// This class serves as the list pair merger for configuration data.
        /// Users should not use it directly.
        /// </summary>
        private class ListMerger
        {
            /// <summary>
            /// All Merge calls add to this one table, so it holds the results of every adapter
            /// merged so far.
            /// </summary>
            private readonly Hashtable m_mergedList;

            /// <summary>
            /// Initializes a new instance of the <see cref="ListMerger"/> class.
            /// </summary>
            public ListMerger()
            {
                m_mergedList = new Hashtable();
            }

            /// <summary>
            /// Merges the specified data.
            /// </summary>
            /// <param name="data">The data.</param>
            /// <param name="adapterName">The adaptername.</param>
            public void Merge(object data, string adapterName)
            {
                // The two type checks are separate; data of any other type, including null, adds
                // nothing.
                if (data is NameValueCollection)
                {
                    Add((NameValueCollection)data, adapterName);
                }

                if (data is IDictionary)
                {
                    Add((IDictionary)data, adapterName);
                }
            }

            private void Add(NameValueCollection data, string adapterName)
            {
                foreach (string key in data.Keys)
                {
                    string newKey = key;
                    // For example, adapter "InMemoryAdapter" and key "a/b" give the key
                    // "InMemoryAdapter/a/b"; with an empty name the key stays "a/b".
                    if (!string.IsNullOrEmpty(adapterName))
                    {
                        newKey = adapterName + '/' + newKey;
                    }

                    // The first value stored for a key wins, so a later adapter cannot overwrite
                    // it.
                    if (!m_mergedList.ContainsKey(newKey))
                    {
                        m_mergedList[newKey] = data[key];
                    }
                }
            }

            private void Add(IDictionary data, string adapterName)
            {
                foreach (DictionaryEntry kvp in data)
                {
                    // The cast throws InvalidCastException if any dictionary key is not a string.
                    var key = (string)kvp.Key;
                    string newKey = key;
                    if (!string.IsNullOrEmpty(adapterName))
                    {
                        newKey = adapterName + '/' + newKey;
                    }

                    if (!m_mergedList.ContainsKey(newKey))
                    {
                        m_mergedList[newKey] = kvp.Value;
                    }
                }
            }

            /// <summary>
            /// Gets the list.
            /// </summary>
            /// <returns></returns>
            public IDictionary GetList()
            {
                // Returns the shared table itself, so changes made by the caller alter the merged
                // state.
                return m_mergedList;
            }

            /// <summary>
            /// Gets the list.
            /// </summary>
            /// <param name="sectionName">Name of the section.</param>
            /// <returns></returns>
            public IDictionary GetList(string sectionName)
            {
                var data = new Hashtable();
                foreach (DictionaryEntry kvp in m_mergedList)
                {
                    var key = (string)kvp.Key;
                    // This is a plain prefix match: "app" matches "appSettings/x", and an empty
                    // section name keeps every entry.
                    if (key.StartsWith(sectionName))
                    {
                        data.Add(key, kvp.Value);
                    }
                }
                return data;
            }
        }
    }
}
