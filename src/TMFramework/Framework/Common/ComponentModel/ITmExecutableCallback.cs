using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Implemented by an object that acts as a callback.
    /// </summary>
    /// <seealso cref="CallbackProxy"/>
    public interface ITmExecutableCallback : ITmComponentCallback
    {
        /// <summary>
        /// Overloads the inherited StateChanged by argument type, so implementers must provide
        /// both.
        /// </summary>
        void StateChanged(TmExecutableStateChangeEventArgs stateArgs);
    }
}
