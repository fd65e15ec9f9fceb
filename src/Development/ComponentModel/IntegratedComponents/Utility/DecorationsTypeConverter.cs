using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using Agilent.TMDeveloper.ComponentModel.Limits;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
  /// <summary>
  /// Type converter for the Decorations class.
  /// </summary>
  public class DecorationsTypeConverter : ExpandableObjectConverter
  {
    /// <summary>
    /// Strings are split and joined by this array converter, so its list syntax defines the
    /// accepted text.
    /// </summary>
    private readonly TmStringArrayTypeConverter m_arrayConverter = new TmStringArrayTypeConverter();

    #region Methods

    /// <summary>
    /// Used to determine if a converter can convert an object to the specified type.
    /// </summary> 
    /// <param name="context">An descriptor object that contains the context information.</param>
    /// <param name="destinationType">The type to convert the object to.</param>
    /// <returns>True if the conversion can occur otherwise false.</returns>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      // InstanceDescriptor support lets the designer serializer emit a call to the three-string
      // Decorations constructor.
      if (destinationType == typeof(InstanceDescriptor))
      {
        return true;
      }
      return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Used to get an object based on a string value.
    /// </summary>
    /// <param name="context">An descriptor object that contains the context information.</param>
    /// <param name="culture">The culture to use for the conversion.</param>
    /// <param name="value">The object to convert.</param>
    /// <param name="destinationType">The type to convert the object to.</param>
    /// <returns>InstanceDescriptor or null if the conversion fails.</returns>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (value is Decorations)
      {
        if (destinationType == typeof(InstanceDescriptor))
        {
          // The constructor takes (Units, Format, Label), which differs from the element order
          // used for strings below.
          ConstructorInfo ci = typeof(Decorations).GetConstructor(new Type[] { typeof(string), typeof(string), typeof(string) });

          // When that constructor is missing, conversion falls through to the base converter.
          if (ci != null)
          {
            Decorations decs = (Decorations)value;
            return new InstanceDescriptor(ci, new object[] { decs.Units, decs.Format, decs.Label }, true);
          }
        }
        else if (destinationType == typeof(string))
        {
          Decorations decs = (Decorations)value;
          // order specified by constructor in Decorations.cs
          string[] curDecorations = { decs.Format, decs.Label, decs.Units };

          return m_arrayConverter.ConvertTo(context, culture, curDecorations, destinationType);
        }
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Used to determine if a converter can convert an object to the specified type.
    /// </summary> 
    /// <param name="context">An descriptor object that contains the context information.</param>
    /// <param name="sourceType">The type to convert the string to.</param>
    /// <returns>True if the conversion can occur otherwise false.</returns>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == typeof(string))
      {
        return true;
      }
      return base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// Used to get an object based on a string value.
    /// </summary>
    /// <param name="context">An descriptor object that contains the context information.</param>
    /// <param name="culture">The culture to use for the conversion.</param>
    /// <param name="value">The string used to convert. The string should have format "(Units, Format, Label)"</param>
    /// <returns>Decorations or null if the conversion fails.</returns>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
      {
        string[] curDecorations = (string[])m_arrayConverter.ConvertFrom(context, culture, value);

        // Elements are in the order Format, Label, Units, matching ConvertTo. For example, {"F2",
        // "Voltage", "V"} becomes Units "V", Format "F2" and Label "Voltage".
        if (curDecorations.Length == 3)
        {
          // order index specified by constructor order in Decorations.cs
          return new Decorations(curDecorations[2], curDecorations[0], curDecorations[1]);
        }
        // An empty list gives a default Decorations; any count other than 0 or 3 throws.
        if (curDecorations.Length == 0)
        {
          return new Decorations();
        }
        throw new Exception(string.Format("'{0}' is not a valid Decorations format.", value));
      }
      return base.ConvertFrom(context, culture, value);
    }
    #endregion
  }
}
