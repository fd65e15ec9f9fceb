/*
 * A read-only collection of StandardsCompliance items that also records which item is the default,
 * by name. Two preset sets are built once in the static constructor. Callers look items up by name
 * through the string indexer or Contains, and equality compares the items in order along with the
 * default's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
    [DataContract]
    public class StandardsComplianceSet : System.Collections.ObjectModel.ReadOnlyCollection<StandardsCompliance>
    {
        /// <summary>
        /// Only the default's name is stored and serialized. Default looks the name up again on
        /// each read, so it returns null when no item carries that name.
        /// </summary>
        [DataMember]
        private string m_default;

        static StandardsComplianceSet()
        {
            StandardSet = new StandardsComplianceSet(new List<StandardsCompliance>
                                                  {
                                                      StandardsCompliance.CommercialCalibration,
                                                      StandardsCompliance.ZeroGuardband,
                                                      StandardsCompliance.Expanded,
                                                      StandardsCompliance.ManagedRisk
                                                  },
                                                  StandardsCompliance.ZeroGuardband.Name);

            LegacySet = new StandardsComplianceSet(new List<StandardsCompliance>
                                                {
                                                    StandardsCompliance.CommercialCalibration,
                                                    StandardsCompliance.ZeroGuardbandLegacy,
                                                    StandardsCompliance.ExpandedLegacy
                                                },
                                                StandardsCompliance.ZeroGuardbandLegacy.Name);
        }

        public StandardsComplianceSet() : base(new List<StandardsCompliance>())
        {
        }

        /// <summary>
        /// The items are enumerated twice: once to copy them into the backing list and once to find
        /// the default. A null defaultItemName is accepted, but a non-null name that matches no
        /// item throws ArgumentException.
        /// </summary>
        public StandardsComplianceSet(IEnumerable<StandardsCompliance> items, string defaultItemName) : base(new List<StandardsCompliance>(items))
        {
            StandardsCompliance defaultItem = items.FirstOrDefault(i => i.Name == defaultItemName);
            if (defaultItemName != null && defaultItem == null)
            {
                throw new ArgumentException();
            }
            m_default = defaultItemName;
        }

        public StandardsCompliance this[string name]
        {
            // First throws InvalidOperationException when no item has the name. Use Contains to
            // test first. With duplicate names, the earliest item wins.
            get { return this.First(item => item.Name == name); }
        }

        public StandardsCompliance Default
        {
            get { return this.FirstOrDefault(i => i.Name == m_default); }
        }

        public static StandardsComplianceSet LegacySet { get; private set; }

        public static StandardsComplianceSet StandardSet { get; private set; }

        public bool Contains(string name)
        {
            return this.FirstOrDefault(item => item.Name == name) != null;
        }

        public override bool Equals(object obj)
        {
            var other = obj as StandardsComplianceSet;
            if (other == null)
            {
                return false;
            }
            if (Count != other.Count)
            {
                return false;
            }
            // Items are compared by position, so the same items in a different order make the sets
            // unequal.
            for (int i = 0; i < Count; i++)
            {
                if (!this[i].Equals(other[i]))
                {
                    return false;
                }
            }
            // Defaults are compared by name through static object.Equals, so two sets without a
            // default still match here.
            if (!Equals(Default != null ? Default.Name : null, other.Default != null ? other.Default.Name : null))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(StandardsComplianceSet lhs, StandardsComplianceSet rhs)
        {
            // Static object.Equals returns true when both sides are null and false when only one
            // is. Otherwise it calls the Equals override above.
            return Equals(lhs, rhs);
        }

        public static bool operator !=(StandardsComplianceSet lhs, StandardsComplianceSet rhs)
        {
            return !(lhs == rhs);
        }
    }
}
