using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using static Agilent.TMDeveloper.ComponentModel.Utility.DataContractSerializationHelper;

namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
  /// <summary>
  /// Helper class for serializing attributes
  /// </summary>
  internal class AttributeSerializationHelper
  {
    /// <summary>
    /// Static members only. No instances are created.
    /// </summary>
    private AttributeSerializationHelper() { }

    /// <summary>
    /// Serialize a collection of attributes
    /// </summary>
    /// <param name="info"></param>
    /// <param name="prefix"></param>
    /// <param name="attributes"></param>
    public static void SerializeAttributeCollection(SerializationInfo info, string prefix, AttributeCollection attributes)
    {
      // Counts only attributes actually written, so keys run from 0 to n-1 with no gaps, which the
      // read loop relies on.
      int nAttributeCount = 0;
      foreach (Attribute attribute in attributes)
      {
        TypeConverter converter = GetConverter(attribute.GetType());

        if (converter != null &&
            converter.GetPropertiesSupported() &&
            converter.GetCreateInstanceSupported())
        {
          PropertyDescriptorCollection properties = converter.GetProperties(attribute);
          Hashtable properties2 = new Hashtable();
          ArrayList propertyNames = new ArrayList();
          ArrayList propertyValues = new ArrayList();
          if (properties != null)
          {
            foreach (PropertyDescriptor property in properties)
            {
              // TypeId is skipped because it cannot be set when the attribute is recreated.
              if (property.Name != "TypeId" /* ignore this - it's read-only at this level */)
              {
                propertyNames.Add(property.Name);
                propertyValues.Add(property.GetValue(attribute));
              }
            }
          }

          // Keys combine prefix, name and index. With prefix "P", the second attribute's type is
          // stored under "PAttributeType_1".
          info.AddValue(prefix + "AttributeType_" + nAttributeCount, attribute.GetType().AssemblyQualifiedName);
          info.AddValue(prefix + "AttributePropertyNames_" + nAttributeCount, (string[])propertyNames.ToArray(typeof(string)));
          // Names and values are stored as parallel arrays. The read side pairs them by index.
          info.AddValue(prefix + "AttributePropertyValues_" + nAttributeCount, propertyValues.ToArray());

          nAttributeCount++;
        }
      }

      // Written after the loop, when the number of attributes actually stored is known.
      info.AddValue(prefix + "AttributeCount", nAttributeCount);
    }

    /// <summary>
    /// Deserialize a collection of attributes
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    /// <param name="prefix"></param>
    /// <returns></returns>
    public static AttributeCollection DeserializeAttributeCollection(SerializationInfo info, StreamingContext context, string prefix)
    {
      ArrayList attribs = new ArrayList();
      int nAttributeCount = info.GetInt32(prefix + "AttributeCount");
      for (int i = 0; i < nAttributeCount; i++)
      {
        string typename = info.GetString(prefix + "AttributeType_" + i);
        string[] propertyNames = (string[])info.GetValue(prefix + "AttributePropertyNames_" + i, typeof(string[]));
        object[] propertyValues = (object[])info.GetValue(prefix + "AttributePropertyValues_" + i, typeof(object[]));

        Hashtable propertyValues2 = new Hashtable();
        int nProperty;
        for (nProperty = 0; nProperty < propertyNames.Length; nProperty++)
        {
          propertyValues2.Add(propertyNames[nProperty], propertyValues[nProperty]);
        }

        // A resolver supplied in the streaming context takes precedence over Type.GetType.
        ISerializationTypeResolver resolver = context.Context as ISerializationTypeResolver;

        Type type = null;
        if (resolver != null)
        {
          type = resolver.GetType(typename);
        }
        else
        {
          // Does not throw and ignores case. An unresolved type yields null, and the attribute is
          // silently dropped.
          type = Type.GetType(typename, false, true);
        }

        if (type != null && typeof(Attribute).IsAssignableFrom(type))
        {
          TypeConverter converter = GetConverter(type);
          Context context2 = new Context(type);
          Attribute attribute = (Attribute)converter.CreateInstance(context2, propertyValues2);

          // A converter may return null, for example GenericAttributeConverter when it gets more
          // than one value. Such attributes are dropped.
          if (attribute != null)
          {
            attribs.Add(attribute);
          }
        }
      }

      return new AttributeCollection((Attribute[])attribs.ToArray(typeof(Attribute)));
    }

    /// <summary>
    /// Get a type converter for a type
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private static TypeConverter GetConverter(Type type)
    {
      TypeConverter converter = TypeDescriptor.GetConverter(type);
      // A converter of a derived type is assumed to handle this attribute itself.
      if (converter.GetType() != typeof(TypeConverter))
      {
        return converter;
      }

      bool bHasStringConstructor = false;
      ConstructorInfo[] constructors = type.GetConstructors();
      foreach (ConstructorInfo constructor in constructors)
      {
        ParameterInfo[] args = constructor.GetParameters();
        // Any constructor with exactly one parameter qualifies, whatever its parameter type.
        if (args.Length == 1)
        {
          bHasStringConstructor = true;
          break;
        }
      }

      // Attributes without a sensible default type converter are handled here.
      // This only checks the number of properties (2) including TypeId.
      if (bHasStringConstructor && type.GetProperties().Length == 2)
      {
        // This converter can serialize and deserialize attributes with a one argument constructor
        // and one read/write property, provided that the constructor argument and property are
        // the same type.
        return new GenericAttributeConverter();
      }

      // The base converter fails the support checks in SerializeAttributeCollection, so that
      // attribute is not written.
      return TypeDescriptor.GetConverter(type);
    }

    /// <summary>
    /// Context used when creating an instance of an attribute
    /// </summary>
    private class Context : ITypeDescriptorContext
    {
      private readonly Type m_type;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="type"></param>
      public Context(Type type)
      {
        m_type = type;
      }

      object val
      {
        get
        {
          return null;
        }
        set
        {
        }
      }

      void ITypeDescriptorContext.OnComponentChanged()
      {

      }

      IContainer ITypeDescriptorContext.Container
      {
        get
        {
          return null;
        }
      }

      bool ITypeDescriptorContext.OnComponentChanging()
      {
        return false;
      }

      object ITypeDescriptorContext.Instance
      {
        get
        {
          return null;
        }
      }

      PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
      {
        get
        {
          // The property type is the attribute type. GenericAttributeConverter reads it to know
          // what to construct.
          PropertyDescriptor prop = TypeDescriptor.CreateProperty(GetType(), "DummyProp", m_type);
          return prop;
        }
      }

      object IServiceProvider.GetService(Type serviceType)
      {
        return null;
      }
    }

    /// <summary>
    /// Generic type converter for a typical attribute
    /// (so deserialization doesn't fail on a type conversion error).
    /// These are attributes with one constructor and one property, where the constructor parameter
    /// is exposed as a property of the same name and type.
    /// </summary>
    private class GenericAttributeConverter : TypeConverter
    {
      #region TypeConverter overrides public

      public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
      {
        return TypeDescriptor.GetProperties(value);
      }

      #endregion

      #region TypeConverter overrides protected

      public override bool GetPropertiesSupported(ITypeDescriptorContext context)
      {
        return true;
      }

      public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
      {
        return true;
      }

      public override Object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
      {
        // Exactly one stored value is expected, since TypeId is never written.
        if (propertyValues.Count != 1)
        {
          return null;
        }

        object value = null;
        foreach (string key in propertyValues.Keys)
        {
          if (key != "TypeId" /* This property can't be set */)
          {
            value = propertyValues[key];
          }
        }

        // The single value is passed to the attribute's one-argument constructor.
        return Activator.CreateInstance(context.PropertyDescriptor.PropertyType, new object[] { value });
      }

      #endregion
    }
  }
}
