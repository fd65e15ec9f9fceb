using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using Agilent.TMDeveloper.ComponentModel.Data;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Provides resource analysis mechanisms for UUT types.
    /// </summary>
    public class ResourceAnalyzer
    {
		/// <summary>
		/// Identifier for the UUT resource, which is used to call GetResources().
		/// </summary>
		public static string UutAcquisitionIdentifier = "UUT";

		/// <summary>
		/// All members are static, so no instance is ever created.
		/// </summary>
		private ResourceAnalyzer()
		{
		}

		/// <summary>
		/// Analyzes a UUT.
		/// </summary>
		/// <param name="locator">Locator of the UUT.</param>
		/// <param name="componentType">UUT ComponentType.</param>
		/// <returns>Analyzed resource descriptor.</returns>
		public static ResourceDescriptor AnalyzeUut(string locator, Type componentType)
		{
			// These defaults apply when the type lacks the attributes: an Asset kind with an empty
			// acquisition name, and an empty compatible-equipment list. Inherited attributes are
			// included.
			ResourceAttribute resAttr = new ResourceAttribute(ResourceKind.Asset, string.Empty);
			CompatibleEquipmentAttribute compAttr = new CompatibleEquipmentAttribute(new string[] { });

			object[] attributes = componentType.GetCustomAttributes(true);
			foreach (Attribute attribute in attributes)
			{
				if (attribute is ResourceAttribute)
					resAttr = (ResourceAttribute)attribute;
				else if (attribute is CompatibleEquipmentAttribute)
					compAttr = (CompatibleEquipmentAttribute)attribute;
			}

			// Object is used when no asset descriptor type is given.
			Type requirementType = compAttr.AssetDescriptorType ?? typeof(object);

			ResourceDescriptor desc = new ResourceDescriptor(
				locator,
				UutAcquisitionIdentifier,
				resAttr.AcquisitionName, resAttr.ResourceKind, "Supported UUT models",
				resAttr.Optional, resAttr.EnabledExpression,
				requirementType, compAttr.CompatibleEquipment,
				true, null);
			// Only expression-style compatibility replaces the list with a compiled expression.
			if (compAttr.IsExpression)
				desc.Expression = new ResourceExpression(compAttr.Expression, compAttr.AssetDescriptorType);

			return desc;
		}

		/// <summary>
		/// Gets the definer type of a property
		/// </summary>		
		/// <param name="pD">The property descriptor of the property</param>
		/// <param name="currentType">The current object type - this will be returned if its is determined that the current type also defines the property, or the definer type cannot be determined. </param>
		private static string GetTypeDefiningProperty(PropertyDescriptor pD, Type currentType)
		{
			// Any descriptor type exposing an OwnerType property short-circuits the lookup, and
			// that value must be a string. Without it, the walk below returns the most-derived
			// type that declares a public instance property with the same name and type and no
			// index parameters.
			PropertyInfo p = pD.GetType().GetProperty("OwnerType"); //if available simply used the OwnerType
			if (p != null) return (string)p.GetValue(pD, null);

			//otherwise attest whether the current type define the property - if so return it as the definer type
			Type t = currentType;
			// The walk stops at Object. If no type in the chain declares the property, the current
			// type is returned.
			while (t != null && t != typeof(Object))
			{
				PropertyInfo pI = t.GetProperty(pD.Name, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance, null, pD.PropertyType, new Type[0],
					 null);
				if (pI != null)
				{
					return t.AssemblyQualifiedName; // currentType IS Definer Type;
				}
				t = t.BaseType;
			}
			// Else just set it to simply the current component type
			return currentType.AssemblyQualifiedName;
		}

		private static string GetName(ResourceDescriptor resource, Type resourceRequestType)
		{
			// Names are plain concatenations. For example, acquisition "Scope1" with type
			// "DsoAsset" gives "Scope1DsoAsset". Every method here uses this name to reach the
			// same per-resource component, so all callers must build it the same way.
			return resource.AcquisitionName + resourceRequestType.Name;
		}

		/// <summary>
		/// Gets the set of configurable properties for a particular resource.
		/// </summary>
		/// <returns>A property descriptor collection in which each member is an instance of ConfigurablePropertyDescriptor</returns>
		public static PropertyDescriptorCollection GetResourceProperties(ResourceDescriptor resource, object rootComponent)
		{
			List<ConfigurablePropertyDescriptor> configurableProperties = new List<ConfigurablePropertyDescriptor>();

			foreach (Type resourceRequestType in resource.AllRequestedTypes)
			{
				var service = TmDefaultServiceProvider.GetService<IDriverAnalysisService>(rootComponent);
				if (service.IsDriverTypeSupported(rootComponent, resourceRequestType))
				{
					configurableProperties.AddRange(service.GetConfigurableProperties(rootComponent, resource, resourceRequestType));
				}
				else
				{
					// In the fallback path, abstract and interface types contribute no properties.
					if (resourceRequestType.IsAbstract || resourceRequestType.IsInterface)
						continue;
					// Any exception here abandons the rest of this requested type's properties,
					// while descriptors already added stay in the list. The exception is only
					// traced, and only at Info2, so a type can quietly contribute fewer properties
					// than it declares.
					try
					{
						//this is backup just in case. It is only for assets. sessions (meaning the driver isntance type) should always be detected by the driver analysis service.

						IComponentService componentService = TmDefaultServiceProvider.GetService<IComponentService>(rootComponent);
						IResourceAnalysisContainer container = rootComponent as IResourceAnalysisContainer;
						if (container == null)
							throw new InvalidOperationException("Cannot perform ResourceAnalysis on component not implementing IResourceAnalysisContainer");
						object comp =
							componentService.GetComponent(rootComponent, resourceRequestType, container.ResourceAnalysisContainer(), GetName(resource, resourceRequestType), false);

						// Null sub-objects are replaced with fresh instances before properties are
						// enumerated. Their values are passed below as the owning instance for
						// expanded properties, so they must not be null.
						AssetDescriptor asset = comp as AssetDescriptor;
						if (asset != null)
						{
							if (asset.ManufacturerInformation == null)
								asset.ManufacturerInformation = new ManufacturerInformation();
							if (asset.CalibrationStatus == null)
								asset.CalibrationStatus = new CalibrationStatus();
							if (asset.EnvironmentalConditions == null)
								asset.EnvironmentalConditions = new EnvironmentalConditions();
							if (asset.TrackingInformation == null)
								asset.TrackingInformation = new EquipmentTrackingInformation();
						}

						// Only properties marked UserDefinedAttribute(true) are enumerated.
						foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(comp, new Attribute[] { new UserDefinedAttribute(true) }))
						{
							string propertyOwnerType = GetTypeDefiningProperty(p, comp.GetType());
							// A property with the same name and the same defining type as an
							// existing descriptor is linked to it rather than duplicated. This
							// lets one descriptor drive several requested types. Descriptors are
							// created by the first type that exposes a property, and later types
							// only add links.
							ConfigurablePropertyDescriptor configurableProperty =
								configurableProperties.FirstOrDefault(prop => prop.Name == p.Name && prop.OwnerType == propertyOwnerType);

							if (configurableProperty != null)
							{
								configurableProperty.AddLink(resourceRequestType, p);
							}
							else
							{
								// A custom root can declare links between properties that have
								// different names or owners. If any linked identifier matches an
								// existing descriptor, this property joins that descriptor and no
								// new one is created.
								ICustomResourceDescriptor customResourceRootComponent = rootComponent as ICustomResourceDescriptor;
								if (customResourceRootComponent != null)
								{
									List<ResourcePropertyIdentifier> linkedProperties =
										customResourceRootComponent.GetLinkedProperties(new ResourcePropertyIdentifier(resource.AcquisitionName, p.Name, propertyOwnerType));
									if (linkedProperties != null)
									{
										ConfigurablePropertyDescriptor linkedConfigurableProperty = configurableProperties.FirstOrDefault(prop =>
											linkedProperties.Contains(new ResourcePropertyIdentifier(resource.AcquisitionName, prop.Name, prop.OwnerType)));
										if (linkedConfigurableProperty != null)
										{
											linkedConfigurableProperty.AddLink(resourceRequestType, p);
											continue; //move on to next user defined property
										}
									}
								}

								Attribute userDefinedAttribute = TmExtensions.Attributes(p)[typeof(UserDefinedAttribute)];
								if (userDefinedAttribute != null)
								{
									// ManufacturerInformation is flattened into its own
									// properties, except OptionList, and each uses the
									// ManufacturerInformation value as its instance.
									// CalibrationStatus below is flattened without exclusions.
									if (p.PropertyType.Equals(typeof(ManufacturerInformation)))
									{
										foreach (PropertyDescriptor informationAttributeProperty in
											TypeDescriptor.GetProperties(typeof(ManufacturerInformation)))
										{
											if (informationAttributeProperty.Name != "OptionList")
											{
												ConfigurablePropertyDescriptor configurableDescriptor =
													ConfigurablePropertyDescriptor.CreateResourcePropertyDescriptor(resource, informationAttributeProperty, comp,
													rootComponent, p.GetValue(comp), propertyOwnerType);
												if (configurableDescriptor != null)
													configurableProperties.Add(configurableDescriptor);
											}
										}
									}
									else if (p.PropertyType.Equals(typeof(CalibrationStatus)))
									{
										foreach (PropertyDescriptor calibrationStatusProperty in TypeDescriptor.GetProperties(typeof(CalibrationStatus)))
										{
											ConfigurablePropertyDescriptor configurableDescriptor =
												ConfigurablePropertyDescriptor.CreateResourcePropertyDescriptor(resource, calibrationStatusProperty, comp, rootComponent,
												p.GetValue(comp), propertyOwnerType);
											if (configurableDescriptor != null)
												configurableProperties.Add(configurableDescriptor);
										}
									}
									else
									{
										// All other user-defined properties use the component
										// itself as their instance.
										ConfigurablePropertyDescriptor configurableDescriptor = ConfigurablePropertyDescriptor.CreateResourcePropertyDescriptor(resource, p, comp,
											rootComponent, comp, propertyOwnerType);
										if (configurableDescriptor != null)
											configurableProperties.Add(configurableDescriptor);
									}
								}
							}
						}

						AssetDescriptor a = comp as AssetDescriptor;
						if (a != null)
						{
							// Each undetectable option property must carry
							// UserDefinedOptionAttribute and hold a bool, because both casts below
							// depend on it. If a cast fails, the catch below ends analysis of this
							// requested type.
							foreach (PropertyDescriptor p in AssetDescriptor.GetUndetectableOptionProperties(a))
							{
								string owner = GetTypeDefiningProperty(p, comp.GetType());
								configurableProperties.Add(new ConfigurablePropertyDescriptor(p,
									((UserDefinedOptionAttribute)TmExtensions.Attributes(p)[typeof(UserDefinedOptionAttribute)]).OptionDisplayString, (bool)p.GetValue(comp), owner,
									resourceRequestType));
							}
						}
					}
					catch
					{
						//eat the exception
						if (TmTraceSwitch.DataSwitch.TraceInfo2)
							Trace.WriteLine(new TmTraceEntry(rootComponent, TmTraceSwitch.DataSwitch, TmTraceLevel.Info2,
								"Exception thrown during Resource Property Analysis"));
					}
				}
			}

			// Descriptors follow the order of AllRequestedTypes, then the order in which
			// properties were enumerated.
			return new PropertyDescriptorCollection(configurableProperties.ToArray());
		}

        /// <summary>
        /// Sets the value of a particular ConfigurablePropertyDescriptor.
        /// </summary>
        public static void SetValue(object component, ResourceDescriptor resource, ConfigurablePropertyDescriptor propertyDescriptor, object value)
        {
            // If both the new and the current value are null, nothing is written. A null current
            // value with a non-null new value falls through, because Equals is only called on a
            // non-null current value.
            if (value == null && propertyDescriptor.Value == null) return;
            if (propertyDescriptor.Value != null && propertyDescriptor.Value.Equals(value)) return;

			var service = TmDefaultServiceProvider.GetService<IDriverAnalysisService>(component);
			IComponentService cmpService = TmDefaultServiceProvider.GetService<IComponentService>(component);
            foreach (var propertyInformation in propertyDescriptor.LinkedProperties)
            {
				if (service.IsDriverTypeSupported(component, propertyInformation.Key))
				{
					service.SetValue(component, resource, propertyInformation.Key, propertyDescriptor, value);
				}
				else
				{
					IResourceAnalysisContainer container = component as IResourceAnalysisContainer;
					if (container == null)
						throw new InvalidOperationException("Cannot perform ResourceAnalysis on component not implementing IResourceAnalysisContainer");
					object comp = cmpService.GetComponent(component, propertyInformation.Key, container.ResourceAnalysisContainer(),
						GetName(resource, propertyInformation.Key), false);
					object oldvalue = propertyDescriptor.GetValue(comp);

					// A linked property is skipped only when it is non-null, still equals the
					// default, and differs from the descriptor's current value. A null value, a
					// value already changed from the default, or a value matching the descriptor's
					// current value is always overwritten.
					if (oldvalue == null || !oldvalue.Equals(propertyDescriptor.DefaultValue) || oldvalue.Equals(propertyDescriptor.Value))
					{
						// The Icon property is never pushed to linked non-driver components. The
						// continue moves on to the next linked property.
						if (propertyDescriptor.Name.Equals("Icon"))
							continue;
						// CalibrationData is stamped with a subject ID and an expiration taken
						// from the linked asset before it is assigned. The stamping changes the
						// caller's object even when the type check below prevents the assignment.
						CalibrationData measData = value as CalibrationData;
						if (measData != null)
						{
							AssetDescriptor assetDesc = comp as AssetDescriptor;
							if (assetDesc != null)
							{
                                ICalibrationDataService calibrationDataService = TmDefaultServiceProvider.GetService<ICalibrationDataService>(component);
                                measData.SubjectOfCalibration = calibrationDataService.GenerateSubjectOfCalibrationId(component, assetDesc);

								// DateTime.MinValue is used as the expiration when the asset has
								// no calibration status.
								measData.Expiration = assetDesc.CalibrationStatus != null ? assetDesc.CalibrationStatus.Expiration : DateTime.MinValue;
							}
							// The value is assigned only when its runtime type is exactly the
							// descriptor's property type. A subclass of the property type is
							// stamped but not written.
							if (measData.GetType().Equals(propertyDescriptor.PropertyType))
							{
								propertyInformation.Value.SetValue(comp, value);
							}
						}
						else
						{
							propertyInformation.Value.SetValue(comp, value);
						}
					}
				}
            }
        }

        /// <summary>
        /// Clears away the properties of a particular resource.
        /// </summary>
        public static void ClearProperties(object component, ResourceDescriptor resource)
        {
			var service = TmDefaultServiceProvider.GetService<IDriverAnalysisService>(component);
			IComponentService cmpService = (IComponentService)TmDefaultServiceProvider.GetService(component, typeof(IComponentService));
            foreach (Type resourceRequestType in resource.AllRequestedTypes)
            {
				if (service.IsDriverTypeSupported(component, resourceRequestType))
				{
					service.ClearProperties(component, resource, resourceRequestType);
				}
				else
				{
					// Non-driver components are cleared under the same generated name used to
					// create them.
					cmpService.ClearComponent(component, resourceRequestType, null, GetName(resource, resourceRequestType));
				}
            }
        }

        /// <summary>
        /// Sets the options on an instrument.
        /// </summary>
        public static void SetOptions(object component, ResourceDescriptor resource, Options options)
        {
            IComponentService cmpService = (IComponentService)TmDefaultServiceProvider.GetService(component, typeof(IComponentService));
			var service = TmDefaultServiceProvider.GetService<IDriverAnalysisService>(component);
			
            foreach (Type resourceRequestType in resource.AllRequestedTypes)
            {
                IResourceAnalysisContainer container = component as IResourceAnalysisContainer;
                if (container == null)
                    throw new InvalidOperationException("Cannot perform ResourceAnalysis on component not implementing IResourceAnalysisContainer");
                object comp = cmpService.GetComponent(component, resourceRequestType, container.ResourceAnalysisContainer(), GetName(resource, resourceRequestType), false);
                // GetComponent is called for every requested type, including driver-supported
                // ones. Only asset components receive the options, and SetOptions returns a new
                // ManufacturerInformation that is stored back before initialization completes.
                if(comp is AssetDescriptor)
                {
                    (comp as AssetDescriptor).ManufacturerInformation = (comp as AssetDescriptor).ManufacturerInformation.SetOptions(options);
                    (comp as AssetDescriptor).OnInitializationComplete();
                }
            }
        }

        /// <summary>
        /// Sets the standard properties (read only) for an analyzed asset resource.
        /// </summary>
        public static void SetStandardProperties(object component, ResourceDescriptor resource, ManufacturerInformation manufacturerInformation, CalibrationStatus calibrationStatus, EnvironmentalConditions environmentalConditions, EquipmentTrackingInformation trackingInformation, string ioAddress)
        {
            IComponentService cmpService = (IComponentService)TmDefaultServiceProvider.GetService(component, typeof(IComponentService));
			var service = TmDefaultServiceProvider.GetService<IDriverAnalysisService>(component);

            foreach (Type resourceRequestType in resource.AllRequestedTypes)
            {
                if (service.IsDriverTypeSupported(component, resourceRequestType))
                {
					// For driver-supported types, only the VISA resource name is set, and only
					// when ioAddress is non-null. The other standard-property arguments are not
					// used for those types.
					var configurableProperty = service.GetConfigurableProperties(component, resource, resourceRequestType)
						.FirstOrDefault(prop => prop.Name == DriverSessionConfiguration.VisaResourceNamePropertyName);
					if (configurableProperty != null && ioAddress != null)
					{
						service.SetValue(component, resource, resourceRequestType, configurableProperty, ioAddress);
					}
                }
                else
                {
                    IResourceAnalysisContainer container = component as IResourceAnalysisContainer;
                    if (container == null)
                        throw new InvalidOperationException("Cannot perform ResourceAnalysis on component not implementing IResourceAnalysisContainer");
                    object comp = cmpService.GetComponent(component, resourceRequestType, container.ResourceAnalysisContainer(), GetName(resource, resourceRequestType), false);
                    var asset = comp as AssetDescriptor;
                    if (asset != null)
                    {
                        // All properties are assigned first, then UpdateProperties and
                        // OnInitializationComplete run in that order, so initialization sees the
                        // complete set.
                        asset.AssetName = resource.AcquisitionName;
                        asset.ManufacturerInformation = manufacturerInformation;
                        asset.CalibrationStatus = calibrationStatus;
                        asset.EnvironmentalConditions = environmentalConditions;
                        asset.TrackingInformation = trackingInformation;
                        asset.UpdateProperties();
                        asset.OnInitializationComplete();
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether a specified resource has a supported asset bound to it.
        /// </summary>
        public static bool IsSatisfied(object component, ResourceDescriptor resource)
        {
            IComponentService cmpService = (IComponentService)TmDefaultServiceProvider.GetService(component, typeof(IComponentService));

            // The resource's own type is used when it derives from AssetDescriptor. Otherwise the
            // first requested type that does is used. AssetDescriptor itself does not qualify,
            // because IsSubclassOf excludes the type itself.
            Type type = resource.Type;
            if (!type.IsSubclassOf(typeof(AssetDescriptor)))
                type = resource.AllRequestedTypes.FirstOrDefault(delegate(Type t) { return t.IsSubclassOf(typeof(AssetDescriptor)); });

            if (type != null)
            {
				IResourceAnalysisContainer container = component as IResourceAnalysisContainer;
				if (container == null)
					throw new InvalidOperationException("Cannot perform ResourceAnalysis on component not implementing IResourceAnalysisContainer");
				object comp = cmpService.GetComponent(component, type, container.ResourceAnalysisContainer(), GetName(resource, type), false);
                AssetDescriptor asset = comp as AssetDescriptor;

                // A resource whose component is not an asset counts as satisfied. A resource with
                // no asset type at all also returns true below.
                return (asset == null || resource.IsSupported(component, asset) == CompatabilityMatch.Complete);
            }

            return true;
        }

        /// <summary>
        /// Determines whether an asset in a resource has a met its calibration period.
        /// </summary>
        public static bool IsCalibrated(object component, ResourceDescriptor resource)
        {
            IComponentService cmpService = (IComponentService)TmDefaultServiceProvider.GetService(component, typeof(IComponentService));

            Type type = resource.Type;
            if (!type.IsSubclassOf(typeof(AssetDescriptor)))
                type = resource.AllRequestedTypes.FirstOrDefault(delegate(Type t) { return t.IsSubclassOf(typeof(AssetDescriptor)); });

            if (type != null)
            {
				IResourceAnalysisContainer container = component as IResourceAnalysisContainer;
				if (container == null)
					throw new InvalidOperationException("Cannot perform ResourceAnalysis on component not implementing IResourceAnalysisContainer");
				object comp = cmpService.GetComponent(component, type, container.ResourceAnalysisContainer(), GetName(resource, type), false);
                AssetDescriptor asset = comp as AssetDescriptor;

                // An expiration equal to the current time still counts as calibrated. A missing
                // calibration status always passes.
                return asset.RequiresCalibration == false || asset.CalibrationStatus == null || asset.CalibrationStatus.Expiration >= DateTime.Now;
            }
            
            return true;
        }

        /// <summary>
        /// Determines whether the specified property on a resource is valid.
        /// </summary>
		public static bool IsValid(object component, ResourceDescriptor resource, ConfigurablePropertyDescriptor propertyDescriptor, out string errorMessages)
		{
			var service = TmDefaultServiceProvider.GetService<IDriverAnalysisService>(component);
			IComponentService cmpService = (IComponentService)TmDefaultServiceProvider.GetService(component, typeof(IComponentService));

			bool isValid = true;
			StringBuilder errorMessagesBuffer = new StringBuilder();
			// Only linked types not handled by the driver analysis service are validated here.
			// Messages from several failing links are appended back to back with no separator, and
			// once one link fails the result stays false.
			foreach (var propertyInformation in propertyDescriptor.LinkedProperties)
			{
				if (!service.IsDriverTypeSupported(component, propertyInformation.Key))
				{
					IResourceAnalysisContainer container = component as IResourceAnalysisContainer;
					if (container == null)
						throw new InvalidOperationException("Cannot perform ResourceAnalysis on component not implementing IResourceAnalysisContainer");
					object comp = cmpService.GetComponent(component, propertyInformation.Key, container.ResourceAnalysisContainer(),
						GetName(resource, propertyInformation.Key), false);
					string errorMessage;
					bool valid = propertyDescriptor.IsValid(comp, out errorMessage);
					if (!valid)
					{
						isValid = valid;
						errorMessagesBuffer.Append(errorMessage);
					}
				}
			}

			errorMessages = errorMessagesBuffer.ToString();
			return isValid;
        }

        /// <summary>
        /// Merges resource descriptors such that assets are already attached to the Resource Descriptor associated with the Driver Session. 
        /// </summary>
        /// <param name="collection">A resource descriptor collection that may contain items of the following types: Asset, Custom, DriverSession, SubModule </param>
        /// <returns></returns>
        public static ResourceDescriptorCollection MergeAssetDriverDescriptors(ResourceDescriptorCollection collection)
        {
            var combinedCollection = new ResourceDescriptorCollection();

            // Each driver session is consumed by at most one asset with the same AcquisitionName,
            // and the first match wins. The output order is assets (merged or alone), then
            // unmatched driver sessions, then every other kind. For example, assets A and B with
            // sessions A and C give merged A, B, C.
            List<ResourceDescriptor> driverSessionDescriptors = new List<ResourceDescriptor>(collection.Where(rD1 => rD1.ResourceKind == ResourceKind.DriverSession));
            foreach (ResourceDescriptor assetResourceDescriptor in collection.Where(rD => rD.ResourceKind == ResourceKind.Asset))
            {
                ResourceDescriptor driverDescriptor = driverSessionDescriptors.FirstOrDefault(dRD => dRD.AcquisitionName == assetResourceDescriptor.AcquisitionName);
                if (driverDescriptor != null)
                {
                    combinedCollection.Add(new ResourceDescriptor(LocatorManipulator.LocatorRoot, assetResourceDescriptor, driverDescriptor, true));
                    // Removing the session means a second asset with the same name finds no
                    // session and is added on its own.
                    driverSessionDescriptors.Remove(driverDescriptor);
                }
                else
                {
                    combinedCollection.Add(assetResourceDescriptor);
                }
            }

            // the remaining driver session resource descriptors do not have assets responding to them
            combinedCollection.AddRange(driverSessionDescriptors);

            // add the rest of the resources
            combinedCollection.AddRange(collection.Where(nonAssetDesc => nonAssetDesc.ResourceKind != ResourceKind.Asset && nonAssetDesc.ResourceKind != ResourceKind.DriverSession));

            return combinedCollection;
        }

        #region Check Resources

        /// <summary>
        /// Resource analysis on a component in a TM framework.
        /// </summary>
        /// <returns>False if one of the resources of the root UUT component is not in the 'Correct' state.</returns>
        public static bool CheckResources(object rootComponent, object component, out ReadOnlyCollection<ResourceStatusInfo> resourcestatuses)
        {
            return CheckResources(rootComponent, component, out resourcestatuses, false);
        }

        /// <summary>
        /// Resource analysis on a component in a TM framework.
        /// </summary>
        /// <returns>False if one of the resources of the root UUT component is not in the 'Correct' state.</returns>
        public static bool CheckResources(object rootComponent, object component, out ReadOnlyCollection<ResourceStatusInfo> resourcestatuses, bool noCustomResourceDescriptor)
        {
            // A custom descriptor does its own checking unless noCustomResourceDescriptor is set.
            if (!noCustomResourceDescriptor && component is ICustomResourceDescriptor)
                return ((ICustomResourceDescriptor)component).CheckResources(rootComponent, out resourcestatuses); //CheckResources method must be in the base for the call back to work; alternative is to write a workaround method - we just need the CheckResources method of each custom component.

            //Note: We don't check the IsDetectable returns true at this point because we show all AssetDescriptors here.
			//      Check the RootComponentProxy.PostVerifyResources for the list of AssetDescriptors that support IsDetectable.

            IResourceNameService service = (IResourceNameService)TmDefaultServiceProvider.GetService(component, typeof(IResourceNameService));
            List<ResourceStatusInfo> resourceHealthList = new List<ResourceStatusInfo>();

            // start off thinking everything is ok. Just need one weak link to prove every thing is not ok
            bool everythingOkay = true;

            foreach (ResourceDescriptor resource in MergeAssetDriverDescriptors(GetResources(rootComponent, component)))
            {
                //we only want to check assets and instrument sessions -submodule resources are checked recursively with the call to CheckResources above
                if (resource.ResourceKind == ResourceKind.Asset || resource.ResourceKind == ResourceKind.DriverSession)
                {
                    // The UUT resource is never checked.
                    if (!resource.AcquisitionName.Equals(UutAcquisitionIdentifier)) // the uut resources are not checked
                    {
                        // An unbound resource is a failure only when it is enabled. Unbound,
                        // disabled resources add no status entry at all.
                        if (service.IsBound(component, resource.AcquisitionName))
                        {
                            bool? hardwareDetected = null;
                            Exception hardwareDetectionException = null;

                            // Hardware detection runs only when the root is a TestPlan, and only
                            // for the first asset-derived requested type. A TmException marks the
                            // hardware as not detected and keeps its message, while other
                            // exceptions propagate to the caller.
                            TestPlan testPlan = rootComponent as TestPlan;
                            if (testPlan != null)
                            {
                                AssetDescriptor asset = null;
                                foreach (Type type in resource.AllRequestedTypes)
                                {
                                    if (type.IsSubclassOf(typeof(AssetDescriptor)))
                                    {
										IResourceAnalysisContainer container = rootComponent as IResourceAnalysisContainer;
										if (container == null)
											throw new InvalidOperationException("Cannot perform ResourceAnalysis on component not implementing IResourceAnalysisContainer");
										object comp = TmDefaultServiceProvider.GetService<IComponentService>(rootComponent).GetComponent(rootComponent, type, container.ResourceAnalysisContainer(), GetName(resource, type), false);
                                        asset = comp as AssetDescriptor;
                                        break;
                                    }
                                }

                                if (asset != null)
                                {
                                    try
                                    {
                                        hardwareDetected = testPlan.AssetDetector.DetectAndUpdateAsset(resource, asset);
                                    }
                                    catch (TmException td)
                                    {
                                        // important for us here to not have this exception
                                        hardwareDetected = false;
                                        hardwareDetectionException = td;
                                    }
                                }
                            }

                            bool satisfied = IsSatisfied(rootComponent, resource);
                            if (satisfied)
                            {
                                // check the asset's structure + make it throw exception if there is some issue 
                                string[] errors;
                                if (VerifyAsset(rootComponent, resource, false, out errors))
                                {
                                    // Present requires a positive detection. Otherwise the
                                    // resource is reported as Satisfied with a reason, and the
                                    // overall result stays true.
                                    if (hardwareDetected != null && hardwareDetected.Value)
                                    {
                                        resourceHealthList.Add(new ResourceStatusInfo(resource.AcquisitionName, ResourceStatus.Present, null));
                                    }
                                    else
                                    {
                                        resourceHealthList.Add(new ResourceStatusInfo(resource.AcquisitionName, ResourceStatus.Satisfied, new[] { hardwareDetectionException != null ? hardwareDetectionException.Message : "Could not determine Instrument's presence" }));
                                    }
                                }
                                else
                                {
                                    everythingOkay = false;
                                    resourceHealthList.Add(new ResourceStatusInfo(resource.AcquisitionName, ResourceStatus.IncompleteBinding, errors));
                                }
                            }
                            else
                            {
                                everythingOkay = false;
                                // When the resource has no user-friendly message, the
                                // compatible-equipment list is shown instead.
                                resourceHealthList.Add(new ResourceStatusInfo(resource.AcquisitionName, ResourceStatus.IncorrectBinding, new[] { String.IsNullOrEmpty(resource.UserFriendlyMessage) ? resource.CompatibleEquipment.ToString() : resource.UserFriendlyMessage }));
                            }
                        }
                        else if (resource.IsEnabled(rootComponent))
                        {
                            everythingOkay = false;
                            resourceHealthList.Add(new ResourceStatusInfo(resource.AcquisitionName, ResourceStatus.NotBound, null));
                        }
                    }
                }
            }

            // The returned list holds entries only for bound or enabled asset and driver-session
            // resources.
            resourcestatuses = resourceHealthList.AsReadOnly();
            return everythingOkay;
        }

        /// <summary>
        /// Gets whether the assets and their properties are valid. So for example, check whether the calibration period has expired. 
        /// </summary>
        private static bool VerifyAsset(object component, ResourceDescriptor resourceRequirement, bool checkBusPresence, out string[] errorMessages)
        {
            PropertyDescriptorCollection descriptors = GetResourceProperties(resourceRequirement, component);
            List<ConfigurablePropertyDescriptor> collabledDescriptors = new List<ConfigurablePropertyDescriptor>(descriptors.Cast<ConfigurablePropertyDescriptor>());
                
            bool isValid = true;
            List<string> errorList = new List<string>();
            foreach (ConfigurablePropertyDescriptor p in collabledDescriptors)
            {
                string message;
                bool valid = IsValid(component, resourceRequirement, p, out message);
                if (!valid)
                {
                    isValid = valid;
                    // an expired calibration is reported with the generic marker instead of the property error information
                    if (message.Contains("ExpiredCalibration"))
                    {
                        errorList.Add("ExpiredCalibration");
                    }
                    else
                    {
                        errorList.Add(ResourceStatusInfo.GetPropertyErrorInformation(p.Name, string.Empty, message));
                    }
                }
            }

            // only do this check when no expired calibration has been reported yet
            // Common error that expired calibration causes is SCPI would stop working. So special handling was added so if any expired, no need to do any checking (not even bus presence)
            if (!errorList.Any(errorString => errorString.Contains("ExpiredCalibration")))
            {
                foreach (Type type in resourceRequirement.AllRequestedTypes)
                {
                    if (type.IsSubclassOf(typeof(AssetDescriptor)))
                    {
						IResourceAnalysisContainer container = component as IResourceAnalysisContainer;
						if (container == null)
							throw new InvalidOperationException("Cannot perform ResourceAnalysis on component not implementing IResourceAnalysisContainer");
						object comp = TmDefaultServiceProvider.GetService<IComponentService>(component).GetComponent(component, type, container.ResourceAnalysisContainer(), GetName(resourceRequirement, type), false);
                        var asset = comp as AssetDescriptor;
                        // The scan stops at the first asset-derived type with an expired
                        // calibration.
                        if (asset.CalibrationStatus != null &&
                            asset.CalibrationStatus.Expiration < DateTime.Now)
                        {
                            isValid = false;
                            errorList.Add("ExpiredCalibration");
                            break;
                        }
                    }
                }
            }
            errorMessages = errorList.ToArray();
            return isValid;
        }
		#endregion

		#region GetResources
		/// <summary>
		/// Gets the set of resources defined for a component.
		/// </summary>
		/// <param name="component">Component for which to return resources.</param>
		/// <returns>ResourceDescriptorCollection</returns>
		public static ResourceDescriptorCollection GetResources(object component)
		{
			return GetResources(component, false);
		}

		/// <summary>
		/// Gets the set of resources defined for an arbitrary component.
		/// </summary>
		/// <param name="componentType">ComponentType for which to return resource attributes.</param>
		/// <returns>ResourceDescriptorCollection</returns>
		public static ResourceDescriptorCollection GetResources(Type componentType)
		{
			return GetResources(LocatorManipulator.LocatorRoot, componentType);
		}

		/// <summary>
		/// Gets the set of resources defined for an arbitrary component.
		/// </summary>
		/// <param name="ownerName">Name of the owner which these resources should refer to.</param>
		/// <param name="componentType">ComponentType for which to return resource attributes.</param>
		/// <returns>ResourceDescriptorCollection</returns>
		public static ResourceDescriptorCollection GetResources(string ownerName, Type componentType)
		{
			ResourceDescriptorCollection resources = new ResourceDescriptorCollection();

			// DeclaredOnly plus recursion on BaseType visits each field exactly once, including
			// private ones. Descriptors from a derived type come before those from its bases. The
			// recursion ends at Object, whose BaseType is null.
			FieldInfo[] fields = componentType.GetFields(BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
			foreach (FieldInfo field in fields)
			{
				if (Attribute.GetCustomAttributes(field, typeof(ResourceAttribute), false).Length > 0)
				{
					// These defaults apply only to attribute kinds a field lacks. At least one
					// ResourceAttribute is always present here. If a kind appears more than once,
					// the last one seen wins, and unrecognized attributes are passed on as
					// second-level type attributes.
					DescriptionAttribute descAttr = new DescriptionAttribute();
					ResourceAttribute resAttr = new ResourceAttribute(ResourceKind.SubModule, string.Empty);
					AnalysisOnlyResourceLoadAttribute aLAttr = new AnalysisOnlyResourceLoadAttribute(false);
					CompatibleEquipmentAttribute compAttr = new CompatibleEquipmentAttribute(new string[] { });
					ArrayList secondLevelTypeAttributes = new ArrayList();

					Attribute[] attributes = Attribute.GetCustomAttributes(field, false);
					foreach (Attribute attribute in attributes)
					{
						if (attribute is DescriptionAttribute)
							descAttr = (DescriptionAttribute)attribute;
						else if (attribute is ResourceAttribute)
							resAttr = (ResourceAttribute)attribute;
						else if (attribute is CompatibleEquipmentAttribute)
							compAttr = (CompatibleEquipmentAttribute)attribute;
						else if (attribute is AnalysisOnlyResourceLoadAttribute)
							aLAttr = (AnalysisOnlyResourceLoadAttribute)attribute;
						else
							secondLevelTypeAttributes.Add(attribute);
					}

					Type fieldType;
					// If reading the field type throws, the resource is still listed, typed as
					// Object.
					try
					{
						fieldType = field.FieldType;
					}
					catch
					{
						fieldType = typeof(Object);
					}

					ResourceDescriptor desc = new ResourceDescriptor(
						ownerName, field.Name,
						resAttr.AcquisitionName, resAttr.ResourceKind,
						descAttr.Description, resAttr.Optional,
						resAttr.EnabledExpression,
						fieldType, compAttr.CompatibleEquipment,
						aLAttr.AnalysisOnlyLoad,
						(Attribute[])secondLevelTypeAttributes.ToArray(typeof(Attribute)));
					if (compAttr.IsExpression)
						desc.Expression = new ResourceExpression(compAttr.Expression, compAttr.AssetDescriptorType);

					resources.Add(desc);
				}
			}

			if (componentType.BaseType != null)
			{
				resources.AddRange(GetResources(ownerName, componentType.BaseType));
			}

			return resources;
		}

		/// <summary>
		/// Gets the set of resources defined for an arbitrary component and its potential child components defined as fields.
		/// </summary>
		/// <param name="parentRedirectionComponent"></param>
		/// <param name="component">Component for which to return resources.</param>
		public static ResourceDescriptorCollection GetResources(object parentRedirectionComponent, object component)
		{
			return GetResources(parentRedirectionComponent, component, false);
		}

		/// <summary>
		/// Gets the set of resources defined for an arbitrary component and its potential child components defined as fields.
		/// </summary>
		/// <param name="parentRedirectionComponent"></param>
		/// <param name="component">Component for which to return resources.</param>
		/// <param name="noCustomResourceDescriptor">Use attribute only, do not query ICustomResourceDescriptor.</param>
		public static ResourceDescriptorCollection GetResources(object parentRedirectionComponent, object component, bool noCustomResourceDescriptor)
		{
			IResourceNameService service = GetResourceNameService(component);
			ResourceDescriptorCollection resources = new ResourceDescriptorCollection();
			ResourceDescriptorCollection resourceDescriptors = GetResources(component, noCustomResourceDescriptor);
			foreach (ResourceDescriptor resDesc in resourceDescriptors)
			{
				BuildResourceCollection(parentRedirectionComponent, component, resDesc, resources, service);
			}
			return resources;
		}

		/// <summary>
		/// Gets the set of resources defined for an arbitrary component and its potential child components defined as fields.
		/// </summary>
		/// <param name="component">Component for which to return resources.</param>
		/// <param name="noCustomResourceDescriptor">Use attribute only, do not query ICustomResourceDescriptor.</param>
		public static ResourceDescriptorCollection GetResources(object component, bool noCustomResourceDescriptor)
		{
			return GetResources(component, noCustomResourceDescriptor, null);
		}

		/// <summary>
		/// Gets the set of resources defined for an arbitrary component and its potential child components defined as fields.
		/// </summary>
		/// <param name="component">Component for which to return resources.</param>
		/// <param name="noCustomResourceDescriptor">Use attribute only, do not query ICustomResourceDescriptor.</param>
		/// <param name="excludeComponents">Components to exclude.</param>
		public static ResourceDescriptorCollection GetResources(object component, bool noCustomResourceDescriptor,
			ReadOnlyCollection<System.ComponentModel.IComponent> excludeComponents)
		{
			IResourceNameService service = GetResourceNameService(component);
			if (!noCustomResourceDescriptor && component is ICustomResourceDescriptor)
				return ((ICustomResourceDescriptor)component).GetResources();

			ResourceDescriptorCollection resources = new ResourceDescriptorCollection();
			ResourceDescriptorCollection resourceDescriptors = GetResources(GetOwnerName(component), component.GetType());
			Test test = component as Test;

			if (component is System.ComponentModel.IComponent)
			{
				// In design mode, the component's own descriptors are returned without name
				// resolution, but child components are still traversed below.
				if ((component as System.ComponentModel.IComponent).Site != null && (component as System.ComponentModel.IComponent).Site.DesignMode)
				{
					resources = resourceDescriptors;
				}
				else
				{
					foreach (ResourceDescriptor resDesc in resourceDescriptors)
					{
						// The test's locator is recorded on its own descriptors and on every
						// child's descriptors.
						if (test != null)
							resDesc.ComponentUnique.Add(test.Locator);
						BuildResourceCollection(null, component as System.ComponentModel.IComponent, resDesc, resources, service);
					}
				}

				// now loop through all the child components
				ComponentCollection compCol = null;

				if (component is ICustomResourceDescriptor)
				{
					compCol = ((ICustomResourceDescriptor)component).GetChildComponents();
				}
				else if (component is ITmRuntime)
				{
					try
					{
						compCol = ((ITmRuntime)component).ChildComponents;
					}
					catch (Exception ex)
					{
						Trace.WriteLineIf(TmTraceSwitch.SystemSwitch.TraceError, new TmTraceEntry(component, TmTraceSwitch.SystemSwitch, TmTraceLevel.Error, ex));
						// If ChildComponents throws, only the resources gathered so far for this
						// component are returned.
						return resources;
					}
				}

				if (compCol != null)
				{
					List<AlternativeSolution> alterativeSolutions = null;
					foreach (System.ComponentModel.IComponent childComp in compCol)
					{
						if (excludeComponents == null || !excludeComponents.Contains(childComp))
						{
							// Children go through the single-argument overload. That overload
							// honours custom descriptors but does not receive excludeComponents,
							// so exclusions apply to direct children only.
							ResourceDescriptorCollection rdCol = GetResources(childComp);
							alterativeSolutions = null;


							//alternative solution setup
							if (childComp.Site != null)
							{
								string fieldName = childComp.Site.Name;


								// The alternative attribute is looked up on the parent's declared
								// fields by the child's site name. A field declared on a base
								// class is not found.
								FieldInfo fieldInfo = component.GetType().GetField(fieldName, BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
								if (fieldInfo != null)
								{
									object[] attributes = fieldInfo.GetCustomAttributes(typeof(AlternativeComponentAttribute), false);
									if (attributes != null)
									{
										// GetCustomAttributes with a type filter returns an array
										// of that type, so the cast holds. An empty array leaves
										// the list null, and no alternatives are added.
										AlternativeComponentAttribute[] alternativeComponentAttributes = (AlternativeComponentAttribute[])attributes;
										if (alternativeComponentAttributes != null && alternativeComponentAttributes.Length > 0)
										{
											alterativeSolutions = new List<AlternativeSolution>();
											foreach (AlternativeComponentAttribute alternativeComponentAttribute in alternativeComponentAttributes)
											{
												alterativeSolutions.Add(new AlternativeSolution(alternativeComponentAttribute.AlternativeName, 
													String.IsNullOrEmpty(alternativeComponentAttribute.AlternativeSolutionName) ? fieldName : alternativeComponentAttribute.AlternativeSolutionName,
													alternativeComponentAttribute.AlternativeSolutionExpression));

											}
										}
									}
								}
							}

							//recursive solution
							foreach (ResourceDescriptor resDesc in rdCol)
							{
								if (test != null)
									resDesc.ComponentUnique.Add(test.Locator);
								if(alterativeSolutions != null)
									resDesc.AlternativeGroup.AddRange(alterativeSolutions);
								// Child descriptors are resolved with the parent as the owning
								// component.
								BuildResourceCollection(component, childComp, resDesc, resources, service);
							}

						}
					}
				}
			}
			else
			{
				resources = resourceDescriptors;
			}
			return resources;
		}

		private static string GetOwnerName(object component)
		{
			string ownerName = string.Empty;
			TmComponent tmComponent = component as TmComponent;
			if (tmComponent != null)
			{
				ownerName = tmComponent.Locator;
			}
			else
			{
				System.ComponentModel.IComponent comp = component as System.ComponentModel.IComponent;
				if (comp != null)
				{
					System.ComponentModel.ISite site = comp.Site;
					if (site != null)
						ownerName = site.Name;
				}
				else
				{
					// A sited IComponent with no site gets an empty owner name. Only objects that
					// are not IComponent get "TM:".
					ownerName = "TM:"; //This is expected during ConflictDetection and ADR Generation on components which are not yet components.
				}
			}

			return ownerName;
		}

		private static void BuildResourceCollection(object component,
			object child, ResourceDescriptor resDesc,
			ResourceDescriptorCollection resources,
			IResourceNameService nameSvc)
		{
			string resName = resDesc.AcquisitionName;
			ResourceCompatibleInfo compInfo = null;

			string ownerName = GetOwnerName(component);

			if (nameSvc != null)
			{
				resName = nameSvc.Resolve(component, resDesc.ResourceKind, child, resDesc.AcquisitionName, out compInfo);
			}

			// Resolution that renames the resource or returns compatibility info creates or merges
			// a descriptor under the resolved name. Otherwise the descriptor is merged unchanged
			// under the owner.
			if (resName != resDesc.AcquisitionName || compInfo != null)
			{
				int newDescIndex;
				if (compInfo != null)
				{
					// An empty requirement type means Object. Type.GetType yields null for a name
					// it cannot resolve.
					Type requirementType = (String.IsNullOrEmpty(compInfo.RequirementType)) ? typeof(Object) : Type.GetType(compInfo.RequirementType);
					newDescIndex = resources.Merge(resName,
						ownerName,
						requirementType,
						new CompatibleEquipments(compInfo.CompatibleEquipments),
						resDesc);
					// List-style compatibility info replaces the equipment list only.
					// Expression-style info also replaces the expression.
					if (!compInfo.IsList)
						resources[newDescIndex].Expression = new ResourceExpression(compInfo.Expression, requirementType);    // New compatible exp.
					resources[newDescIndex].UserFriendlyMessage = compInfo.UserFriendlyMessage;
				}
				else
				{
					newDescIndex = resources.Merge(resName,
						ownerName,
						resDesc.Type,
						resDesc.CompatibleEquipment,
						resDesc);
					if (resDesc.Expression != null) resources[newDescIndex].Expression = resDesc.Expression;
					resources[newDescIndex].UserFriendlyMessage = resDesc.UserFriendlyMessage;
				}
			}
			else
			{
				resources.Merge(ownerName, resDesc);
			}
		}

		private static IResourceNameService GetResourceNameService(object component)
		{
			return TmDefaultServiceProvider.GetService<IResourceNameService>(component);
		}
		#endregion

		#region Helper Methods

		/// <summary>
		/// Merges two resource descriptors together by specializing the resource requirement using CreateResource below.
		/// </summary>
		/// <param name="acquisitionName">Name by which the resource should be referred by the component.</param>
		/// <param name="ownerName">The name of the component owning (requiring) this resource.</param>
		/// <param name="redirectedType">The type of device required to fill the resource. It can be an "asset" or an "instrument".</param>
		/// <param name="redirectedEquipments">List of models for which this resource is compatible.</param>
		/// <param name="oldDescriptor">Existing Resource Descriptor that redirects to the new type.</param>
		public static ResourceDescriptor CreateResource(string acquisitionName, string ownerName,  Type redirectedType, CompatibleEquipments redirectedEquipments, ResourceDescriptor oldDescriptor)
		{
			return new ResourceDescriptor(acquisitionName, ownerName, redirectedType, redirectedEquipments, oldDescriptor);
		}

		/// <summary>
		/// Parses a manufacturer, model, serial, firmware string into an instance of the specified Manufacturer Information class.
		/// </summary>
		/// <param name="queryResponse">comma delimited string redirects to manufacturer, model, serial, firmware information.</param>
		/// <param name="manufacturerInformation">An instance of ManufacturerInformation that should be used as the base for the new one.</param>
		/// <param name="optionQueryResponse">comma-delimited options string.</param>
		/// <returns>An instance of ManufacturerInformation redirects to queryResponse.</returns>
		public static ManufacturerInformation ParseQueryResponse(ManufacturerInformation manufacturerInformation, string queryResponse, string optionQueryResponse)
		{
			// Any non-empty string compares greater than empty. An empty or null response returns
			// the input instance unchanged.
			if (string.Compare(queryResponse, string.Empty) > 0)
			{
				string manufacturer = string.Empty;
				string model = string.Empty;
				string serial = string.Empty;
				string firmwareVersion = string.Empty;
				// "Maker, M100, SN1, 1.0" gives Maker, M100, SN1 and 1.0. Missing fields stay
				// empty, and fields after the fourth are ignored.
				string[] a = queryResponse.Split(',');
				if (a.Length > 0)
					manufacturer = a[0].Trim();
				if (a.Length > 1)
					model = a[1].Trim();
				if (a.Length > 2)
					serial = a[2].Trim();
				if (a.Length > 3)
					firmwareVersion = a[3].Trim();

				TypeConverter tc = TypeDescriptor.GetConverter(manufacturerInformation);
				// Null, not the input, is returned when there is no converter or the model is
				// empty, so callers must expect null for a non-empty response.
				if (tc == null || model.Length == 0) return null;

				PropertyDescriptorCollection pdc = tc.GetProperties(manufacturerInformation);

				// Existing property values are carried into the new instance, so only the four
				// parsed fields, and options when given, change.
				Hashtable hash = new Hashtable();
				foreach (PropertyDescriptor pd in pdc)
				{
					hash.Add(pd.Name, pd.GetValue(manufacturerInformation));
				}

				hash["Manufacturer"] = manufacturer;
				hash["Model"] = model;
				hash["Serial"] = serial;
				hash["FirmwareVersion"] = firmwareVersion;
				// A null or empty option string keeps the existing options.
				if (!String.IsNullOrEmpty(optionQueryResponse))
				{
					hash["Options"] = new Options(optionQueryResponse.Split(','));
				}

				return (ManufacturerInformation)tc.CreateInstance(hash);
			}
			else
			{
				return manufacturerInformation;
			}
		}


		/// <summary>
		/// Parses a manufacturer, model, serial, firmware string into a new instance of ManufacturerInformation.
		/// </summary>
		/// <param name="queryResponse">comma delimied string redirects to manufacturer, model, serial, firmware information.</param>
		/// <param name="optionQueryResponse">comma-delimited options string.</param>
		/// <returns></returns>
		public static ManufacturerInformation ParseQueryResponse(string queryResponse, string optionQueryResponse)
		{
			ManufacturerInformation information = null;
			if (System.String.Compare(queryResponse, System.String.Empty) > 0)
			{
				string manufacturer = System.String.Empty;
				string model = System.String.Empty;
				string serial = System.String.Empty;
				string firmwareVersion = System.String.Empty;
				string[] a = queryResponse.Split(',');
				if (a.Length > 0)
					manufacturer = a[0].Trim();
				if (a.Length > 1)
					model = a[1].Trim();
				if (a.Length > 2)
					serial = a[2].Trim();
				if (a.Length > 3)
					firmwareVersion = a[3].Trim();

				// optionQueryResponse must not be null here. Quotes are stripped from both ends
				// only, so "\"A,B\"" gives A and B, and an empty string gives one empty option.
				// Unlike the other overload, an empty model is accepted.
				string o = optionQueryResponse.Trim('\"');
				information = new ManufacturerInformation(manufacturer, model, serial, o.Split(','), firmwareVersion);
			}
			return information;
		}

		#endregion

	}
}
