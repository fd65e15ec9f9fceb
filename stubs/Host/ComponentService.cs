// Stand-in for the test executive's component service (not available here): creates the component
// of the asked type and adds it to the given container under the given name.
using System;
using System.ComponentModel;
using Agilent.TMDeveloper.ComponentModel;

namespace Agilent.TMDeveloper.Host
{
    public class ComponentService : IComponentService
    {
        public object CreateComponent(object requestor, Type type)
        {
            return Activator.CreateInstance(type);
        }

        public object CreateComponent(object requestor, Type type, IContainer container, string name)
        {
            IComponent component = (IComponent)Activator.CreateInstance(type);
            if (container != null) container.Add(component, name);
            return component;
        }

        public object CreateComponent(object requestor, Type type, IContainer container, string name, bool inSeparateDomain)
        {
            return CreateComponent(requestor, type, container, name);
        }

        public object GetComponent(object requestor, Type type, IContainer container, string name, bool inSeparateDomain)
        {
            return (container == null ? null : container.Components[name]) ?? CreateComponent(requestor, type, container, name);
        }

        public void ClearComponent(object requestor, Type type, IContainer container, string name)
        {
            IComponent component = container == null ? null : container.Components[name];
            if (component == null) return;
            container.Remove(component);
            component.Dispose();
        }
    }
}
