using System;
using System.ComponentModel;

namespace Agilent.TMFramework.ComponentModel
{
	///<summary>
	/// PublishActionAttribute
	/// Indicates whether a property/field should be saved and/or restored with a Test Module
	/// Default is to include both saving and restoring
	///</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class PublishActionAttribute : Attribute
	{
		///<summary>
		/// The default attribute, set to Publish
		///</summary>
		public static readonly PublishActionAttribute Default =
			new PublishActionAttribute();

		/// <summary>
		/// Field initializer and constructor both yield Publish, so an attribute built either way
		/// starts at Publish.
		/// </summary>
		private PublishActions m_action = PublishActions.Publish;

		///<summary>
		/// Constructor to set the publish action
		///</summary>
		public PublishActionAttribute(PublishActions action)
		{
			m_action = action;
		}

		///<summary>
		/// Set the attribute for saving and restoring
		///</summary>
		public PublishActionAttribute() : this(PublishActions.Publish) {}

		///<summary>
		/// Indcation whether the (IStoreData) RestoreData and/or RebuildObject in TestModules will include just save,
		/// just load, or both save and load
		///</summary>
		public PublishActions Actions
		{
			get { return m_action; }
			set { m_action = value; }
		}

		///<summary>
		/// Indicates whether the action is the default Publish action
		///</summary>
		public override bool IsDefaultAttribute()
		{
			// Only Publish counts as default, so a member explicitly marked Publish compares equal
			// to Default and is treated as if it carried no attribute.
			return m_action == PublishActions.Publish;
		}
	}

	///<summary>
	/// Indicates whether a property or field is browsable at runtime
	///</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class RuntimeBrowsableAttribute : Attribute
	{
		///<summary>
		/// Set the All property to false, so properties and events marked with the 
		/// browsable=false are still not displayed.
		///</summary>
		public static readonly RuntimeBrowsableAttribute Default = new RuntimeBrowsableAttribute();

		///<summary>
		/// Sets whether the property is browsable
		///</summary>
		/// <param name="display"></param>
		public RuntimeBrowsableAttribute(bool display)
		{
			Browsable = display;
		}


		///<summary>
		/// Set the  property browsable
		///</summary>
		public RuntimeBrowsableAttribute()
		{
			Browsable = true;
		}

		/// <summary>
		/// The private setter fixes the value at construction.
		/// </summary>
		public bool Browsable { get; private set; }

		public override bool IsDefaultAttribute()
		{
			// Browsable true is the default, so only RuntimeBrowsable(false) acts as a
			// distinguishing marker.
			return Browsable;
		}
	}
}
