namespace Agilent.TMDeveloper.ComponentModel
{
   using System;
   using System.Text;
   using System.Collections.ObjectModel;
   using System.Runtime.Serialization;
   using System.Diagnostics.CodeAnalysis;
   using System.Security.Cryptography;
   using Agilent.TMDeveloper.ComponentModel.Utility;

   #region TmLicense

   /// <summary>
   /// This class represents a particular Tm Developer open license.
   /// </summary>
   [DataContract]
   public class TmLicense
   {
      #region data contract properties

      /// <summary>
      /// Gets the license type name.
      /// </summary>
      [DataMember]
      public TmLicenseType LicenseType { get; private set; }

      /// <summary>
      /// Gets the license expiration.
      /// </summary>
      [DataMember]
      public DateTime Expiration { get; private set; }

      /// <summary>
      /// Gets the license key.
      /// </summary>
      [DataMember]
      public string LicenseKey { get; private set; }

      /// <summary>
      /// Gets the license context.
      /// </summary>
      [DataMember]
      public TmLicenseContext Context { get; private set; }

      /// <summary>
      /// Gets the license version.
      /// </summary>
      [DataMember]
      public string Version { get; private set; }

      /// <summary>
      /// Gets the flag that indicates if the license has expired or not.
      /// </summary>
      public bool IsExpired
      {
         get
         {
            // The comparison ignores DateTime.Kind, so Expiration is meant to be in local time
            // like DateTime.Now. A license whose expiration equals the current instant is not yet
            // expired.
            return Expiration < DateTime.Now;
         }
      }
      #endregion

      #region construction and finalization

      /// <summary>
      /// Initializes a new instance of the TmLicense class.
      /// </summary>
      /// <param name="licenseType">The license name name.</param>
      /// <param name="context">The license context.</param>
      /// <param name="licenseKey">The license key.</param>
      /// <param name="version">The license version.</param>
      /// <param name="expiration">The license expiration.</param>
      public TmLicense(TmLicenseType licenseType, TmLicenseContext context, string licenseKey, string version, DateTime expiration)
      {
         // All reference arguments are required, and the exception carries no parameter name. The
         // expiration is a value type and needs no check.
         if (licenseType == null || context == null || licenseKey == null || version == null)
         {
            throw new ArgumentNullException();
         }

         // Scope and context affinity must agree: an instrument-scope type is accepted only with
         // an instrument context.
         if (licenseType.Scope == TmLicenseScope.Instrument && context.LicenseAffinity != TmLicenseAffinity.Instrument)
         {
            throw new ArgumentException("Instrument TmLicense must have instrument context.");
         }

         // A generic-scope type is accepted with any affinity except Instrument.
         if (licenseType.Scope == TmLicenseScope.Generic && context.LicenseAffinity == TmLicenseAffinity.Instrument)
         {
            throw new ArgumentException("Generic TmLicense must have mac or dongle context.");
         }

         LicenseType = licenseType;
         LicenseKey = licenseKey;
         Expiration = expiration;
         Version = version;
         Context = context;
      }
      #endregion

      #region public methods

      /// <summary>
      /// Compares the expiration dates of the current license and the license parameter and returns whether the passed in license is newer.
      /// </summary>
      /// <param name="TmLicense">The license instance to be compared to the current license instance.</param>
      /// <returns><b>True</b> if the expiration of the passed in license is later than the expiration of the current license; otherwise; <b>false</b>.</returns>
      public bool IsNewer(TmLicense TmLicense)
      {
         // This throws if the argument is null. Equal expirations return false, so neither license
         // counts as newer.
         return Expiration < TmLicense.Expiration;
      }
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
         if (obj is TmLicense)
         {
            TmLicense TmLicense = obj as TmLicense;
            return this.Equals(TmLicense);
         }

         return false;
      }

