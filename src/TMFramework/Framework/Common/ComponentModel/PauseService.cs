using System;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Indicates a style of pause point combining pausing, stopping, or both.
    /// </summary>
    [Flags]
    public enum PausePointKind
    {
        /// <summary>
        /// No pauses may occur at this pause point.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Pauses may occur at this pause point.
        /// </summary>
        Pause = 0x01,

        /// <summary>
        /// Stops may occur at this pause point.
        /// </summary>
        Stop = 0x02,

        /// <summary>
        /// Aborts may occur at this pause point.
        /// </summary>
        Abort = 0x04,

        /// <summary>
        /// Pauses, abortss and stops may occur at this pause point.
        /// </summary>
        All = 0x07
    };
}
