using System;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Identifies the transition methods for which call the child component's corresponding method.
    /// </summary>
    [Flags]
    public enum AutoTransitionChild
    {
        /// <summary>
        /// Default no methods are automatically called in a child component when the equivalent state is called in
        /// the current component.
        /// </summary>
        None = 0, 

        /// <summary>
        /// This flag indicates whether a child component's Assemble()
        /// method will be invoked when a parent sequences Assemble() 
        /// method is invoked.
        /// </summary>
        /// <remarks>
        /// When true, the child component's Assemble method will be invoked when the parent sequences
        /// Assemble() method is invoked.
        /// When false, the child component's Assemble method will be 
        /// invoked only when the child component's Assemble() method is 
        /// invoked manually.
        /// </remarks>
        Assemble = 1,

        /// <summary>
        /// This flag indicates whether a child component's Setup()
        /// method will be invoked when a parent sequences Setup() 
        /// method is invoked.
        /// </summary>
        /// <remarks>
        /// When true, the child component's Setup method will be invoked when the parent sequences
        /// Setup() method is invoked.
        /// When false, the child component's Setup method will be 
        /// invoked only when the child component's Setup() method is 
        /// invoked manually.
        /// </remarks>
        Setup = 2,

        /// <summary>
        /// This flag indicates whether a child component's Cleanup()
        /// method will be invoked when a parent sequences Cleanup() 
        /// method is invoked.
        /// </summary>
        /// <remarks>
        /// When true, the child component's Cleanup method will be invoked when the parent sequences
        /// Cleanup() method is invoked.
        /// When false, the child component's Cleanup method will be 
        /// invoked only when the child component's Cleanup() method is 
        /// invoked manually.
        /// </remarks>
        Cleanup = 4,

        /// <summary>
        /// This flag indicates whether a child component's Clear()
        /// method will be invoked when a parent sequences Clear() 
        /// method is invoked.
        /// </summary>
        /// <remarks>
        /// When true, the child component's Clear method will be invoked when the parent sequences
        /// Clear() method is invoked.
        /// When false, the child component's Clear method will be 
        /// invoked only when the child component's Clear() method is 
        /// invoked manually.
        /// </remarks>
        Clear = 8
    }
}
