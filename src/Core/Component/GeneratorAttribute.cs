using System;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Names the code generator that the designer uses for a component class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public sealed class GeneratorAttribute : Attribute
	{
		/// <summary>
		/// Creates the attribute.
		/// </summary>
		/// <param name="generatorTypeName">The assembly qualified name of the generator type.</param>
		public GeneratorAttribute(string generatorTypeName)
		{
			GeneratorTypeName = generatorTypeName;
		}

		/// <summary>
		/// Gets the assembly qualified name of the generator type.
		/// </summary>
		public string GeneratorTypeName { get; private set; }
	}

	/// <summary>
	/// Marks a property (such as a data column) as hidden from the user.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class HiddenAttribute : Attribute
	{
		/// <summary>The property is hidden.</summary>
		public static readonly HiddenAttribute Yes = new HiddenAttribute(true);
		/// <summary>The property is not hidden.</summary>
		public static readonly HiddenAttribute No = new HiddenAttribute(false);
		/// <summary>The default: not hidden.</summary>
		public static readonly HiddenAttribute Default = No;

		/// <summary>
		/// Creates the attribute.
		/// </summary>
		/// <param name="hidden">true to hide the property.</param>
		public HiddenAttribute(bool hidden)
		{
			IsHidden = hidden;
		}

		/// <summary>
		/// Gets whether the property is hidden.
		/// </summary>
		public bool IsHidden { get; private set; }

		/// <summary>
		/// Determines whether this attribute holds the default value.
		/// </summary>
		public override bool IsDefaultAttribute()
		{
			return !IsHidden;
		}

		/// <summary>
		/// Determines if an object is equal to another object.
		/// </summary>
		public override bool Equals(object obj)
		{
			HiddenAttribute other = obj as HiddenAttribute;
			return other != null && other.IsHidden == IsHidden;
		}

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return IsHidden.GetHashCode();
		}
	}
}
