using System;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Represents a set of matching and excluded compatible equipment declarations.
    /// </summary>
    [DataContract]
    public class CompatibleEquipments
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CompatibleEquipments class.
        /// </summary>
        public CompatibleEquipments()
        {
            // The collections start empty, never null, so ToStringArray and Evaluate can iterate
            // without checks. With no matching entries, Evaluate always returns None.
            MatchingAssets = new ReadOnlyCollection<CompatibleEquipment>(new List<CompatibleEquipment>());
            ExcludedAssets = new ReadOnlyCollection<CompatibleEquipment>(new List<CompatibleEquipment>());
        }

        /// <summary>
        /// Initializes a new instance of the CompatibleEquipments class.
        /// </summary>
        /// <param name="assets">Asset declarations that represent the physical instruments that the current asset accepts.</param>
        public CompatibleEquipments(IEnumerable<string> assets)
        {
            var parsedMatchingAssets = new List<CompatibleEquipment>();
            var parsedExcludedAssets = new List<CompatibleEquipment>();

            // A null sequence throws here, and a null entry throws at StartsWith.
            foreach (var compatibleEquipment in assets)
            {
                // A leading '!' marks an exclusion and is stripped before parsing, so "!X" parses
                // X into ExcludedAssets. Only the first character is removed, and each list keeps
                // input order.
                if (compatibleEquipment.StartsWith("!"))
                {
                    parsedExcludedAssets.Add(CompatibleEquipment.Parse(compatibleEquipment.Remove(0, 1)));
                }
                else
                {
                    parsedMatchingAssets.Add(CompatibleEquipment.Parse(compatibleEquipment));
                }
            }

            MatchingAssets = new ReadOnlyCollection<CompatibleEquipment>(parsedMatchingAssets);
            ExcludedAssets = new ReadOnlyCollection<CompatibleEquipment>(parsedExcludedAssets);
        }

        /// <summary>
        /// Initializes a new instance of the CompatibleEquipments class.
        /// </summary>
        /// <param name="matchingAssets">The assets that are matching assets.</param>
        /// <param name="excludedAssets">The assets that are excluded.</param>
        public CompatibleEquipments(IList<CompatibleEquipment> matchingAssets, IList<CompatibleEquipment> excludedAssets)
        {
            // ReadOnlyCollection wraps the given lists without copying, so later edits to them
            // show through. A null list becomes an empty collection.
            MatchingAssets = matchingAssets != null ? new ReadOnlyCollection<CompatibleEquipment>(matchingAssets)
                        : new ReadOnlyCollection<CompatibleEquipment>(new List<CompatibleEquipment>());
            ExcludedAssets = excludedAssets != null ? new ReadOnlyCollection<CompatibleEquipment>(excludedAssets)
                        : new ReadOnlyCollection<CompatibleEquipment>(new List<CompatibleEquipment>());
        }
        #endregion

        #region Properties

        /// <summary>
        /// The assets that are matching assets.
        /// </summary>
        [DataMember]
        public ReadOnlyCollection<CompatibleEquipment> MatchingAssets { get; private set; }

        /// <summary>
        /// The assets that are excluded.
        /// </summary>
        [DataMember]
        public ReadOnlyCollection<CompatibleEquipment> ExcludedAssets { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a list of TMDASMI CompatibleEquipment strings corresponding to the TMDAQC 2.x  declarations.
        /// </summary>
        /// <returns>Array of TMDASMI based CompatibleEquipment declarations.</returns>
        public string[] ToStringArray()
        {
            var assets = new List<string>();

            // Matching entries come first, then exclusions with the '!' prefix the string
            // constructor reads back. The original interleaving of the two kinds is not kept.
            foreach (var eq in MatchingAssets)
            {
                assets.Add(eq.ToString());
            }
            foreach (var eq in ExcludedAssets)
            {
                assets.Add("!" + eq);
            }

            return assets.ToArray();
        }

        /// <summary>
        /// Determines the best CompatibilityMatch between this set of compatible equipment and the
        /// provided the UUT's asset information.
        /// </summary>
        /// <param name="uut">The hardware of the unit under test.</param>
        /// <returns>The best equipment matching value.</returns>
        public CompatabilityMatch Evaluate(AssetDescriptor uut)
        {
            // First find a matching entry, then let an exclusion veto it. ModelOptions counts as a
            // complete match and ends the search. A Model result is remembered, but scanning
            // continues in case a later entry matches fully.
            CompatibleEquipment completeMatch = null;
            CompatibleEquipment partialMatch = null;

            foreach (CompatibleEquipment asset in MatchingAssets)
            {
                CompatabilityMatch temp = asset.IsMatch(uut);
                if (temp == CompatabilityMatch.Complete || temp == CompatabilityMatch.ModelOptions)
                {
                    completeMatch = asset;
                }
                else if (temp == CompatabilityMatch.Model)
                {
                    partialMatch = asset;
                }

                if (completeMatch != null)
                {
                    break;
                }
            }

            // Without any match, the exclusions need not be checked.
            if (completeMatch == null && partialMatch == null)
            {
                return CompatabilityMatch.None;
            }

            foreach (CompatibleEquipment asset in ExcludedAssets)
            {
                CompatabilityMatch temp = asset.IsMatch(uut);
                // Only a Complete match on an excluded entry vetoes. For example, a matching entry
                // giving Model plus an excluded entry giving Complete yields None, while an
                // exclusion giving Model changes nothing.
                if (temp == CompatabilityMatch.Complete)
                {
                    return CompatabilityMatch.None;
                }
            }

            // A ModelOptions match is reported as Complete.
            if (completeMatch != null) 
                return CompatabilityMatch.Complete;

            return (partialMatch == null) ? CompatabilityMatch.None : CompatabilityMatch.Model;
        }
        /// <summary>
        /// Determines the best CompatibilityMatch between this set of compatible equipment and the
        /// provided the UUT's asset information.
        /// </summary>
        /// <param name="uutManufacturerInformation">The hardware of the unit under test.</param>
        /// <returns>The best equipment matching value.</returns>
        public CompatabilityMatch Evaluate(ManufacturerInformation uutManufacturerInformation)
        {
            CompatibleEquipment completeMatch = null;
            CompatibleEquipment partialMatch = null;

            foreach (CompatibleEquipment asset in MatchingAssets)
            {
                // This overload follows the same rules as the AssetDescriptor one. The
                // manufacturer information is converted again for every entry compared.
                CompatabilityMatch temp = asset.IsMatch(CompatibleEquipment.Convert(uutManufacturerInformation));
                if (temp == CompatabilityMatch.Complete || temp == CompatabilityMatch.ModelOptions)
                {
                    completeMatch = asset;
                }
                else if (temp == CompatabilityMatch.Model)
                {
                    partialMatch = asset;
                }

                if (completeMatch != null)
                {
                    break;
                }
            }

            if (completeMatch == null && partialMatch == null)
            {
                return CompatabilityMatch.None;
            }

            foreach (CompatibleEquipment asset in ExcludedAssets)
            {
                CompatabilityMatch temp = asset.IsMatch(CompatibleEquipment.Convert(uutManufacturerInformation));
                if (temp == CompatabilityMatch.Complete)
                {
                    return CompatabilityMatch.None;
                }
            }

            if (completeMatch != null)
                return CompatabilityMatch.Complete;

            return (partialMatch == null) ? CompatabilityMatch.None : CompatabilityMatch.Model;
        }
        /// <summary>
        /// Converts an existing properly parenthesized TMDAQC compatible equipment string of a list of strings
        /// into a CompatibleEquipments instance.
        /// </summary>
        /// <param name="compatibleEquipmentArray">A list of compatible equipment.</param>
        /// <returns>A CompatibleEquipments instance.</returns>
        public static CompatibleEquipments Parse(string compatibleEquipmentArray)
        {
            var converter = new TmStringArrayTypeConverter();
            // The converter splits the list string into entries. The string constructor then
            // decides exclusions by the '!' prefix.
            var keyList = (string[])converter.ConvertFromString(null, compatibleEquipmentArray);

            return new CompatibleEquipments(keyList);
        }

        /// <summary>
        /// Returns a string representation of the current instance.
        /// </summary>
        /// <returns>The string representation of the current instance.</returns>
        /// <remarks>This string can be re-parsed using Parse().</remarks>
        public override string ToString()
        {
            var converter = new TmStringArrayTypeConverter();
            // This is the inverse of Parse: matching entries, then '!'-prefixed exclusions, joined
            // by the same converter.
            return converter.ConvertToString(this.ToStringArray());
        }

        #endregion

    }
}
