namespace Agilent.TMFramework.ComponentModel
{
	using System;

	/// <summary>
	/// Attribute for Name and Description.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field |
		AttributeTargets.Interface)]
	public sealed class NameAttribute : Attribute
	{
		/// <summary>
		/// A constructor for NameAttribute class.
		/// </summary>
		/// <param name="name">The name</param>
		public NameAttribute(string name)
		{
			// Stored as given; null and empty are accepted here and reported as the default by
			// IsDefaultAttribute.
			Name = name;
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Default == the Name == string.Empty.
		/// </summary>
		/// <returns>Whether the name is null or empty</returns>
		public override bool IsDefaultAttribute()
		{
			// Null and empty both count as the default, so new NameAttribute("") is a default
			// attribute; any other string, even whitespace, is not.
			if (string.IsNullOrEmpty(Name))
				return true;

			return false;
		}  
	}
}
