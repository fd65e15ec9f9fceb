namespace Agilent.TMFramework.ComponentModel.Services.Data
{
	/// <summary>
	/// Defines the signature of an event generated when configuration data values are replaced or deleted.
	/// </summary>
	public delegate void ConfigurationDataChangeEventHandler(object sender, ConfigurationDataChangeEventArgs e);	

}
