using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Represents a complex number with a real and imaginary 
    /// <see cref="Estimate"/> component.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Utility.ComplexEstimateConverter))]
    [RefreshProperties(RefreshProperties.All)]
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1720:IdentifiersShouldNotContainTypeNames",
        Justification = "Using the term Complex is semantically correct.")]
    public class ComplexEstimate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexEstimate"/> class 
        /// with zero values.
        /// </summary>
        public ComplexEstimate()
        {
            // Both parts start as zero estimates rather than null, so Equals, GetHashCode and the
            // converters can read them on a default-constructed instance without a null check.
            this.Real = new Estimate();
            this.Imaginary = new Estimate();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexEstimate"/> 
        /// class to have the specified real and imaginary values.
        /// </summary>
        /// <param name="real">The value and uncertainty of the real value,
        /// represented as an <see cref="Estimate"/>.</param>
        /// <param name="imaginary">The value and uncertainty of the imaginary value,
        /// represented as an <see cref="Estimate"/>.</param>
        public ComplexEstimate(Estimate real, Estimate imaginary)
        {
            // The given references are stored as passed, not copied, so later changes to either
            // Estimate show through this object. Null is not rejected here.
            this.Real = real;
            this.Imaginary = imaginary;
        }

        /// <summary>
        /// Gets the value and uncertainty of the real portion of the number.
        /// </summary>
        /// <value>
        /// The real part of the number in the form of an <see cref="Estimate"/> 
        /// containing the value and uncertainty of the real value.
        /// </value>
        [DataMember]
        public Estimate Real { get; set; }

        /// <summary>
        /// Gets the value and uncertainty of the imaginary portion of the number.
        /// </summary>
        /// <value>
        /// The imaginary part of the number in the form of an <see cref="Estimate"/> 
        /// containing the value and uncertainty of the imaginary value.
        /// </value>
        [DataMember]
        public Estimate Imaginary { get; set; }

        /// <summary>
        /// Provides a human-readable representation of a complex estimate.
        /// </summary>
        /// <returns>A string describing the real and imaginary values of this 
        /// complex estimate.</returns>
        public override string ToString()
        {
            // Each part is formatted by Estimate.ToString. A real part of (1, 0.1, 5) and an
            // imaginary part of (2, 0.2, 5) give "[(1, 0.1, 5)+ i(2, 0.2, 5)]".
            return "[" + this.Real + "+ i" + this.Imaginary + "]";
        }

        #region comparisons

        /// <summary>
        /// Checks if the specified object is a complex estimate and has the same
        /// real and imaginary values as the current complex estimate.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to check.</param>
        /// <returns>True if obj is a complex estimate and has the same real and 
        /// imaginary values as the current complex estimate. False otherwise.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Parts are compared by value through Estimate.Equals, so two separate instances with
            // equal parts are equal.
            if (obj is ComplexEstimate)
            {
                ComplexEstimate complexEstimate = obj as ComplexEstimate;
                return this.Real.Equals(complexEstimate.Real) && this.Imaginary.Equals(complexEstimate.Imaginary);
            }

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>A hash code for the current complex estimate.</returns>
        [SuppressMessage(
            "Microsoft.Security", 
            "CA2303:DoNotHardcodeLocaleSpecificStrings", 
            Justification = "Hashcode type isn't important for uniqueness.")]
        public override int GetHashCode()
        {
            // Combines the same two parts that Equals compares, so equal complex estimates always
            // hash alike.
            return this.Real.GetHashCode() ^ this.Imaginary.GetHashCode();
        }

        /// <summary>
        /// Checks if two complex estimates are equal.
        /// </summary>
        /// <param name="lhs">The left hand side complex estimate.</param>
        /// <param name="rhs">The right hand side complex estimate.</param>
        /// <returns>True if the left hand side and right hand side estimate
        /// are the same. False otherwise.</returns>
        public static bool operator ==(ComplexEstimate lhs, ComplexEstimate rhs)
        {
            // object.Equals treats two nulls as equal and one null as unequal before it calls
            // Equals, so a null operand is never dereferenced.
            return object.Equals(lhs, rhs);
        }

        /// <summary>
        /// Checks if two complex estimates are not equal.
        /// </summary>
        /// <param name="lhs">The left hand side complex estimate.</param>
        /// <param name="rhs">The right hand side complex estimate.</param>
        /// <returns>True if the left hand side and right hand side complex estimates
        /// are not the same. False otherwise.</returns>
        public static bool operator !=(ComplexEstimate lhs, ComplexEstimate rhs)
        {
            // Defined through == so the two operators cannot disagree.
            return !(lhs == rhs);
        }
        #endregion
    }
}
