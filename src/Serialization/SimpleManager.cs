using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
  /// <summary>
  /// Default component serialization service
  /// </summary>
  public class SimpleManager : IDesignerSerializationManager
  {
    /// <summary>
    /// Each manager owns its own context stack.
    /// </summary>
    private readonly ContextStack context = new ContextStack();

    /// <summary>
    /// Constructor
    /// </summary>
    public SimpleManager()
    {
      if (ResolveName != null)
      {
        ResolveName(null, null);
      }
      if (SerializationComplete != null)
      {
        SerializationComplete(null, null);
      }
    }

    /// <summary>
    /// Report a serialization error
    /// </summary>
    /// <param name="errorInformation"></param>
    public virtual void ReportError(object errorInformation)
    {
    }

    /// <summary>
    /// Remove a serialization provider
    /// </summary>
    /// <param name="provider"></param>
    public void RemoveSerializationProvider(IDesignerSerializationProvider provider)
    {
    }

    /// <summary>
    /// Raised when a name cannot be resolved
    /// </summary>
    public event ResolveNameEventHandler ResolveName;

    #region IDesignerSerializationManager Members
    /// <summary>
    /// Raised when serialization is complete
    /// </summary>
    public event EventHandler SerializationComplete;

    /// <summary>
    /// Add a serialization provider
    /// </summary>
    /// <param name="provider"></param>
    public void AddSerializationProvider(IDesignerSerializationProvider provider)
    {
    }

    /// <summary>
    /// Get the name of an object
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public virtual string GetName(object value)
    {
      // This manager keeps no names, so every object is unnamed unless a subclass overrides this.
      return null;
    }

    /// <summary>
    /// Context stack of this serialization manager
    /// </summary>
    public ContextStack Context
    {
      get { return context; }
    }

    /// <summary>
    /// Set the name of an object
    /// </summary>
    /// <param name="instance"></param>
    /// <param name="name"></param>
    public virtual void SetName(object instance,string name)
    {
    }


    /// <summary>
    /// Get a serializer for an object type
    /// </summary>
    /// <param name="objectType"></param>
    /// <param name="serializerType"></param>
    /// <returns></returns>
    public virtual object GetSerializer(Type objectType, Type serializerType)
    {
      return XmlDomSerializer.GetSerializer(objectType, serializerType);

    }

    /// <summary>
    /// Create an instance of an object of the specified type
    /// </summary>
    /// <param name="type"></param>
    /// <param name="arguments"></param>
    /// <param name="name"></param>
    /// <param name="addToContainer"></param>
    /// <returns></returns>
    public virtual object CreateInstance(Type type, ICollection arguments, string name, 
        bool addToContainer)
    {
        object[] objArray;
        if (arguments == null)
        {
            // Null arguments select the parameterless constructor.
            objArray = new object[0];
        }
        else
        {
            objArray = new object[arguments.Count];
            // Elements are copied in the collection's enumeration order, which must match the
            // constructor's parameter order.
            arguments.CopyTo(objArray, 0);
        }
        // The name and addToContainer arguments are ignored, so the instance is neither named nor
        // added to any container.
        return Activator.CreateInstance(type, objArray);
    }
    /// <summary>
    /// Properties of this serialization maanager
    /// </summary>
    public PropertyDescriptorCollection Properties
    {
        // A new empty collection on each call.
        get{return new PropertyDescriptorCollection( new PropertyDescriptor[0]);}
    }

    /// <summary>
    /// Get a service of a certain type
    /// </summary>
    /// <param name="serviceType"></param>
    /// <returns></returns>
    public virtual object GetService(Type serviceType)
    {
      // No services are provided, so every lookup returns null.
      return null;
    }
    /// <summary>
    /// Get an instance by name
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public virtual object GetInstance(string name)
    {
        return null;
    }

    /// <summary>
    /// Get the type of an object given its name
    /// </summary>
    /// <param name="typeName"></param>
    /// <returns></returns>
    public virtual Type GetType(string typeName)
    {
        // Without an assembly-qualified name, only the calling assembly and mscorlib are searched.
        // An unknown name returns null.
        return Type.GetType(typeName);
    }
    #endregion
  }
}
