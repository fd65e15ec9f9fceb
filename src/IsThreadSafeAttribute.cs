using System;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Indicates whether a component is thread safe.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public class IsThreadSafeAttribute : Attribute
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="val">If the component or after design module is thread safe.</param>
		public IsThreadSafeAttribute(bool val)
		{
			// There is no parameterless constructor, so the flag must be given when applied. The
			// setter still allows it to change later.
			IsThreadSafe = val;
		}

		/// <summary>
		/// Gets or sets whether the component is thread safe.
		/// </summary>
		public bool IsThreadSafe { get; set; }
	}
}
