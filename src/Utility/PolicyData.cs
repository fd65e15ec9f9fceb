using System;
using System.Collections;
using System.ComponentModel;

using Agilent.TMDeveloper.ComponentModel.Properties;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	/// <summary>
	/// Policy data.
	/// </summary>
	[TypeConverter(typeof(PolicyConverter))]
	public class PolicyData
	{
		/// <summary>
		/// Exposes each cached PolicyInfo as a property, so a PropertyGrid can edit policies.
		/// Values are read and written through IConfigurationDataService under the policy key.
		/// </summary>
		internal class PolicyConverter : TypeConverter
		{
			private class PolicyPropertyDescriptor : TypeConverter.SimplePropertyDescriptor
			{
				private readonly PolicyInfo m_policyInfo;

				public PolicyPropertyDescriptor(PolicyInfo policyInfo)
					: base(typeof(object), policyInfo.Name, policyInfo.Type, new Attribute[0])
				{
					m_policyInfo = policyInfo;

					ArrayList list = new ArrayList();

					FillAttributes(list);

					// A null DefaultValue means no default, so a default of null cannot be
					// expressed and no DefaultValueAttribute is added.
					if (m_policyInfo.DefaultValue != null)
						list.Add(new DefaultValueAttribute(policyInfo.DefaultValue));

					// PolicyInfo.Attributes must not be null here, because ArrayList.AddRange
					// throws on null.
					list.AddRange(policyInfo.Attributes);

					AttributeArray = (Attribute[])list.ToArray(typeof(Attribute));
				}

				public override string DisplayName
				{
					get
					{
						// Shows the key, not the property name, so the grid lists entries such as
						// "Outer.Timeout".
						return m_policyInfo.Key;
					}
				}

				public override bool IsReadOnly
				{
					get
					{
						return false;
					}
				}

				public override string Category
				{
					get
					{
						if (Attributes[typeof(CategoryAttribute)].IsDefaultAttribute() == true)
						{
							// With no explicit category, the part of the key before the first dot
							// is used: "Application.PublishTracking" falls under "Application". A
							// key without a dot is its own category.
							string[] arr = m_policyInfo.Key.Split('.');
							return arr[0];
						}
						else
						{
							return base.Category;
						}
					}
				}

				public override object GetValue(object component)
				{
					// This uses the same split as GetPolicy: GetData with the default when one
					// exists, otherwise with the declared type.
					if (m_policyInfo.DefaultValue != null)
						return ConfigDataService(component).GetData(component, m_policyInfo.Key, m_policyInfo.DefaultValue);
					else
						return ConfigDataService(component).GetData(component, m_policyInfo.Key, m_policyInfo.Type);
				}

				public override void SetValue(object component, object value)
				{
					// type mismatch or not settable.
					if ((value != null) && (m_policyInfo.Type.IsInstanceOfType(value) == false))
					{
						throw new ArgumentException("Type mismatch on policy '" + m_policyInfo.Name + "'.");
					}

					ConfigDataService(component).SetData(component, m_policyInfo.Key, value);
				}

				/// <summary>
				/// Lookup order is the component as a service provider, then its site, then, for a
				/// PolicyData, its owner's site. A PolicyData's own service provider is not
				/// consulted, and nothing is kept between calls.
				/// </summary>
				private IConfigurationDataService ConfigDataService(object comp)
				{
					IConfigurationDataService configDataService = null;

					if (comp is IServiceProvider)
					{
						configDataService = (IConfigurationDataService)((IServiceProvider)comp).GetService(typeof(IConfigurationDataService));
					}
					else if (comp is IComponent &&
						((IComponent)comp).Site != null)
					{
						configDataService = (IConfigurationDataService)((IComponent)comp).Site.GetService(typeof(IConfigurationDataService));
					}
					else if (comp is PolicyData)
					{
						PolicyData pd = (PolicyData)comp;
						if (pd.Owner != null && pd.Owner.Site != null)
						{
							configDataService = (IConfigurationDataService)pd.Owner.Site.GetService(typeof(IConfigurationDataService));
						}
					}

					if (configDataService == null)
					{
						throw new Exception("Unable to obtain configuration data service.");
					}

					return configDataService;
				}
			}

			public override bool GetPropertiesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				PolicyData policyData = value as PolicyData;
				if (policyData == null)
				{
					throw new ArgumentException(String.Format(global::Agilent.TMDeveloper.ComponentModel.Properties.Resources.ExceptionValueNotExpectedType, typeof(PolicyData).AssemblyQualifiedName, value.GetType().AssemblyQualifiedName), "value");
				}

				// This loop runs only for its side effect. GetPolicyInfo fills m_cache, and the
				// descriptors below are built from the cache, so it must run first. Entries added
				// through AddPolicyInfoToCache are listed too, even without a matching property.
				foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(policyData))
				{
					policyData.GetPolicyInfo(descriptor.Name);
				}

				ArrayList list = new ArrayList();
				foreach (PolicyInfo element in policyData.Cache.Values)
				{
					list.Add(new PolicyPropertyDescriptor(element));
				}
				return new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
			}
		}

		/// <summary>
		/// Describes one policy and is never changed after construction. Name is the property name;
		/// Key is the configuration key.
		/// </summary>
		protected class PolicyInfo
		{
			public readonly Attribute[] Attributes;

			public readonly object DefaultValue;

			public readonly string Key;

			public readonly string Name;

			public readonly Type Type;

			public PolicyInfo(string name, string key, Type type, object defaultValue)
			{
				Name = name;
				Key = key;
				Type = type;
				Attributes = new Attribute[0];
				DefaultValue = defaultValue;
			}

			public PolicyInfo(string name, string key, Type type, object defaultValue, Attribute[] attributes)
			{
				Name = name;
				Key = key;
				Type = type;
				Attributes = attributes;

				DefaultValue = defaultValue;
			}
		}

		private readonly IComponent m_owner;

		private readonly IServiceProvider m_serviceProvider;

		private IConfigurationDataService m_configDataService;

		private readonly Hashtable m_cache = new Hashtable();

		private static Hashtable s_propertyCache;

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentModel.Utility.PolicyData"/> class.
		/// </summary>
		/// <param name="owner">Component associated to this instance.</param>
		public PolicyData(object owner)
		{
			if (owner is IComponent)
				m_owner = owner as IComponent;
			// An owner that is a service provider is preferred over its site. The site is read
			// only here, so siting the owner later does not reach ConfigDataService.
			if (owner is IServiceProvider)
				m_serviceProvider = (IServiceProvider)owner;
			else if (m_owner != null && m_owner.Site != null)
				m_serviceProvider = m_owner.Site;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentModel.Utility.PolicyData"/> class.
		/// </summary>
		/// <param name="serviceprovider">Service provider used to retrieve the PolicyService.</param>
		public PolicyData(IServiceProvider serviceprovider)
		{
			m_serviceProvider = serviceprovider;
		}

		internal IComponent Owner
		{
			get
			{
				return m_owner;
			}
		}

		/// <summary>
		/// Gets the configuration data service.
		/// </summary>
		/// <value>The configuration data service.</value>
		protected IConfigurationDataService ConfigDataService
		{
			get
			{
				// Only a non-null service is kept, so a failed lookup is retried on the next
				// access.
				if (m_configDataService == null && m_serviceProvider != null)
				{
					m_configDataService = (IConfigurationDataService)m_serviceProvider.GetService(typeof(IConfigurationDataService));
				}

				return m_configDataService;
			}
		}

		internal Hashtable Cache
		{
			get
			{
				return m_cache;
			}
		}

		/// <summary>
		/// Get policy value.
		/// </summary>
		/// <param name="name">Policy name to get.</param>
		/// <returns>Value of policy.</returns>
		/// <exception cref="Exception"><para>Could not obtain the configuration data.</para></exception>
		protected object GetPolicy(string name)
		{
			PolicyInfo info = GetPolicyInfo(name);

			// Without a service the default is returned; a policy with no default then throws.
			if (ConfigDataService == null)
			{
				if (info.DefaultValue != null)
					return info.DefaultValue;
				else
					throw new Exception(String.Format("Could not obtain configuration data service to get value for policy {0}.", name));
			}

			if (info.DefaultValue != null)
			{
				return ConfigDataService.GetData(m_owner, info.Key, info.DefaultValue);
			}
			else
				return ConfigDataService.GetData(m_owner, info.Key, info.Type);
		}

		/// <summary>
		/// Gets the policy info.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <returns>The policy info.</returns>
		protected virtual PolicyInfo GetPolicyInfo(string name)
		{
			string key = name;
			PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this)[name];
			if (descriptor == null)
			{
				throw new Exception(String.Format("Cannot find policy property named '{0}'.", name));
			}

			// Get the types in the containment hierarchy, since our class may have derived from a base
			// policy class.
			Type type = descriptor.ComponentType.DeclaringType;

			// If we are able to find an attribute of type "PolicyKeyAttribute", we should prefer to use the 
			// key specified in the attribute.  Otherwise, we will fall back to using the previous method of 
			// key naming, which is using the class name and the policy name in the form of "ClassName.PolicyName"
			PolicyKeyAttribute attr = (PolicyKeyAttribute)descriptor.Attributes[typeof(PolicyKeyAttribute)];

			if (attr == null)
			{
				// The fallback key uses the name of the type that declares the policy class, not
				// the policy class itself. For example, property Timeout on a class nested in
				// Outer gives "Outer.Timeout". Without a PolicyKeyAttribute the policy class must
				// be nested, because DeclaringType is null otherwise.
				key = string.Format("{0}.{1}", type.Name, name);
			}
			else
			{
				key = attr.Key;
			}

			// The cache is keyed by policy key, not property name. Two properties that share a key
			// share the first PolicyInfo built, including its Name and Type.
			PolicyInfo info = (PolicyInfo)m_cache[key];
			if (info != null)
			{
				return info;
			}

			DefaultValueAttribute defaultValueAttr = (DefaultValueAttribute)descriptor.Attributes[typeof(DefaultValueAttribute)];
			// A DefaultValueAttribute whose value is null counts as no default.
			object defaultValue = defaultValueAttr != null ? defaultValueAttr.Value : null;

			// Every attribute of the property is kept, so an explicit CategoryAttribute reaches
			// the descriptor's Category.
			Attribute[] attributes = new Attribute[descriptor.Attributes.Count];
			descriptor.Attributes.CopyTo(attributes, 0);

			info = new PolicyInfo(name, key, descriptor.PropertyType, defaultValue, attributes);

			m_cache.Add(key, info);
			return info;
		}

		/// <summary>
		/// Adds info to cache.
		/// </summary>
		/// <param name="policyInfo">Info to cache.</param>
		protected void AddPolicyInfoToCache(PolicyInfo policyInfo)
		{
			// Hashtable.Add throws on a key already present. A key must therefore be added here
			// only once, and before GetPolicyInfo builds it.
			m_cache.Add(policyInfo.Key, policyInfo);
		}

		/// <summary>
		/// Gets all policies.
		/// </summary>
		/// <param name="policyData">The policy data.</param>
		/// <returns></returns>
		public static PropertyDescriptorCollection GetAllPolicies(PolicyData policyData)
		{
			if (s_propertyCache == null)
			{
				s_propertyCache = new Hashtable();
			}
			// There is one descriptor collection per runtime type, built from whichever instance
			// arrives first. Later instances reuse it, so policies another instance adds to its
			// own cache are not listed. The descriptors hold no instance and take the component on
			// each get and set.
			PropertyDescriptorCollection propDescriptors = (PropertyDescriptorCollection)s_propertyCache[policyData.GetType()];
			if (propDescriptors == null)
			{
				propDescriptors = new PolicyConverter().GetProperties(policyData);
				s_propertyCache[policyData.GetType()] = propDescriptors;
			}

			return propDescriptors;
		}
	}

	/// <summary>
	/// Policy key for user in policy system.
	/// </summary>
	public class PolicyKeyAttribute : Attribute
	{
		private readonly string m_key;

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentModel.PolicyKeyAttribute"/> class.
		/// </summary>
		/// <param name="key"></param>
		public PolicyKeyAttribute(string key)
		{
			m_key = key;
		}

		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>The key.</value>
		public string Key
		{
			get
			{
				return m_key;
			}
		}
	}
}
