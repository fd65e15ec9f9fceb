using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Represents a complex number with magnitude and phase 
    /// <see cref="Estimate"/> components.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Utility.PolarEstimateConverter))]
    [RefreshProperties(RefreshProperties.All)]
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1720:IdentifiersShouldNotContainTypeNames",
        Justification = "Using the term Polar is semantically correct.")]
    public class PolarEstimate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PolarEstimate"/> 
        /// class to have the specified Magnitude and Phase values.
        /// </summary>
        /// <param name="magnitude">The value and uncertainty of the magnitude,
        /// represented as an <see cref="Estimate"/>.</param>
        /// <param name="phase">The value and uncertainty of the phase,
        /// represented as an <see cref="Estimate"/>.</param>
        public PolarEstimate(Estimate magnitude, Estimate phase)
        {
            // The references are stored as passed, not copied, and null is not rejected. There is
            // no parameterless constructor, so the caller always supplies both parts.
            this.Magnitude = magnitude;
            this.Phase = phase;
        }

        /// <summary>
        /// Gets the value and uncertainty of the magnitude portion of the number.
        /// </summary>
        /// <value>
        /// The magnitude part of the number in the form of an <see cref="Estimate"/> 
        /// containing the value and uncertainty of the magnitude.
        /// </value>
        [DataMember]
        public Estimate Magnitude { get; set; }

        /// <summary>
        /// Gets the value and uncertainty of the phase portion of the number.
        /// </summary>
        /// <value>
        /// The phase part of the number in the form of an <see cref="Estimate"/> 
        /// containing the value and uncertainty of the phase value.
        /// </value>
        [DataMember]
        public Estimate Phase { get; set; }

        /// <summary>
        /// Provides a human-readable representation of a polar estimate.
        /// </summary>
        /// <returns>A string describing the Magnitude and Phase values of this 
        /// polar estimate.</returns>
        public override string ToString()
        {
            // Magnitude (1, 0.1, 5) and phase (90, 0.5, 5) give "[(1, 0.1, 5) <(90, 0.5, 5)]",
            // with the numbers in the current culture's format.
            return "[" + this.Magnitude + " <" + this.Phase + "]";
        }

        #region comparisons

        /// <summary>
        /// Checks if the specified object is a polar estimate and has the same
        /// magnitude and phase values as the current polar estimate.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to check.</param>
        /// <returns>True if obj is a polar estimate and has the same magnitude and 
        /// phase values as the current polar estimate. False otherwise.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj is PolarEstimate)
            {
                PolarEstimate polarObj = obj as PolarEstimate;
                // Parts are compared by value through Estimate.Equals, so two separate instances
                // with equal parts are equal.
                return this.Magnitude.Equals(polarObj.Magnitude) && this.Phase.Equals(polarObj.Phase);
            }

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>A hash code for the current polar estimate.</returns>
        [SuppressMessage(
            "Microsoft.Security", 
            "CA2303:DoNotHardcodeLocaleSpecificStrings", 
            Justification = "Hashcode type isn't important for uniqueness.")]
        public override int GetHashCode()
        {
            // Combines the same two parts that Equals compares, so equal polar estimates always
            // hash alike.
            return this.Magnitude.GetHashCode() ^ this.Phase.GetHashCode();
        }

        /// <summary>
        /// Checks if two polar estimates are equal.
        /// </summary>
        /// <param name="lhs">The left hand side polar estimate.</param>
        /// <param name="rhs">The right hand side polar estimate.</param>
        /// <returns>True if the left hand side and right hand side estimate
        /// are the same. False otherwise.</returns>
        public static bool operator ==(PolarEstimate lhs, PolarEstimate rhs)
        {
            // object.Equals handles null on either side before it calls Equals.
            return object.Equals(lhs, rhs);
        }

        /// <summary>
        /// Checks if two polar estimates are not equal.
        /// </summary>
        /// <param name="lhs">The left hand side polar estimate.</param>
        /// <param name="rhs">The right hand side polar estimate.</param>
        /// <returns>True if the left hand side and right hand side polar estimates
        /// are not the same. False otherwise.</returns>
        public static bool operator !=(PolarEstimate lhs, PolarEstimate rhs)
        {
            // Defined through == so the two operators cannot disagree.
            return !(lhs == rhs);
        }
        #endregion comparisons
    }
}
