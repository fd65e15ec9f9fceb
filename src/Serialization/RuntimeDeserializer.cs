using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Xml;

namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
    /// <summary>
    /// Builds the child components of a component from their XML definition at run time: each child element
    /// names its component with a "name" attribute and its type with a "type" attribute, and holds its properties.
    /// The deserializer is itself the serialization manager that the <see cref="XmlDomSerializer"/> reads through.
    /// </summary>
    public class RuntimeDeserializer : SimpleManager
    {
        private readonly IComponent m_owner;
        private readonly IContainer m_container;

        /// <summary>
        /// Creates a deserializer that adds the components it builds to a container.
        /// </summary>
        /// <param name="owner">The component whose children are built.</param>
        /// <param name="container">The container of the children.</param>
        public RuntimeDeserializer(IComponent owner, IContainer container)
        {
            m_owner = owner;
            m_container = container;
        }

        /// <summary>
        /// Resolves a type name, searching the assembly of the context component and then every loaded assembly.
        /// </summary>
        /// <returns>The type, or null when no assembly holds it.</returns>
        public static Type ResolveType(IComponent context, string typeName)
        {
            Type type = Type.GetType(typeName, false);
            if (type == null && context != null)
            {
                type = context.GetType().Assembly.GetType(typeName, false);
            }
            if (type == null)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(typeName, false);
                    if (type != null)
                    {
                        break;
                    }
                }
            }
            return type;
        }

        /// <summary>
        /// Builds (or finds) the component that an element defines, adds it to the container and reads its properties.
        /// </summary>
        public object Deserialize(IDesignerSerializationManager manager, XmlNode node)
        {
            string name = node.Attributes["name"].Value;
            IComponent component = m_container.Components[name];
            if (component == null)
            {
                Type type = ResolveType(m_owner, node.Attributes["type"].Value);
                if (type == null)
                {
                    throw new TypeLoadException(string.Format("The type '{0}' of component '{1}' cannot be found.", node.Attributes["type"].Value, name));
                }
                component = (IComponent)Activator.CreateInstance(type);
                m_container.Add(component, name);
            }
            XmlDomSerializer.ReinitializeComponent(manager, node);
            return component;
        }

        public override object GetInstance(string name)
        {
            return m_container.Components[name];
        }

        public override Type GetType(string typeName)
        {
            return ResolveType(m_owner, typeName);
        }

        public override object GetService(Type serviceType)
        {
            return m_owner.Site == null ? null : m_owner.Site.GetService(serviceType);
        }
    }
}
