using System;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	/// <summary>
	/// The runtime view of a CompositeMeasurement.
	/// </summary>
	public interface ICompositeMeasurementRuntime : ITmRuntime
	{
	}

	/// <summary>
	/// The type and kind of a resource, as a variable of an Enabled expression.
	/// </summary>
	public class ResourceTypeKind
	{
		/// <summary>
		/// Creates the pair.
		/// </summary>
		/// <param name="type">The type of the resource.</param>
		/// <param name="kind">The kind of the resource.</param>
		public ResourceTypeKind(Type type, ResourceKind kind)
		{
			Type = type;
			Kind = kind;
		}

		/// <summary>Gets the type of the resource.</summary>
		public Type Type { get; private set; }

		/// <summary>Gets the kind of the resource.</summary>
		public ResourceKind Kind { get; private set; }
	}
}
