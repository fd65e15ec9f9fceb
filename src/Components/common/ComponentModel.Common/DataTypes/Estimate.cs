using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Represents a value and an uncertainty of that value.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Utility.EstimateConverter))]
    [DataContract]
    public class Estimate
    {
        /// <summary>
        /// Provides the default constructor with value and
        /// uncertainty set to zero.
        /// </summary>
        public Estimate()
        {
            // All three fields are zero, so a default estimate prints as (0, 0, 0).
            this.Uncertainty = 0.0;
            this.Value = 0.0;
            this.DegreesOfFreedom = 0.0;
        }

        /// <summary>
        /// Provides a constructor setting the value and uncertainty
        /// of the estimate.
        /// </summary>
        /// <param name="value">The value to assign.</param>
        /// <param name="uncertainty">The uncertainty to assign.</param>
        /// <param name="degreesOfFreedom">The degrees of freedom of the estimate.</param>
        public Estimate(double value, double uncertainty, double degreesOfFreedom)
        {
            this.Uncertainty = uncertainty;
            this.Value = value;
            this.DegreesOfFreedom = degreesOfFreedom;
        }

        /// <summary>
        /// Gets the value of the estimate.
        /// </summary>
        /// <value>
        /// A double precision floating point number
        /// representing the value of the estimate.
        /// </value> 
        [DataMember]
        public double Value { get; set; }

        /// <summary>
        /// Gets the uncertainty of the estimate.
        /// </summary>
        /// <value>
        /// A double precision floating point number
        /// representing the uncertainty of the estimate.
        /// </value>
        [DataMember]
        public double Uncertainty { get; set; }

        /// <summary>
        /// Gets the degrees of freedom of this estimate.
        /// </summary>
        [DataMember]
        public double DegreesOfFreedom { get; set; }

        /// <summary>
        /// Provides a human-readable representation of an estimate.
        /// </summary>
        /// <returns>A string describing the value, uncertainty, and 
        /// degrees of freedom of this estimate.</returns>
        public override string ToString()
        {
            // The values are boxed so one loop can format all three. double.ToString uses the
            // current culture here, while EstimateConverter always writes invariant text.
            object[] values = { this.Value, this.Uncertainty, this.DegreesOfFreedom };
            string[] stringValues = (string[])Array.CreateInstance(typeof(string), values.Length);
            for (int counter = 0; counter < values.Length; counter++)
            {
                stringValues[counter] = values[counter].ToString();
            }

            // Value 1.5, uncertainty 0.01 and 10 degrees of freedom give "(1.5, 0.01, 10)" under a
            // culture that uses a period for decimals.
            return "(" + string.Join(", ", stringValues) + ")";
        }

        /// <summary>
        /// Checks if the specified object is an estimate and has the same
        /// value, uncertainty, and degrees of freedom as the current estimate.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to check.</param>
        /// <returns>True if obj is an estimate and has the same value, uncertainty,
        /// and degrees of freedom as the current estimate. False otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj is Estimate)
            {
                Estimate estimateObj = obj as Estimate;
                // double.Equals is used rather than ==, so NaN fields match NaN fields and an
                // estimate with a NaN part still equals itself.
                if (this.Value.Equals(estimateObj.Value))
                {
                    if (this.Uncertainty.Equals(estimateObj.Uncertainty))
                    {
                        if (this.DegreesOfFreedom.Equals(estimateObj.DegreesOfFreedom))
                        {
                            return true;
                        }
                    }
                }

                // Reached when any of the three fields differ.
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if two estimates are equal.
        /// </summary>
        /// <param name="lhs">The left hand side estimate.</param>
        /// <param name="rhs">The right hand side estimate.</param>
        /// <returns>True if the left hand side and right hand side estimates
        /// are the same. False otherwise.</returns>
        public static bool operator ==(Estimate lhs, Estimate rhs)
        {
            // object.Equals handles null on either side before it calls Equals.
            return object.Equals(lhs, rhs);
        }

        /// <summary>
        /// Checks if two estimates are not equal.
        /// </summary>
        /// <param name="lhs">The left hand side estimate.</param>
        /// <param name="rhs">The right hand side estimate.</param>
        /// <returns>True if the left hand side and right hand side estimates
        /// are not the same. False otherwise.</returns>
        public static bool operator !=(Estimate lhs, Estimate rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>A hash code for the current estimate.</returns>
        [SuppressMessage(
            "Microsoft.Security", 
            "CA2303:DoNotHardcodeLocaleSpecificStrings", 
            Justification = "Hashcode type isn't important for uniqueness.")]
        public override int GetHashCode()
        {
            // XOR of the hashes of the same three fields that Equals compares, so equal estimates
            // hash alike.
            return this.Value.GetHashCode() ^ this.Uncertainty.GetHashCode() ^ this.DegreesOfFreedom.GetHashCode();
        }
    }
}
