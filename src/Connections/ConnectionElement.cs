using System;
using System.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// The base of the elements of a connection file: paths and their ends, connection points, prompts,
	/// state transitions and exclusive paths.
	/// </summary>
	[Serializable]
	public abstract class ConnectionElement
	{
	}

	/// <summary>
	/// The property grid converter of connection elements: shows their properties, and marks those that an imported
	/// (inherited) connection file defines.
	/// </summary>
	public class ConnectionElementConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Keeps only the named properties, in the order named.
		/// </summary>
		protected PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection properties, string[] names)
		{
			PropertyDescriptorCollection filtered = new PropertyDescriptorCollection(null);
			foreach (string name in names)
			{
				PropertyDescriptor property = properties[name];
				if (property != null)
				{
					filtered.Add(property);
				}
			}
			return filtered;
		}

		/// <summary>
		/// Adds a property to the properties, unless they hold one of its name already.
		/// </summary>
		protected PropertyDescriptorCollection MergeProperties(PropertyDescriptorCollection properties, PropertyDescriptor extra)
		{
			if (extra == null || properties[extra.Name] != null)
			{
				return properties;
			}
			PropertyDescriptor[] merged = new PropertyDescriptor[properties.Count + 1];
			properties.CopyTo(merged, 0);
			merged[properties.Count] = extra;
			return new PropertyDescriptorCollection(merged);
		}

		/// <summary>
		/// Gives each property the attributes that the site's <see cref="IConnectionInheritanceService"/> has for it
		/// (e.g. read-only for what an imported connection file defines); the properties as they are without that service.
		/// </summary>
		public static PropertyDescriptorCollection AddInheritanceAttributes(object value, PropertyDescriptorCollection properties, ISite site)
		{
			IConnectionInheritanceService inheritance = site == null ? null : (IConnectionInheritanceService)site.GetService(typeof(IConnectionInheritanceService));
			if (inheritance == null)
			{
				return properties;
			}
			PropertyDescriptor[] marked = new PropertyDescriptor[properties.Count];
			for (int i = 0; i < properties.Count; i++)
			{
				Attribute[] attributes = inheritance.GetAttributes(value, properties[i]);
				marked[i] = attributes == null || attributes.Length == 0 ? properties[i] : TypeDescriptor.CreateProperty(properties[i].ComponentType, properties[i], attributes);
			}
			return new PropertyDescriptorCollection(marked);
		}
	}
}
