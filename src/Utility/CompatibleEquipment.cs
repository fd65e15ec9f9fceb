using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// A class that represents the pair of Manufacturer and Model
    /// </summary>
    [DataContract]
    public class CompatibleEquipment
    {
        /// <summary>
        /// Constructor that takes the Manufacturer, Model, Options as the parameters/// </summary>
        /// <param name="manufacturer">Manufacturer name</param>
        /// <param name="model">Model name</param>
        /// <param name="options">Options on the model</param>
        public CompatibleEquipment(string manufacturer, string model, Options options)
        {
            Manufacturer = manufacturer;
            Model = model;
            Options = options;
        }
        
        /// <summary>
        /// Gets or sets the information of Manufacturer
        /// </summary>
        [DataMember]
        public string Manufacturer { get; private set; }

        /// <summary>
        /// Gets or sets the information of Model Number
        /// </summary>
        [DataMember]
        public string Model { get; private set; }

        /// <summary>
        /// Gets or sets the List of available Options
        /// </summary>
        [DataMember]
        public Options Options { get; private set; }

        /// <summary>
        /// Returns the match status between CompatibleEquipment and AssetDescriptor
        /// </summary>
        /// <param name="equipment">Asset object that needs to be find match</param>
        /// <returns>
        /// None - if it there is no match on both manufacturer and model
        /// Model - if it there is match only on model
        /// Complete - if it there is match on both manufacturer and model
        /// </returns>
        public CompatabilityMatch IsMatch(AssetDescriptor equipment)
        {
            // An empty or null Manufacturer on this instance matches any manufacturer; otherwise
            // the manufacturers must be equal exactly, including case. This instance's Model is
            // used as the regex pattern, and the asset's model is the text it is tested against.
            if ((string.IsNullOrEmpty(Manufacturer) || (equipment.Manufacturer == Manufacturer)) && equipment.IsModel(Model))
            {
                // Null Options means nothing is required, so the result is Complete. Otherwise
                // every required option must be among the asset's options, or the result drops to
                // Model.
                return (Options == null || new Options(equipment.Options).ContainsAll(Options)) ?
                    CompatabilityMatch.Complete : CompatabilityMatch.Model;
            }
            
            return CompatabilityMatch.None;
        }

        /// <summary>
        /// Returns the boolean whether the model is matching or not
        /// </summary>
        /// <param name="pattern">Model name</param>
        /// <returns>true - when model is matching with pattern</returns>
        public virtual bool IsModel(string pattern)
        {
            // Regex.IsMatch is unanchored, so pattern "X1" also matches model "X10B". Regex
            // metacharacters in the caller's Model are interpreted, not taken literally.
            return Regex.IsMatch(Model.Trim(), pattern, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Returns the match status between two CompatibleEquipment
        /// </summary>
        /// <param name="equipment">Compatiable Equipment that needs to be find match</param>
        /// <returns>
        /// None - if it there is no match on both manufacturer and model
        /// Model - if it there is match only on model
        /// Complete - if it there is match on both manufacturer and model
        /// </returns>
        public CompatabilityMatch IsMatch(CompatibleEquipment equipment)
        {
            if ((string.IsNullOrEmpty(Manufacturer) || equipment.Manufacturer == Manufacturer) && equipment.IsModel(Model))
            {
                // Follows the same rule as the AssetDescriptor overload. No required options gives
                // Complete. Required options against equipment with null Options gives Model.
                return ((equipment.Options == null && Options == null) || (Options == null || (equipment.Options != null && equipment.Options.ContainsAll(Options)))) ?
                    CompatabilityMatch.Complete : CompatabilityMatch.Model;
            }

            return CompatabilityMatch.None;
        }

        /// <summary>
        /// Returns the boolean indicating if the two instances equal or not
        /// </summary>
        /// <param name="equipment">An instance of CompatibleEquipment to compare with</param>
        /// <returns>true - when the two instances are equal</returns>
        public bool Equals(CompatibleEquipment equipment)
        {
            // The comparison is exact and case-sensitive, unlike IsModel, so a null Manufacturer
            // and an empty one are not equal here. The static Equals copes with null Options on
            // either side.
            return (Manufacturer == equipment.Manufacturer) && (Model == equipment.Model) && Equals(Options, equipment.Options);
        }

        /// <summary>
        /// Returns the boolean indicating if the two instances equal or not
        /// </summary>
        /// <param name="obj">An instance of a .NET Framework object</param>
        /// <returns>true - when the two instances are equal</returns>
        public override bool Equals(object obj)
        {
            // The type test keeps null and other types away from the typed overload, which
            // dereferences its argument.
            return obj is CompatibleEquipment && Equals(obj as CompatibleEquipment);
        }

        /// <summary>
        /// Returns the hash code of elements of this CompatibleEquipment object
        /// </summary>
        /// <returns>hash code</returns>
        public override int GetHashCode()
        {
            // Null and empty Manufacturer both add 0. This stays consistent with Equals, because
            // unequal objects may share a hash code.
            return (string.IsNullOrEmpty(Manufacturer) ? 0 : Manufacturer.GetHashCode()) ^ Model.GetHashCode() ^ (Options == null ? 0 : Options.GetHashCode());
        }

        /// <summary>
        /// Returns the boolean indicating if the two instances equal or not
        /// </summary>
        /// <param name="lhs">An instance of CompatibleEquipment to compare with</param>
        /// <param name="rhs">An instance of CompatibleEquipment to compare with</param>
        /// <returns>true - when the two instances are equal</returns>
        public static bool operator ==(CompatibleEquipment lhs, CompatibleEquipment rhs)
        {
            // object.Equals checks identity and nulls before calling the virtual Equals, so this
            // does not recurse into the operator and does not throw on null operands.
            return Equals(lhs, rhs);
        }

        /// <summary>
        /// Returns the boolean indicating if the two instances equal or not
        /// </summary>
        /// <param name="lhs">An instance of CompatibleEquipment to compare with</param>
        /// <param name="rhs">An instance of CompatibleEquipment to compare with</param>
        /// <returns>true - when the two instances are not equal</returns>
        public static bool operator !=(CompatibleEquipment lhs, CompatibleEquipment rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Reads the layout that ToString writes: "[manufacturer,] model [with option,option...]".
        /// For example, "M, X1 with A,B" gives Manufacturer "M", Model "X1" and options "A" and
        /// "B".
        /// </summary>
        public static bool TryParse(string compatibleEquipment, out CompatibleEquipment compatibleEquipmentObject)
        {
            // The lookahead keeps the manufacturer part from running past a "with ", so a comma
            // inside the option list is never taken as the manufacturer separator. Every part is
            // optional, so text without a comma gets an empty manufacturer, which IsMatch treats
            // as a wildcard.
            Regex parser = new Regex(@"^(\s*(?<mfr>(?:(?!\bwith\s).)*?)\s*,)?\s*(?<mdl>.*?)\s*(with\s+(?<options>.*)\s*)?$");
            
            // A null argument makes Regex.Match throw instead of returning false.
            Match result = parser.Match(compatibleEquipment);
            if (result.Success)
            {
                compatibleEquipmentObject = new CompatibleEquipment(
                    result.Groups["mfr"].Value, result.Groups["mdl"].Value,
                    string.IsNullOrEmpty(result.Groups["options"].Value) ? null : new Options(result.Groups["options"].Value.Split(',')));
                
                return true;
            }

            compatibleEquipmentObject = null;
            return false;
        }

        public static CompatibleEquipment Parse(string compatibleEquipment)
        {
            CompatibleEquipment result;
            if (TryParse(compatibleEquipment, out result))
            {
                return result;
            }

            throw new ArgumentException();
        }

        public static CompatibleEquipment Convert(object info)
        {
            // An existing instance is returned as it is, not copied.
            CompatibleEquipment compatibleEquipment = info as CompatibleEquipment;
            if (compatibleEquipment != null)
                return compatibleEquipment;

            ManufacturerInformation manufacturerInformation = info as ManufacturerInformation;
            if (manufacturerInformation != null)
                return new CompatibleEquipment(manufacturerInformation.Manufacturer, manufacturerInformation.Model, manufacturerInformation.Options);

            AssetDescriptor assetDescriptor = info as AssetDescriptor;
            if (assetDescriptor != null)
                return new CompatibleEquipment(assetDescriptor.Manufacturer, assetDescriptor.Model, assetDescriptor.ManufacturerInformation.Options);

            // A null argument also ends up here.
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            // Writes the layout that TryParse reads. An empty option list is left out just like a
            // null one, and an empty Manufacturer drops the leading part and its comma.
            if(string.IsNullOrEmpty(Manufacturer)) 
            {
                if(Options == null || Options.Length == 0)
                    return Model;
                return string.Format(CultureInfo.InvariantCulture, "{0} with {1}", Model, Options);
            }

            if(Options == null || Options.Length == 0)
                return string.Format(CultureInfo.InvariantCulture, "{0}, {1}", Manufacturer, Model);

            return string.Format(CultureInfo.InvariantCulture, "{0}, {1} with {2}", Manufacturer, Model, Options);
        }
    }
}
