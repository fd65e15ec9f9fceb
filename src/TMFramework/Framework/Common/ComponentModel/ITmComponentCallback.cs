using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Implemented by an object that acts as a callback.
    /// </summary>
    /// <seealso cref="CallbackProxy"/>
    public interface ITmComponentCallback
    {
        void StateChanged(TmComponentStateChangeEventArgs state);
        /// <summary>
        /// Receives only the bare state, without the event args that StateChanged carries.
        /// </summary>
        void ChildStateChanged(TmComponentState state);
    }
}
