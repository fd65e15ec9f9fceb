using System;
using System.Collections;
using Agilent.TMFramework.ComponentModel.Services.Utility;

namespace Agilent.TMFramework.ComponentModel.Services.Data
{
    /// <summary>
    /// ConfigurationDataManager
    /// </summary>
    public partial class ConfigurationDataManager
    {
        /// <summary>
        /// This class serves as the in-memory cache for configuration data.
        /// Users should not use it directly, but rather use the ConfigurationDataManager
        /// class to manage in-memory cache configuration data, in addition to any adapters
        /// it might be holding.
        /// </summary>
        private class InMemoryAdapter : ConfigurationDataAdapter
        {
            /// <summary>
            /// Keys are the strings passed to SetData, and ListData casts them back to string.
            /// </summary>
            private readonly Hashtable m_data;

            /// <summary>
            /// Initializes a new instance of the <see cref="InMemoryAdapter"/> class.
            /// </summary>
            public InMemoryAdapter()
            {
                m_data = new Hashtable();
            }

            /// <summary>
            /// Gets a value indicating whether this instance is read only.
            /// </summary>
            /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
            public override bool IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Gets the data.
            /// </summary>
            /// <param name="key">The key.</param>
            /// <param name="type">The type.</param>
            /// <returns></returns>
            public override object GetData(string key, Type type)
            {
                // The type is ignored, because the manager's FixupType converts the result. A
                // missing key and a stored null both return null, so in both cases the manager
                // moves on to the next adapter.
                return m_data[key];
            }

            /// <summary>
            /// Lists the data.
            /// </summary>
            /// <param name="sectionName">Name of the section.</param>
            /// <returns></returns>
            public override object ListData(string sectionName)
            {
                if (string.IsNullOrEmpty(sectionName))
                {
                    // For an empty section name the live table is returned, not a copy. Changing
                    // the result changes the stored data.
                    return m_data;
                }

                Hashtable data = new Hashtable();
                foreach (DictionaryEntry kvp in m_data)
                {
                    var key = (string) kvp.Key;
                    if (key.StartsWith(sectionName))
                    {
                        data.Add(key, kvp.Value);
                    }
                }
                return data;
            }

            /// <summary>
            /// Sets the data.
            /// </summary>
            /// <param name="key">The key.</param>
            /// <param name="valueOfKey">The value of key.</param>
            public override void SetData(string key, object valueOfKey)
            {
                // A null or empty key is ignored without error.
                if (string.IsNullOrEmpty(key))
                {
                    return;
                }

                // Hashtable.Add throws on an existing key, so an existing entry is removed before
                // the new value is added.
                if (m_data.ContainsKey(key))
                {
                    m_data.Remove(key);
                }

                m_data.Add(key, valueOfKey);
            }

            /// <summary>
            /// Removes the data.
            /// </summary>
            /// <param name="key">The key.</param>
            /// <returns></returns>
            public override bool RemoveData(string key)
            {
                if (m_data.ContainsKey(key))
                {
                    m_data.Remove(key);
                    return true; ;
                }

                return false;
            }

#pragma warning disable CC0067

            /// <summary>
            /// Flushes this instance.
            /// </summary>
            public override void Flush()
            {

            }

            /// <summary>
            /// Refreshes this instance.
            /// </summary>
            public override void Refresh()
            {

            }
#pragma warning restore CC0067
        }
    }
}
