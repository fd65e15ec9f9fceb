using System.Collections.Generic;

using System.ComponentModel;
using System.Linq;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    ///   Interface for customizing outcome handling.
    /// </summary>
    [TypeConverter(typeof (OutcomeConverter))]
    [System.Runtime.Serialization.DataContract]
    public class Outcome : System.Runtime.Serialization.IExtensibleDataObject
    {
        /// <summary>
        /// Gets the name to use for the primary or overall outcome.
        /// </summary>
        public const string OverallOutcomeName = "Overall";

        /// <summary>
        /// -1 marks an outcome with no legacy ordinal; the implicit int conversion passes it
        /// through. It is a data member, so it is restored on deserialization rather than
        /// recomputed.
        /// </summary>
        [System.Runtime.Serialization.DataMember] private int m_ordinal = -1;

        /// <summary>
        /// Data-contract deserialization skips constructors and field initializers, so this can
        /// still be null afterwards; the SecondaryOutcome getter covers that case.
        /// </summary>
        [System.Runtime.Serialization.DataMember] private string m_secondaryOutcome = string.Empty;

        /// <summary>
        /// Returns the comparison value according to the legacy enumeration.
        /// </summary>
        /// 
        /// <param name="outcome">Outcome to query</param>
        /// <param name="secondaryOutcome">Secondary outcome to query</param>
        /// 
        /// <returns>The ordinal value of the outcome according to the legacy enumeration.</returns>
        public static int GetCompatibilityOrdinal(PrimaryOutcome outcome, string secondaryOutcome)
        {
            // Legacy order: NotRun 0, Incomplete 1, Complete 2, Pass 3, ProbablyPass 4,
            // Indeterminate 5, ProbablyFail 6, Fail 7, Error 8, Abort 9, Invalid 10. A non-empty
            // secondary outcome decides alone and the primary is ignored.
            if (string.IsNullOrEmpty(secondaryOutcome))
            {
                switch (outcome)
                {
                    case PrimaryOutcome.NotRun:
                        return 0;
                    case PrimaryOutcome.Incomplete:
                        return 1;
                    case PrimaryOutcome.Complete:
                        return 2;
                    case PrimaryOutcome.Pass:
                        return 3;
                    case PrimaryOutcome.Fail:
                        return 7;
                    case PrimaryOutcome.Abort:
                        return 9;
                    case PrimaryOutcome.Error:
                        return 8;
                    case PrimaryOutcome.Invalid:
                        return 10;
                }
            }
            else
            {
                switch (secondaryOutcome)
                {
                    case "ProbablyPass":
                        return 4;
                    case "ProbablyFail":
                        return 6;
                    case "Indeterminate":
                        return 5;
                }
            }

            // Reached for an unrecognised secondary name (matching is case-sensitive, and
            // "Ambiguous" is not listed) or an unlisted primary value.
            return -1;
        }


        private void SetOrdinal(PrimaryOutcome outcome, string secondaryOutcome)
        {
            m_ordinal = GetCompatibilityOrdinal(outcome, secondaryOutcome);
        }

        /// <summary>
        /// The abort outcome.
        /// </summary>
        public static readonly Outcome Abort = new Outcome(PrimaryOutcome.Abort, 9);

        /// <summary>
        /// The complete outcome.
        /// </summary>
        public static readonly Outcome Complete = new Outcome(PrimaryOutcome.Complete, 2);

        /// <summary>
        /// The error outcome.
        /// </summary>
        public static readonly Outcome Error = new Outcome(PrimaryOutcome.Error, 8);

        /// <summary>
        /// The fail outcome.
        /// </summary>
        public static readonly Outcome Fail = new Outcome(PrimaryOutcome.Fail, 7);

        /// <summary>
        /// The incomplete outcome.
        /// </summary>
        public static readonly Outcome Incomplete = new Outcome(PrimaryOutcome.Incomplete, 1);

        /// <summary>
        /// The indeterminate outcome.
        /// </summary>
        public static readonly Outcome Indeterminate = new Outcome(PrimaryOutcome.Pass, "Indeterminate", 5);

        /// <summary>
        /// The not run outcome.
        /// </summary>
        public static readonly Outcome NotRun = new Outcome(PrimaryOutcome.NotRun, 0);

        /// <summary>
        /// The pass outcome.
        /// </summary>
        public static readonly Outcome Pass = new Outcome(PrimaryOutcome.Pass, 3);

        /// <summary>
        /// The ProbablyFail outcome.
        /// </summary>
        public static readonly Outcome ProbablyFail = new Outcome(PrimaryOutcome.Fail, "ProbablyFail", 6);

        /// <summary>
        /// The ProbablyPass outcome.
        /// </summary>
        public static readonly Outcome ProbablyPass = new Outcome(PrimaryOutcome.Pass, "ProbablyPass", 4);

        /// <summary>
        ///   Initializes a new instance of the <see cref = "Outcome" /> class.
        /// </summary>
        public Outcome()
        {
            // Sets 0 directly, which is what GetCompatibilityOrdinal(NotRun, empty) returns.
            PrimaryOutcome = PrimaryOutcome.NotRun;
            m_ordinal = 0;
            SecondaryOutcome = string.Empty;
            SupplementalOutcomes = new SupplementalOutcomes();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref = "Outcome" /> class.
        /// </summary>
        public Outcome(PrimaryOutcome outcome)
        {
            PrimaryOutcome = outcome;
            SecondaryOutcome = string.Empty;
            SupplementalOutcomes = new SupplementalOutcomes();
            SetOrdinal(PrimaryOutcome, SecondaryOutcome);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref = "Outcome" /> class.
        /// </summary>
        public Outcome(PrimaryOutcome primaryOutcome, string secondaryOutcome)
        {
            PrimaryOutcome = primaryOutcome;
            // A null secondary outcome is stored as empty, so HasSecondaryOutcome, Equals and
            // GetHashCode never see null.
            SecondaryOutcome = secondaryOutcome ?? string.Empty;
            SupplementalOutcomes = new SupplementalOutcomes();
            SetOrdinal(PrimaryOutcome, SecondaryOutcome);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref = "Outcome" /> class.
        /// </summary>
        public Outcome(PrimaryOutcome outcome, SupplementalOutcomes supplementalOutcomes)
        {
            PrimaryOutcome = outcome;
            SecondaryOutcome = string.Empty;
            // The entries are copied into a new collection, so this instance does not share
            // storage with the argument. Null or empty gives an empty collection.
            if (supplementalOutcomes != null && supplementalOutcomes.Count() > 0)
            {
                SupplementalOutcomes = new SupplementalOutcomes(supplementalOutcomes);
            }
            else
            {
                SupplementalOutcomes = new SupplementalOutcomes();
            }
            SetOrdinal(PrimaryOutcome, SecondaryOutcome);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref = "Outcome" /> class.
        /// </summary>
        public Outcome(PrimaryOutcome outcome, string secondaryOutcome, IDictionary<string, Outcome> supplementalOutcomes)
        {
            PrimaryOutcome = outcome;
            SecondaryOutcome = secondaryOutcome ?? string.Empty;
            // The dictionary is copied, so later changes to the caller's dictionary do not reach
            // this instance.
            if (supplementalOutcomes != null && supplementalOutcomes.Count() > 0)
            {
                SupplementalOutcomes = new SupplementalOutcomes(supplementalOutcomes);
            }
            else
            {
                SupplementalOutcomes = new SupplementalOutcomes();
            }
            SetOrdinal(PrimaryOutcome, SecondaryOutcome);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref = "Outcome" /> class.
        /// </summary>
        public Outcome(IDictionary<string, Outcome> allOutcomes)
        {
            // Inverse of AllOutcomes: the "Overall" entry becomes the root and every other entry
            // becomes a supplemental outcome. A null dictionary throws here.
            if (allOutcomes.Count == 0)
            {
                // With no entries, PrimaryOutcome keeps its default enum value and the ordinal
                // stays -1.
                SupplementalOutcomes = new SupplementalOutcomes();
                return;
            }

            Outcome rootOutcome;
            if (allOutcomes.TryGetValue(OverallOutcomeName, out rootOutcome))
            {
                PrimaryOutcome = rootOutcome.PrimaryOutcome;
                SecondaryOutcome = rootOutcome.SecondaryOutcome ?? string.Empty;
                // The ordinal is copied rather than recomputed, so the root's ordinal carries over
                // unchanged. Without an "Overall" key, the primary stays at its default and the
                // ordinal at -1.
                m_ordinal = rootOutcome.m_ordinal;
            }
            var supplementalOutcomes = allOutcomes.Where(i => i.Key != OverallOutcomeName);
            SupplementalOutcomes = new SupplementalOutcomes(supplementalOutcomes);
        }

        /// <summary>
        /// Only the primary and secondary outcome and the ordinal are taken from rootOutcome; its
        /// own supplemental outcomes are replaced by the dictionary given.
        /// </summary>
        internal Outcome(Outcome rootOutcome, IDictionary<string, Outcome> supplementalOutcomes)
        {
            PrimaryOutcome = rootOutcome.PrimaryOutcome;
            SecondaryOutcome = rootOutcome.SecondaryOutcome ?? string.Empty;
            m_ordinal = rootOutcome.m_ordinal;
            SupplementalOutcomes = new SupplementalOutcomes(supplementalOutcomes);
        }

        /// <summary>
        /// The predefined static instances pass their ordinal explicitly. Each value matches what
        /// GetCompatibilityOrdinal returns for the same primary and secondary outcome.
        /// </summary>
        private Outcome(PrimaryOutcome outcome, int ordinal)
        {
            PrimaryOutcome = outcome;
            SecondaryOutcome = string.Empty;
            SupplementalOutcomes = new SupplementalOutcomes();
            m_ordinal = ordinal;
        }

        private Outcome(PrimaryOutcome outcome, string secondaryOutcome, int ordinal)
        {
            PrimaryOutcome = outcome;
            SecondaryOutcome = secondaryOutcome ?? string.Empty;
            SupplementalOutcomes = new SupplementalOutcomes();
            m_ordinal = ordinal;
        }

        /// <summary>
        /// Gets a value indicating whether the primary outcome has a secondary outcome with more detail.
        /// </summary>
        /// <value><see langword="true" /> when a secondary outcome is set.</value>
        /// <remarks>
        ///		The "Indeterminate" outcome is technically a <see cref="PrimaryOutcome.Pass"/> with a secondary 
        ///		outcome of "Indeterminate".
        ///	</remarks>
        public bool HasSecondaryOutcome
        {
            get { return !string.IsNullOrEmpty(SecondaryOutcome); }
        }

        /// <summary>
        /// Gets associated <see cref="PrimaryOutcome"/>.
        /// </summary>
        /// <value>Associated <see cref="PrimaryOutcome"/>.</value>
        [System.Runtime.Serialization.DataMember]
        public PrimaryOutcome PrimaryOutcome { get; private set; }

        /// <summary>
        /// Gets the resultant secondary outcome condition (optional).
        /// </summary>
        /// <value>The resultant secondary outcome condition (optional).</value>
        /// <remarks>
        /// 	<para>Returns <see cref="string.Empty"/> for primary outcomes that do not have a secondary outcome.</para>
        /// </remarks>
        public string SecondaryOutcome
        {
            get { return m_secondaryOutcome ?? string.Empty; }
            private set { m_secondaryOutcome = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets the optional supplemental outcomes.
        /// </summary>
        /// <value>The optional supplemental outcomes.</value>
        [System.Runtime.Serialization.DataMember]
        public SupplementalOutcomes SupplementalOutcomes { get; private set; }

        /// <summary>
        ///   Returns the corresponding enumeration.
        /// </summary>
        /// 
        /// <param name="outcome">Outcome to convert</param>
        /// 
        /// <returns>The corresponding enumeration to the associated primary and secondary outcomes.</returns>
        [System.Obsolete(
            "Implicit conversion is only to support backwards compatability for treating Outcome as an Enumeration.")]
        public static implicit operator int(Outcome outcome)
        {
            // A null outcome throws here. Any negative ordinal is reported as -1.
            return (outcome.m_ordinal < 0) ? -1 : outcome.m_ordinal;
        }

        /// <summary>
        ///   Returns a <see cref = "System.String" /> that represents the current <see cref = "Outcome" />.
        /// </summary>
        /// <returns>
        ///   A <see cref = "System.String" /> that represents the current <see cref = "Outcome" />.
        /// </returns>
        /// <remarks>
        /// This implementation acknowledges only the <see cref="PrimaryOutcome"/> and the 
        /// <see cref="SecondaryOutcome" />. 
        /// </remarks>
        public override string ToString()
        {
            // Only the three known secondary names on Pass or Fail replace the primary name. For
            // example, Pass with "Ambiguous" prints "Pass".
            if ((PrimaryOutcome == PrimaryOutcome.Pass) || (PrimaryOutcome == PrimaryOutcome.Fail))
            {
                if (SecondaryOutcome == "ProbablyPass" || SecondaryOutcome == "ProbablyFail" ||
                    SecondaryOutcome == "Indeterminate")
                {
                    return SecondaryOutcome;
                }
            }
            return PrimaryOutcome.ToString();
        }

        /// <summary>
        ///   Returns a <see cref = "System.Boolean" /> that indicates that the specified <see cref = "Outcome" /> is 
        /// 	equal to the current <see cref = "Outcome" />.
        /// </summary>
        /// <returns>
        ///   A <see cref = "System.Boolean" /> that indicates that the specified <see cref = "Outcome" /> is equal to 
        /// 	the  current<see cref = "Outcome" />.
        /// </returns>
        public override bool Equals(object obj)
        {
            var rhs = obj as Outcome;
            if (rhs == null)
            {
                return false;
            }

            // Ordinal and supplemental outcomes are ignored, so outcomes that differ only in
            // supplemental judgments compare equal.
            return (PrimaryOutcome.Equals(rhs.PrimaryOutcome) && SecondaryOutcome.Equals(rhs.SecondaryOutcome));
        }

        /// <summary>
        ///   Compares if two <see cref = "Outcome" />s are equal.
        /// </summary>
        /// <returns>
        ///   A value indicating weather or not two <see cref = "Outcome" />s are equal.
        /// </returns>
        /// <param name="lhs">Left hand side of the boolean equation.</param>
        /// <param name="rhs">Right hand side of the boolean equation.</param>
        public static bool operator ==(Outcome lhs, Outcome rhs)
        {
            // This calls the static object.Equals, which handles null on either side before
            // calling the instance Equals. Writing lhs == rhs here would recurse into this
            // operator.
            return Equals(lhs, rhs);
        }

        /// <summary>
        ///   Compares if two <see cref = "Outcome" />s are not equal.
        /// </summary>
        /// <returns>
        ///   A value indicating weather or not two <see cref = "Outcome" />s are not equal.
        /// </returns>
        /// <param name="lhs">Left hand side of the boolean equation.</param>
        /// <param name="rhs">Right hand side of the boolean equation.</param>
        public static bool operator !=(Outcome lhs, Outcome rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        ///   This value represents the hashcode value for this object.
        /// </summary>
        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, so equal outcomes get equal hash codes.
            // SecondaryOutcome is never null, so this cannot throw.
            return PrimaryOutcome.GetHashCode() ^ SecondaryOutcome.GetHashCode();
        }

        /// <summary>
        /// Gets the collection of all outcomes registered with the object, including the primary and secondary outcome.
        /// </summary>
        /// <value>Collection of all outcomes registered with the object.</value>
        public IEnumerable<KeyValuePair<string, Outcome>> AllOutcomes
        {
            get
            {
                // "Overall" always comes first, followed by the supplemental outcomes. The
                // Outcome(IDictionary) constructor and OutcomeConverter rely on this shape.
                yield return new KeyValuePair<string, Outcome>(OverallOutcomeName, this);
                foreach (var outcomeItem in SupplementalOutcomes)
                {
                    yield return outcomeItem;
                }
            }
        }

        /// <summary>
        ///   Accumulate two outcomes into one.
        /// </summary>
        /// <param name = "otherOutcome">Object to be added to the current one.</param>
        /// <returns>A new outcome object as a result of the accumulation.</returns>
        public Outcome Accumulate(Outcome otherOutcome)
        {
            return Accumulate(this, otherOutcome);
        }

        /// <summary>
        /// Static function used to accumulate two <see cref = "Outcome" /> objects together.
        /// </summary>
        /// <param name="outcome1">Initial outcome.</param>
        /// <param name="outcome2">Final outcome.</param>
        /// <returns>A new <see cref = "Outcome" /> containing the accumulated results.</returns>
        /// <remarks>
        /// 	<para>This is very useful within measurement functions making multipoint or multijudgment tests that want to identify the best or worst case outcome.</para>
        /// </remarks>
        public static Outcome Accumulate(Outcome outcome1, Outcome outcome2)
        {
            // Define the union of all keys.
            var possibleKeys =
                outcome1.SupplementalOutcomes.Select(i => i.Key).Union(outcome2.SupplementalOutcomes.Select(i => i.Key));

            // Each key present on either side is accumulated. A key present on only one side takes
            // that side's outcome unchanged.
            var accumulateDictionary = new Dictionary<string, Outcome>();
            Outcome value1;
            Outcome value2;

            foreach (var key in possibleKeys.Distinct())
            {
                // TryGetValue leaves the out value null when the key is missing, and AccumulateSub
                // treats null as "use the other side".
                outcome1.SupplementalOutcomes.TryGetValue(key, out value1);
                outcome2.SupplementalOutcomes.TryGetValue(key, out value2);
                accumulateDictionary.Add(key, AccumulateSub(value1, value2));
            }

            // The root comes from AccumulateSub; its own supplemental outcomes are dropped in
            // favour of the merged dictionary.
            return new Outcome(AccumulateSub(outcome1, outcome2), accumulateDictionary);
        } // static Outcome Accumulate( Outcome outcome1, Outcome outcome2 )

        private static Outcome AccumulateSub(Outcome outcome1, Outcome outcome2)
        {
            // One null argument returns the other instance itself, not a copy. Two nulls return
            // null.
            if (outcome1 == null)
            {
                return outcome2;
            }

            if (outcome2 == null)
            {
                return outcome1;
            }

            // The larger underlying PrimaryOutcome value wins and the legacy ordinal is not
            // consulted. The winning instance is returned whole, including its secondary outcome.
            var order = Comparer<int>.Default.Compare((int) outcome1.PrimaryOutcome, (int) outcome2.PrimaryOutcome);
            if (order < 0)
            {
                return outcome2;
            }

            if (order > 0)
            {
                return outcome1;
            }

            // On equal primaries, matching secondaries are kept and an empty secondary yields to a
            // non-empty one. Two different names become "Ambiguous". For example, ProbablyPass
            // with Indeterminate gives Pass,"Ambiguous", whose ordinal is -1. Pass with
            // ProbablyPass gives ProbablyPass, ordinal 4.
            var finalSecondaryOutcome = outcome1.SecondaryOutcome == outcome2.SecondaryOutcome
                                            ? outcome1.SecondaryOutcome
                                            : string.IsNullOrEmpty(outcome1.SecondaryOutcome)
                                                  ? outcome2.SecondaryOutcome
                                                  : string.IsNullOrEmpty(outcome2.SecondaryOutcome)
                                                        ? outcome1.SecondaryOutcome
                                                        : "Ambiguous";
            return new Outcome(outcome1.PrimaryOutcome, finalSecondaryOutcome);
        }

        #region Serialization Support

        /// <summary>
        /// Holds members from the serialized data that this contract does not define, so they
        /// survive a read-write round trip.
        /// </summary>
        System.Runtime.Serialization.ExtensionDataObject 
            System.Runtime.Serialization.IExtensibleDataObject.ExtensionData { get; set; }

        #endregion Serialization Support
    }
}
