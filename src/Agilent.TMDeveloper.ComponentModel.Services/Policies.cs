using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Data;
using Agilent.TMDeveloper.ComponentModel.Limits;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>A delegate for handling changes in policies</summary>
    /// <param name="sender">Event sender</param>
    /// <param name="args">Event arguments</param>
    public delegate void PolicyChangedHandler(object sender, PolicyChangedEventArgs args);
}
