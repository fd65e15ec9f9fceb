/*
 * Type converter that turns a VisaAddress into its ResourceName text and back, and lets a property
 * grid rebuild it from the ResourceName property.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

using Agilent.TMFramework.InstrumentIO;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    public class VisaAddressConverter : TypeConverter
    {
        #region TypeConverter Overrides
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }


        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The string form is just ResourceName, the same key that CreateInstance reads back.
            if (destinationType == typeof(string) && value is VisaAddress)
            {
                VisaAddress address = (VisaAddress)value;
                return address.ResourceName;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
	        // Edits rebuild through TryParse on the ResourceName entry, so malformed text is
	        // handled by TryParse here but by the constructor in ConvertFrom.
	        VisaAddress address = VisaAddress.TryParse((string)propertyValues["ResourceName"]);
	        return address;
        }


        /// <summary>
        /// True so that edits to ResourceName are applied through CreateInstance.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }


        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Any string goes to the VisaAddress constructor untrimmed; what counts as valid
                // is decided there.
                VisaAddress address = new VisaAddress((string)value);
                return address;
            }
            return base.ConvertFrom(context, culture, value);
        }
        #endregion
    }
}
