namespace Agilent.TMFramework.ComponentModel
{
	/// <summary>
	/// Provides an enumeration of possible publish actions from a result.
	/// </summary>
	public enum PublishActions
	{
		/// <summary>
		/// Result is not a candidate for publishing.
		/// </summary>
		DoNotPublish = 0,

		/// <summary>
		/// Result may be published after <see cref="ParameterResultAttributes.Publish"/> is called by the framework.
		/// </summary>
		Publish = 1,
		

		/// <summary>
		/// Result value is inherited from component parent
		/// </summary>
		Inherited = 3,

		/// <summary>
		/// Result should notify it's container when it changes value.
		/// </summary>
		NotifyOnChange = 5,

		/// <summary>
		/// Result value is inherited from component parent and notifies it container on changed value.
		/// </summary>
		InheritedAndNotifyOnChange = 7
	}
}
