using System;

namespace Agilent.TMFramework.ComponentModel
{
	/// <summary>
	/// The service manager of a TMFramework host: the provider that components ask for the services
	/// their site does not hold.
	/// </summary>
	public interface ITmServiceManager : IServiceProvider
	{
	}
}
