/*
 * Shows a transition's owning State as its site name in text form, or "(state)" when the value is
 * not a sited State; all other conversions go to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    class StateTransitionStateConverter : ConnectionElementConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return value is State && ((State)value).Site != null ? ((State)value).Site.Name : "(state)";
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