      /// <summary>
      /// The equals operator compares all of the settings of the two license.
      /// </summary>
      /// <param name="lhs">The left license.</param>
      /// <param name="rhs">The right license.</param>
      /// <returns><b>true</b> if both license are identical, <b>false</b> otherwise.</returns>
      /// <include file='IncludeComments.xml' path='Comments/Property[@Name="EqualsFunction"]/Docs/*' />
      [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
      public static bool operator ==(TmLicense lhs, TmLicense rhs)
      {
         // Object.Equals deals with nulls before calling the virtual Equals. Using == on lhs and
         // rhs here would recurse into this operator.
         return Object.Equals(lhs, rhs);
      }

      /// <summary>
      /// The not-equals operator compares all of the settings of the two license.
      /// </summary>
      /// <param name="lhs">The left license.</param>
      /// <param name="rhs">The right license.</param>
      /// <returns><b>true</b> if license are not identical; otherwise, <b>false</b>.</returns>
      /// <include file='IncludeComments.xml' path='Comments/Property[@Name="NotEqualsFunction"]/Docs/*' />
      [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
      public static bool operator !=(TmLicense lhs, TmLicense rhs)
      {
         // This is defined through == so the two operators can never disagree.
         return !(lhs == rhs);
      }

      /// <summary>
      /// Determines if the specified TmLicense is of the same type and has identical properties values.
      /// </summary>
      /// <param name="license">The TmLicense to compare.</param>
      /// <returns><b>true</b> if the specified TmLicense and this TmLicense are equal;
      /// <b>false</b> otherwise.</returns>
      public bool Equals(TmLicense license)
      {
         if (license == null)
         {
            return false;
         }

         // The license type compares by name, ignoring case, and by scope. Key and version also
         // ignore case, while the expiration must match to the tick.
         return
            Object.Equals(LicenseType, license.LicenseType)
            && Object.Equals(Context, license.Context)
            && String.Equals(LicenseKey, license.LicenseKey, StringComparison.OrdinalIgnoreCase)
            && Object.Equals(Expiration, license.Expiration)
            && String.Equals(Version, license.Version, StringComparison.OrdinalIgnoreCase);
      }

      /// <summary>
      /// Calculates and returns the hash code.
      /// </summary>
      /// <returns>The hash code value.</returns>
      public override int GetHashCode()
      {
         // Key and version are upper-cased before hashing so that values differing only in case
         // hash alike, in step with the case-insensitive comparisons in Equals. The constructor
         // guarantees these members are not null.
         return LicenseType.GetHashCode()
            ^ Context.GetHashCode()
            ^ LicenseKey.ToUpperInvariant().GetHashCode()
            ^ Expiration.GetHashCode()
            ^ Version.ToUpperInvariant().GetHashCode();
      }
      #endregion

      #region Encryption - Decription

      /// <summary>
      /// This string is used to encrypt and decrypt data passed from
      /// the test program to TestExec.
      /// </summary>
      private static string m_keyString = System.Environment.MachineName;

      /// <summary>
      /// This is a helper method that encrypts the passed license.
      /// </summary>
      /// <param name="licenseToEncrypt">The license to encrypt.</param>
      /// <returns>The encrypted license string.</returns>
      public static string Encrypt(ReadOnlyCollection<TmLicense> licenseToEncrypt)
      {
         string encryptedValue;
         TripleDESCryptoServiceProvider serviceProvider = new TripleDESCryptoServiceProvider();
         MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();

         // Build the encryption key.
         string key = TmLicense.m_keyString;
         // The key is the MD5 hash of the machine name. Text encrypted on one machine therefore
         // only decrypts where the machine name is the same. MD5 yields 16 bytes, a valid
         // TripleDES key length.
         byte[] hashBytes = md5Provider.ComputeHash(System.Text.ASCIIEncoding.ASCII.GetBytes(key));
         md5Provider = null;

         serviceProvider.Key = hashBytes;
         // ECB uses no IV, so the output is ciphertext only; Decrypt must use the same mode and
         // key.
         serviceProvider.Mode = CipherMode.ECB;

         // The whole collection is serialized to one string, so Decrypt gets back all the licenses
         // or none.
         string s = DataContractSerializationHelper.Serialize(licenseToEncrypt);

         // ASCII encoding turns any non-ASCII character into '?', so such characters do not
         // survive the round trip. Decrypt decodes with ASCII too.
         byte[] buffer = ASCIIEncoding.ASCII.GetBytes(s);

         // With the default PKCS7 padding, the input grows to the next multiple of 8 bytes. For
         // example, 20 bytes become 24, which Base64 encodes as 32 characters.
         encryptedValue = Convert.ToBase64String(serviceProvider.CreateEncryptor().TransformFinalBlock(buffer, 0, buffer.Length));
         serviceProvider = null;

         return encryptedValue;
      }

      /// <summary>
      /// This is a helper method that decrypts the passed license string.
      /// </summary>
      /// <param name="strEncrypted">The encyrpted license string.</param>
      /// <returns>The decrypted license string.</returns>
      public static ReadOnlyCollection<TmLicense> Decrypt(string strEncrypted)
      {
         TripleDESCryptoServiceProvider serviceProvider = new TripleDESCryptoServiceProvider();
         MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();                

         // The key must be derived exactly as in Encrypt: the machine name as ASCII, hashed with
         // MD5.
         string key = TmLicense.m_keyString;
         byte[] hashBytes = md5Provider.ComputeHash(System.Text.ASCIIEncoding.ASCII.GetBytes(key));
         md5Provider = null;

         serviceProvider.Key = hashBytes;
         serviceProvider.Mode = CipherMode.ECB;

         byte[] buffer;         
         // This throws FormatException if the text is not valid Base64.
         buffer = Convert.FromBase64String(strEncrypted);
         
         // A wrong key or damaged data usually fails the padding check here with a
         // CryptographicException.
         string result = ASCIIEncoding.ASCII.GetString(serviceProvider.CreateDecryptor().TransformFinalBlock(buffer, 0, buffer.Length));
         serviceProvider = null;

         // The text must deserialize as the same collection type that Encrypt serialized.
         return DataContractSerializationHelper.Deserialize<ReadOnlyCollection<TmLicense>>(result);
      }
      #endregion
   }
   #endregion
}
