using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMFramework.ComponentModel.Utility
{
	/// <summary>
	/// Defines an event handler that provides IDs and detail for when a child component's(ITmComponent) state changes
	/// </summary>
	public delegate void TmChildStateChangeEventHandler(object sender, TmChildStateChangeEventArgs e);
}
