using System;
using System.ComponentModel;
using System.Collections;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	/// <summary>
	/// Provides the type converter for a <see cref="AssetDescriptor"/>.
	/// </summary>
	/// <threadsafety static="true" instance="true" />
	public class AssetTypeConverter : TypeTypeConverter
	{
		/// <summary>
		/// Gets the standard values.
		/// </summary>
		/// <param name="context">
		/// The context; may not be null.
		/// </param>
		/// <returns>The <see cref="StandardValuesCollection"/> containing an empty <see cref="AssetDescriptor"/>.</returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList values = new ArrayList(
				new Type[] { typeof(AssetDescriptor) }
				);
			// The property's current type is added when it is not AssetDescriptor. A null value
			// therefore adds a null entry.
			Type currentType = context.PropertyDescriptor.GetValue(context.Instance) as Type;
			if (!values.Contains(currentType))
			{
				values.Add(currentType);
			}
			return new StandardValuesCollection(values);
		}
	}
}
