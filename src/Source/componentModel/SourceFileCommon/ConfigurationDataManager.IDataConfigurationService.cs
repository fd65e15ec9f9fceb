using System;
using System.Collections;
using Agilent.TMFramework.ComponentModel.Services.Utility;
using Agilent.TMFramework.ComponentModel.Exceptions;

using Agilent.TMDeveloper.ComponentModel;

namespace Agilent.TMFramework.ComponentModel.Services.Data
{
    /// <summary>
    /// Managages adapters. 
    /// </summary>
    /// <remarks>
    /// It provides storage for data. Typical scenarios include:
    /// programmatically storing and retrieving configuration data for components, such as instrument driver,
    /// automated data transfer (ADT) mapping, test module, and device under test (DUT) configurations.
    /// To allow TMDeveloper to integrate correctly with the service, you must fully implement
    /// the service callback (.NET) interface and ADT operation interface. These interfaces expose
    /// methods TMDeveloper calls when integrating a component (such as a test module) into TMDeveloper.
    /// 
    /// There are two class groups included in the ConfigurationData service.
    /// The ConfigurationDataManager class manages the IConfigurationDataAdapter. 
    /// The ConfigurationDataAdapter classes read or save the data in a specific medium, such as the
    /// Program File directory, or app.config file.
    /// </remarks>
    public partial class ConfigurationDataManager
    {
        #region IDataConfigurationService

        /// <summary>
        /// Gets data for a given key.
        /// </summary>
        /// <param name="caller">The caller.</param>
        /// <param name="key">The specific key</param>
        /// <param name="defaultValue">defaultValue</param>
        /// <returns>object</returns>
        /// <seealso cref="IConfigurationDataService.GetData(object, string)"/>
        public object GetData(object caller, string key, object defaultValue)
        {
#pragma warning disable CC0022
            // The requested type is the default value's runtime type, so a string default asks
            // adapters for a string. With a null default, any stored object is accepted.
            object result = defaultValue == null ? GetData(caller, key, typeof(object)) : GetData(caller, key, defaultValue.GetType());
#pragma warning restore CC0022
            // Adapters report a miss with null, so a missing key and a stored null both return the
            // default.
            return (result ?? defaultValue);
            
        }

#pragma warning disable CC0004

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="caller">The caller.</param>
        /// <param name="key">The specific key</param>
        /// <param name="type">The type.</param>
        /// <returns>The data in object</returns>
        /// <seealso cref="IConfigurationDataService.GetData(object, string, Type)"/>
        public object GetData(object caller, string key, Type type)
        {
            // Adapters are asked in the order the collection enumerates them, and the first
            // non-null answer wins. The in-memory adapter is added before any other in Initialize.
            foreach (ConfigurationDataAdapter adapter in m_adapters)
            {
                object result = adapter.GetData(key, type);
                if (result != null)
                {
                    return FixupType(result, type);
                }
            }
            return null;
        }
#pragma warning restore CC0004

        /// <summary>
        /// Sets data for a given key. A data changed event will be issued if the value of this key was changed.
        /// </summary>
        /// <remarks>
        /// <let anchor="MayRaise">true</let>
        /// </remarks>
        /// <param name="caller">The caller.</param>
        /// <param name="key">key</param>
        /// <param name="valueOfKey">valueOfKey</param>
        /// <seealso cref="IConfigurationDataService.SetData(object, string, object)"/>
        public void SetData(object caller, string key, object valueOfKey)
        {
            object oldValue = null;

            try
            {
                // The old value is only needed for the change event. A null valueOfKey, a failing
                // lookup or a failing conversion must not block the write, so any exception leaves
                // oldValue null.
                oldValue = GetData(caller, key, valueOfKey.GetType());
            }
            catch
            {
            }

            // Writes always go to DefaultSaveAdapter, which may not be the adapter the old value
            // came from. An unknown name throws ConfigurationDataAdapterNotSetException, and then
            // no event is raised.
            SetDataByAdapter(key, valueOfKey, DefaultSaveAdapter);
            // Raised after every write that returns normally. Old and new values are not compared
            // here.
            OnConfigurationDataChanged(key, oldValue, valueOfKey);
        }

        /// <summary>
        /// Removes the data.
        /// </summary>
        /// <param name="caller">The caller.</param>
        /// <param name="key">key</param>
        /// <returns>return</returns>
        /// <seealso cref="IConfigurationDataService.RemoveData(object, string)"/>
        public bool RemoveData(object caller, string key)
        {
            // Stops at the first adapter that reports a removal, so other adapters holding the
            // same key keep it. The app-config adapter always reports false.
            foreach (ConfigurationDataAdapter adapter in m_adapters)
            {
                bool result = adapter.RemoveData(key);
                if (result)
                {
                    return true;
                }
            }

            return false;
        }

#pragma warning disable CC0064

