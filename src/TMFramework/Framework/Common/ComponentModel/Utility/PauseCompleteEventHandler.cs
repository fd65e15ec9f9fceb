namespace Agilent.TMFramework.ComponentModel.Utility
{
    /// <summary>
    /// Events of this signature are invoked when a pause operation completes.
    /// </summary>
    public delegate void PauseCompleteEventHandler(object sender, PauseCompleteEventArgs e);
}
