using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
	/// <summary>
	/// Tells an <see cref="XmlDomSerializer"/> how to write elements; pushed on the manager's context.
	/// </summary>
	public class XmlFormatContext
	{
		/// <summary>Gets or sets whether elements are written without a namespace unless one is asked for by name.</summary>
		public bool SuppressAllNamespaces { get; set; }

		/// <summary>Gets or sets whether a property is written as an element named after it rather than a Property element.</summary>
		public bool UsePropertyNamesForElements { get; set; }
	}

	/// <summary>
	/// The base of the designer serializers that write components to and read them from an XML document object model.
	/// The document is the <see cref="XmlDocument"/> on the manager's context; one is pushed there when there is none.
	/// </summary>
	public abstract class XmlDomSerializer
	{
		/// <summary>The prefix of the component model namespace.</summary>
		public const string DefaultPrefix = "tm";
		/// <summary>The component model namespace.</summary>
		public const string DefaultNamespaceUri = "urn:Agilent.TMDeveloper.ComponentModel:TMComponentModel-2";
		private const string c_propertyElement = "Property";
		private static readonly Dictionary<KeyValuePair<Type, Type>, object> s_serializers = new Dictionary<KeyValuePair<Type, Type>, object>();

		/// <summary>Serializes a value to XML.</summary>
		/// <returns>The XML node (or nodes) written.</returns>
		public abstract object Serialize(IDesignerSerializationManager manager, object value);

		/// <summary>Deserializes a value from XML.</summary>
		public abstract object Deserialize(IDesignerSerializationManager manager, object xml);

		/// <summary>Gets the prefix of the elements this serializer writes.</summary>
		protected virtual string BasePrefix
		{
			get { return DefaultPrefix; }
		}

		/// <summary>Gets the namespace of the elements this serializer writes.</summary>
		protected virtual string BaseNamespaceUri
		{
			get { return DefaultNamespaceUri; }
		}

		/// <summary>
		/// Gets the serializer of a given base type for an object type, from the type's DesignerSerializer attributes.
		/// </summary>
		/// <returns>The serializer, or null when the type names none that can be loaded.</returns>
		public static object GetSerializer(Type objectType, Type serializerType)
		{
			KeyValuePair<Type, Type> key = new KeyValuePair<Type, Type>(objectType, serializerType);
			lock (s_serializers)
			{
				object serializer;
				if (s_serializers.TryGetValue(key, out serializer))
				{
					return serializer;
				}
				foreach (Attribute attribute in TypeDescriptor.GetAttributes(objectType))
				{
					DesignerSerializerAttribute designerSerializer = attribute as DesignerSerializerAttribute;
					if (designerSerializer == null)
					{
						continue;
					}
					Type baseType = Type.GetType(designerSerializer.SerializerBaseTypeName, false);
					Type type = Type.GetType(designerSerializer.SerializerTypeName, false);
					if (baseType == serializerType && type != null && serializerType.IsAssignableFrom(type))
					{
						serializer = Activator.CreateInstance(type);
						break;
					}
				}
				s_serializers[key] = serializer;
				return serializer;
			}
		}

		/// <summary>
		/// Reads again the properties of a component that the manager knows by the node's name attribute.
		/// </summary>
		public static void ReinitializeComponent(IDesignerSerializationManager manager, XmlNode node)
		{
			XmlAttribute name = node.Attributes == null ? null : node.Attributes["name"];
			object instance = name == null ? null : manager.GetInstance(name.Value);
			if (instance == null)
			{
				return;
			}
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child is XmlElement)
				{
					ReadPropertyValue(manager, child, instance, null);
				}
			}
		}

		/// <summary>Creates an element in the serializer's namespace, or none when the format context suppresses namespaces.</summary>
		protected XmlNode CreateElement(IDesignerSerializationManager manager, string name)
		{
			XmlFormatContext format = (XmlFormatContext)manager.Context[typeof(XmlFormatContext)];
			if (format != null && format.SuppressAllNamespaces)
			{
				return GetDocument(manager).CreateElement(name);
			}
			return CreateElement(manager, name, BasePrefix, BaseNamespaceUri);
		}

		/// <summary>Creates an element in the given namespace.</summary>
		protected XmlNode CreateElement(IDesignerSerializationManager manager, string name, string prefix, string namespaceUri)
		{
			return GetDocument(manager).CreateElement(prefix, name, namespaceUri);
		}

		/// <summary>
		/// Writes, as child elements of the parent, the properties whose values differ from their defaults.
		/// </summary>
		protected void WriteProperties(IDesignerSerializationManager manager, PropertyDescriptorCollection properties, object value, XmlNode parent, Attribute[] filter)
		{
			XmlFormatContext format = (XmlFormatContext)manager.Context[typeof(XmlFormatContext)];
			foreach (PropertyDescriptor property in properties)
			{
				if (property.IsReadOnly || (filter != null && !property.Attributes.Contains(filter))
					|| property.SerializationVisibility == DesignerSerializationVisibility.Hidden
					|| !property.ShouldSerializeValue(value))
				{
					continue;
				}
				string text = TmTypeDescriptor.GetConverter(property).ConvertToInvariantString(property.GetValue(value));
				XmlNode element;
				if (format != null && format.UsePropertyNamesForElements)
				{
					element = CreateElement(manager, property.Name);
				}
				else
				{
					element = CreateElement(manager, c_propertyElement);
					XmlAttribute name = GetDocument(manager).CreateAttribute("name");
					name.Value = property.Name;
					element.Attributes.Append(name);
				}
				element.InnerText = text ?? string.Empty;
				parent.AppendChild(element);
			}
		}

		/// <summary>
		/// Sets the property that an element names to the value its text converts to.
		/// </summary>
		protected void ReadProperty(IDesignerSerializationManager manager, XmlNode node, object instance, Attribute[] filter)
		{
			ReadPropertyValue(manager, node, instance, filter);
		}

		private static void ReadPropertyValue(IDesignerSerializationManager manager, XmlNode node, object instance, Attribute[] filter)
		{
			string name = node.LocalName;
			if (name == c_propertyElement && node.Attributes["name"] != null)
			{
				name = node.Attributes["name"].Value;
			}
			PropertyDescriptor property = TypeDescriptor.GetProperties(instance)[name];
			if (property == null || property.IsReadOnly || (filter != null && !property.Attributes.Contains(filter)))
			{
				manager.ReportError(string.Format("The property '{0}' of {1} cannot be read.", name, instance.GetType()));
				return;
			}
			property.SetValue(instance, TmTypeDescriptor.GetConverter(property).ConvertFromInvariantString(node.InnerText));
		}

		/// <summary>Gets the document on the manager's context, pushing a new one there when there is none.</summary>
		internal static XmlDocument GetDocument(IDesignerSerializationManager manager)
		{
			XmlDocument document = (XmlDocument)manager.Context[typeof(XmlDocument)];
			if (document == null)
			{
				document = new XmlDocument();
				manager.Context.Push(document);
			}
			return document;
		}
	}
}