        /// <summary>
        /// Occurs when the configuration has changed.
        /// </summary>
        /// <seealso cref="IConfigurationDataService.ConfigurationDataChanged"/>
        public event ConfigurationDataChangeEventHandler ConfigurationDataChanged;

#pragma warning restore CC0064

        private void OnConfigurationDataChanged(string key, object oldValue, object newValue)
        {
            if (ConfigurationDataChanged != null)
            {
                ConfigurationDataChanged(this, new ConfigurationDataChangeEventArgs(key, oldValue, newValue));
            }
        }

        #endregion

        /// <summary>
        /// Provides storage for data that is saved using/read by a specific adapter.
        /// Typical scenarios include:
        /// programmatically storing and retrieving configuration data for components, such as
        /// instrument driver, ADT mapping, test module, and DUT configurations.
        /// To retrieve the right data, users must pass the adapter name in to get the right data. 
        /// You can list all the adapters in IConfigurationDataService.AdapterNames in the
        /// configuration service. In addition, you can get and set the default save/write adapter. 
        /// 
        /// To allow TMDeveloper to integrate correctly with the service, you must fully implement
        /// the service callback (.NET) interface and ADT operation interface. These interfaces
        /// expose methods TMDeveloper calls when integrating a component (such as a test module) into TMDeveloper.
        /// </summary>
        #region IDataConfigurationServicePartial
#pragma warning disable CC0004
        /// <summary>
        /// Gets the data by the name of the specified adapter.
        /// </summary>
        /// <param name="caller">The object invoked this method.</param>
        /// <param name="key">The specific key</param>
        /// <param name="type">The type of the value.</param>
        /// <param name="adapterName">Name of the adapter to use. Adapter name is defined by "Site.Name" of the adapter.</param>
        /// <returns>The data in object.</returns>
        /// <seealso cref="IConfigurationDataServicePartial.GetData(object, string, Type, string)"/>
        public object GetData(object caller, string key, Type type, string adapterName)
        {
            // Unlike the overload without a name, there is no fallback to other adapters. An
            // unknown name is reported as ConfigurationDataAdapterNotSetException.
            if (m_adapters[adapterName] == null)
            {
                throw new ConfigurationDataAdapterNotSetException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.ConfigAdapterNotSet, adapterName));

            }
            object result = m_adapters[adapterName].GetData(key, type);
            // A miss stays null, because FixupType passes null through unchanged.
            return FixupType(result, type);
        }
