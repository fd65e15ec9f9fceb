using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// The offered values depend on the CompatibleEquipment that the context supplies as a service.
    /// Without one, the converter falls back to the first list in the dictionary.
    /// </summary>
    public class SimpleCompatibleEquipmentBasedStandardValuesTypeConverter : TypeConverter
    {

        #region Fields

        private readonly bool m_isExclusive;
        private readonly Dictionary<CompatibleEquipment, ICollection<String>> m_values;
        #endregion


        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleCompatibleEquipmentBasedStandardValuesTypeConverter"/> class.
        /// </summary>
        /// <param name="isExclusive">if set to <c>true</c> [is exclusive].</param>
        /// <param name="values">The values.</param>
        public SimpleCompatibleEquipmentBasedStandardValuesTypeConverter(bool isExclusive, Dictionary<CompatibleEquipment, ICollection<String>> values)
        {
            // The dictionary is kept by reference, so later edits to it change the values offered.
            this.m_values = values;
            this.m_isExclusive = isExclusive;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Returns a collection of standard values for the data type this type converter is designed for
        /// when provided with a format context.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context that can be used to 
        /// extract additional information about the environment this converter is being invoked from.  This 
        /// may be null, so you should always check.  Also, properties on the context object may return null.
        /// </param>
        /// <returns>
        /// A StandardValuesCollection that holds a standard set of valid values, or null if the data 
        /// type does not support a standard set of values.
        /// </returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The fallback applies when there is no context, no container or no
            // CompatibleEquipment service. Dictionary enumeration order is not defined, so with
            // several entries the "first" list is not fixed. An empty dictionary makes
            // FirstOrDefault return null, and ToList then throws.
            if ((context == null) || (context.Container == null) || context.GetService(typeof(CompatibleEquipment)) == null)
            {
                return new StandardValuesCollection(m_values.Values.FirstOrDefault().ToList());
            }
            // The indexer throws KeyNotFoundException when the supplied equipment is not a key.
            // Keys compare through CompatibleEquipment's Equals and GetHashCode.
            return new StandardValuesCollection(m_values[(CompatibleEquipment)context.GetService(typeof(CompatibleEquipment))].ToList());
        }

        /// <summary>
        /// Determines if the list of standard values returned from GetStandardValues is an exclusive list.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context that can be used to 
        /// extract additional information about the environment this converter is being invoked from.  This 
        /// may be null, so you should always check.  Also, properties on the context object may return null.
        /// </param>
        /// <returns>
        /// true if the collection returned from GetStandardValues is an exclusive list of possible values, 
        /// false if other values are possible.
        /// </returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // One exclusivity setting applies to every equipment's list.
            return m_isExclusive;

        }

        /// <summary>
        /// Determines if this object supports a standard set of values that can be picked from a list.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context that can be used to 
        /// extract additional information about the environment this converter is being invoked from.  This 
        /// may be null, so you should always check.  Also, properties on the context object may return null.
        /// </param>
        /// <returns>
        /// true if GetStandardValues should be called to find a common set of values the object supports.
        /// </returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        #endregion


    }
}
