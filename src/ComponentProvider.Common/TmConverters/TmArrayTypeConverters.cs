using System;
using System.ComponentModel;
using System.Globalization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Provides a class to specifically convert arrays of type Double from a string representation
    /// to the array.
    /// </summary>
    public class DoubleArrayConverter : TmArrayTypeConverter
    {
        /// <summary>
        /// Gets a value indicating whether this converter can convert an object in the given source
        /// type to the native type of the converter.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="sourceType"></param>
        /// <returns>true if this Conversion is performed; otherwise false</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted; other source types are refused here and sent to the base
            // ArrayConverter by ConvertFrom.
            if (sourceType == typeof(string))
            {
                return true;
            }
            return false;
        }

        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo object that provides information about the culture.</param>
        /// <param name="value"></param>
        /// <returns>An object of type double[], or an object of the type double</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string val = value as string;
            if (val != null)
            {
                // culture is ignored and elements are parsed invariant, so "{1.5, 2}" gives
                // double[] {1.5, 2.0} in any culture.
                return TmArrayTypeConverter.ConvertFromStringHelper(val, typeof(double));
            }
            return base.ConvertFrom(context, culture, value);
        }
    }


	/// <summary>
	/// Provides a class to specifically convert arrays of type Integer from a string representation
	/// to the array.
	/// </summary>
	public class IntegerArrayConverter : TmArrayTypeConverter
	{
		///<summary>
		/// Gets a value indicating whether this converter can convert an object in the given 
		/// source type to the native type of the converter.
		///</summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="sourceType"></param>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return false;
		}

		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo object that provides information about the culture.</param>
		/// <param name="value"></param>
		/// <returns>An object of type integer[] or one of the type integer</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string val = value as string;
			if (val != null)
			{
				// "{1, 2, 3}" gives int[] {1, 2, 3}. A non-numeric element throws from the element
				// converter.
				return TmArrayTypeConverter.ConvertFromStringHelper(val, typeof(int));
			}
			return base.ConvertFrom(context, culture, value);
		}
	}


	/// <summary>
	/// Provides a class to specifically convert arrays of type Boolean from a string representation
	/// to the array.
	/// </summary>
	public class BooleanArrayConverter : TmArrayTypeConverter
	{
		/// <summary>
		/// Gets a value indicating whether this converter can convert an object in the 
		/// given source type to the native type of the converter.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="sourceType"></param>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return false;
		}

		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo object that provides information about the culture.</param>
		/// <param name="value"></param>
		/// <returns>An object of type boolean[]</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string val = value as string;
			if (val != null)
			{
				// Elements go through TypeDescriptor's converter for bool, e.g. "{true, False}".
				return TmArrayTypeConverter.ConvertFromStringHelper(val, typeof(bool));
			}
			return base.ConvertFrom(context, culture, value);
		}
	}

}

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Provides a class to specifically convert arrays of type Interval from a string representation
    /// to the array.
    /// </summary>
    public class IntervalArrayConverter : TmArrayTypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Same string-only rule as the other array converters.
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string val = value as string;
            if (val != null)
            {
                // Each element goes to the converter that TypeDescriptor returns for Interval;
                // quoted elements arrive without their quotes.
                return TmArrayTypeConverter.ConvertFromStringHelper(val, typeof(Interval));
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
