using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	/// <summary>
	/// Available developer options for actions to take when a pause on fail occurs (a the framework layer this
	/// functionality is not available)
	/// </summary>
	public enum PauseOnFailActions{Retry, Continue, AbortComponent, Abort};
}
