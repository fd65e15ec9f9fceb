using System;
namespace Agilent.TMFramework.ComponentModel.Services.Data
{
    /// <summary>
    /// Provides data for the ConfigurationDataChanged event using the ConfigurationDataManager.
    /// </summary>
    public class ConfigurationDataChangeEventArgs : EventArgs
    {
        /// <summary>
        /// All three values are fixed at construction. When raised by
        /// ConfigurationDataManager.SetData, the old value is null if no adapter had the key or the
        /// lookup threw.
        /// </summary>
        private readonly string m_key = string.Empty;
        private readonly object m_newValue;
        private readonly object m_oldValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationDataChangeEventArgs"/> class.
        /// </summary>
        /// <remarks>
        /// The key here uses the form of CustomSectionXX/KeyXX
        /// </remarks>
        /// <param name="key">The key.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <seealso cref="ConfigurationDataManager" />
        /// <seealso cref="ConfigurationDataAdapter"/>
        public ConfigurationDataChangeEventArgs(string key, object oldValue, object newValue)
        {
            // The key is stored as passed, so a null key replaces the empty initializer.
            m_key = key;
            m_oldValue = oldValue;
            m_newValue = newValue;
        }

        /// <summary>
        /// Gets the key of the config that is changed.
        /// </summary>
        /// <value>The key.</value>
        public string Key
        {
            get { return m_key; }
        }

        /// <summary>
        /// Gets the old value of the config.
        /// </summary>
        /// <value>The old value.</value>
        public object OldValue
        {
            get { return m_oldValue; }
        }

        /// <summary>
        /// Gets the new value of the config.
        /// </summary>
        /// <value>The new value.</value>
        public object NewValue
        {
            get { return m_newValue; }
        }
    }
}