#pragma warning restore CC0004

        /// <summary>
        /// Sets the data for the given key uisng the named adapter.
        /// </summary>
        /// <param name="key">The special key</param>
        /// <param name="valueOfKey">Sets the value for the given key to</param>
        /// <param name="adapterName">Name of the adapter to use.</param>
        /// <seealso cref="IConfigurationDataServicePartial.SetDataByAdapter(string, object, string)"/>
        public void SetDataByAdapter(string key, object valueOfKey, string adapterName)
        {
            if (m_adapters[adapterName] == null)
            {
                throw new ConfigurationDataAdapterNotSetException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.ConfigAdapterNotSet, adapterName));
            }
            m_adapters[adapterName].SetData(key, valueOfKey);
        }

        /// <summary>
        /// Removes the data for the given key using the specified adapter.
        /// </summary>
        /// <remarks>
        /// If the caller was the only component that added data to the service using
        /// the specified adapter, it is a good practice to remove the data. Although
        /// the Agilent.TMDeveloper.ComponentModel namespace enforces that only the caller can
        /// remove the data it put in, the OS does not enforce sandboxing.
        /// </remarks>
        /// <param name="caller">The object invoked this method.</param>
        /// <param name="key">The special key</param>
        /// <param name="adapterName">Name of the adapter to use.</param>
        /// <returns>True if the value is removed; False otherwise.</returns>
        /// <seealso cref="IConfigurationDataServicePartial.RemoveDataByAdapter(object, string, string)"/>
        public bool RemoveDataByAdapter(object caller, string key, string adapterName)
        {
            if (m_adapters[adapterName] == null)
            {
                throw new ConfigurationDataAdapterNotSetException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.ConfigAdapterNotSet, adapterName));
            }
            return m_adapters[adapterName].RemoveData(key);
        }

        /// <summary>
        /// Lists the data by the name of the specified adapter and section name.
        /// </summary>
        /// <remarks>
        /// <para>There is a special list format that aggregated data from configuration files.
        /// When you specify an empty string as section name, and the source information flag is true,
        /// using ListData method will list the information as following for readability:
        /// </para>
        /// <para>&lt;The service name/The service key&gt; : value</para>
        /// </remarks>
        /// <param name="sectionName">Name of the section. Empty string mean all the information will be returned.</param>
        /// <param name="includeSourceInfo">Include source information (such as service name) in the returned key or not.</param>
        /// <returns>The key-value pairs as IDictionary. The key and value pair are in string.</returns>
        /// <seealso cref="IConfigurationDataServicePartial.ListData(string, Boolean)"/>
        public IDictionary ListData(string sectionName, bool includeSourceInfo)
        {
            // With includeSourceInfo, each adapter lists everything and its keys are prefixed with
            // its name, so sectionName is then matched against "AdapterName/key". Without it, each
            // adapter filters by sectionName itself, and a key found in several adapters keeps the
            // value from the first adapter merged.
            ListMerger merger = new ListMerger();
            foreach(ConfigurationDataAdapter adapter in m_adapters)
            {
                string adaptername = includeSourceInfo ? adapter.AdapterName : string.Empty;
                string adaptersectionname = includeSourceInfo ? string.Empty : sectionName;

                merger.Merge(adapter.ListData(adaptersectionname), adaptername);
            }

            // Filters again so the prefix rule holds even for adapters that ignore the section
            // name they are given.
            return merger.GetList(sectionName);
        }

        /// <summary>
        /// Flushes the data from the service, which is to force the persistance of all data.
        /// </summary>
        /// <seealso cref="IConfigurationDataServicePartial.Flush()"/>
        public void Flush()
        {
            foreach(ConfigurationDataAdapter adapter in m_adapters)
            {
                adapter.Flush();
            }

        }

        /// <summary>
        /// Refreshes the data from the service, which is to refresh the data from a persistant place.
        /// </summary>
        /// <seealso cref="IConfigurationDataServicePartial.Refresh()"/>
        public void Refresh()
        {
            foreach(ConfigurationDataAdapter adapter in m_adapters)
            {
                adapter.Refresh();
            }
        }

#pragma warning disable CC0058

        /// <summary>
        /// Refreshes the datas of specific adapter from the service.
        /// </summary>
        /// <param name="adapterName">Name of the adapter.</param>
        /// <seealso cref="IConfigurationDataServicePartial.Refresh(string)"/>
        public void Refresh(string adapterName)
        {
            m_adapters[adapterName].Refresh();
        }

#pragma warning restore CC0058

        /// <summary>
        /// Returns null and already-assignable values unchanged. Otherwise it tries the
        /// TypeConverter of the value's own type, then Convert.ChangeType with the invariant
        /// culture, which throws when no conversion exists. Example: "42" requested as int cannot
        /// be converted by the string converter, so Convert.ChangeType returns 42.
        /// </summary>
        private object FixupType(object value, Type type)
        {
            if (value == null || type.IsAssignableFrom(value.GetType()))
            {
                return value;
            }

            System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(value);
            if (converter != null && converter.CanConvertTo(type))
            {
                return converter.ConvertTo(value, type);
            }

            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

#pragma warning disable CC0064

        /// <summary>
        /// Gets the adapters.
        /// </summary>
        /// <value>The adapters.</value>
        /// <seealso cref="IConfigurationDataServicePartial.Adapters"/>
        public AdapterCollection<ConfigurationDataAdapter> Adapters
        {
            get { return m_adapters; }
        }

        private string m_DefaultSaveAdapter = string.Empty;

        /// <summary>
        /// Gets or sets the name of the default save adapter.
        /// </summary>
        /// <value>The name of the default save adapter.</value>
        /// <seealso cref="IConfigurationDataServicePartial.DefaultSaveAdapter"/>
        public string DefaultSaveAdapter
        {
            get
            {
                // When no name has been set, the site name of the adapter at index 0 is taken and
                // cached. With no adapters, the name stays "".
                if (string.IsNullOrEmpty(m_DefaultSaveAdapter) && Adapters.Count > 0)
                {
                    m_DefaultSaveAdapter = Adapters[0].Site.Name;
                }

                return m_DefaultSaveAdapter;
            }

            set
            {
                // Only names of adapters already in Adapters are accepted. Any other name throws
                // ServiceException and keeps the previous name.
                if (Adapters[value] != null)
                {
                    m_DefaultSaveAdapter = value;
                }
                else
                {
                    throw new Agilent.TMFramework.ComponentModel.Exceptions.ServiceException("Incorrect Adapter name:Adapter is not added");
                }
            }
        }
        #endregion
#pragma warning restore CC0064
    }
}
