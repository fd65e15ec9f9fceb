/*
 * Keeps named ServiceAdapter components in a custom IContainer and gives them sites, lookup,
 * ordering, change events and designer serialization. Adding an adapter creates an AdapterSite,
 * stores it in the Sites hashtable under its name and appends its component to a lazily built
 * AdapterComponentCollection. Name lookups go through Sites, while index lookups, enumeration and
 * MoveTo use the list order. Service requests go from a site to the collection and then to the
 * provider passed to the constructor. AdapterCollection<T> adds typed indexers, typed Add/Remove
 * and typed change events on top of the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Text;

using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMFramework.ComponentModel.Services.Utility 
{
	/// <summary>
	/// Sites is keyed by site name and holds AdapterSite values. The components list holds the same
	/// components in positional order, and Add, Remove and Dispose keep the two in step.
	/// </summary>
	[DesignTimeVisible(false)]
    public class AdapterCollection : MarshalByRefObject, IContainer, IServiceProvider, IEnumerable
    {
	   /// <summary>
	   /// Supplies every service that the collection's GetService answers; when it is null, every
	   /// request returns null.
	   /// </summary>
	   private readonly IServiceProvider m_provider;
	   private Hashtable sites;
	   private AdapterComponentCollection components;
		
	   protected AdapterCollection(IServiceProvider serviceProvider)
	   {
		   sites = new Hashtable();
		   m_provider = serviceProvider;
	   }


	   internal Hashtable Sites
	   {
		   get { return sites; }
	   }

	   internal IContainer Container
	   {
		   get { return this; }
	   }

	   protected ServiceAdapter this[int i]
	   {
		   get { return (ServiceAdapter) Components[i]; }
	   }
		
	   protected ServiceAdapter this[string adapterName]
	   {
		   get { return (ServiceAdapter) Components[adapterName]; }
	   }
		
	   /// <summary>
	   /// Returns the first adapter in list order whose type is adapterType or derives from it, or
	   /// null when none matches.
	   /// </summary>
	   protected ServiceAdapter this[Type adapterType]
	   {
		   get 
		   {
			   foreach(Component adapter in Components)
			   {
				   if(adapterType.IsAssignableFrom(adapter.GetType()))
					   return (ServiceAdapter) adapter;
			   }
			   return null;
		   }
	   }

	   public int Count
	   {
		   get { return Components.Count; }
	   }

	   public System.Collections.IEnumerator GetEnumerator()
	   {
		   return Components.GetEnumerator();
	   }

	   protected void Add(ServiceAdapter adapter)
	   {
		   if (adapter != null)
			   Add(adapter, adapter.AdapterName);
	   }
		
	   protected void Add(ServiceAdapter adapter, string adapterName)
	   {
		   if(adapter == null)
			   return;
		   
		   // An adapter still named "Default" whose name is already taken is added unnamed, so its
		   // site generates a name. For example, a second default ServiceAdapter is given
		   // "serviceAdapter1", or the next free number.
		   if(adapterName == null || adapterName == "" || (Components[adapterName] != null && adapterName=="Default"))
		   {
			   Container.Add(adapter);
			   return;
		   }

		   Container.Add(adapter, adapterName);
	   }
		
	   public void Remove(ServiceAdapter adapter)
	   {
		   if(adapter == null)
			   return;
		   Container.Remove(adapter);
	   }
		
	   public void MoveTo(ServiceAdapter adapter, int newPosition)
	   {
		   if(adapter == null)
			   return;
		   MoveToIndex(adapter, newPosition);
	   }
	   
	   protected ServiceAdapter[] GetAdapters(Type adapterType)
	   {
		   ArrayList list = new ArrayList();
		   foreach(Component component in Components)
		   {
			   if (adapterType.IsAssignableFrom(component.GetType()))
				   list.Add(component);
		   }
		   return (ServiceAdapter[]) list.ToArray(typeof(ServiceAdapter));
	   }
	   
	   public ComponentCollection Components
	   {
		   get
		   {
			   if(components == null)
				   components = new AdapterComponentCollection(this);
				
			   return components;
		   }
	   }

	   void IContainer.Add(IComponent component)
	   {
		   ((IContainer) this).Add(component, null);
	   }
		
	   /// <summary>
	   /// Re-adding a component already sited here only renames it and raises no event. Otherwise a
	   /// new site is created, so the component's Site is replaced.
	   /// </summary>
	   void IContainer.Add(IComponent component, string name)
	   {
		   if (component == null)
			   return;
		   if(Components != null)
		   {}
			
		   ISite oldSite = component.Site;
		   if (oldSite != null && object.ReferenceEquals(oldSite.Container, this))
		   {
			   if (name != null && !name.Equals(oldSite.Name))
			   {
					// CheckName runs before the old key is removed, so a rename that collides
					// throws and leaves the table unchanged.
					CheckName(name);
				   sites.Remove(oldSite.Name);
				   oldSite.Name = name;
				   sites[name] = oldSite;
			   }
			   return;
		   }
			
		   if (!string.IsNullOrEmpty(name))
			   CheckName(name);
		   ComponentEventArgs ce = new ComponentEventArgs(component);
		   AdapterSite newSite = new AdapterSite(this, name);
		   newSite.SetComponent(component);
		   // newSite.Name is read after SetComponent, so it is the generated name when none was
		   // given.
		   sites[newSite.Name] = newSite;
			
		   component.Site = newSite;
			
		   // When components is still null, nothing is appended; the list is built from Sites on
		   // first access and picks this site up then.
		   if(components != null)
			   components.Add(newSite);
		   
		   OnAdapterAdded(ce);
	   }
		
	   void IContainer.Remove(IComponent component)
	   {
		   if (component == null)
			   return;
		   ISite site = component.Site;
		   // Only sites registered in this collection are removed, so components from other
		   // containers are ignored.
		   if(!sites.ContainsValue(site))
			   return;
		   if(site == null || !object.ReferenceEquals(site.Container, this))
			   return;
		   if(!(site is AdapterSite))
			   return;
		   
		   
		   ComponentEventArgs ce = new ComponentEventArgs(component);
		   AdapterSite site1 = (AdapterSite) site;
		   
		   sites.Remove(site1.Name);
		   if(components != null)
			   components.Remove(site);
		   
		   // Exceptions from AdapterRemoved handlers are swallowed so removal always finishes.
		   // Site is cleared only after the event, so handlers can still read the adapter's name.
		   try
		   {
			   OnAdapterRemoved(ce);
		   }
		   catch
		   {
		   }
		   component.Site = null;
	   }
	   
	   public void Dispose()
	   {
		   if (components != null)
			   components.Dispose();
		   if (sites != null)
			   sites.Clear();
	   }

	   public class AdapterCollectionChangedEventArgs : EventArgs
	   {
		   private readonly ServiceAdapter adapter;
			
		   public AdapterCollectionChangedEventArgs(ServiceAdapter adapter)
		   {
			   this.adapter = adapter;
		   }

		   public ServiceAdapter Adapter
		   {
			   get {return adapter;}
		   }
	   }

	   public delegate void AdapterCollectionChangedEventHandler(object sender, AdapterCollectionChangedEventArgs e);

	   public event AdapterCollectionChangedEventHandler AdapterAdded;
		
	   public event AdapterCollectionChangedEventHandler AdapterRemoved;

	   protected virtual void OnAdapterAdded(ComponentEventArgs ce)
	   {
		   if (AdapterAdded != null)
			   AdapterAdded(this, new AdapterCollectionChangedEventArgs((ServiceAdapter) ce.Component));
	   }

	   protected virtual void OnAdapterRemoved(ComponentEventArgs ce)
	   {
		   if (AdapterRemoved != null)
			   AdapterRemoved(this, new AdapterCollectionChangedEventArgs((ServiceAdapter) ce.Component));
	   }
		
	   public void Clear()
	   {
		   // Always takes element 0. Remove unsites it first, so the following Dispose finds no
		   // container to remove it from again.
		   while (Components.Count > 0) 
		   {
			   IComponent component = Container.Components[0];
			   Container.Remove(component);
			   component.Dispose();
		   }
	   }
		
	   /// <summary>
	   /// Lowercases the leading run of capitals except the last capital before a lowercase letter,
	   /// then appends the smallest free number starting at 1. For example, "XMLAdapter" gives x,
	   /// m, l and then "Adapter", so "xmlAdapter1". "ServiceAdapter" gives "serviceAdapter1".
	   /// </summary>
	   internal string GetNewComponentName(Type compClass) 
	   {
		   string name = compClass.Name;
		   StringBuilder builder = new StringBuilder(name.Length);
		   for (int i = 0; i < name.Length; i++) 
		   {
			   if (char.IsUpper(name[i])) 
			   {
				   if (i == 0 || i == (name.Length - 1) || char.IsUpper(name[i + 1])) 
				   {
					   builder.Append(char.ToLower(name[i]));
					   continue;
				   }
			   }
			   builder.Append(name.Substring(i));
			   break;
		   }
		   name = builder.ToString();
		   int num2 = 1;
		   string str2 = name + num2;
		   while (Components[str2] != null) 
		   {
			   num2++;
			   str2 = name + num2;
		   }
		   return str2;
	   }


	   /// <summary>
	   /// Used for explicit names; an empty or duplicate name throws before any state changes.
	   /// </summary>
	   private void CheckName(string name)
	   {
		   if(name == null || name.Length == 0)
			   throw new Exception("Components must have a name");
		   if (Components[name] != null)
			   throw new Exception("We already have an adapter named " + name);
	   }

	   internal bool IsDesignMode()
	   {
		   return ((this as IServiceProvider).GetService(typeof(IDesignerHost)) != null);
	   }

	   /// <summary>
	   /// An adapter that is not in the list gives index -1, which
	   /// AdapterComponentCollection.MoveTo ignores.
	   /// </summary>
	   protected void MoveToIndex(ServiceAdapter adapter, int newPosition)
	   {
		   this.components.MoveTo(this.IndexOf(adapter), newPosition);
	   }

	   public int IndexOf(ServiceAdapter adapter)
	   {
		   for(int i=0 ; i < this.Count ; i++)
		   {
			   if((object) this[i] == (object) adapter)
				   return i;
		   }
		   return -1;
	   }

	   #region IServiceProvider Members

	   object IServiceProvider.GetService(Type serviceType)
	   {
		   if (m_provider != null)
		   {
			   return m_provider.GetService(serviceType);
		   }
		   return null;
	   }
	   #endregion
    }

	[DesignTimeVisible(false)]
    public class AdapterCollection<T>:AdapterCollection where T : ServiceAdapter
    {

	   public AdapterCollection(IServiceProvider serviceProvider) : base(serviceProvider)
	   {
	   }

	   /// <summary>
	   /// The generic events below hide the base events. Only the overrides raise the typed events,
	   /// so handlers added through a base AdapterCollection reference are not called.
	   /// </summary>
	   public class AdapterCollectionChangedEventArgs<J> : EventArgs where J:ServiceAdapter
	   {
		   private readonly J adapter;
			
		   public AdapterCollectionChangedEventArgs(J adapter)
		   {
			   this.adapter = adapter;
		   }

		   public J Adapter
		   {
			   get {return adapter;}
		   }
	   }

	   public delegate void AdapterCollectionChangedEventHandler(object sender, AdapterCollectionChangedEventArgs<T> e);

	   public new event AdapterCollectionChangedEventHandler AdapterAdded;
		
	   public new event AdapterCollectionChangedEventHandler AdapterRemoved;

	   protected override void OnAdapterAdded(ComponentEventArgs ce)
	   {
		   if (AdapterAdded != null)
			   AdapterAdded(this, new AdapterCollectionChangedEventArgs<T>((T) ce.Component));
	   }

	   protected override void OnAdapterRemoved(ComponentEventArgs ce)
	   {
		   if (AdapterRemoved != null)
			   AdapterRemoved(this, new AdapterCollectionChangedEventArgs<T>((T) ce.Component));
	   }
		
	   new public T this[int i]
	   {
		   get { return (T) base[i]; }
	   }
		
	   new public T this[string adapterName]
	   {
		   get { return (T) base[adapterName]; }
	   }
		
	   new public T this[Type adapterType]
	   {
		   get 
		   {
			   return (T) base[adapterType];
		   }
	   }
		
	   public void Add(T adapter)
	   {
		   if(adapter == null)
			   return;
		   base.Add(adapter);
	   }
		
	   /// <summary>
	   /// A null name falls back to base.Add(adapter), which uses the adapter's own AdapterName.
	   /// The base two-argument Add would instead add it unnamed.
	   /// </summary>
	   public void Add(T adapter, string adapterName)
	   {
		   if(adapter == null)
			   return;
		   if(adapterName == null)
		   {
			   base.Add(adapter) ;
			   return;
		   }
		   base.Add(adapter, adapterName);
	   }
		
	   public void Remove(T adapter)
	   {
		   if(adapter == null)
			   return;
		   base.Remove(adapter);
	   }

	   public void MoveTo(T adapter, int newPosition)
	   {
		   if(adapter == null)
			   return;
		   MoveToIndex(adapter, newPosition);
	   }

	   /// <summary>
	   /// Array.Copy casts each element to T, so the call throws if adapterType matches adapters
	   /// that are not T.
	   /// </summary>
	   public new T[] GetAdapters(Type adapterType)
	   {
		   ServiceAdapter[] adapters = base.GetAdapters(adapterType);
		   T[] result = new T[adapters.Length];
		   Array.Copy(adapters, result, adapters.Length);
		   return result;
	   }
    }

    /// <summary>
    /// Indexing by name reads the host's Sites table, while indexing by position reads InnerList.
    /// </summary>
    internal class AdapterComponentCollection : ComponentCollection
    {
	   private readonly AdapterCollection host;
		
	   internal AdapterComponentCollection(AdapterCollection host)
		   :	base(new IComponent[0])
	   {
		   this.host = host;
		   if (host.Sites != null)
		   {
			   // Hashtable value order is unspecified, so positions of adapters added before the
			   // first Components access follow hash order, not insertion order.
			   foreach(ISite site in host.Sites.Values)
			   {
				   InnerList.Add(site.Component);
			   }
		   }
	   }
	   public override IComponent this[string name]
	   {
		   get
		   {
			   if(name == null || name.Length == 0)
				   return null;
			   ISite site = (ISite) host.Sites[name];
			   if(site != null)
				   return site.Component;
			   return null;
		   }
	   }

	   internal void Add(ISite site)
	   {
		   InnerList.Add(site.Component);
	   }

	   /// <summary>
	   /// A snapshot is disposed instead of InnerList itself, because disposing a sited Component
	   /// calls its container's Remove, which changes InnerList.
	   /// </summary>
	   internal void Dispose()
	   {
		   if (this.InnerList == null)
			   return;
		   int n = InnerList.Count;
		   ArrayList list = new ArrayList();
		   for(int i=0 ; i < n ; i++)
			   list.Add(this[i]);

		   foreach(IDisposable obj in list)
		   {
			   if(obj!=null)
				   obj.Dispose();
		   }

		   list.Clear();
		   InnerList.Clear();
	   }

	   internal void Remove(ISite site)
	   {
		   InnerList.Remove(site.Component);
	   }
	   /// <summary>
	   /// Same-index and out-of-range moves are ignored. For example, [a,b,c] with MoveTo(0,2)
	   /// removes a to give [b,c], then inserts it at 2 to give [b,c,a].
	   /// </summary>
	   internal  void MoveTo(int oldIndex, int newIndex)
	   {
		   if(oldIndex == newIndex)
			   return;

		   if(oldIndex < 0 || newIndex < 0 || oldIndex >= this.Count || newIndex >= Count)
			   return;

		   object val = this.InnerList[oldIndex];
		   this.InnerList.RemoveAt(oldIndex);
		   this.InnerList.Insert(newIndex, val);
	   }
    }

	public class AdapterSerializer : CodeDomSerializer
	{
	   /// <summary>
	   /// The Component serializer does the work. A CodeTypeDeclaration is pushed onto the context
	   /// during that call and popped only when statements come back.
	   /// </summary>
	   public override object Serialize(IDesignerSerializationManager mgr, object value)
	   {
		   CodeDomSerializer serializer = mgr.GetSerializer(typeof(Component), typeof(CodeDomSerializer)) as CodeDomSerializer;
		
		   object patch = new System.CodeDom.CodeTypeDeclaration();
		   mgr.Context.Push(patch);
		
		   if(serializer == null)
			   return new System.CodeDom.CodeStatementCollection();
		
		   System.CodeDom.CodeStatementCollection statements = serializer.Serialize(mgr, value) as System.CodeDom.CodeStatementCollection;
		
		   if(statements == null)
			   return null;
		   mgr.Context.Pop();
		   foreach(System.CodeDom.CodeStatement statement in statements)
		   {                    
			   // Only the first assignment whose target is a field reference is dropped. The loop
			   // breaks right after Remove, so the collection is not changed while it is still
			   // being enumerated.
			   if(statement is System.CodeDom.CodeAssignStatement &&
				   ((System.CodeDom.CodeAssignStatement) statement).Left is System.CodeDom.CodeFieldReferenceExpression)
			   {
				   statements.Remove(statement);
				   break;
			   }
		   }

		   return statements;
	   }
		
	   public override object Deserialize(IDesignerSerializationManager mgr, object value)
	   {
		   CodeDomSerializer serializer = mgr.GetSerializer(typeof(Component), typeof(CodeDomSerializer)) as CodeDomSerializer;
		
		   if(serializer != null)
			   return serializer.Deserialize(mgr, value);
		   return null;
	   }
	}

	/// <summary>
	/// Each site keeps its own key/value dictionary and reports no extender providers. All other
	/// services come from the host collection.
	/// </summary>
	internal class AdapterSite:  ISite, IServiceProvider, IDictionaryService, IExtenderListService
	{
	   private readonly AdapterCollection m_host;
	   private IComponent m_component;
	   private string m_name;
	   private readonly Hashtable m_dictionary;
		
	   internal AdapterSite(AdapterCollection host, string name)
	   {
		   m_host = host;
		   m_component = null;
		   m_name = name;
		   m_dictionary = new Hashtable();
	   }

	   object IDictionaryService.GetValue(object key)
	   {
		   object value = m_dictionary[key];
		   return value;
	   }
		
	   void IDictionaryService.SetValue(object key, object value)
	   {
		   m_dictionary[key] = value;
	   }
		
	   /// <summary>
	   /// A linear scan; when several keys hold equal values, whichever the hashtable yields first
	   /// is returned.
	   /// </summary>
	   object IDictionaryService.GetKey(object value)
	   {
		   foreach (DictionaryEntry entry in m_dictionary)
		   {
			   if (object.Equals(entry.Value, value))
				   return entry.Key;
		   }
		   return null;
	   }

	   IExtenderProvider[] IExtenderListService.GetExtenderProviders()
	   {
		   return new IExtenderProvider[0];
	   }
		
		

	   public object GetService(Type service)
	   {
		   if (service == typeof(IDictionaryService))
		   {
			   return this;
		   }
		   if (service == typeof(IExtenderListService))
		   {
			   return this;
		   }
		   // Any other request goes through the host's explicit IServiceProvider, and from there
		   // to the provider given to the collection.
		   IServiceProvider Provider = m_host;
		   return Provider.GetService(service);		
	   }

	   public IComponent Component
	   {
		   get {return m_component;}
	   }

	   public IContainer Container
	   {
		   get {return m_host.Container;}
	   }

	   public string Name
	   {
		   get {return m_name;}
		   // Only the stored name changes here; re-keying the host's Sites table happens in
		   // IContainer.Add, around this setter.
		   set
		   {
			   if(value == null)
				   throw new ArgumentException(string.Format(Resources.Culture,Resources.ArgumentUnexpectedlyNull, "Name"));
			   if(value.Equals(m_name))
				   return;
			   m_name = value;
		   }
	   }

	   public bool DesignMode
	   {
		   get {return m_host.IsDesignMode();}
	   }

	   /// <summary>
	   /// Must run before the host reads Name, because a null name is replaced here with one
	   /// generated from the component's type.
	   /// </summary>
	   internal void SetComponent(IComponent component)
	   {
		   m_component = component;
		   if (Name == null)
			   m_name = m_host.GetNewComponentName(m_component.GetType());
	   }

	   internal void SetName(string newName)
	   {
		   m_name = newName;
	   }
	}
}
