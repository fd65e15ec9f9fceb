/*
 * Tags a property with whether connection inheritance may override it, a flag read back through
 * Overridable. Equality and hashing compare only that flag. The parameterless constructor leaves
 * the flag false, so such an instance equals No and IsDefaultAttribute reports it as the default.
 */
using System;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ConnectionInheritanceAttribute : Attribute 
    {
        public static readonly ConnectionInheritanceAttribute No = new ConnectionInheritanceAttribute(false);
        public static readonly ConnectionInheritanceAttribute Yes = new ConnectionInheritanceAttribute(true);

        private readonly bool m_overridable;

        public ConnectionInheritanceAttribute()
        {
        }

        public ConnectionInheritanceAttribute(bool overridable)
        {
            m_overridable = overridable;
        }

        public bool Overridable
        {
            get { return m_overridable; }
        }

        public override bool IsDefaultAttribute()
        {
            return Equals(No);
        }

        public override bool Equals(object obj)
        {
            return obj is ConnectionInheritanceAttribute && ((ConnectionInheritanceAttribute)obj).m_overridable == m_overridable;
        }

        public override int GetHashCode()
        {
            return m_overridable.GetHashCode();
        }
    }
}
