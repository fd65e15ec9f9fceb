using System;

// ReSharper disable once CheckNamespace
namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// indicates whether the item is explorable or not.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class ExplorableAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the class with a default value of true.
        /// </summary>
        public ExplorableAttribute()
        {
            // Parameterless use means explorable, so true is the default. With Inherited = false,
            // derived types do not pick up this attribute.
            Explorable = true;
        }

        /// <summary>
        /// Initializes a new instance of the class specified as parameter
        /// </summary>
        /// <param name="explorable">the value that indicates whether it's explorable</param>
        public ExplorableAttribute(bool explorable)
        {
            Explorable = explorable;
        }

        /// <summary>
        /// Gets a value indicating whether it's explorable
        /// </summary>
        public bool Explorable { get; private set; }

        /// <summary>
        /// Indicates whether the value of this instance is the attribute's default value.
        /// </summary>
        /// <returns>return the value that indicates whether it's explorable</returns>
        public override bool IsDefaultAttribute()
        {
            // Because true is the default, an instance is default exactly when Explorable is true.
            return Explorable;
        }
    }
}
