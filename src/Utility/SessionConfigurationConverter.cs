using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Security.Permissions;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Exceptions;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Provides data binding support for the DriverSessionConfiguration class.
    /// </summary>
    /// <remarks>
    /// Data binding using the PropertyGrid control is not really supported by Visual Studio 2005, but
    /// this class was created with that in mind.  Proper implementation of this class as well as both
    /// properties of type TypeInformation and VisaAddress would provide this support.
    /// </remarks>
    public class SessionConfigurationConverter : ExpandableObjectConverter
    {
        #region Data Binding Support For the DriverSessionConfiguration Class

        /// <summary>
        /// The properties always come from DriverSessionConfiguration, whatever the type of value,
        /// so this converter only fits that class. Sort places the three named properties first in
        /// this order and puts any others after them alphabetically.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
        {
            PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(typeof(DriverSessionConfiguration), attributes);
            string[] order = new string[] { "Description", "VisaResourceName", "DriverType" };
            return propertyCollection.Sort( order );
        }

        /// <summary>
        /// Returning true tells the PropertyGrid to build a new object through CreateInstance when
        /// a child property is edited, rather than setting the value on the existing instance.
        /// </summary>
        public override bool GetCreateInstanceSupported( ITypeDescriptorContext context )
        {
            return true;
        }

        /// <summary>
        /// Each value must have the type it is cast to, or InvalidCastException is thrown. A null
        /// VisaResourceName throws at ResourceName, while a null Description or DriverType is
        /// passed on as null.
        /// </summary>
        public override object CreateInstance( ITypeDescriptorContext context, System.Collections.IDictionary propertyValues )
        {
            string description = (string) propertyValues[ "Description" ];
            VisaAddress visaAddress = (VisaAddress) propertyValues[ "VisaResourceName" ];
            TypeInformation driverType = (TypeInformation) propertyValues[ "DriverType" ];

            // Only the resource name string of the VisaAddress is passed on.
            DriverSessionConfiguration driverSessionConfig = new DriverSessionConfiguration( description, visaAddress.ResourceName, driverType );

            return driverSessionConfig;
        }

        public override bool GetPropertiesSupported( ITypeDescriptorContext context )
        {
            return true;
        }

        #endregion
    }
}

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// An attribute that can be attached to properties on DataSchemaBase to identify if it is a 'standard' property or not.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StandardAttribute : Attribute
    {
        private bool m_val;

        public static readonly StandardAttribute No = new StandardAttribute(false);
        public static readonly StandardAttribute Yes = new StandardAttribute(true);
        public static readonly StandardAttribute Default = No;

        /// <summary>
        /// Creates an attribute marking the property as not standard.
        /// </summary>
        public StandardAttribute()
        {
            m_val = false;
        } //StandardAttribute (constructor)

        public StandardAttribute(bool val)
        {
            m_val = val;
        }

        /// <summary>
        /// Gets and sets the IsStandard property.
        /// </summary>
        public bool IsStandard
        {
            get { return m_val; }
            set { m_val = value; }
        } //IsStandard (Property)

        /// <summary>
        /// Determines whether this attribute holds the default value.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            // False is the default, matching Default = No.
            return !m_val;
        } //IsDefaultAttribute

        /// <summary>
        /// Determines if an object is equal to another object.
        /// </summary>
        public override bool Equals(object obj)
        {
            //Check if the attributes are the same object
            if (obj == this)
                return true;

            //Check if the other object is a StandardAttribute with the same value
            StandardAttribute other = obj as StandardAttribute;
            // Equality is by value, so Yes and any other instance set to true compare equal.
            return ((other != null) && (other.IsStandard == m_val));
        } //Equals

        /// <summary>
        /// Hashes on the same value Equals compares, so equal attributes always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return m_val.GetHashCode();
        } //GetHashCode
    } //StandardAttribute (Class)
}
