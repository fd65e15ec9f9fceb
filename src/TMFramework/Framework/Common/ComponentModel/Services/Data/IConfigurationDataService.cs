using System;

namespace Agilent.TMFramework.ComponentModel
{
	/// <summary>
	/// Defines a component that provides configuration data.
	/// </summary>
	public interface IConfigurationDataService
	{
        /// <summary>
        /// Gets the data value associated with a specified key.
        /// </summary>
        /// <param name="caller">The object which should be identified as the source of this call.</param>
        /// <param name="key">The key for which the value will be returned.</param>
        /// <param name="defaultValue">The default value to return if the specified key is unknown to the service.</param>
        /// <returns>The value for the specified key, or the default value if the key is unknown.</returns>
		object GetData(object caller, string key, object defaultValue);

        /// <summary>
        /// Gets the data value associated with a specified key.
        /// </summary>
        /// <param name="caller">The object which should be identified as the source of this call.</param>
        /// <param name="key">The key for which the value will be returned.</param>
        /// <param name="type">The type to use to get the default value if the specified key is unknown to the service.</param>
        /// <returns>The value for the specified key, or the default value if the key is unknown.</returns>
		object GetData(object caller, string key, Type type);

        /// <summary>
        /// Sets the value for a specified key.
        /// </summary>
        /// <param name="caller">The object which should be identified as the source of this call.</param>
        /// <param name="key">The key for which the value will be updated.</param>
        /// <param name="valueOfKey">The new value for the specified key.</param>
		void SetData(object caller, string key, object valueOfKey);

        /// <summary>
        /// Remove data entry for a specified key.
        /// </summary>
        /// <param name="caller">The object which should be identified as the source of this call.</param>
        /// <param name="key">The key for which the value will be updated.</param>
		bool RemoveData(object caller, string key);
	}
}
