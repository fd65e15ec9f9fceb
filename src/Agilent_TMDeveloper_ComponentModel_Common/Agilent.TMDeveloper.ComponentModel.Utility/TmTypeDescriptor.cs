/*
 * Resolves TypeConverters through TypeDescriptor and, when the result is exactly ArrayConverter,
 * swaps in a dedicated converter for string, bool, int, double, Interval or Estimate arrays. All
 * three GetConverter overloads funnel into that swap. CloneAndSetValue builds a modified copy of
 * an object through its converter's property list and CreateInstance.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    public static class TmTypeDescriptor
    {
        #region Methods
        #region Static Methods
        public static TypeConverter GetConverter(PropertyDescriptor pd)
        {
            // Takes the property's own converter, so a converter attribute on the property is
            // honoured, then applies the array swap using the declared property type.
            TypeConverter converter = pd.Converter;

            return GetSpecialConverter(converter, pd.PropertyType);
        }


        public static TypeConverter GetConverter(object obj)
        {
            // A null object yields null instead of a converter, since its type cannot be
            // determined.
            if (obj == null)
            {
                return null;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(obj);

            return GetSpecialConverter(converter, obj.GetType());
        }


        public static TypeConverter GetConverter(Type type)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(type);

            return GetSpecialConverter(converter, type);
        }


        /// <summary>
        /// Reads every property through the converter, overwrites one value and asks the converter
        /// to construct a fresh object. The target itself is left untouched, and the result is
        /// whatever CreateInstance returns, so the converter must support instance creation, as
        /// TypeInformationTypeConverter does.
        /// </summary>
        public static object CloneAndSetValue(object targetObject, string propertyName, object propertyValue)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(targetObject);

            if (converter == null)
            {
                throw new ArgumentException("No associated type converter exists.", "targetObject");
            }

            PropertyDescriptorCollection propertyCollection = converter.GetProperties(targetObject);
            Hashtable properties = new Hashtable();
            if (propertyCollection != null)
            {
                foreach (PropertyDescriptor descriptor in propertyCollection)
                {
                    // Property names must be unique, because Hashtable.Add throws on a repeated
                    // key.
                    properties.Add(descriptor.Name, descriptor.GetValue(targetObject));
                }
            }
            // Also reached when the converter reports no properties, so any name then fails.
            if (!properties.Contains(propertyName))
            {
                throw new ArgumentException("Named property does not exist on the target object.", "propertyName");
            }
            properties[propertyName] = propertyValue;
            return converter.CreateInstance(properties);
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// Exact type match only: a subclass of ArrayConverter, or an array of any other element
        /// type, keeps the converter it came in with.
        /// </summary>
        private static TypeConverter GetSpecialConverter(TypeConverter converter, Type type)
        {
            // Here we check to see if we need to change to a special converter.
            if (converter.GetType() == typeof(ArrayConverter))
            {
                if (type == typeof(string[]))
                {
                    converter = new TmStringArrayTypeConverter();
                }
                else if (type == typeof(bool[]))
                {
                    converter = new BooleanArrayConverter();
                }
                else if (type == typeof(int[]))
                {
                    converter = new IntegerArrayConverter();
                }
                else if (type == typeof(double[]))
                {
                    converter = new DoubleArrayConverter();
                }
                else if (type == typeof(Interval[]))
                {
                    converter = new IntervalArrayConverter();
                }
                else if (type == typeof(Estimate[]))
                {
                    converter = new EstimateArrayConverter();
                }
            }

            return converter;
        }
        #endregion
        #endregion
    }
}
