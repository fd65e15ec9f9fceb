using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

using Agilent.TMDeveloper.ComponentModel.Properties;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Flexible representation for property values that specify a type.
    /// </summary>
    [TypeConverter(typeof( TypeInformationTypeConverter ))]
    [DataContract]
    public class TypeInformation
    {
        /// <summary>
        /// CodebaseAsFilename looks for this prefix before treating CodeBase as a file URI.
        /// </summary>
        const string CodebasePrefix = "file:///";

        #region Static variable definitions

        /// <summary>
        /// Factory instance that initializes all values to as empty strings.
        /// </summary>
        public static readonly TypeInformation Empty = new TypeInformation();

        #endregion Static variable definitions


        #region Constructors


        /// <summary>
        /// Empty constructor that initializes all values to empty strings.
        /// </summary>
        public TypeInformation()
        {
            // Every property starts as an empty string, never null. GetHashCode depends on this.
            Initialize();
        }


        /// <summary>
        /// Constructor that initializes all data from the fully qualified type name, assembly qualified
        /// type name, and codebase of the type.
        /// </summary>
        /// <param name="fullName">Full name of the type.</param>
        /// <param name="assemblyQualifiedName">Assembly qualified type name, or null.</param>
        /// <param name="codebase">Codebase of the assembly where the type was defined, or null.</param>
        public TypeInformation( string fullName, string assemblyQualifiedName, string codebase )
        {
            // Initialize runs first so any part the arguments leave out stays empty rather than
            // null.
            Initialize();

            // fullName must not be null, because ParseFullName calls LastIndexOf on it. It also
            // throws ArgumentException for types nested more than one level deep.
            ParseFullName( fullName );

            // Pull out assembly name data.
            if ( assemblyQualifiedName != null )
            {
                string[] assemblyQualifiedParts = assemblyQualifiedName.Split( new char[] { ',' } );

                if ( assemblyQualifiedParts != null && assemblyQualifiedParts.Length > 0 )
                {
                    if ( assemblyQualifiedParts.Length > 0 )                    
                        AssemblyName = assemblyQualifiedParts[ 0 ].Trim();
                
                    if ( assemblyQualifiedParts.Length > 1 )                    
                        AssemblyVersion = ParseValue( assemblyQualifiedParts[ 1 ] );
                    
                    if ( assemblyQualifiedParts.Length > 2 )                    
                        AssemblyCulture = ParseValue( assemblyQualifiedParts[ 2 ] );
                    
                    // Parts missing from the end leave their properties empty. Parts after the
                    // fourth are ignored.
                    if ( assemblyQualifiedParts.Length > 3 )                    
                        AssemblyPublicKeyToken = ParseValue( assemblyQualifiedParts[ 3 ] );                    
                }
            }

            // Add codebase data, if available.
            if ( codebase != null )            
                CodeBase = codebase.Trim();            
        }
        

        /// <summary>
        /// Constructor that initializes all values to non-empty values.
        /// </summary>
        /// <param name="fullName">The full name of the type.</param>
        /// <param name="assemblyName">The name of the assembly in which the type is defined.</param>
        /// <param name="assemblyVersion">The version of the assembly in which the type is defined.</param>
        /// <param name="assemblyCulture">The culture of the assembly in which the type is defined.</param>
        /// <param name="assemblyPublicKeyToken">The public key token of the assembly in which the type is defined.</param>
        public TypeInformation( string fullName, string assemblyName, string assemblyVersion, string assemblyCulture, string assemblyPublicKeyToken )
        {
            Initialize();

            ParseFullName( fullName );
            // None of these arguments may be null, because Trim would throw
            // NullReferenceException. CodeBase stays empty with this overload.
            AssemblyName = assemblyName.Trim();
            AssemblyVersion = assemblyVersion.Trim();
            AssemblyCulture = assemblyCulture.Trim();
            AssemblyPublicKeyToken = assemblyPublicKeyToken.Trim();
        }


        /// <summary>
        /// Constructor that initializes all values to non-empty values.
        /// </summary>
        /// <param name="fullName">The full name of the type.</param>
        /// <param name="assemblyName">The name of the assembly in which the type is defined.</param>
        /// <param name="assemblyVersion">The version of the assembly in which the type is defined.</param>
        /// <param name="assemblyCulture">The culture of the assembly in which the type is defined.</param>
        /// <param name="assemblyPublicKeyToken">The public key token of the assembly in which the type is defined.</param>
        /// <param name="codebase">The codebase of the assembly in which the type is defined.</param>
        public TypeInformation( string fullName, string assemblyName, string assemblyVersion, string assemblyCulture, string assemblyPublicKeyToken, string codebase )
        {
            Initialize();

            ParseFullName( fullName );
            AssemblyName = assemblyName.Trim();
            AssemblyVersion = assemblyVersion.Trim();
            AssemblyCulture = assemblyCulture.Trim();
            AssemblyPublicKeyToken = assemblyPublicKeyToken.Trim();
            // codebase must not be null either.
            CodeBase = codebase.Trim();
        }


        /// <summary>
        /// Constructor that initializes all values based on a <see cref="System.Type"/> instance.
        /// </summary>
        /// <param name="t">The type from which to extract data.</param>
        public TypeInformation( Type t )
        {
            Assembly asm = t.Assembly;
            char[] openingCommaArray = new char[]{ ',' };
            char[] openingEqualArray = new char[] { '=' };

            // The assembly identity is read by splitting Assembly.FullName on commas. Fewer than
            // four parts raises TmException before any property is set.
            string[] assemblyParts = ( asm == null ? new string[0] : asm.FullName.Split(openingCommaArray) );
            if ( assemblyParts.Length < 4 )
            {
                throw new TmException(Resources.TypeInformationParseError);
            }

            FullName = t.FullName;                        
            Name = t.Name;
            // Types in the global namespace report a null Namespace. It is stored as empty so
            // hashing and comparison do not meet null.
            Namespace = t.Namespace ?? string.Empty;
            AssemblyName = t.Assembly.GetName().Name;
            AssemblyVersion = t.Assembly.GetName().Version.ToString();

            AssemblyName = assemblyParts[0].Trim();
            string[] versionParts = assemblyParts[1].Trim().Split( openingEqualArray );
            AssemblyVersion = versionParts[1].Trim();

            string[] cultureParts = assemblyParts[2].Trim().Split( openingEqualArray );            
            AssemblyCulture = cultureParts[1].Trim();

            string[] tokenParts = assemblyParts[3].Trim().Split( openingEqualArray );            
            AssemblyPublicKeyToken = tokenParts[1].Trim();
            
            CodeBase = asm.CodeBase;            
        }

        #endregion Constructors


        #region Properties

        /// <summary>
        /// Complete name of the type, with namespace prefix (NamespacePartA.NamespacePartB.Type).
        /// </summary>
        [DataMember]
        public string FullName { get; private set; }

        /// <summary>
        /// Namespace of the type, or empty string if the type has no namespace.
        /// </summary>
        [DataMember]
        public string Namespace { get; private set; }

        /// <summary>
        /// Unqualified name of the type, without its namespace (Type).
        /// </summary>
        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// Name of the assembly in which the type is defined;
        /// for instance, Agilent.TMFramework.ComponentModel.TmAssemblies.
        /// </summary>
        [DataMember]
        public string AssemblyName { get; private set; }

        /// <summary>
        /// Version of the assembly in which the type is defined, expressed as four integers: 
        /// major, minor, build, revision (Major.Minor.Build.Revision).
        /// </summary>
        [DataMember]
        public string AssemblyVersion { get; private set; }

        /// <summary>
        /// Culture code indentifying support for a specific language.  If empty, then the
        /// assembly is language neutral.
        /// </summary>
        [DataMember]
        public string AssemblyCulture { get; private set; }

        /// <summary>
        /// Public portion of the 160-bit RSA key that establishes the assembly's authenticated
        /// identity when both the PublicKey and StrongName.dll were used at build time.
        /// If empty, then the assembly has no strong name.
        /// </summary>
        [DataMember]
        public string AssemblyPublicKeyToken { get; private set; }

        /// <summary>
        /// Complete information about the assembly where the type is defined.
        /// Sample: Agilent.TMFramework.ComponentModel.TmAssemblies, Version=2.2.0.0, 
        /// Culture=neutral, PublicKeyToken=2a4283f3fb0c2918
        /// </summary>
        public string AssemblyQualifiedName
        {
            get
            {
                // string.Compare against "" is <= 0 for both null and empty. With no assembly
                // part, the result is the bare FullName.
                if ( string.Compare( AssemblyFullName, string.Empty ) <= 0 )
                    return FullName;

                return string.Format( "{0}, {1}", FullName, AssemblyFullName );
            }
        }

        /// <summary>
        /// Complete information about the assembly where the type is defined but not including
        /// the type itself.
        /// Sample: Agilent.TMFramework.ComponentModel.TmAssemblies, Version=2.2.0.0, 
        /// Culture=neutral, PublicKeyToken=2a4283f3fb0c2918
        /// </summary>
        public string AssemblyFullName
        {
            get
            {
                string assemblyName = string.Empty;

                // Only AssemblyName is tested. With an empty version, culture or token the text
                // still reads "Version=, Culture=, PublicKeyToken=".
                if ( string.Compare( AssemblyName, string.Empty ) > 0 )
                    assemblyName = string.Format( "{0}, Version={1}, Culture={2}, PublicKeyToken={3}", AssemblyName, AssemblyVersion, AssemblyCulture, AssemblyPublicKeyToken );

                return assemblyName;
            }
        }

        /// <summary>
        /// Location of the file that defines the type; for instance,
        /// file:///d:/net_4.0/bin/Agilent.TMFramework.ComponentModel.TmAssemblies.dll.
        /// </summary>
        [DataMember]
        public string CodeBase { get; private set; }
 
        #endregion Properties


        #region Parsing Methods

        /// <summary>
        /// Parses an assembly qualified name string, aqn, and returns the equivalent TypeInformation object.
        /// aqn is normally acquired from a previous call to the AssemblyQualifiedName method of a
        /// TypeInformation object.  If successful, the result is a TypeInformation object.  Otherwise, there
        /// is insufficient information in the aqn to determine the type successfully and the result
        /// is null.
        /// </summary>
        /// <param name="aqn">Assembly qualified name that specifies a type.</param>
        public static TypeInformation ParseType( string aqn )
        {
            TypeInformationTypeConverter converter = new TypeInformationTypeConverter();
            // The 'as' cast returns null rather than throwing when the converter's result is not a
            // TypeInformation.
            return converter.ConvertFrom( aqn ) as TypeInformation;
        }


        /// <summary>
        /// Creates the equivalent AssemblyName instance from the TypeInformation instance.
        /// This method performs the inverse function of TmAssemblies.ParseAssemblyNameString().
        /// </summary>
        public AssemblyName ToAssemblyName()
        {
            TypeInformationTypeConverter converter = new TypeInformationTypeConverter();
            // The direct cast throws InvalidCastException if the converter returns anything other
            // than an AssemblyName.
            return (AssemblyName)converter.ConvertTo( this, typeof(AssemblyName) );
        }

        #endregion Parsing Methods


        #region Methods

        /// <summary>
        /// Returns the value of CodeBase without the "file:///" prefix.
        /// </summary>
        /// <returns>The value of CodeBase without the "file:///" prefix.</returns>
        public string CodebaseAsFilename()
        {
            // CodeBase must not be null here. Constructors start it as empty, but the Type-based
            // constructor copies Assembly.CodeBase as it is.
            if ( CodeBase.Length > 0 )
            {
                int prefixPosition = CodeBase.IndexOf( CodebasePrefix );
                if ( prefixPosition >= 0 )
                {
                    return new Uri( CodeBase ).LocalPath;
                }
            }

            // An exceptional circumstance occurred:  The caller attempted to acquire the
            // Codebase when it was not present, or the data was present but the prefix was not
            // found.  Callers should deal with this condition themselves, but an empty filename
            // is returned to this method's caller (avoid NullReference).
            return string.Empty;
        }

        /// <summary>
        /// Resolves a TypeInformation object into its corresponding Type instance.  The resolution process
        /// may first attempt to load a type through the AssemblyQualifiedName if the Type instance
        /// cannot be loaded unambiguously.  
        /// </summary>
        /// <param name="attemptLoadFromCodebase">If true, the directory in which the type is expected will
        /// also be scanned for information about the type.</param>
        /// <param name="throwOnError">If true, an <see cref="ArgumentNullException"/> instance is thrown when
        /// AssemblyQualifiedName is an empty string.  Any exception that occurs while obtaining information about
        /// the types in an assembly is also rethrown.  If false, only an update to the Trace class is made.</param>
        /// <returns>A Type object corresponding to the information defined by the TypeInformation object.</returns>
        public Type ResolveToType( bool attemptLoadFromCodebase, bool throwOnError )
        {
            // This branch catches an empty or null name. Because AssemblyQualifiedName falls back
            // to FullName, it is taken only when FullName is empty too.
            if ( string.Compare( AssemblyQualifiedName, string.Empty ) <= 0 )
            {
                if (throwOnError)
                    throw new ArgumentNullException( @"AssemblyQualifiedName", @"String cannot have zero length." );                    
                
                return null;
            }

            Type t = null;

            if ( attemptLoadFromCodebase )
            {

                // Normal binding is tried first without throwing, so the codebase fallback runs
                // only when the type cannot be found that way.
                t = Type.GetType( AssemblyQualifiedName, false );
                if ( t == null )
                {
                    // If that approach does not work, attempt to load the assembly from the Directory
                    // information defined by this assembly plus the Codebase.

                    string filename = string.Empty;
                    FileInfo info = null;
                    try
                    {
                        // Assembly.LoadFrom loads the file into the load-from context. Once
                        // loaded, the assembly stays loaded for the life of the domain.
                        filename = CodebaseAsFilename();
                        info = new FileInfo( filename );
                        // A missing file leaves t null without any exception, even when
                        // throwOnError is true.
                        if ( info.Exists )
                        {
                            Assembly asm = Assembly.LoadFrom( info.FullName );
                            if ( asm != null )
                            {
                                t = asm.GetType( FullName );
                            }
                        }
                    }
                    catch ( Exception e )
                    {
                        // Tracing is gated on the user switch's error level. The entry itself is
                        // written against the data switch.
                        if ( TmTraceSwitch.UserSwitch.TraceError )
                        {
                            if ( info != null )
                                Trace.Write( new TmTraceEntry( this, TmTraceSwitch.DataSwitch, TmTraceLevel.Info2, e, "Caught and ignored an exception that occurred while attempting to load or obtain the exported types from the assembly " + info.FullName ) );
                            else
                                Trace.Write( new TmTraceEntry( this, TmTraceSwitch.DataSwitch, TmTraceLevel.Info2, e, "Caught and ignored an exception that occurred while attempting to load or obtain the exported types from the assembly with code base " + this.CodebaseAsFilename() ) );
                        }

                        // A bare 'throw' rethrows with the original stack trace.
                        if ( throwOnError )
                            throw;
                    }
                }
            }
            else
            {
                // With throwOnError true, Type.GetType throws when the type cannot be loaded. With
                // false it returns null.
                t = Type.GetType( AssemblyQualifiedName, throwOnError );
            }

            // The result is null whenever the type was not found and throwing was not requested.
            return t;
        }
        
        #endregion Methods


        #region Object Implementation

        /// <summary>
        /// Returns true if the target object is a TypeInformation and if it matches the value of this one.
        /// </summary>
        /// <param name="obj">The target object.</param>
        /// <returns>True, if the target object is a TypeInformation and if it matches the value of this one.</returns>
        public override bool Equals( object obj )
        {
            // The 'is' test rejects null and other types before the value comparison.
            return ( obj is TypeInformation && EqualToValue( obj as TypeInformation ) );
        }

        
        /// <summary>
        /// Returns the hash value for the object.
        /// </summary>
        /// <returns>A hash value.</returns>
        public override int GetHashCode()
        {
            // Every string must be non-null. Name and CodeBase are left out of the hash, which
            // still keeps objects that Equals matches on equal hashes.
            int hash = FullName.GetHashCode();
            hash ^= Namespace.GetHashCode();
            hash ^= AssemblyName.GetHashCode();
            hash ^= AssemblyVersion.GetHashCode();
            hash ^= AssemblyCulture.GetHashCode();
            hash ^= AssemblyPublicKeyToken.GetHashCode();
            return hash;
        }

        
        /// <summary>
        /// Returns a human-readable version of the TypeInformation object.
        /// </summary>
        /// <returns>A human-readable version of the TypeInformation object.</returns>
        public override string ToString()
        {
            TypeInformationTypeConverter converter = new TypeInformationTypeConverter();
            return converter.ConvertToInvariantString( this );
        }

        #endregion Object Implementation


        #region Private methods

        /// <summary>
        /// Clears state.
        /// </summary>
        private void Initialize()
        {
            // These are empty strings rather than null so that GetHashCode and the string helpers
            // can rely on non-null values.
            FullName = string.Empty;
            Name = string.Empty;
            Namespace = string.Empty;
            AssemblyName = string.Empty;
            AssemblyVersion = string.Empty;
            AssemblyCulture = string.Empty;
            AssemblyPublicKeyToken = string.Empty;
            CodeBase = string.Empty;
        }


        /// <summary>
        /// Extracts the value portion of a token='value' value associated with assembly names.
        /// </summary>
        /// <param name="value">The parameter, in token='value' format.</param>
        /// <returns>The token value specified.</returns>
        private static string ParseValue( string value )
        {
            string parsedValue = string.Empty;

            int position = value.IndexOf( "=" );
            if ( position >= 0 && position + 1 < value.Length )
            {
                parsedValue = value.Substring( position + 1 ).Trim();
            }

            return parsedValue;
        }


        /// <summary>
        /// Parses the fullName string to initialize the Name, FullName, and Namespace properties.
        /// </summary>
        /// <param name="fullName">The fully qualified name of the type.</param>
        private void ParseFullName( string fullName )
        {
            // FullName is kept verbatim, and Name and Namespace are derived from it.
            FullName = fullName;

            // Last property looks for the namespace:
            int pos = FullName.LastIndexOf( '.' );
            // The namespace is everything before the last dot. For "Ns.Outer+Inner" that is "Ns".
            // With no dot, Namespace stays empty.
            if ( pos >= 0 )
            {
                Namespace = FullName.Substring( 0, pos );
            }

            // Fourth property processing:  Pull out the nested type name.
            pos = FullName.LastIndexOf( '+' );
            // A '+' marks a nested type. Its presence takes priority over the dot rule for Name.
            if ( pos >= 0 )
            {
                // Minimal support for nesting.  At the time of this writing, any hierarchy
                // nested deeper than (topLevelType.nestedType) is unsupported.
                // For instance, multiple levels of nested types are unsupported:
                // topLevelType+nestedType1+nestedType2.
                if ( FullName.IndexOf( '+' ) != pos )
                {
                    // "Ns.A+B+C" reaches this point, because the first and last '+' differ.
                    throw new ArgumentException( @"Not supported: type nesting depth can be at most one in full name, " + fullName + "." );
                }

                // Name is only the nested part, so "Ns.Outer+Inner" gives "Inner".
                Name = FullName.Substring( pos + 1 );
                return;
            }

            // Fifth property processing:  Pull out the class name.
            pos = FullName.LastIndexOf( '.' );
            if ( pos >= 0 )
            {
                // "Ns.Type" gives "Type".
                Name = FullName.Substring( pos + 1 );
                return;
            }

            // Last property processing:  There's no namespaces involved.
            // The full name defines simply the class name.
            Name = FullName;
        }


        /// <summary>
        /// Performs a value equality comparison between the two values, if they are logically equal.
        /// </summary>
        /// <param name="t">The TypeInformation to compare to this one.</param>
        /// <returns>True, if every property is logically equal; otherwise, false.</returns>
        private bool EqualToValue( TypeInformation t )
        {
            // Type names and version must match case exactly. Culture, public key token and
            // CodeBase match ignoring case. Name is not compared because it follows from FullName.
            return string.Compare( t.FullName, FullName, false ) == 0
                  && string.Compare( t.Namespace, Namespace, false ) == 0
                  && string.Compare( t.AssemblyName, AssemblyName, false ) == 0
                  && string.Compare( t.AssemblyVersion, AssemblyVersion, false ) == 0
                  && string.Compare( t.AssemblyCulture, AssemblyCulture, true ) == 0
                  && string.Compare( t.AssemblyPublicKeyToken, AssemblyPublicKeyToken, true ) == 0
                  && string.Compare( t.CodeBase, CodeBase, true ) == 0;
        }


        /// <summary>
        /// Returns true if the specified class is defined to implement the specified interface.
        /// </summary>
        /// <param name="interfaceType">The interface type.</param>
        /// <param name="classType">The class type.</param>
        /// <returns>True, if the class is decorated to implement that interface.</returns>
        private static bool IsInterfacePresent( Type interfaceType, Type classType )
        {
            // The interface is looked up by full name, then checked by reference or subclass. A
            // same-named interface from another assembly does not count.
            Type implementedType = classType.GetInterface( interfaceType.FullName );
            return ( implementedType != null ) && ( implementedType == interfaceType || implementedType.IsSubclassOf( interfaceType ) );
        }
        #endregion Private Methods
  
    }

}
