/*
 * Tags a class, property or field, once and without inheritance, with a flag fixed at construction
 * that says whether it is a unique resource component.
 */
using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class UniqueResourceComponentAttribute : System.Attribute
    {
        public UniqueResourceComponentAttribute(bool uniqueResourceComponent)
        {
            UniqueResourceComponent = uniqueResourceComponent;
        }

        public bool UniqueResourceComponent { get; private set; }
    }
}
