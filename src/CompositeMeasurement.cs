using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using Ivi.Visa.Interop;
using System.Runtime.Serialization.Formatters;
using System.Xml;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Serialization;
using Agilent.TMDeveloper.ComponentModel.Properties;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Models a measurement state sequencer. A CompositeMeasurement contains an ordered list
	/// of child components. When the CompositeMeasurement is initialized to the Setup state, 
	/// on-entry and on-exit handlers are called on child components so that they may be setup.
	/// Child components may provide input and output properties. The objects wired to those
	/// properties are determined by the CompositeMeasurement.
	/// </summary>
	[TmComponentCategory("CompositeMeasurement")]
	[Designer("Agilent.TMDeveloper.Design.CompositeMeasurementRootDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(IRootDesigner))]
	[RootDesignerSerializer("Agilent.TMDeveloper.Design.Serialization.CompositeMeasurementRootXmlDomSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
		"Agilent.TMDeveloper.ComponentModel.Serialization.XmlDomSerializer, Agilent.TMDeveloper.ComponentModel.Common, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9",
		true)]
	[Generator("Agilent.TMDeveloper.Design.CompositeMeasurementGenerator, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
	public class CompositeMeasurement : TmComponent, IServiceProvider, ISubmoduleService, ICompositeMeasurementRuntime, ICustomResourceDescriptor
	{
		/// <summary>The state of the connection system that the Test should initialize the connection system to on Setup</summary>
		[Description("The state of the connection system that the Test should initialize the connection system to on Setup")]
		[DefaultValue("")]
		protected string InitialConnectionState
		{
			get { return m_initialConnectionState; }
			// Null is stored as empty, so the connection service is never given null.
			set { m_initialConnectionState = value ?? string.Empty; }
		}
		private string m_initialConnectionState = string.Empty;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="container">container</param>
		public CompositeMeasurement(IContainer container): base(container)
		{
            // A relative locator is made absolute against LocatorRoot, and an absolute one is left
            // as is.
            if (LocatorManipulator.IsRelativeLocator(Locator))
            {
                Locator = LocatorManipulator.CombineLocators(LocatorManipulator.LocatorRoot, Locator);
            }
		}

        /// <summary>
        /// Constructor
        /// </summary>
        public CompositeMeasurement()
        {
            if (LocatorManipulator.IsRelativeLocator(Locator))
            {
                Locator = LocatorManipulator.CombineLocators(LocatorManipulator.LocatorRoot, Locator);
            }
        }

		#region ICustomResourceDescriptor Members

		ResourceDescriptorCollection ICustomResourceDescriptor.GetResources() 
		{
			ResourceDescriptorCollection oRDC = ResourceAnalyzer.GetResources(this, true);

			// remove all submodules
			ArrayList oRemove = new ArrayList();
			foreach (ResourceDescriptor oRD in oRDC) 
				if (oRD.ResourceKind == ResourceKind.SubModule) oRemove.Add(oRD);
			// Removal runs in a second pass so the collection is not modified while it is being
			// enumerated.
			foreach (ResourceDescriptor oRD in oRemove) 
				oRDC.Remove(oRD);

			return oRDC;
		}

		/// <summary>
		/// This method will be called by ENG VS to get child components
		/// </summary>
		/// <returns></returns>
		ComponentCollection ICustomResourceDescriptor.GetChildComponents()
		{
			// Children are created on first request, so the caller sees the full child set even
			// before any state transition.
			if (!ChildComponentsCreated)
			{
				CreateChildComponents();
			}
			return Components.Components;
		}

		/// <summary>
		/// Get Default instrument type
		/// </summary>
		/// <param name="resourcePropertyIdentifier">the "ResourcePropertyIdentifier".</param>
		/// <param name="defaultValue">the outgoing value.</param>
		/// <returns></returns>
		bool ICustomResourceDescriptor.GetPropertyDefaultValueOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out object defaultValue)
		{
			defaultValue = null;
			return false;
		}
		
		/// <summary>
		/// Get Standard Values
		/// </summary>
		/// <param name="resourcePropertyIdentifier">resourcePropertyIdentifier</param>
		/// <param name="standardValues">standardValues</param>
		/// <param name="isStandardValuesExclusive">isStandardValuesExclusive</param>
		/// <returns>true if override</returns>
		bool ICustomResourceDescriptor.GetPropertyStandardValuesOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out TypeConverter.StandardValuesCollection standardValues, out bool isStandardValuesExclusive)
		{
			standardValues = null;
			isStandardValuesExclusive = false;
			return false;
		}

		/// <summary>
		/// Get RuntimeBrowsable
		/// </summary>
		/// <param name="resourcePropertyIdentifier">resourcePropertyIdentifier</param>
		/// <param name="runtimeBrowsable">RuntimeBrowsable</param>
		/// <returns>true if override</returns>
		bool ICustomResourceDescriptor.GetPropertyRuntimeBrowsableOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out bool runtimeBrowsable)
		{
			runtimeBrowsable = true;
			return false;
		}

		/// <summary>
		/// Get Property Editor Override
		/// </summary>
		/// <param name="resourcePropertyIdentifier">resourcePropertyIdentifier</param>
		/// <param name="editor">Editor</param>
		/// <returns>true if override</returns>
		bool ICustomResourceDescriptor.GetPropertyEditorOverride(ResourcePropertyIdentifier resourcePropertyIdentifier, out object editor)
		{
			editor = null;
			return false;
		}

		/// <summary>
		/// Get any linked properties
		/// </summary>
		/// <param name="resourcePropertyIdentifier">resourcePropertyIdentifier</param>
		/// <returns>List of properties that are linked</returns>
		List<ResourcePropertyIdentifier> ICustomResourceDescriptor.GetLinkedProperties(ResourcePropertyIdentifier resourcePropertyIdentifier)
		{
			return null;
		}

		/// <summary>
		/// Check resources
		/// </summary>
		/// <param name="rootComponent">Root Component</param>
		/// <param name="resourceStatuses">Resource Statuses</param>
		/// <returns>return if resources are attached</returns>
		bool ICustomResourceDescriptor.CheckResources(object rootComponent, out ReadOnlyCollection<ResourceStatusInfo> resourceStatuses)
		{
			return ResourceAnalyzer.CheckResources(rootComponent, this, out resourceStatuses, true);
		}
		#endregion

		#region state method overrides
		/// <summary>
		/// UserAssemble
		/// Initializes child modules
		/// </summary>
		protected override void UserAssemble()
		{
			// turn off auto transition
			bool obtainedFlag = false;
			// The Assemble flag is cleared around base.UserAssemble so the base does not
			// transition the children itself. This class then assembles them in SetupOrder. XOR
			// works as a clear here only because the flag was just tested as set.
			if ((AutoTransitionChild & AutoTransitionChild.Assemble) == AutoTransitionChild.Assemble)
			{
				obtainedFlag = true;
				AutoTransitionChild ^= AutoTransitionChild.Assemble;
			}
			base.UserAssemble();

			// turn on auto transition
			if (obtainedFlag)
			{
				// The flag is restored before the children loop. Children that cannot enter
				// Assembling are skipped by CanTransitionTo rather than raising an error.
				AutoTransitionChild |= AutoTransitionChild.Assemble;

				ArrayList allChildren = new ArrayList(Document.GetComponentInfo().Values);
				allChildren.Sort(new SetupOrderComparer());

				foreach (DocumentModel.ComponentInfo oInfo in allChildren)
				{
					ITmComponent oChild = Components.Components[oInfo.Name] as ITmComponent;
					if (oChild != null)
					{
						System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.MeasurementSwitch.TraceInfo3, new TmTraceEntry(this, TmTraceSwitch.MeasurementSwitch, TmTraceLevel.Info3, "Assemble on child {0}.", (oChild.Site != null) ? oChild.Site.Name : "(unknown)"));
						if (Agilent.TMFramework.ComponentModel.StateMachine.State.CanTransitionTo(oChild, (int)TmComponentState.Assembling)) oChild.Assemble();
					}
				}
			}
		}

		/// <summary>
		/// UserClear
		/// Clears child modules
		/// </summary>
		protected override void UserClear(bool toUnassembled)
		{
			// turn off auto transition
			bool obtainedFlag = false;
			// The same pattern as UserAssemble: the base clears without touching the children,
			// then this class clears them.
			if ((AutoTransitionChild & AutoTransitionChild.Clear) == AutoTransitionChild.Clear)
			{
				obtainedFlag = true;
				AutoTransitionChild ^= AutoTransitionChild.Clear;
			}
			base.UserClear(toUnassembled);

			// turn on auto transition
			if (obtainedFlag)
			{
				AutoTransitionChild |= AutoTransitionChild.Clear;

				ArrayList allChildren = new ArrayList(Document.GetComponentInfo().Values);
				allChildren.Sort(new SetupOrderComparer());
				// Clear runs in reverse setup order, so the child set up last is cleared first.
				allChildren.Reverse();

				foreach (DocumentModel.ComponentInfo oInfo in allChildren)
				{
					ITmComponent oChild = Components.Components[oInfo.Name] as ITmComponent;
					if (oChild != null)
					{
						System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.MeasurementSwitch.TraceInfo3, new TmTraceEntry(this, TmTraceSwitch.MeasurementSwitch, TmTraceLevel.Info3, "Clear on child {0}.", (oChild.Site != null) ? oChild.Site.Name : "(unknown)"));
						if (Agilent.TMFramework.ComponentModel.StateMachine.State.CanTransitionTo(oChild, (int)TmComponentState.Clearing)) oChild.Clear();
					}
				}
			}
		}

		/// <summary>
		/// UserSetup
		/// Initialize all child nodes.
		/// </summary>
		protected override void UserSetup()
		{
			// turn off auto transition
			bool obtainedFlag = false;
			// The same pattern as UserAssemble: the base sets up without touching the children,
			// then this class sets them up in SetupOrder.
			if ((AutoTransitionChild & AutoTransitionChild.Setup) == AutoTransitionChild.Setup)
			{
				obtainedFlag = true;
				AutoTransitionChild ^= AutoTransitionChild.Setup;
			}
			base.UserSetup();

			// turn on auto transition
			if (obtainedFlag)
			{
				AutoTransitionChild |= AutoTransitionChild.Setup;

				ArrayList allChildren = new ArrayList(Document.GetComponentInfo().Values);
				allChildren.Sort(new SetupOrderComparer());

				foreach (DocumentModel.ComponentInfo oInfo in allChildren)
				{
					ITmComponent oChild = Components.Components[oInfo.Name] as ITmComponent;
					if (oChild != null)
					{
						System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.MeasurementSwitch.TraceInfo3, new TmTraceEntry(this, TmTraceSwitch.MeasurementSwitch, TmTraceLevel.Info3, "Setup on child {0}.", (oChild.Site != null) ? oChild.Site.Name : "(unknown)"));
						if (Agilent.TMFramework.ComponentModel.StateMachine.State.CanTransitionTo(oChild, (int)TmComponentState.Settingup)) oChild.Setup();
					}
				}
			}
		}

		/// <summary>
		/// UserCleanup
		/// Cleanup all child nodes.
		/// </summary>
		protected override void UserCleanup()
		{
			// turn off auto transition
			bool obtainedFlag = false;
			// Unlike the other state handlers, the children are cleaned up here before
			// base.UserCleanup runs, in reverse setup order, while the Cleanup flag is still set.
			// The flag is cleared only after the loop, so the base does not drive the children a
			// second time.
			if ((AutoTransitionChild & AutoTransitionChild.Cleanup) == AutoTransitionChild.Cleanup)
			{
				ArrayList allChildren = new ArrayList(Document.GetComponentInfo().Values);
				allChildren.Sort(new SetupOrderComparer());
				allChildren.Reverse();

				foreach (DocumentModel.ComponentInfo oInfo in allChildren)
				{
					ITmComponent oChild = Components.Components[oInfo.Name] as ITmComponent;
					if (oChild != null)
					{
						System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.MeasurementSwitch.TraceInfo3, new TmTraceEntry(this, TmTraceSwitch.MeasurementSwitch, TmTraceLevel.Info3, "Clean up on child {0}.", (oChild.Site != null) ? oChild.Site.Name : "(unknown)"));
						if (Agilent.TMFramework.ComponentModel.StateMachine.State.CanTransitionTo(oChild, (int)TmComponentState.Cleaningup)) oChild.Cleanup();
					}
				}

				// The flag is cleared only after the children loop and restored once
				// base.UserCleanup returns.
				obtainedFlag = true;
				AutoTransitionChild ^= AutoTransitionChild.Cleanup;
			}
			base.UserCleanup();

			// turn on auto transition
			if (obtainedFlag)
			{
				AutoTransitionChild |= AutoTransitionChild.Cleanup;
			}
		}
		#endregion

		#region createchildcomponents method override
		/// <summary>
		/// Create child components and add them to the Components container.
		/// Redirects resources based on the document's resource map.
		/// </summary>
		protected override void CreateChildComponents()
		{
			m_relationships = new SubmoduleRelationships();

			Hashtable childComponents = Document.GetComponentInfo();

			// create "other" components
			if ((!DesignMode) && (!ResourcesObtained)) ObtainResources();
			foreach (DocumentModel.ComponentInfo oInfo in childComponents.Values)
			{
				// Other components are created before any module. They are never added to
				// nameList, so they get no resource redirection and cannot become the root.
				if (oInfo.Kind == DocumentModel.ComponentInfo.ComponentKind.Other) CreateChildComponent(oInfo.Name);
			}

			// create and parent modules
			ArrayList nameList = new ArrayList();
			{
				// This is a breadth-first walk from every root. Only modules reachable from a root
				// through SubModule map entries or selector children are created.
				Queue componentQueue = new Queue();
				foreach (DocumentModel.ComponentInfo info in childComponents.Values)
				{
					if (info.IsRoot) componentQueue.Enqueue(info);
				}

				System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.MeasurementSwitch.TraceInfo3, new TmTraceEntry(this, TmTraceSwitch.MeasurementSwitch, TmTraceLevel.Info3, "Analyzing composite tree."));

				// spin through dependencies
				while (componentQueue.Count != 0)
				{
					DocumentModel.ComponentInfo componentInfo = (DocumentModel.ComponentInfo)componentQueue.Dequeue();
					// A module is processed once, because its name in nameList guards against
					// repeated enqueuing. Selectors are never added to nameList, so a selector
					// reached twice is evaluated again. AddPassthrough overwrites, so the last
					// evaluation wins.
					if (nameList.IndexOf(componentInfo.Name) == -1)
					{
						DocumentModel.ResourceMapEntry[] mapEntries = Document.GetResourceMapEntries(componentInfo.Name);

						// if a module, we need to traverse the resource map to figure out other dependencies.
						if (componentInfo.Kind != DocumentModel.ComponentInfo.ComponentKind.Selector)
						{
							System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.MeasurementSwitch.TraceInfo3, new TmTraceEntry(this, TmTraceSwitch.MeasurementSwitch, TmTraceLevel.Info3, "Processing module {0}.", componentInfo.Name));
							// find all the submodules for this guy
							foreach (DocumentModel.ResourceMapEntry mapEntry in mapEntries)
							{
								if (mapEntry.ResourceKind == ResourceKind.SubModule)
								{
									string mappedResourceName = mapEntry.MappedResourceName;
									// A mapped name that is not a known component is skipped: it
									// is neither created nor recorded as a relationship.
									if (childComponents.Contains(mappedResourceName))
									{
										componentQueue.Enqueue(childComponents[mappedResourceName]);
										// Hashtable.Add throws if the same requestor and resource
										// pair appears twice in one module's resource map.
										m_relationships.Add(mapEntry.RequestorName, mapEntry.RequestorResourceName, mapEntry.MappedResourceName);
									}
								}
							}
							nameList.Add(componentInfo.Name);
						}
						else
						{
							System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.MeasurementSwitch.TraceInfo3, new TmTraceEntry(this, TmTraceSwitch.MeasurementSwitch, TmTraceLevel.Info3, "Processing seletor {0}.", componentInfo.Name));
                            bool success = false;
							foreach (string childName in componentInfo.SelectorChildNames)
							{
                                bool selectorEvaluation = true;
                                // At design time every listed child is treated as selected. All of
                                // them are enqueued and no passthrough is recorded, so a lookup
                                // through the selector stops at the selector's own name.
                                if (!DesignMode)
                                {
                                    selectorEvaluation = Document.EvaluateExpression(childName);
                                }
                                System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.MeasurementSwitch.TraceInfo3, new TmTraceEntry(this, TmTraceSwitch.MeasurementSwitch, TmTraceLevel.Info3, "Expression for child {0} evaluates to {1}.", childName, selectorEvaluation));
                                if (selectorEvaluation &&
									childComponents.Contains(childName))
								{
									componentQueue.Enqueue(childComponents[childName]);
                                    success = true;
                                    if(!DesignMode)
                                    {
									    m_relationships.AddPassthrough(componentInfo.Name, childName);
								        // At runtime the first child whose expression is true
								        // wins, and later children are not evaluated.
								        break;
                                    }
								}
							}
                            if(!success)
                            {
                                // A selector with no chosen child maps to null, so submodule
                                // lookups through it end with ComponentNotFoundException or a null
                                // result.
                                m_relationships.AddPassthrough(componentInfo.Name, null);
                            }
						}

					}
				}

				// create parent child components and set the root.
				System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.MeasurementSwitch.TraceInfo3, new TmTraceEntry(this, TmTraceSwitch.MeasurementSwitch, TmTraceLevel.Info3, "Creating modules."));
				foreach (string name in nameList)
				{
					System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.MeasurementSwitch.TraceInfo3, new TmTraceEntry(this, TmTraceSwitch.MeasurementSwitch, TmTraceLevel.Info3, "Creating module {0}.", name));
					object component = CreateChildComponent(name);
					AddResourceRedirection(component as IComponent);
				}
				if (nameList.Count > 0)
				{
					// nameList[0] is the first root dequeued. With several roots, which one comes
					// first depends on Hashtable enumeration order, which is unspecified.
					string name = (string) nameList[0];
					object component = Components.Components[name];
					if (component != null)
					{
						//TM Custom Code for composite Measurement. For Context Invoke tracking.
						try
						{
							// The field is looked up on the runtime type. With these flags,
							// private fields declared in a base class are not found, so m_root
							// must be declared on that type or be non-private. A failure is
							// wrapped in CompositeMeasurementException.
							GetType().InvokeMember("m_root", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetField, null, this, new object[] {component});
						}
						catch(Exception exception) 
						{
							throw new CompositeMeasurementException(string.Format(Resources.Culture, Resources.CompositeMeasurementCouldNotAccessField, new object[]{"m_root"}), exception); 
						}
						//TM Custom Code...End.
					}
				}
				// create components by calling base
				m_childrenJustCreated = true;
				base.CreateChildComponents();
			}
		}

		private bool m_childrenJustCreated = false;
		#endregion

		#region setup order comparison
		private class SetupOrderComparer : Comparer<DocumentModel.ComponentInfo>
		{
			public override int Compare(DocumentModel.ComponentInfo x, DocumentModel.ComponentInfo y)
			{
				// Children without an initializationOrder attribute, and all selectors and other
				// components, have SetupOrder -1 and so sort before every ordered child.
				// ArrayList.Sort is not stable, so children with equal orders run in no fixed
				// relative order.
				return Comparer.Default.Compare(x.SetupOrder, y.SetupOrder);
			}
		}
		#endregion

		#region submodule relationships lookup and storage
		private class SubmoduleRelationships
		{
			private readonly Hashtable m_entries = new Hashtable();
			private readonly Hashtable m_passthroughs = new Hashtable();

			/// <summary>
			/// Resolves a requestor's submodule name to a component name. Example: after Add("Amp",
			/// "Source", "Sel1") and AddPassthrough("Sel1", "Gen2"), Lookup("Amp", "Source")
			/// returns "Gen2".
			/// </summary>
			public string Lookup(string requestorName, string requestorResourceName)
			{
				// Keys are "requestor.resource", for example "Amp.Source". Names are joined as
				// they stand, so a dot inside a name can make two pairs produce the same key.
				string key = string.Format("{0}.{1}", requestorName, requestorResourceName);
				string value = (string) m_entries[key];
				// Passthroughs are followed repeatedly, so a selector mapped to another selector
				// resolves through both. A passthrough to null ends the lookup with null.
				while (value != null && m_passthroughs.Contains(value))
					value = (string)m_passthroughs[value];
				return value;
			}

			public void Add(string requestorName, string requestorResourceName, string mappedResourceName)
			{
				string key = string.Format("{0}.{1}", requestorName, requestorResourceName);
				m_entries.Add(key, mappedResourceName);

			}

			public void AddPassthrough(string requestorResourceName, string mappedResourceName)
			{
				// The indexer overwrites, so re-evaluating a selector replaces its earlier choice.
				m_passthroughs[requestorResourceName] = mappedResourceName;
			}
		}

		private SubmoduleRelationships m_relationships;
		#endregion

		/// <summary>
		/// Adds a resource redirection from a child's resource map. It sets the redirection with the resource name
		/// service.
		/// </summary>
		/// <param name="child">The child to get the resource map from.</param>
		private void AddResourceRedirection(IComponent child)
		{
			DocumentModel.ResourceMapEntry[] entries = Document.GetResourceMapEntries(child.Site.Name);
			foreach (DocumentModel.ResourceMapEntry resourceMapEntry in entries)
			{
				// SubModule entries are resolved through m_relationships instead. Every other kind
				// is registered with the resource name service for this child and its children.
				if (resourceMapEntry.ResourceKind != ResourceKind.SubModule)
					ResourceNameService.Add(this, resourceMapEntry.ResourceKind, child, resourceMapEntry.RequestorResourceName, resourceMapEntry.MappedResourceName, 
						RedirectionTarget.ComponentAndChildren);
			}
		}

		/// <summary>
		/// Reinitialize after all children are created. We need to go through and reinitialize
		/// child components, so that when they get acquisition names it picks up the relationships
		/// declare in child component document model.
		/// </summary>
		protected override void InitializeChildComponents()
		{
			base.InitializeChildComponents();
			// The flag is consumed once. The call right after creation returns after base
			// initialization, and later calls re-read each child's settings from its XML node.
			if (m_childrenJustCreated)
			{
				m_childrenJustCreated = false;
				return;
			}
			foreach (IComponent component in Components.Components)
			{
				System.Diagnostics.Trace.WriteLineIf(TmTraceSwitch.MeasurementSwitch.TraceInfo3, new TmTraceEntry(this, TmTraceSwitch.MeasurementSwitch, TmTraceLevel.Info3, "Initializing child {0}.", (component.Site != null) ? component.Site.Name : "(unknown)"));
				// Every component in the container must have a Site here.
				Document.ReinitializeChild(component.Site.Name);
			}
		}

		#region dispose override
		/// <summary>
		/// Dispose.
		/// Removes all resources owned by this object from the resource name service.
		/// </summary>
		protected override void UserDispose()
		{
			// This uses the field rather than the property, so a service that was never fetched is
			// not acquired during dispose.
			if (m_resourceNameService != null)
			{
				m_resourceNameService.Remove(this, ResourceKind.Asset);
				m_resourceNameService.Remove(this, ResourceKind.Connection);
				m_resourceNameService.Remove(this, ResourceKind.DriverSession);
				m_resourceNameService.Remove(this, ResourceKind.DrivingData);
			}
			base.UserDispose ();
		}
		#endregion

		#region acquireresource methods and helper vars
		/// <summary>
		/// Initializes the compsite module.
		/// </summary>
		protected override void ObtainResources()
		{
			base.ObtainResources();

			IConnectionService connectionService = GetService(typeof(IConnectionService)) as IConnectionService;
			if (connectionService != null)
			{
				// Connection state is initialized before any asset is acquired.
				connectionService.Initialize(this, InitialConnectionState);
			}

			Hashtable resourceInfo = Document.GetResourceInfo();
			foreach (DocumentModel.ResourceInfo info in resourceInfo.Values)
			{
				// Only Asset resources are supported. Any other kind aborts with an exception,
				// after the connection service has already been initialized.
				if (info.Kind != ResourceKind.Asset)
					throw new CompositeMeasurementException(string.Format(Resources.CompositeMeasurementResourceUnsupported, info.Name));

				// getting assets
				if (AssetDescriptorService != null)
				{
					object oRes = AssetDescriptorService.GetAssetDescriptor(this, info.ResourceName, info.Type, info.Required);

					// set freestanding descriptor on class field.
					// TM Custom Code for composite Measurement. For Context Invoke tracking and to set the field by reflection to avoid Cas permissions problems.
					try
					{
						// The field named by the resource's name attribute receives the
						// descriptor. The same lookup rules as for m_root apply.
						GetType().InvokeMember(info.Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetField, null, this, new object[] {oRes});
					}
					catch(Exception exception) 
					{
						throw new CompositeMeasurementException(string.Format(Resources.Culture, Resources.CompositeMeasurementCouldNotAccessField, new object[]{info.Name}), exception); 
					}
					// TM Custom Code...end
				}
			}
		}

		/// <summary>
		/// Determines whether a given acquired resource is included in the AcquireResources 
		/// list.
		/// </summary>
		/// <param name="resource">The resource.</param>
		/// <returns>A boolean indicating whether the resource is included.</returns>
		public bool IsInstalled(object resource)
		{
			// This only checks for null; the resource is not looked up.
			return resource != null;
		}

		/// <summary>
		/// Determines whether a given acquired resource is included in the AcquireResources 
		/// list.
		/// </summary>
		/// <param name="acquisitionName">The acquisitionName.</param>
		/// <returns>A boolean indicating whether the resource is included.</returns>
		public bool IsInstalled(string acquisitionName)
		{
			object oRes = AssetDescriptorService.GetAssetDescriptor(this, acquisitionName, typeof(AssetDescriptor), false);
			return (oRes != null);
		}

		/// <summary>
		/// Determines whether a given asset is Installed.
		/// </summary>
		/// <param name="assetAcquisitionName">The Asset Acquisition Name.</param>
		/// <returns>
		/// Returns the asset if it is installed and null if it is not.
		/// </returns>
		public AssetDescriptor IsPresent(string assetAcquisitionName)
		{
			object assetDescriptor = AssetDescriptorService.GetAssetDescriptor(this, assetAcquisitionName, typeof(AssetDescriptor), false);
			// Results that are not an AssetDescriptor are reported as not present.
			if (assetDescriptor is AssetDescriptor)
				return (AssetDescriptor)assetDescriptor;
			else
				return null;
		}
		#endregion

		#region policy accessor
		/// <summary>
		/// Class implementation of policy data
		/// </summary>
		protected class PolicyData : Utility.PolicyData
		{
			public PolicyData(Object owner) : base(owner)
			{}

			/// <summary>
			/// Carryover TMFramework.Policies because this class is inherited by Test
			/// </summary>
			[DefaultValue(true)]
			[Description("Determines whether an Invalid StateTransition should throw an exception or not.")]
			public bool ThrowOnInvalidTransition
			{
				get
				{
					return (bool)GetPolicy("ThrowOnInvalidTransition");
				}
			}
		}

		/// <summary>
		/// Gets the policies for this class.
		/// </summary>
		/// <value>
		/// The policies.
		/// </value>
		protected PolicyData Policies
		{
			get
			{
				if (m_Policies == null)
				{
					m_Policies = CreatePolicies();
				}
				// If an override of CreatePolicies returns a type not derived from this nested
				// PolicyData, this returns null.
				return m_Policies as PolicyData;
			}
		}
		private Utility.PolicyData m_Policies = null;

		/// <summary>
		/// Creates the policies for this object.
		/// </summary>
		/// <returns>A policy object.</returns>
		protected virtual Utility.PolicyData CreatePolicies()
		{
			return new PolicyData(this);
		}

		/// <summary>
		/// Gets all of the policies for this object.
		/// </summary>
		/// <param name="sp">Service provider.</param>
		/// <returns>A collection of all the property decriptors.</returns>
		static public PropertyDescriptorCollection GetAllPolicies(IServiceProvider sp)
		{
			// A fresh PolicyData is built on the given provider, so no composite instance is
			// needed.
			return PolicyData.GetAllPolicies(new PolicyData(sp));
		}
		#endregion

		#region document model
		private DocumentModel m_documentModel = null;

		private DocumentModel Document
		{
			get
			{
				if (m_documentModel == null)
				{
					// The model is cached before SetDocument runs, so a load failure is not
					// retried. Later accesses see a document with no root element.
					m_documentModel = new DocumentModel(this, Components);
					m_documentModel.SetDocument(GetDefinition());
				}
				return m_documentModel;
			}
		}

		/// <summary>
		/// Retrieve the Composite Measurement Document
		/// This is intended for only internal use.  It is used by the IDriver2 designer.
		/// </summary>
		/// <returns></returns>
		protected virtual Stream GetDefinition()
		{
			// The default returns null, which makes the document load fail when Document is first
			// used. A composite with a definition must override this.
			return null;
		}

		/// <summary>
		/// Nested class containing logic for maintaining description of structure.
		/// </summary>
		private class DocumentModel
		{
			internal DocumentModel(IComponent owner, IContainer ownerContainer)
			{
				Owner = owner;
				OwnerContainer = ownerContainer;
			}

			internal IComponent Owner { get; private set; }
			internal IContainer OwnerContainer { get; private set; }

			internal void SetDocument(Stream documentStream)
			{
				try
				{
					m_document = new XmlDocument();
					// With no resolver, external DTDs and entities referenced by the definition
					// are not fetched.
					m_document.XmlResolver = null;
					m_document.Load(documentStream);
				}
				catch(Exception oEx)
				{
					string sAssemblyName = Owner.GetType().Module.Assembly.FullName;
					string sComponentName = Owner.GetType().FullName;
					// Load errors, including a null stream, are reported with the owner's assembly
					// and type names.
					throw new CompositeMeasurementException(string.Format(Resources.CompositeAssemblyResourceLoadFailure, sAssemblyName, sComponentName), oEx);
				}
			}

			#region public access methods
			/// <summary>
			/// Retrieves a property information object.
			/// </summary>
			/// <param name="propertyName">Name of the property.</param>
			/// <returns>The property information.</returns>
			public PropertyInfo GetPropertyInfo(string propertyName)
			{
				// Only successful lookups are cached, so an unknown name is searched again and
				// throws on every call.
				if (m_cache[propertyName] != null)
				{
					return (PropertyInfo) m_cache[propertyName];
				}
				if (m_document != null && m_document.DocumentElement != null)
				{
					XmlElement childNodes = m_document.DocumentElement["ClassProperties", c_compositeNamespace];
					if (childNodes != null) 
					{
						foreach (XmlNode node in childNodes.ChildNodes)
						{
							if (node.Attributes["name"].Value == propertyName)
							{
								PropertyInfo pi = new PropertyInfo();
								pi.Name = node.Attributes["name"].Value;
								pi.Type = RuntimeDeserializer.ResolveType(Owner, node.Attributes["type"].Value);
								XmlNode boundChildProperties = node["BoundChildProperty", c_defaultNamespace];
								if (boundChildProperties != null)
								{
									pi.Bindings = (string[]) new TmStringArrayTypeConverter().ConvertFromInvariantString(boundChildProperties.InnerText);
								}
								m_cache[propertyName] = pi;
								return pi;
							}
						}
					}
				}
				// This never returns null: an undefined property always throws.
				throw new PropertyAccessException(string.Format(Resources.PropertyNotDefined, propertyName));
			}

			/// <summary>
			/// Gets a collection of the children components of the main composite measurement.
			/// </summary>
			/// <returns>Hashtable containing all the children components.</returns>
			public Hashtable GetComponentInfo()
			{
				Hashtable components = new Hashtable();
				foreach (XmlNode module in m_document.DocumentElement["ChildComponents", c_compositeNamespace].ChildNodes)
				{
					ComponentInfo newComponent = new ComponentInfo();
					newComponent.Name = module.Attributes["name"].Value;
					newComponent.Type = RuntimeDeserializer.ResolveType(Owner, module.Attributes["type"].Value);
					newComponent.Kind = ComponentInfo.ComponentKind.Module;
					// Only the exact lowercase string "true" marks a root.
					newComponent.IsRoot = (module.Attributes["root"] != null && module.Attributes["root"].Value == "true");
					// A missing initializationOrder means -1. int.Parse uses the current culture
					// and throws on non-numeric text.
					newComponent.SetupOrder = module.Attributes["initializationOrder"] != null ? int.Parse(module.Attributes["initializationOrder"].Value) : -1;
					// Names must be unique across ChildComponents, Components and SelectorModules,
					// because a repeat makes Hashtable.Add throw.
					components.Add(newComponent.Name, newComponent);
				}
				if (m_document.DocumentElement["Components", c_compositeNamespace] != null)
				{
					foreach (XmlNode component in m_document.DocumentElement["Components", c_compositeNamespace].ChildNodes)
					{
						ComponentInfo newComponent = new ComponentInfo();
						newComponent.Name = component.Attributes["name"].Value;
						newComponent.Type = RuntimeDeserializer.ResolveType(Owner, component.Attributes["type"].Value);
						newComponent.Kind = ComponentInfo.ComponentKind.Other;
						components.Add(newComponent.Name, newComponent);
					}
				}

				XmlNode selectors = m_document.DocumentElement["SelectorModules", c_compositeNamespace];
				if (selectors != null)
				{
					foreach (XmlNode selector in selectors.ChildNodes)
					{
						ComponentInfo newComponent = new ComponentInfo();
						newComponent.Name = selector.Attributes["name"].Value;
						newComponent.Kind = ComponentInfo.ComponentKind.Selector;
						newComponent.IsRoot = (selector.Attributes["root"] != null && selector.Attributes["root"].Value == "true");
						// Selectors get no Type and keep SetupOrder -1. Their Children element
						// holds the candidate child names in priority order.
						newComponent.SelectorChildNames = (string[]) new TmStringArrayTypeConverter().ConvertFromInvariantString(selector["Children", c_compositeNamespace].InnerText);
						components.Add(newComponent.Name, newComponent);
					}
				}
				return components;
			}


			/// <summary>
			/// Gets a collection of the resources required by the main composite measurement.
			/// </summary>
			/// <returns>Haslist containing all the resource infos.</returns>
			public Hashtable GetResourceInfo()
			{
				Hashtable resourceList = new Hashtable();
				XmlNode resourcesNode = m_document.DocumentElement["Resources", c_compositeNamespace];
				if (resourcesNode != null)
				{
					foreach (XmlNode resource in resourcesNode.ChildNodes)
					{
						ResourceInfo info = new ResourceInfo();
						info.Name = resource.Attributes["name"].Value;
						// Kind is parsed case-sensitively here, while resource map kinds are
						// parsed ignoring case.
						info.Kind = (ResourceKind)Enum.Parse(typeof(ResourceKind), resource["Kind", c_defaultNamespace].InnerText);
						info.Type = RuntimeDeserializer.ResolveType(Owner, resource["Type", c_defaultNamespace].InnerText);
						info.ResourceName = resource["AcquisitionName", c_defaultNamespace].InnerText;
						// either required or optional
                        if (resource["Required", c_defaultNamespace] != null)
                        {
                            info.Required = bool.Parse(resource["Required", c_defaultNamespace].InnerText);
                        }
                        // Required defaults to true. If both Required and Optional are given,
                        // Optional is read last and wins.
                        if (resource["Optional", c_defaultNamespace] != null)
                        {
						    info.Required = !bool.Parse(resource["Optional", c_defaultNamespace].InnerText);
                        }

                        resourceList.Add(info.Name, info);
					}
				}
				return resourceList;
			}


			/// <summary>
			/// Gets a collection of resource map entries for the list of resources required by a component.
			/// </summary>
			/// <param name="childName">The child component to find resource entries for.</param>
			/// <returns>Haslist containing all the resource map entries.</returns>
			public ResourceMapEntry[] GetResourceMapEntries(string childName)
			{
				ArrayList resourceList = new ArrayList();
				if (m_document != null && m_document.DocumentElement != null)
				{
					XmlNode resourceMap = m_document.DocumentElement["ResourceMap", c_compositeNamespace];
					if (resourceMap != null)
					{
						foreach (XmlNode resource in resourceMap.ChildNodes)
						{
							if (resource.Attributes["requestor"].Value == childName)
							{
								ResourceMapEntry info = new ResourceMapEntry();
								info.RequestorName = resource.Attributes["requestor"].Value;
								info.RequestorResourceName = resource.Attributes["resource"].Value;
								info.MappedResourceName = resource.Attributes["mappedResource"].Value;
								info.ResourceKind = (ResourceKind) Enum.Parse(typeof(ResourceKind), resource.Attributes["kind"].Value, true);

								resourceList.Add(info);
							}
						}
					}
				}
				// The result is an empty array when there is no document or no ResourceMap.
				return (ResourceMapEntry[]) resourceList.ToArray(typeof(ResourceMapEntry));
			}

			/// <summary>
			/// Call the evaluate selector method on the root compsoite measurement.
			/// </summary>
			/// <param name="childName"></param>
			/// <returns></returns>
			public bool EvaluateExpression(string childName)
			{
                try
                {
                    // Owner is the composite passed in by the Document property. Any exception
                    // from the evaluation is wrapped with the child name.
                    return ((CompositeMeasurement)Owner).EvaluateSelectorExpression(childName);
                }
				catch(Exception oEx)
				{
					throw new CompositeMeasurementException(string.Format(Resources.CompositeSelectorExpressionEvaluationException, childName), oEx);
				}
			}

			/// <summary>
			/// Given a name of a child component, this method finds its node in the
			/// XML document model.
			/// </summary>
			/// <param name="childName">The name of the child.</param>
			/// <returns>The XML node of the child.</returns>
			private XmlNode FindChildNode(string childName)
			{
				if (m_document == null || m_document.DocumentElement == null)
					return null;

				XmlElement childNodes = m_document.DocumentElement["ChildComponents", c_compositeNamespace];
				if (childNodes == null)
					return null;

				foreach (XmlNode childNode in childNodes.ChildNodes)
				{
					// ChildComponents is searched before Components, so a name in both resolves to
					// the module. Selectors have no node here and give null.
					if (childNode.Attributes["name"].Value == childName)
					{
						return childNode;
					}
				}

				XmlElement otherNodes = m_document.DocumentElement["Components", c_compositeNamespace];
				if (otherNodes != null)
				{
					foreach (XmlNode otherNode in otherNodes.ChildNodes)
					{
						if (otherNode.Attributes["name"].Value == childName)
						{
							return otherNode;
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Creates a child component.
			/// </summary>
			/// <param name="childName">The name of the child to create.</param>
			/// <returns>The child component.</returns>
			public object CreateChild(string childName)
			{
				XmlNode childNode = FindChildNode(childName);
				RuntimeDeserializer deserializer = new RuntimeDeserializer(Owner, OwnerContainer);
				object childComponent = deserializer.Deserialize(deserializer, childNode);
				return childComponent;
			}
			/// <summary>
			/// Reinitialize child component object.
			/// </summary>
			/// <param name="childName">The name of the child to create.</param>
			/// <returns>The child component.</returns>
			public void ReinitializeChild(string childName)
			{
				XmlNode childNode = FindChildNode(childName);
				RuntimeDeserializer deserializer = new RuntimeDeserializer(Owner, OwnerContainer);
				XmlDomSerializer.ReinitializeComponent(deserializer, childNode);
			}
			#endregion

			public class PropertyInfo
			{
				public PropertyInfo() {}

				public string   Name;
				public Type     Type;
				public string[] Bindings;
			}

			public class ResourceInfo
			{
				public ResourceInfo() {}

				public string       Name;
				public string       ResourceName;
				public ResourceKind Kind;
				public Type         Type;
				public bool         Required = true;
			}

			public class ResourceMapEntry
			{
				public ResourceMapEntry() {}
				public string RequestorName;
				public string RequestorResourceName;
				public string MappedResourceName;
				public ResourceKind ResourceKind;
			}

			public class ComponentInfo
			{
				public ComponentInfo() {}

				public enum ComponentKind
				{
					Module = 0,
					Selector = 1,
					Other = 2
				};

				public string           Name;
				public Type             Type;
				public bool				IsRoot;
				public ComponentKind    Kind;
				public string[]         SelectorChildNames;
				public int              SetupOrder = -1;
			}

			#region local vars
			private XmlDocument m_document = null;
			private readonly Hashtable m_cache = new Hashtable();

			#endregion

			#region namespaces
			private const string c_compositeNamespace = "urn:Agilent.TMDeveloper.ComponentModel:CompositeMeasurement-2";
			private const string c_defaultNamespace = "urn:Agilent.TMDeveloper.ComponentModel:TMComponentModel-2";
			#endregion
		}

		#endregion

		/// <summary>
		/// Implementation of evaluator on composite of expression instance.
		/// </summary>
		/// <returns>a value indicating whether the measurement is enabled.</returns>
		public virtual bool EvaluateExpression(string enabledString)
		{
			// Only the empty string and exactly "true" short-circuit without compiling. "True" or
			// " true" are compiled as expressions.
			if (enabledString == string.Empty || enabledString == "true")
			{
				return true;
			}
			// The evaluator is built from the first non-trivial string and cached. Later calls
			// reuse it whatever string they pass.
			if (m_enabledExpression == null)
			{
				Hashtable locals = new Hashtable();
				foreach(IComponent component in (this as ITmRuntime).ChildComponents)
				{
					locals.Add(component.Site.Name, component);
				}
				ResourceDescriptorCollection resources = ResourceAnalyzer.GetResources(this, true);
				foreach(ResourceDescriptor resourceDescriptor in resources)
				{
					// Child site names and resource local names share one table, so a resource
					// whose local name equals a child name makes Hashtable.Add throw.
					locals.Add(resourceDescriptor.LocalName, new ResourceTypeKind(resourceDescriptor.Type, resourceDescriptor.ResourceKind));
				}
                try
                {
    				m_enabledExpression = ExpressionService.CreateExpressionEvaluator(this, enabledString, CodeLanguage.CSharp, locals, null);
                }
                catch (Exception exception)
                {
                    // Errors building the evaluator surface as SequenceException with the original
                    // as inner exception.
                    throw new SequenceException(string.Format("Invalid Enabled string format: {0}", exception.Message), exception);
                }
			}
			return m_enabledExpression.Evaluate(this);
		}

		IExpressionEvaluator m_enabledExpression;

        /// <summary>
        /// Called when a selector expression needs evaluation.
        /// </summary>
        /// <param name="childName">The name of the child component to evaluate for.</param>
        /// <returns>Whether the child component is enabled.</returns>
        protected virtual bool EvaluateSelectorExpression(string childName)
        {
            // Any composite with selectors must override this, because the base throws for every
            // child. It is only reached at runtime, since selectors are not evaluated in design
            // mode.
            throw new CompositeMeasurementSelectorException(childName);
        }
	
		/// <summary>
		/// Creates a child component.
		/// </summary>
		/// <param name="childName">The name of the child component to create.</param>
		/// <returns>The child component.</returns>
		private object CreateChildComponent(string childName)
		{
			object childComponent = Document.CreateChild(childName);
			// set it on the class.
			// TM Custom Code for composite Measurement. For Context Invoke tracking and to set the field by reflection to avoid Cas permissions problems.
			try
			{
				// childName must match a field reachable from the runtime type, following the same
				// rules as m_root.
				GetType().InvokeMember(childName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetField, null, this, new object[] {childComponent});
			}
			catch(Exception exception) 
			{
				throw new CompositeMeasurementException(string.Format(Resources.Culture, Resources.CompositeMeasurementCouldNotAccessField, new object[]{childName}), exception); 
			}
			// TM Custom Code...end
			return childComponent;
		}
		
		private PropertyDescriptor GetBoundPropertyDescriptor(string binding, out object child)
		{
			child = null;
			// A binding has the form "Child.Property", and only the first two dot-separated parts
			// are used. A missing child or property returns null with child null, so the caller
			// moves on to the next binding.
			string[] bindingParts = binding.Split('.');

			object component = Components.Components[bindingParts[0]];
			if (component == null) return null;
			PropertyDescriptor pd = TypeDescriptor.GetProperties(component)[bindingParts[1]];
			if (pd == null) return null;
			child = component;
			return pd;
		}

        /// <summary>
        /// Gets a property from one of the child components.
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>Property's value</returns>
        protected object GetProperty(string propertyName)
        {
            if (!ChildComponentsCreated)
            {
                CreateChildComponents();
            }
            DocumentModel.PropertyInfo info = Document.GetPropertyInfo(propertyName);
            if (info == null)
            {
                return null;
            }
            if (info.Bindings == null)
            {
                return null;
            }
            // The first binding whose child exists supplies the value.
            foreach (string binding in info.Bindings)
            {
                object component;
                PropertyDescriptor pd = GetBoundPropertyDescriptor(binding, out component);
                if (component != null)
                {
                    // The declared type must equal the child's property type exactly, so a derived
                    // or assignable type is rejected.
                    if (info.Type != pd.PropertyType)
                    {
                        throw new PropertyAccessException(string.Format(Resources.PropertyGetTypeMismatch, propertyName, binding));
                    }
                    return pd.GetValue(component);
                }
            }
            throw new PropertyAccessException(string.Format(Resources.PropertyNoChildAvailable, propertyName));
        }
		

		/// <summary>
		/// Sets a property on one of the child components.
		/// </summary>
		/// <param name="propertyName">Name of the property</param>
		/// <param name="value">new value</param>
		protected void SetProperty(string propertyName, object value)
		{
			if (!ChildComponentsCreated)
			{
				CreateChildComponents();
			}
			DocumentModel.PropertyInfo info = Document.GetPropertyInfo(propertyName);
			if (info == null)
			{
				return;
			}
			if (info.Bindings == null)
			{
				return;
			}
			// Unlike GetProperty, the value is written to every bound child that exists. If none
			// exist, nothing is written and no error is raised.
			foreach(string binding in info.Bindings)
			{
				object component;
				PropertyDescriptor pd = GetBoundPropertyDescriptor(binding, out component);
				if (component != null)
				{
					if (pd.PropertyType != info.Type)
					{
						throw new PropertyAccessException(string.Format(Resources.PropertySetTypeMismatch, propertyName, binding));
					}
					pd.SetValue(component, value);
				}
			}
		}

		#region IServiceProvider Members
		object IServiceProvider.GetService(Type serviceType)
		{
			return GetService(serviceType);
		}
		#endregion

		#region ISubmoduleService Members

		object ISubmoduleService.GetSubmodule(string name)
		{
			return GetSubmoduleInternal(null, name, true);
		}


		object ISubmoduleService.GetSubmodule(object requestor, string name)
		{
			return GetSubmoduleInternal(requestor, name, true);
		}


		object ISubmoduleService.GetSubmodule(object requestor, string name, bool throwException)
		{
			return GetSubmoduleInternal(requestor, name, throwException);
		}


		/// <summary>
		/// The requested type is not used for the lookup or for any check.
		/// </summary>
		object ISubmoduleService.GetSubmodule(object requestor, string name, Type type)
		{
			return GetSubmoduleInternal(requestor, name, true);
		}

		object ISubmoduleService.GetSubmodule(object requestor, string name, Type type, bool throwException)
		{
			return GetSubmoduleInternal(requestor, name, throwException);
		}


		#endregion

		/// <summary>
		/// Gets a service for this object.
		/// </summary>
		/// <param name="serviceType">Type of service to get.</param>
		/// <returns>An object for the service.</returns>
		protected override object GetService(Type serviceType)
		{
			if (serviceType == typeof(ISubmoduleService))
			{
				// Children asking for ISubmoduleService get this composite, which resolves names
				// through the relationships built in CreateChildComponents.
				return this;
			}

			return base.GetService(serviceType);
		}

		/// <summary>
		/// Gets a child component given a string instance name.
		/// </summary>
		/// <param name="requestor">The component requesting the module</param>
		/// <param name="name">The name of the child module.</param>
		/// <param name="throwException">Flag indicating whether exeption should be thrown.</param>
		/// <returns>The child module.</returns>
		protected virtual object GetSubmoduleInternal(object requestor, string name, bool throwException)
		{
			string requestorName = "";
			if (requestor is IComponent && (requestor as IComponent).Site != null)
			{
				requestorName = (requestor as IComponent).Site.Name;
			}
			// A requestor without a Site is looked up under the empty name, giving keys such as
			// ".Source".
			string actualName = m_relationships.Lookup(requestorName, name);

			if (actualName == null)
			{
                if (throwException)
                {
                    throw new ComponentNotFoundException(string.Format(Resources.SubmoduleNotFound, requestorName, name));
                }
				return null;
			}

			object childComponent = Components.Components[actualName];
			// When throwException is false, a resolved name whose component is missing returns
			// null.
			if (childComponent == null)
			{
				if (throwException)
				{
					throw new ComponentNotFoundException(string.Format(Resources.SubmoduleNotFound, requestorName, name));
				}

			}
			return childComponent;
		}

		#region service properties
		/// <summary>
		/// Gets the driving data service.
		/// </summary>
		/// <value>The driving data service.</value>
		[PublishAction(PublishActions.DoNotPublish)]
		[RuntimeBrowsable(false)]
		protected ITmDataService TmDataService
		{
			get
			{
				// A null service result is not cached, so it is requested again on the next
				// access.
				if (m_tmDataService == null)
				{
					m_tmDataService = (ITmDataService) GetService(typeof(ITmDataService));
				}
				return m_tmDataService;
			}
		}

		/// <summary>
		/// Gets the driving data service.
		/// </summary>
		/// <value>The driving data service.</value>
		[Obsolete("Use 'TmDataService' instead")]
		[PublishAction(PublishActions.DoNotPublish)]
		[RuntimeBrowsable(false)]
		protected ITmDataService DrivingDataService
		{
			get
			{
				// This shares m_tmDataService with TmDataService, so either property fills the
				// cache for both.
				if (m_tmDataService == null)
				{
					m_tmDataService = (ITmDataService) GetService(typeof(ITmDataService));
				}
				return m_tmDataService;
			}
		}
		
		/// <summary>
		/// Gets the resource name service.
		/// </summary>
		/// <value>The resource name service.</value>
		[PublishAction(PublishActions.DoNotPublish)]
		[RuntimeBrowsable(false)]
		protected IResourceNameService ResourceNameService
		{
			get
			{
				if (m_resourceNameService == null)
				{
					m_resourceNameService = (IResourceNameService) GetService(typeof(IResourceNameService));
				}
				return m_resourceNameService;
			}
		}

		/// <summary>
		/// Gets the Expression service.
		/// </summary>
		/// <value>The expression service.</value>
		[PublishAction(PublishActions.DoNotPublish)]
		[RuntimeBrowsable(false)]
		protected IExpressionService ExpressionService
		{
			get
			{
				if (m_ExpressionService == null)
				{
					m_ExpressionService = (IExpressionService) GetService(typeof(IExpressionService));
				}
				return m_ExpressionService;
			}
		}

		/// <summary>
		/// Gets the component service.
		/// </summary>
		/// <value>The component service.</value>
		[PublishAction(PublishActions.DoNotPublish)]
		[RuntimeBrowsable(false)]
		protected IComponentService ComponentService
		{
			get
			{
				if (m_componentService == null)
				{
					m_componentService = (IComponentService)GetService(typeof(IComponentService));
				}
				return m_componentService;
			}
		}

		/// <summary>
		/// Gets the asset descriptor service.
		/// </summary>
		/// <value>The asset descriptor service.</value>
		[PublishAction(PublishActions.DoNotPublish)]
		[RuntimeBrowsable(false)]
		protected IAssetDescriptorService AssetDescriptorService
		{
			get
			{
				if (m_assetDescriptorService == null)
				{
					m_assetDescriptorService = (IAssetDescriptorService)GetService(typeof(IAssetDescriptorService));
				}
				return m_assetDescriptorService;
			}
		}

		private IAssetDescriptorService m_assetDescriptorService;
		private IComponentService m_componentService;
		private IExpressionService m_ExpressionService;
		private IResourceNameService m_resourceNameService;
		private ITmDataService m_tmDataService;
		#endregion
	}
}
