/*
 * Takes a StateTransition's properties from the base converter and adds connection-inheritance
 * attributes based on the owning State's site; it expects a StateTransition whose State is set.
 */
using System;
using System.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    class StateTransitionConverter : ConnectionElementConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);
            return AddInheritanceAttributes(value, properties, ((StateTransition)value).State.Site);
        }
    }
}
