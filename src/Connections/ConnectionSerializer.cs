using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// The base of the serializers that write the elements of a connection file to XML and read them back.
	/// Elements name their serializer with <c>[DesignerSerializer(typeof(X), typeof(ConnectionSerializer))]</c>;
	/// the document is the <see cref="XmlDocument"/> on the manager's context, one is pushed there when there is none.
	/// </summary>
	public abstract class ConnectionSerializer
	{
		private XmlNode m_node;

		/// <summary>Serializes a connection element to an <see cref="XmlNode"/> (or nodes), or null when nothing needs writing.</summary>
		public abstract object Serialize(IDesignerSerializationManager manager, object value);

		/// <summary>Deserializes a connection element from an <see cref="XmlNode"/> (or nodes); a default element from null.</summary>
		public abstract object Deserialize(IDesignerSerializationManager manager, object xml);

		/// <summary>Gets or sets whether anything was written to the element's node.</summary>
		protected bool NodeUsed { get; set; }

		/// <summary>Gets the node of the element being written and marks it used.</summary>
		protected virtual XmlNode GetNode()
		{
			NodeUsed = true;
			return m_node;
		}

		/// <summary>Creates an element of the connection file.</summary>
		protected XmlNode CreateElement(IDesignerSerializationManager manager, string elementName)
		{
			m_node = Serialization.XmlDomSerializer.GetDocument(manager).CreateElement(elementName);
			return m_node;
		}

		/// <summary>Writes an attribute when its value differs from the default.</summary>
		/// <returns>Whether the attribute was written.</returns>
		protected bool AddAttribute(IDesignerSerializationManager manager, XmlNode node, string name, string value, string defaultValue)
		{
			if (value == defaultValue || (value == null && defaultValue == string.Empty))
			{
				return false;
			}
			XmlAttribute attribute = node.OwnerDocument.CreateAttribute(name);
			attribute.Value = value ?? string.Empty;
			node.Attributes.Append(attribute);
			return true;
		}

		/// <summary>Writes a property of a component as an attribute of the element's node when it is to be serialized.</summary>
		/// <returns>Whether the attribute was written.</returns>
		protected bool AddAttribute(IDesignerSerializationManager manager, string name, object component, PropertyDescriptor pd, bool force)
		{
			if (!CheckToSerialize(manager, component, pd, force))
			{
				return false;
			}
			return AddAttribute(manager, GetNode(), name, pd.Converter.ConvertToInvariantString(pd.GetValue(component)), null);
		}

		/// <summary>Gets the properties of a connection element.</summary>
		protected PropertyDescriptorCollection GetProperties(object value)
		{
			return TypeDescriptor.GetProperties(value);
		}

		/// <summary>Whether a property is to be written: when forced, else when it differs from its default.</summary>
		protected bool CheckToSerialize(IDesignerSerializationManager manager, object value, PropertyDescriptor pd, bool force)
		{
			return pd != null && (force || pd.ShouldSerializeValue(value));
		}

		/// <summary>Serializes a value through its own connection serializer.</summary>
		protected object SerializeObject(IDesignerSerializationManager manager, object value)
		{
			return GetSerializer(manager, value.GetType()).Serialize(manager, value);
		}

		/// <summary>Deserializes a value of a type through the type's connection serializer.</summary>
		protected object DeserializeObject(IDesignerSerializationManager manager, Type type, object xml)
		{
			return GetSerializer(manager, type).Deserialize(manager, xml);
		}

		/// <summary>Finds the child elements of a name.</summary>
		protected XmlNode[] FindNodes(XmlNode parent, string elementName)
		{
			return parent == null ? new XmlNode[0] : parent.ChildNodes.Cast<XmlNode>().Where(n => n.NodeType == XmlNodeType.Element && n.LocalName == elementName).ToArray();
		}

		/// <summary>Finds the child element of a name whose Name attribute has the given value, or null.</summary>
		protected XmlNode FindNamedNode(XmlNode parent, string elementName, string nameAttributeValue)
		{
			return FindNodes(parent, elementName).FirstOrDefault(n => n.Attributes["Name"] != null && n.Attributes["Name"].Value == nameAttributeValue);
		}

		/// <summary>
		/// Sets a property from an attribute of the node, converted with the property's converter; nothing when the node lacks the attribute.
		/// An imported element keeps its values unless forced.
		/// </summary>
		protected void SetAttributeValue(IDesignerSerializationManager manager, object instance, PropertyDescriptor pd, string attributeName, XmlNode node, bool force)
		{
			XmlAttribute attribute = node.Attributes[attributeName];
			if (pd == null || attribute == null || (!force && IsImported(manager, instance)))
			{
				return;
			}
			pd.SetValue(instance, pd.Converter.ConvertFromInvariantString(attribute.Value));
		}

		/// <summary>Whether an element comes from an imported (inherited) connection file.</summary>
		protected bool IsImported(IDesignerSerializationManager manager, object value)
		{
			IConnectionInheritanceService inheritance = (IConnectionInheritanceService)manager.GetService(typeof(IConnectionInheritanceService));
			return inheritance != null && inheritance.IsImported(value);
		}

		/// <summary>Whether a filter is in the syntax before C# expressions, such as "Model = E8364B Option = 014".</summary>
		protected bool IsFilterSyntaxOld(string filter)
		{
			return filter != null && Regex.IsMatch(filter, @"\b(Name|Model|Option|Presence)\s*=(?!=)", RegexOptions.IgnoreCase);
		}

		private static ConnectionSerializer GetSerializer(IDesignerSerializationManager manager, Type type)
		{
			ConnectionSerializer serializer = (ConnectionSerializer)manager.GetSerializer(type, typeof(ConnectionSerializer));
			if (serializer == null)
			{
				throw new InvalidOperationException(string.Format("{0} names no connection serializer.", type));
			}
			return serializer;
		}
	}
}
