using System;
using System.ComponentModel;
using System.Reflection;

namespace Agilent.TMFramework.ComponentModel.Utility
{
    /// <summary>
    /// Defines the properties and events shared by both design-environment components and runtime data.
    /// </summary>
    public interface ITmRuntime
    {
        /// <summary>
        /// Gets the child components aggregated by this test component.
        /// </summary>
        ComponentCollection ChildComponents { get;}

		/// <summary>
		/// Gets the data components aggregated by this test component.
        /// </summary>
        IContainer DataComponents { get; }

        /// <summary>
        /// Gets the current state of this component.
        /// </summary>
        TmComponentState State { get; }

        /// <summary>
        /// Occurs when the state of this component changes.
        /// </summary>
        event TmComponentStateChangeEventHandler StateChanged;

        /// <summary>
        /// Gets the list of primitive properties and their protected values.
        /// </summary>
        /// <returns>the list of primitive properties and their protected values.</returns>
        PropertyDescriptorCollection GetProperties();

        /// <summary>
        /// Filters the returned properties by reflection BindingFlags, for example Public |
        /// Instance, and by the given attributes. The parameterless overload is documented as
        /// returning primitive properties with their protected values.
        /// </summary>
        PropertyDescriptorCollection GetProperties(BindingFlags bindingFlags, Attribute[] filterAttributes);
    }
}
