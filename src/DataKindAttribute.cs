/*
 * Obsolete property attribute holding a DataKind. The error flag on Obsolete makes every use fail
 * to compile.
 */
using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    [Obsolete( "Superceeded by ParametricAttribute; regenerate data components", true )]
    [AttributeUsage( AttributeTargets.Property )]
    public class DataKindAttribute : Attribute
    {
        public DataKindAttribute( DataKind val )
        {
            Kind = val;
        }

        public DataKind Kind { get; set; }

        /// <summary>
        /// Always reports non-default, whatever Kind holds.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            return false;
        }
    }
}
