using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMFramework.ComponentModel
{
	/// <summary>
	/// Defines a event handler that provides id
	/// </summary>
	public delegate void TmComponentStateChangeEventHandler(object sender, TmComponentStateChangeEventArgs e);
}
