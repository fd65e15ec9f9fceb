using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMFramework.ComponentModel
{
	/// <summary>
	/// Defines an event handler that provides IDs and detail for when a TmExecutable's state changes
	/// </summary>
	public delegate void TmExecutableStateChangeEventHandler(object sender, TmExecutableStateChangeEventArgs e);

}
