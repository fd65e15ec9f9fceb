using System;
using Agilent.TMFramework.ComponentModel.Services.Utility;
namespace Agilent.TMFramework.ComponentModel.Services.Data
{
    /// <summary>
    /// Create a custom adapter and derive from the RootAdapter class, you can customize how the service gets data and where it gets the data from.
    /// </summary>
    /// <example>
    /// If you create a SQLAdapter, you can invoke the GetData() method to get data from some tables for SQL.
    /// </example>
    /// <see cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataManager" />
    /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataAppConfigFileAdapter"/>
    public abstract class ConfigurationDataAdapter : ServiceAdapter
    {
        /// <summary>
        /// Returns a value indicating whether the adapter is read-only.
        /// </summary>
        public abstract bool IsReadOnly
        {
            // Derived adapters report a fixed answer here: the app-config adapter returns true and
            // rejects SetData, and the in-memory adapter returns false. GetData and RemoveData
            // report a miss with null and false, which lets ConfigurationDataManager move on to
            // the next adapter. ListData results are merged only when they are a
            // NameValueCollection or an IDictionary with string keys.
            get;
        }

        #region Core APIs
        /// <summary>
        /// Get the data for the specified key and type
        /// </summary>
        /// <param name="key">The specific key</param>
        ///<param name="type">The type of data.</param>
        /// <returns>If not found, returns null</returns>
        public abstract object GetData(string key, Type type);

        /// <summary>
        /// Lists the data.
        /// </summary>
        /// <param name="sectionName">Name of the section.</param>
        /// <returns>Data for the section.</returns>
        public abstract object ListData(string sectionName);
        
        /// <summary>
        /// Set the value for the specified key
        /// </summary>
        /// <param name="key">The specific key.</param>
        /// <param name="valueOfKey">Value of specific key</param>
        public abstract void SetData(string key, object valueOfKey);

        /// <summary>
        /// Removes the data.
        /// </summary>
        /// <param name="key">Key of the data to remove.</param>
        /// <returns>False, if the data could not be removed. True, if it could be removed.</returns>
        public abstract bool RemoveData(string key);

        #endregion

        #region Optional APIs
        /// <summary>
        /// Flushes this instance.
        /// </summary>
        public abstract void Flush();

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public abstract void Refresh();

        #endregion
    }
}
