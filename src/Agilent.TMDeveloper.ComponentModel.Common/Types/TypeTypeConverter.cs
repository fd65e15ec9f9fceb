using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Globalization;
using System.Reflection;
using Agilent.TMDeveloper.ComponentModel.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	/// <summary>
	/// Provides conversion between a <see cref="System.Type"/> and a string representation.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class provides conversion between a <see cref="System.Type"/> and a string representation using 
	/// "friendly" names, e.g., "int" for  <see cref="System.Int32"/>. It also supplies standard values so 
	/// it may be used to initialize a drop-down list of data types to be shown in the property grid.
	/// </para>
	/// <para>
	/// Friendly names are the C# language aliases (i.e., "int" for "Int32" or "string" for 
	/// "String").
	/// </para>
	/// </remarks>
	/// <threadsafety static="true" instance="true" />
	public class TypeTypeConverter : TypeConverter
	{
		/// <summary>
		/// Determines whether a conversion from the <paramref name="sourceType"/> is possible.
		/// </summary>
		/// <param name="context">
		/// The context; may not be null.
		/// </param>
		/// <param name="sourceType">
		/// The source type, string for conversion.
		/// </param>
		/// <returns>true if conversion is possible; otherwise, false.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Only strings convert in, and ConvertFrom throws for anything else.
			if (sourceType == typeof(string))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Converts a <see cref="Type"/> to a friendly name.
		/// </summary>
		/// <param name="value">
		/// The source value; may not be null.
		/// </param>
		/// <param name="destinationType">
		/// The destination type name.
		/// </param>
		/// <param name="context">
		/// The context; may not be null.
		/// </param>
		/// <param name="culture">
		/// The culture context.
		/// </param>
		/// <returns>The friendly name.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				if (value is Type)
				{
					Type type = value as Type;
					// Only these types get a short name. Every other type, and any non-Type value,
					// goes to the base converter.
					switch (type.FullName)
					{
						case "System.Boolean": return "bool";
						case "System.Double": return "double";
						case "System.Int32": return "int";
						case "System.String": return "string";
						case "Agilent.TMDeveloper.ComponentModel.Interval": return "Interval";
						case "Agilent.TMDeveloper.ComponentModel.Estimate": return "Estimate";
						case "Agilent.TMDeveloper.ComponentModel.ComplexEstimate": return "ComplexEstimate";
						case "Agilent.TMDeveloper.ComponentModel.PolarEstimate": return "PolarEstimate";
					}
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Converts the <paramref name="value"/> to a <see cref="Type"/>.
		/// </summary>
		/// <param name="value">
		/// The value; may not be null.
		/// </param>
		/// <param name="context">
		/// The context; may not be null.
		/// </param>
		/// <param name="culture">
		/// The culture context.
		/// </param>
		/// <returns>The type.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				throw new ArgumentException(text);
			// Only spaces are trimmed; tabs and other whitespace remain and take part in the
			// lookup.
			text = text.TrimStart(' ');
			text = text.TrimEnd(' ');
			// A blank or space-only entry means no type and yields null rather than an error.
			if (text == string.Empty)
				return null;
			// Names match case-insensitively, so the "Interval" produced by ConvertTo reads back.
			switch (text.ToLower())
			{
				case "bool":
					return typeof(bool);
				case "double":
					return typeof(double);
				case "int":
					return typeof(int);
				case "string":
					return typeof(string);
				case "interval":
					return typeof(Interval);
				case "estimate":
					return typeof(Estimate);
				case "complexestimate":
					return typeof(ComplexEstimate);
				case "polarestimate":
					return typeof(PolarEstimate);
			}
			ITypeResolutionService trs = null;
			if (context != null)
			{
				// The designer's type resolution service is used when present. Without a context,
				// lookup falls back to Type.GetType.
				trs = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
			}
			Type outputType = GetType(text, trs);
			if (outputType == null)
			{
				// An unresolvable name throws; null is returned only for blank input.
				throw new DesignerTypeResolutionErrorException(text);
			}
			return outputType;
		}

		/// <summary>
		/// Adds common data type names the a standard values collection.
		/// </summary>
		/// <param name="context">
		/// The context; may not be null.
		/// </param>
		/// <returns>The standard value collection.</returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The drop-down offers these six types. ComplexEstimate and PolarEstimate convert from
			// text but are not offered here.
			ArrayList values = new ArrayList(new Type[]
			{
				typeof(bool), typeof(double), typeof(int), typeof(string), typeof(Interval), typeof(Estimate)
			});
			Type currentType = context.PropertyDescriptor.GetValue(context.Instance) as Type;
			// The current type is appended when missing so the grid can still show it. A null
			// current value is appended as a null entry.
			if (!values.Contains(currentType))
			{
				values.Add(currentType);
			}
			return new StandardValuesCollection(values);
		}

		/// <summary>
		/// Returns true to indicate that some standard values are supported.
		/// </summary>
		/// <param name="context">
		/// The context; may not be null.
		/// </param>
		/// <returns>
		/// Always true.
		/// </returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Attempts to convert the type name to a type.
		/// </summary>
		/// <param name="typeName">
		/// The type name; may not be null.
		/// </param>
		/// <param name="trs">
		/// The type resolution service; may be null.
		/// </param>
		/// <returns>The type converted.</returns>
		private Type GetType(string typeName, ITypeResolutionService trs)
		{
			// Each failed lookup turns the last remaining '.' into '+', the CLR nested-type
			// separator, working right to left. A.B.C is tried as A.B.C, then A.B+C, then A+B+C,
			// and then null is returned.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(typeName);
			while (true)
			{
				Type newType;
				if (trs != null)
				{
					newType = trs.GetType(sb.ToString(), false);
				}
				else
				{
					// A name that is not assembly-qualified is searched only in the calling
					// assembly and mscorlib.
					newType = Type.GetType(sb.ToString(), false);
				}
				if (newType != null)
				{
					return newType;
				}
				int iPos = sb.ToString().LastIndexOf('.');
				if (iPos == -1)
					break;
				else
				{
					sb[iPos] = '+';
				}
			}
			return null;
		}

		/// <summary>
		/// Creates a new empty object from a supplied type instantiating an empty object.
		/// </summary>
		/// <param name="newType">
		/// The new type.
		/// </param>
		/// <returns>
		/// The object from the new type.
		/// </returns>
		public static object CreateObject(Type newType)
		{
			// Fallbacks run in order: char, enum, static Empty field or property, static Empty()
			// method, zero-length array, then public parameterless constructor. Each failure drops
			// to the next, and the last yields null.
			if (newType == null)
				return null;
			if (newType == typeof(char))
			{
				// Char gets a space as its empty value.
				return ' ';
			}
			if (newType.IsEnum)
			{
				// Enum.GetValues sorts by the unsigned magnitude of the underlying value, so this
				// is not necessarily the first declared member. An enum without members gives
				// null.
				Array enumValues = Enum.GetValues(newType);
				if (enumValues.Length > 0)
				{
					return enumValues.GetValue(0);
				}
				return null;
			}
			try
			{
				// Covers types with a public static Empty field or property, such as string and
				// Guid.
				return newType.InvokeMember("Empty", BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField | BindingFlags.GetProperty, null, null, new object[0]);
			}
			catch
			{
				try
				{
					return newType.InvokeMember("Empty", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, null, new object[0]);
				}
				catch
				{
					try
					{
						if (newType.IsArray)
						{
							// Only one-dimensional arrays get a zero-length instance;
							// multidimensional arrays yield null.
							if (newType.GetArrayRank() == 1)
							{
								return Array.CreateInstance(newType.GetElementType(), 0);
							}
							return null;
						}
						// Value types without Empty, such as int, get their default value here.
						// Types without a public parameterless constructor throw and yield null.
						return Activator.CreateInstance(newType);
					}
					catch
					{
						return null;
					}
				}
			}
		}
	}
}
