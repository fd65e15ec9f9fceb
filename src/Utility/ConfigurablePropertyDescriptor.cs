using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Agilent.TMDeveloper.ComponentModel.Data;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// A PropertyDescriptor is something that can provide us with
    /// information about a certain Property on an object of a certain Type
    /// </summary>
    public class ConfigurablePropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// the editor object
        /// </summary>
        private readonly object m_editor;

        /// <summary>
        /// a constructor, used by the System to create the ConfigurablePropertyDescriptor
        /// </summary>
        /// <param name="originalDescriptor">a Descriptor, which gets wrapped into our ConfigurablePropertyDescriptor</param>
        /// <param name="optionStringValue">the string value of the undetected option</param>
        /// <param name="isSet">the boolean value indicating whether the option is set or not</param>
        /// <param name="ownerType">the type of the class that owns this property</param>
        /// <param name="instanceType">the instance type of the object we are gettin information about</param>
        public ConfigurablePropertyDescriptor(PropertyDescriptor originalDescriptor, string optionStringValue, bool isSet, string ownerType, Type instanceType)
            : base(originalDescriptor, null)
        {
            // Describes an option that cannot be detected: a boolean flag with default false, no
            // standard values, no editor, and always fully shared. Passing null attributes to the
            // base keeps only those of the wrapped descriptor.
            OriginalDescriptor = originalDescriptor;
            OwnerType = ownerType;

            LinkedProperties = new Dictionary<Type, PropertyDescriptor>() 
            { { instanceType, originalDescriptor }  };

            DefaultValue = false;
            Value = isSet;
            IsUndetectedOption = true;
            UnDetectableOptionString = optionStringValue;
            SharingMode = UserPropertySharingMode.FullyShared;
        }

        /// <summary>
        /// a constructor, used by the System to create the ConfigurablePropertyDescriptor
        /// </summary>
        /// <param name="originalDescriptor">a Descriptor, which gets wrapped into our ConfigurablePropertyDescriptor</param>
        /// <param name="value">the value of the property</param>
        /// <param name="defaultValue">the default value of the property</param>
        /// <param name="isStandardValuesExclusive">a flag that indicates whether the standard values should be exclusively used during data assignment</param>
        /// <param name="standardValues">the collection of standard values</param>
        /// <param name="editor">the editor used to edit this propert</param>
        /// <param name="ownerType">the type of the class that owns this property</param>
        /// <param name="instanceType">the instance type of the object we are gettin information about</param>
        public ConfigurablePropertyDescriptor(PropertyDescriptor originalDescriptor, object value, object defaultValue, bool isStandardValuesExclusive, TypeConverter.StandardValuesCollection standardValues, object editor, string ownerType, Type instanceType)
            : this(originalDescriptor, value, defaultValue, isStandardValuesExclusive, standardValues, editor, ownerType, instanceType, null)
        {
        }

        /// <summary>
        /// The base constructor merges the given attributes with those of the wrapped descriptor,
        /// and the ReadOnlyAttribute lookup in IsReadOnly sees both.
        /// </summary>
        public ConfigurablePropertyDescriptor(PropertyDescriptor originalDescriptor, object value, object defaultValue, bool isStandardValuesExclusive, TypeConverter.StandardValuesCollection standardValues, object editor, string ownerType, Type instanceType, Attribute[] attributes)
            : base(originalDescriptor, attributes)
        {
            OriginalDescriptor = originalDescriptor;

            var attribute = (UserDefinedAttribute)originalDescriptor.Attributes[typeof(UserDefinedAttribute)];
            
            // Without a UserDefinedAttribute the property is fully shared, the same as with the
            // undetected-option constructor.
            if (attribute != null)
                SharingMode = attribute.SharingMode;
            else
                SharingMode = UserPropertySharingMode.FullyShared;

            // The wrapped descriptor is linked only under instanceType. Components of any other
            // runtime type need AddLink before they can be read or written.
            LinkedProperties = new Dictionary<Type, PropertyDescriptor>() { { instanceType, originalDescriptor } };
            OwnerType = ownerType;

            // If the type of Value specified is a custom ValueType (e.g. an enumeration with custom conversion),
            // it may cause unexpected behavior when loading the value for AssetResource of particular type.
            if (value == null && defaultValue != null ||
                (originalDescriptor.PropertyType.Equals(typeof(VisaAddress)) &&
                (value == null || (value as VisaAddress).ResourceName == string.Empty)) ||
                originalDescriptor.PropertyType.Equals(typeof(string)) && string.IsNullOrEmpty(value as string))
            {
                // The default is used when the value is null and a default exists, when a
                // VisaAddress is null or has an empty ResourceName, or when a string is null or
                // empty. In the last two cases Value is null if no default was given.
                Value = defaultValue;
            }
            else
            {
                Value = value;
            }
            // DefaultValue is kept even when Value came from the component, so CanResetValue can
            // compare against it.
            DefaultValue = defaultValue;
            StandardValues = standardValues;
            IsStandardValuesExclusive = isStandardValuesExclusive;
            m_editor = editor;
        }

        /// <summary>
        /// the type of the class that owns this property
        /// </summary>
        public string OwnerType { get; private set; }

        /// <summary>
        /// the attribute indicating the constraint, how wide the property is shared to the whole system
        /// </summary>
        public UserPropertySharingMode SharingMode { get; private set; }

        /// <summary>
        /// the default value of the property
        /// </summary>
        public object DefaultValue { get; private set; }
        /// <summary>
        /// Value is a snapshot taken at construction. SetValue writes through the links and never
        /// updates it, and IsValid's calibration check reads this snapshot.
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// the collection of standard values that the property can hold
        /// </summary>
        public TypeConverter.StandardValuesCollection StandardValues { get; private set; }

        /// <summary>
        /// the indicator whether the standard values should be exclusively used or not
        /// </summary>
        public bool IsStandardValuesExclusive { get; private set; }

        /// <summary>
        /// the indicater whether this property represents an undectectable option or not
        /// </summary>
        public bool IsUndetectedOption { get; private set; }

        /// <summary>
        /// the information about the validity status of the resource property
        /// </summary>
        public string ValidityStatus { get; internal set; }

        /// <summary>
        /// the string value of the undetected option
        /// </summary>
        public string UnDetectableOptionString { get; private set; }

        /// <summary>
        /// the PropertyDescriptor this object holds
        /// </summary>
        public PropertyDescriptor OriginalDescriptor { get; set; }

        /// <summary>
        /// the dictionary holding instances of types and their corresponding PropertyDescriptor
        /// </summary>
        public Dictionary<Type, PropertyDescriptor> LinkedProperties { get; private set; }

        #region abstract property overrides

        /// <summary>
        /// Retrieves the type of the property
        /// </summary>
        public override System.Type PropertyType
        {
            // Delegates to OriginalDescriptor, which is publicly settable. Replacing it changes
            // the type, component type and converter, but not LinkedProperties.
            get { return OriginalDescriptor.PropertyType; }
        }

        /// <summary>
        /// Retrieves the type of the component this PropertyDescriptor is bound to
        /// </summary>
        public override Type ComponentType
        {
            get { return OriginalDescriptor.ComponentType; }
        }

        /// <summary>
        /// Retrieves the boolean value stating whether this value is read-only or not
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                // A ReadOnlyAttribute on this descriptor decides, whether it was copied from the
                // wrapped descriptor or passed in. Only without one does the wrapped descriptor's
                // flag apply.
                if (this.Attributes[typeof(ReadOnlyAttribute)] != null)
                    return ((ReadOnlyAttribute)this.Attributes[typeof(ReadOnlyAttribute)]).IsReadOnly;
                else
                    return OriginalDescriptor.IsReadOnly;
            }
        }
        #endregion

        /// <summary>
        /// Adds an additional linked property to our lists of linked properties
        /// </summary>
        /// <param name="componentType">the type of the component the link's descirptor is bound to</param>
        /// <param name="descriptor">the descriptor of the property we want to link to</param>
        public void AddLink(System.Type componentType, PropertyDescriptor descriptor)
        {
            // Dictionary.Add throws ArgumentException for a type that is already linked, including
            // the instance type registered by the constructor.
            LinkedProperties.Add(componentType, descriptor);
        }

        /// <summary>
        /// Retrieves the type converter for this property
        /// </summary>
        public override System.ComponentModel.TypeConverter Converter
        {
            get { return OriginalDescriptor.Converter; }
        }

        /// <summary>
        /// Retrieves an editor of the given type
        /// </summary>
        /// <param name="type">the type we want to get an editor for</param>
        /// <returns>an editor for the given type</returns>
        public override object GetEditor(Type type)
        {
            // The same editor, possibly null, is returned for whatever editor base type is asked
            // for.
            return this.m_editor;
        }

        /// <summary>
        /// Returns whether resetting the component changes the value
        /// </summary>
        /// <param name="component">the component of which we want to check</param>
        /// <returns>true if resetting the component changes its value</returns>
        public override bool CanResetValue(object component)
        {
            // A null default or a read-only property is never resettable. Equality uses the
            // default value's own Equals.
            return DefaultValue != null && !DefaultValue.Equals(GetValue(component)) && !IsReadOnly;
        }

        /// <summary>
        /// Returns the value of some component
        /// </summary>
        /// <param name="component">the component we are looking at</param>
        /// <returns>the value of the component</returns>
        public override object GetValue(object component)
        {
            object invokee = GetInvokee(component);
            if (invokee != null)
            {
                // Links are keyed by the exact runtime type, so an unlinked component type throws
                // KeyNotFoundException instead of returning null.
                var link = LinkedProperties[component.GetType()];
                // A link declared on ManufacturerInformation or CalibrationStatus is read from
                // that member of an AssetDescriptor. Any other unrelated component type yields
                // null.
                if (link.ComponentType.Equals(component.GetType()) || component.GetType().IsSubclassOf(link.ComponentType))
                    return link.GetValue(invokee);
                else if ((link.ComponentType == typeof(ManufacturerInformation)) && (component is AssetDescriptor))
                    return link.GetValue((component as AssetDescriptor).ManufacturerInformation);
                else if ((link.ComponentType == typeof(CalibrationStatus)) && (component is AssetDescriptor))
                    return link.GetValue((component as AssetDescriptor).CalibrationStatus);
            }
            return null;
        }

        /// <summary>
        /// Resets the value of the given component to the default value
        /// </summary>
        /// <param name="component">the component we are looking at</param>
        public override void ResetValue(object component)
        {
            // This goes through SetValue, so the link is chosen by the component's runtime type.
            object invokee = GetInvokee(component);
            if (invokee != null)
                SetValue(component, DefaultValue);
        }

        /// <summary>
        /// Sets the value of the given component to the given value
        /// </summary>
        /// <param name="component">the component we are looking at</param>
        /// <param name="value">the value we want to set</param>
        public override void SetValue(object component, object value)
        {
            SetValue(component, value, component.GetType());
        }

        /// <summary>
        /// Sets the value of the given component to the given value using the type in analysisType
        /// </summary>
        /// <param name="component">the component we are looking at</param>
        /// <param name="value">the value we want to set</param>
        /// <param name="analysisType">the analysis type to use to find LinkedProperties</param>
        public void SetValue(object component, object value, Type analysisType)
        {
            object invokee = GetInvokee(component);
            
            if (invokee != null)
            {
                // analysisType chooses the link and is passed unchanged to a nested
                // ConfigurablePropertyDescriptor, so every level needs a link keyed by it. A
                // missing key throws, while a null entry makes the call do nothing.
                var link = LinkedProperties[analysisType];
                
                if (link is ConfigurablePropertyDescriptor)
                {
                    (link as ConfigurablePropertyDescriptor).SetValue(invokee, value, analysisType);
                }
                else if (link != null)
                {
                    link.SetValue(invokee, value);
                }
            }
        }

        /// <summary>
        /// Returns whether the value needs to be serialized in the given current state of the component
        /// </summary>
        /// <param name="component">the component we are looking at</param>
        /// <returns>true if the value needs to be serialized in the given current state of the component</returns>
        public override bool ShouldSerializeValue(object component)
        {
            object invokee = GetInvokee(component);
            // Without an invokee there is nothing to serialize.
            return (invokee != null) && (LinkedProperties[component.GetType()].ShouldSerializeValue(invokee));
        }       
        
        /// <summary>
        /// Returns the object component holds
        /// </summary>
        /// <param name="component">the component we are looking at</param>
        /// <returns>the object component holds</returns>
        protected virtual object GetInvokee(object component)
        {
            // Subclasses can redirect to another object. A null result makes GetValue return null
            // and turns writes, resets and handler registration into no-ops.
            return component;
        }

        /// <summary>
        /// Adds the given EventHandler to the component
        /// </summary>
        /// <param name="component">the component we are looking at</param>
        /// <param name="handler">the EventHandler we want to attach</param>
        public override void AddValueChanged(object component, EventHandler handler)
        {
            object invokee = GetInvokee(component);
            
            // Handlers are attached through the link for the component's runtime type.
            // RemoveValueChanged needs a component of the same type to reach the same link.
            if (invokee != null)
                LinkedProperties[component.GetType()].AddValueChanged(invokee, handler);
        }

        /// <summary>
        /// Removes the given EventHandler from the component
        /// </summary>
        /// <param name="component">the component we are looking at</param>
        /// <param name="handler">the EventHandler we want to revoke</param>
        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            object invokee = GetInvokee(component);

            if (invokee != null)
                LinkedProperties[component.GetType()].RemoveValueChanged(invokee, handler);
        }

        /// <summary>
        /// Determines if the value of the resource property is valid
        /// </summary>        
        /// <param name="invokee">the invokee</param>
        /// <param name="errorMessage">exception is thrown in here</param>
        /// <returns>true if the value is valid</returns>
        public virtual bool IsValid(object invokee, out string errorMessage)
        {
            // if the property type is a subclass of CalibrationData and the value is expired, return false
            if (PropertyType.IsSubclassOf(typeof(CalibrationData)) && Value != null && (Value as CalibrationData).Expiration < DateTime.Now)
            {
                // Expiry compares the construction-time Value with local time. It runs before the
                // link lookup, so it fails even for types with no link.
                errorMessage = "ExpiredCalibration";
                return false;
            }

            errorMessage = string.Empty;
            
            // if not linked, return true
            if (!LinkedProperties.ContainsKey(invokee.GetType()))
                return true;

            // Only one check is used, in this priority: a per-property method, then exclusive
            // standard values, then a general IsValid method.
            var link = LinkedProperties[invokee.GetType()];

            // Looks for a non-public instance method named "Is" + property name + "Valid", for
            // example IsRangeValid for a property Range, taking one out Exception. Reflection
            // writes the out value back into args[0].
            var getMethod = invokee.GetType().GetMethod("Is" + link.Name + "Valid", BindingFlags.NonPublic | BindingFlags.Instance);

            // Several non-public overloads named IsValid make GetMethod throw
            // AmbiguousMatchException, which the factory below records as a failed check.
            var customMethod = invokee.GetType().GetMethod("IsValid", BindingFlags.NonPublic | BindingFlags.Instance);

            // With neither method and no exclusive values, any value is valid.
            if (customMethod == null && getMethod == null && !IsStandardValuesExclusive)
                return true;

            if (getMethod != null)
            {
                object[] args = new object[] { null };
                try
                {
                    // A non-bool return makes the cast throw, which is caught below like any other
                    // failure.
                    bool isValid = (bool)getMethod.Invoke(invokee, args);
                    if (isValid)
                        errorMessage = string.Empty;
                    else
                    {
                        var err = args[0] as Exception;
                        if (err != null)
                            errorMessage = err.Message;
                        else
                            errorMessage = string.Empty;
                    }

                    return isValid;
                }
                catch (TargetInvocationException exc)
                {
                    // TargetInvocationException wraps whatever the invoked method threw, so the
                    // inner message is the meaningful one.
                    errorMessage = exc.InnerException != null ?
                        exc.InnerException.Message : "Unkown Error";
                    return false;
                }
                catch (Exception exc)
                {
                    errorMessage = exc.Message;
                    return false;
                }
            }
            else if (IsStandardValuesExclusive)
            {
                object[] standardValues = new object[StandardValues.Count];

                StandardValues.CopyTo(standardValues, 0);

                // The message is set before the test and stays even when the value is found. The
                // factory below discards it in that case.
                errorMessage = string.Format("Error on setting value on Property {0} in {1}", link.Name, link.ComponentType);

                // Membership uses each standard value's Equals against the current value read
                // through the link.
                return standardValues.Contains(GetValue(invokee));
            }
            else if (customMethod != null) 
            {
                // The property name comes first so one method can validate several properties.
                // args[1] receives the out Exception.
                object[] args = new object[] { link.Name, null };
                bool isValid = false;
                try
                {
                    isValid = (bool)customMethod.Invoke(invokee, args);
                    if (isValid)
                        errorMessage = string.Empty;
                    else
                    {
                        var err = args[1] as Exception;
                        if (err != null)
                            errorMessage = err.Message;
                        else
                            errorMessage = string.Empty;
                    }

                    return isValid;
                }
                catch (TargetInvocationException exc)
                {
                    errorMessage = exc.InnerException != null ?
                        exc.InnerException.Message : "Unkown Error";
                    return false;
                }
                catch (Exception exc)
                {
                    errorMessage = exc.Message;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Creates a ConfigurablePropertyDescriptor based on a generic PropertyDescriptor with information taken from literal attributes as well as
        /// from an IUserDefinedTypeDescriptor if supplied
        /// </summary>
        /// <param name="resource">the resource containing the resource property identifier</param>
        /// <param name="pD">the wrapped PropertyDescriptor</param>
        /// <param name="instance">the object wrapped by the PropertyDescriptor</param>
        /// <param name="rootComponent">the root object containing all user-defined sub-components</param>
        /// <param name="propertyInstance">the actual instance that the property refers to</param>
        /// <param name="ownerType">the type of the class that owns this property</param>
        /// <returns>an instance of ConfigurablePropertyDescriptor</returns>        
        public static ConfigurablePropertyDescriptor CreateResourcePropertyDescriptor(ResourceDescriptor resource, PropertyDescriptor pD, object instance, object rootComponent, object propertyInstance, string ownerType)
        {
            // Links the descriptor under the runtime type of instance.
            return CreateResourcePropertyDescriptor(resource, pD, instance, rootComponent, propertyInstance, ownerType, instance.GetType());
        }
        /// <summary>
        /// Creates a ConfigurablePropertyDescriptor based on a generic PropertyDescriptor with information taken from literal attributes as well as
        /// from an IUserDefinedTypeDescriptor if supplied
        /// </summary>
        /// <param name="resource">the resource containing the resource property identifier</param>
        /// <param name="pD">the wrapped PropertyDescriptor</param>
        /// <param name="instance">the object wrapped by the PropertyDescriptor</param>
        /// <param name="rootComponent">the root object containing all user-defined sub-components</param>
        /// <param name="propertyInstance">the actual instance that the property refers to</param>
        /// <param name="ownerType">the type of the class that owns this property</param>
        /// <param name="instanceType">the instance type information to use to find LinkedProperties</param>
        /// <returns>an instance of ConfigurablePropertyDescriptor</returns>        
        public static ConfigurablePropertyDescriptor CreateResourcePropertyDescriptor(ResourceDescriptor resource, PropertyDescriptor pD, object instance, object rootComponent, object propertyInstance, string ownerType, Type instanceType)
        {
            TypeConverter.StandardValuesCollection standardValues = null;
            
            // an indicator whether answers are exclusive or can be non-exclusive
            bool isExclusive = false;
            object defaultValue = null;
            object editor = null;
            
            // indicators whether we have been overridden or not
            bool overrideDefault = false;
            bool overrideValues = false;
            bool overrideEditor = false;
            
            var resourceProperty = instance as IUserDefinedTypeDescriptor;
            var resourceTypeDescriptor = rootComponent as ICustomResourceDescriptor;

            // Overrides from the root component take priority. Each Get...Override reports whether
            // it supplied a value, and only items without an override are filled in below.
            if (resourceTypeDescriptor != null)
            {
                // The identifier combines the resource's acquisition name, the property name and
                // the owner type.
                var identifier = new ResourcePropertyIdentifier(resource.AcquisitionName, pD.Name, ownerType);

                overrideDefault = resourceTypeDescriptor.GetPropertyDefaultValueOverride(identifier, out defaultValue);
                overrideValues = resourceTypeDescriptor.GetPropertyStandardValuesOverride(identifier, out standardValues, out isExclusive);
                overrideEditor = resourceTypeDescriptor.GetPropertyEditorOverride(identifier, out editor);
            }
            
            // this information taken from the property itself overrides defaults, but overridden properties are a priority
            if (resourceProperty != null)
            {
                // exit if the property not displayed
                if (!resourceProperty.GetRuntimeBrowsable(pD))
                    return null;

                // This is reached only for properties that are browsable at runtime; otherwise
                // null was returned above, so callers must expect null. isExclusive comes from the
                // same call as the values, so an override keeps both together.
                if (!overrideValues)
                    standardValues = resourceProperty.GetStandardValues(pD, out isExclusive);

                if (!overrideDefault)
                    defaultValue = resourceProperty.GetDefaultValue(pD);

                if (!overrideEditor)
                    editor = resourceProperty.GetTypeEditor(pD);
            }
            else
            {
                if (!overrideValues)
                {
                    // A ValuesAttribute takes precedence over the type converter's standard
                    // values.
                    var valuesAttr = ((ValuesAttribute)pD.Attributes[typeof(ValuesAttribute)]);
                    if (valuesAttr != null)
                    {
                        standardValues = new TypeConverter.StandardValuesCollection(valuesAttr.Values);
                        isExclusive = valuesAttr.IsExclusive;
                    }
                    else
                    {
                        standardValues = new TypeConverter.StandardValuesCollection(pD.Converter.GetStandardValues());
                        isExclusive = pD.Converter.GetStandardValuesExclusive();
                    }
                }

                if (!overrideDefault)
                {
                    var defaultValuePrime = ((DefaultValueAttribute)pD.Attributes[typeof(DefaultValueAttribute)]);
                    // Without a DefaultValueAttribute the default is null, which makes
                    // CanResetValue always false.
                    defaultValue = defaultValuePrime != null ? defaultValuePrime.Value : null;
                }

                if (!overrideEditor)
                    editor = pD.GetEditor(typeof(System.Drawing.Design.UITypeEditor));
            }
            // The value is read from propertyInstance, while validation below runs against
            // instance and the link is keyed by instanceType.
            var newProperty = new ConfigurablePropertyDescriptor(pD, pD.GetValue(propertyInstance), defaultValue, isExclusive, standardValues, editor, ownerType, instanceType);
            
            // check the validity of the resource
            string validityErrorMessage = string.Empty;
            bool validityStatus;
            
            // Any exception from validation, such as an AmbiguousMatchException from the
            // reflection lookup, becomes a failed status with its message instead of escaping.
            try
            {
                validityStatus = newProperty.IsValid(instance, out validityErrorMessage);
            }
            catch (Exception exc)
            {
                validityStatus = false;
                validityErrorMessage = exc.Message;
            }

            // An empty ValidityStatus means valid, and any message IsValid left on success is
            // dropped here.
            if (validityStatus)
                newProperty.ValidityStatus = string.Empty;
            else
                newProperty.ValidityStatus = validityErrorMessage;

            return newProperty;
        }
    }
}
