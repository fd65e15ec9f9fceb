namespace Agilent.TMDeveloper.ComponentModel
{
   using System;
   using System.Diagnostics.CodeAnalysis;
   using System.Runtime.Serialization;
   using System.Globalization;

   #region TmLicenseType

   /// <summary>
   /// This represents the display name of the license. Note that this is case insensitive when doing comparisons.
   /// </summary>
   [DataContract]
   public class TmLicenseType
   {
      /// <summary>
      /// Takes over the description of the specified license type if it is equal to this license type.
      /// </summary>
      /// <param name="licenseType">The other license type.</param>
      public void UpdateLicenseType(TmLicenseType licenseType)
      {
         // Equality uses only Name, ignoring case, and Scope. A type with a different description
         // therefore still matches, and its description is copied. A null argument or a
         // non-matching type leaves this one unchanged.
         if (Equals(licenseType))
         {
            // Description has a private setter, so outside construction and deserialization this
            // is the only way it changes.
            Description = licenseType.Description;
         }
      }
      #region data contract properties

      /// <summary>
      /// A const string prefix for all application seat license types.
      /// </summary>
      [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "This is a static string and has value semantics.")]
      public static string ApplicationSeatLicenseTypePrefix = "TME-APP-";

      /// <summary>
      /// A const string prefix for all model seat license types.
      /// </summary>
      [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "This is a static string and has value semantics.")]
      public static string ModelSeatLicenseTypePrefix = "TME-MODEL-";

      /// <summary>
      /// This gets the TME-Apps-Bundle license type, which is for all applications.
      /// </summary>
      public static TmLicenseType TmeAppsBundle = new TmLicenseType(TmLicenseScope.Generic, "TME-Apps-Bundle", Properties.Resources.ApplicationBundleLicenseDescription);

      /// <summary>
      /// This value is the license type for the Internal Kit.
      /// </summary>
      public static TmLicenseType AgilentInternal = new TmLicenseType(TmLicenseScope.Generic, "Agilent-Internal-Apps", Properties.Resources.AgilentInternalLicenseDescription);

      /// <summary>
      /// This value is the license type for the Partner Kit.
      /// </summary>
      public static TmLicenseType AgilentPartner = new TmLicenseType(TmLicenseScope.Generic, "Agilent-Partner-Apps", Properties.Resources.AgilentPartnerLicenseDescription);

      /// <summary>
      /// This value is the license type for a Standard Instrument.
      /// </summary>
      public static TmLicenseType StandardInstrument = new TmLicenseType(TmLicenseScope.Instrument, "Standards", Properties.Resources.StandardInstrumentLicenseDescription);
      
      /// <summary>
      /// This value is the license type for a Commerical Instrument (JTATE).
      /// </summary>
      public static TmLicenseType CommercialInstrument = new TmLicenseType(TmLicenseScope.Instrument, "Commercial", Properties.Resources.CommercialInstrumentLicenseDescription);

      /// <summary>
      /// Initializes a new instance of the TMDeveloperLicenseType class where the second parameter is the license name.
      /// </summary>
      /// <param name="scope">The license scope.</param>
      /// <param name="name">The license name.</param>
      public TmLicenseType(TmLicenseScope scope, string name)
         : this(scope, name, string.Empty)
      {}

      /// <summary>
      /// Initializes a new instance of the TMDeveloperLicenseType class where the second parameter is the license name
      /// and the third parameter is the Description.
      /// </summary>
      /// <param name="scope">The license type</param>
      /// <param name="name">The license name.</param>
      /// <param name="description">The license Description.</param>
      public TmLicenseType(TmLicenseScope scope, string name, string description)
      {
         // Name must not be null, because GetHashCode calls it directly.
         this.Name = name;
         this.Description = description;
         this.Scope = scope;
      }

      /// <summary>
      /// Gets the generic license type name.
      /// </summary>
      [DataMember]
      public string Name { get; private set; }

      /// <summary>
      /// Gets the license type description.
      /// </summary>
      [DataMember]
      public string Description { get; private set; }

      /// <summary>
      /// Gets the license TmLicenseScope (is this a generic or an instrument license).
      /// </summary>
      [DataMember]
      public TmLicenseScope Scope { get; private set; }
      #endregion

      #region equality

      /// <summary>
      /// Determines if the specified object is of the same type and has identical properties values.
      /// </summary>
      /// <param name="obj">The object to be compared.</param>
      /// <returns><b>true</b> if the specified object and this object are equal; <b>false</b> otherwise</returns>
      /// <include file='IncludeComments.xml' path='Comments/Property[@Name="Equals"]/Docs/*' />
      public override bool Equals(object obj)
      {
         // Null and objects of any other type are never equal.
         if (obj is TmLicenseType)
         {
            TmLicenseType TmLicenseType = obj as TmLicenseType;
            return this.Equals(TmLicenseType);
         }

         return false;
      }

      /// <summary>
      /// Determines if the specified license is of the same type and has identical properties values.
      /// </summary>
      /// <param name="licenseType">The license type to be compared.</param>
      /// <returns><b>true</b> if the specified license and this license are equal; <b>false</b> otherwise</returns>
      /// <include file='IncludeComments.xml' path='Comments/Property[@Name="Equals"]/Docs/*' />
      public bool Equals(TmLicenseType licenseType)
      {
         if (licenseType == null)
         {
            return false;
         }

         // Description takes no part in equality. For example, a Generic type named
         // "tme-apps-bundle" equals TmeAppsBundle whatever its description.
         return
            String.Equals(Name, licenseType.Name, StringComparison.OrdinalIgnoreCase)
            && Object.Equals(Scope, licenseType.Scope);
      }

      /// <summary>
      /// The equals operator compares all of the settings of the two model.
      /// </summary>
      /// <param name="lhs">The left model.</param>
      /// <param name="rhs">The right model.</param>
      /// <returns><b>true</b> if both model are identical, <b>false</b> otherwise.</returns>
      /// <include file='IncludeComments.xml' path='Comments/Property[@Name="EqualsFunction"]/Docs/*' />
      [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
      public static bool operator ==(TmLicenseType lhs, TmLicenseType rhs)
      {
         // Object.Equals handles nulls first: two nulls are equal, and one null is not. Otherwise
         // it calls the virtual Equals. Writing lhs == rhs here would recurse into this operator.
         return Object.Equals(lhs, rhs);
      }

      /// <summary>
      /// The not-equals operator compares all of the settings of the two model.
      /// </summary>
      /// <param name="lhs">The left model.</param>
      /// <param name="rhs">The right model.</param>
      /// <returns><b>true</b> if model are not identical; otherwise, <b>false</b>.</returns>
      /// <include file='IncludeComments.xml' path='Comments/Property[@Name="NotEqualsFunction"]/Docs/*' />
      [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
      public static bool operator !=(TmLicenseType lhs, TmLicenseType rhs)
      {
         // This is defined through == so the two operators can never disagree.
         return !(lhs == rhs);
      }

      /// <summary>
      /// Calculates and returns the hash code.
      /// </summary>
      /// <returns>The hash code value.</returns>
      public override int GetHashCode()
      {
         return Name.GetHashCode() ^ Scope.GetHashCode();
      }

      /// <summary>
      /// Returns the string representation of this object.
      /// </summary>
      /// <returns>The string representation of this object</returns>
      public override string ToString()
      {
         // Only the name is returned. Scope and description are left out, so two types with
         // different scopes can print the same.
         return Name;
      }

      /// <summary>
      /// Creates an application license type used to express that a particular instrument can be used with an application (e.g. PulsePower).
      /// </summary>
      /// <param name="applicationShortName">The Application short name.</param>
      /// <returns>An application license type.</returns>
      public static TmLicenseType CreateApplicationSeatLicenseType(string applicationShortName)
      {
         // An application seat license is tied to an instrument, so it has Instrument scope. A
         // TmLicense holding it must therefore have an instrument context.
         const TmLicenseScope SCOPE = TmLicenseScope.Instrument;
         // For example, the short name "PulsePower" gives "TME-APP-PulsePower". The invariant
         // culture keeps the name identical on every machine, which matters because equality and
         // the prefix checks work on the name.
         string name = string.Format(CultureInfo.InvariantCulture, "{0}{1}", ApplicationSeatLicenseTypePrefix, applicationShortName);
         // The description is localized through the resource culture. It is display text only and
         // does not affect equality.
         string description = string.Format(Properties.Resources.Culture, Properties.Resources.ApplicationLicenseDescription, applicationShortName);
         return new TmLicenseType(SCOPE, name, description);
      }

      /// <summary>
      /// Creates an application license type used to express that a particular instrument can be used with an application (e.g. PulsePower).
      /// </summary>
      /// <param name="applicationShortName">The ApplicationShortName.</param>
      /// <param name="applicationName">The application name.</param>
      /// <returns>An application license type.</returns>
      public static TmLicenseType CreateApplicationSeatLicenseType(string applicationShortName, string applicationName)
      {
         const TmLicenseScope SCOPE = TmLicenseScope.Instrument;
         string name = string.Format(CultureInfo.InvariantCulture, "{0}{1}", ApplicationSeatLicenseTypePrefix, applicationShortName);
         // The name is built from the short name exactly as in the other overload, so both
         // overloads give equal license types. Only the description uses the full application
         // name.
         string description = string.Format(Properties.Resources.Culture, Properties.Resources.ApplicationLicenseDescription, applicationName);
         return new TmLicenseType(SCOPE, name, description);
      }

      /// <summary>
      /// Creates a model license type used to express that a particular instrument model can be used with an application (e.g. PulsePower).
      /// </summary>
      /// <param name="model">The instrument model.</param>
      /// <returns>A model license type.</returns>
      public static TmLicenseType CreateModelSeatLicenseType(string model)
      {
         // Model seat licenses have Generic scope, so a TmLicense holding one needs a context
         // whose affinity is not Instrument.
         const TmLicenseScope SCOPE = TmLicenseScope.Generic;
         // For example, model "ABC" gives "TME-MODEL-ABC".
         string name = string.Format(CultureInfo.InvariantCulture, "{0}{1}", ModelSeatLicenseTypePrefix, model);
         string description = string.Format(Properties.Resources.Culture, Properties.Resources.ModelLicenseDescription, model);
         return new TmLicenseType(SCOPE, name, description);
      }

      /// <summary>
      /// Determine whether a given license is a model seat license or not.
      /// </summary>
      /// <param name="license">The license to inspect.</param>
      /// <returns><b>True</b> if the license is a model seat license, otherwise <b>False</b>.</returns>
      public static bool IsSeatModelLicense(TmLicense license)
      {
         // The prefix check ignores case, in line with name equality, so "tme-model-ABC" also
         // counts. It throws if the license, its type or its name is null.
         return license.LicenseType.Name.StartsWith(TmLicenseType.ModelSeatLicenseTypePrefix, StringComparison.OrdinalIgnoreCase);
      }

      /// <summary>
      /// Determine whether a given license is an application seat license or not.
      /// </summary>
      /// <param name="license">The license to inspect.</param>
      /// <returns><b>True</b> if the license is an application seat license, otherwise <b>False</b>.</returns>
      public static bool IsApplicationModelLicense(TmLicense license)
      {
         // The same case-insensitive check is made with the application prefix. Names with neither
         // prefix, such as "Standards", return false from both checks.
         return license.LicenseType.Name.StartsWith(TmLicenseType.ApplicationSeatLicenseTypePrefix, StringComparison.OrdinalIgnoreCase);
      }
      #endregion
   }

   #endregion
}
