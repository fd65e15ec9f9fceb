/*
 * Attaches an acquisition property name to a class, property or field. A null name is stored as an
 * empty string, so the attribute reports itself as default exactly when no name was given.
 */
using System;


namespace Agilent.TMDeveloper.ComponentModel
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class ResourceSurrogatePropertyNameAttribute : Attribute
    {
        private readonly string m_acquisitionPropertyName;


        public ResourceSurrogatePropertyNameAttribute(string acquisitionPropertyName)
        {
            m_acquisitionPropertyName = acquisitionPropertyName != null ? acquisitionPropertyName : string.Empty;
        }

        public string AcquistionPropertyName
        {
            get { return m_acquisitionPropertyName; }
        }

        public override bool IsDefaultAttribute()
        {
            return m_acquisitionPropertyName == string.Empty;
        }
    }
}
