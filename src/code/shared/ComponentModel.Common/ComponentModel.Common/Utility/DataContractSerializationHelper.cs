using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Instrumentation;
using System.Runtime.Serialization;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Linq;
using System.Reflection;
using Agilent.TMDeveloper.ComponentModel.Data;
using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Provides a collection of helpers for serializing and deserializing using DataContract attributes.
    /// </summary>
    public static class DataContractSerializationHelper
    {
        #region Constants

        /// <summary>
        /// Returns the version of the serialization helper.
        /// </summary>
        public const string Version = "1.0.0";

        #endregion

        #region Helper classes
        /// <summary>
        /// This is an ISerializationSurrogate interface, this is used during calibration data deserialization to allow coersion and type resolution (since multiple adapters may need to inspect this
        /// </summary>
        public interface ISerializationTypeResolver
        {
            /// <summary>
            /// Gets the type for the string representation of the type name.
            /// </summary>
            /// <param name="fullTypeName">String representation of the full type name.</param>
            /// <returns>Type instance for the string representation, null if no type could be found.</returns>
            Type GetType(string fullTypeName);

            /// <summary>
            /// Gets the type for the assemblyName and the typeName
            /// </summary>
            /// <param name="typeName">Type name</param>
            /// <param name="assemblyName">Assembly name for the type</param>
            /// <returns>Instance type for the type name specified in the assembly specified.</returns>
            Type GetType(string typeName, string assemblyName);
        }
        /// <summary>
        /// Provides a method of deserializing CalibrationData that is aware of TMDeveloper.ComponentModel's current assembly
        /// name.
        /// </summary>
        private class CustomBinder : SerializationBinder
        {
            /// <summary>
            /// Maps a serialized assembly name to the current full name. Names without a mapping
            /// are recorded as null so they are not looked up again.
            /// </summary>
            private readonly Dictionary<string, string> m_assemblyNameMappingCache = new Dictionary<string, string>(); 
            /// <summary>
            /// This cache is keyed by type name alone, so the first resolution of a given type name
            /// is reused for every assembly that maps.
            /// </summary>
            private readonly Dictionary<string, Type > m_mappedTypeCache = new Dictionary<string, Type >(); 
            /// <summary>
            /// Resolves the current type of the specified data in the formatters expectedt typeNameOrAssembly.
            /// </summary>
            /// <param name="assemblyName">The name of the assembly.</param>
            /// <param name="typeName">The name of the type.</param>
            /// <returns>
            /// The .NET Type of the binder will provide to the formatter.
            /// </returns>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Generic type names embed their argument types' assembly-qualified names inside
                // [[...]]. Each mapped short name followed by a version is rewritten to the
                // current full name before resolving.
                if (typeName.Contains("[["))
                {
                    foreach( var pair in MappedAssemblyNames)
                    {
                        const string versionString = ", Version=";
                        var oldTag = pair.Key + versionString;
                        // The fourth comma-separated part of the current full name, the public key
                        // token part, marks where the old text to replace ends.
                        var expressionToReplace = pair.Value.Split(',')[3];
                        var foundIndex = typeName.IndexOf(oldTag);
                        // Only the first mapping found in the type name is applied, because the
                        // method returns right after it.
                        if (foundIndex == -1) continue;
                        while(foundIndex != -1)
                        {
                            // If the old text does not end with the current token, the rewriting
                            // stops and that occurrence is left as written.
                            var foundEnd = typeName.IndexOf(expressionToReplace, foundIndex + oldTag.Length);
                            if (foundEnd == -1) break;
                            var originalString = typeName.Substring(foundIndex, (foundEnd - foundIndex) + expressionToReplace.Length);
                            typeName = typeName.Replace(originalString, pair.Value);
                            foundIndex = typeName.IndexOf(oldTag, foundEnd);
                        }
                        // This Type.GetType overload returns null rather than throwing when the
                        // rewritten name cannot be resolved.
                        return Type.GetType(typeName);
                    }
                }
                string assemblyNameWithVersion;
                // This is the second pass. After the miss below records the assembly, the
                // recursive call lands here.
                if (m_assemblyNameMappingCache.TryGetValue(assemblyName, out assemblyNameWithVersion))
                {
                    // Null marks an assembly with no mapping. Returning null leaves type
                    // resolution to the serializer.
                    if (assemblyNameWithVersion == null) return null;
                    Type foundType;
                    if (m_mappedTypeCache.TryGetValue(typeName, out foundType)) return foundType;
                    // A type that cannot be resolved is cached as null too, so the failed lookup
                    // is not retried.
                    foundType = Type.GetType(typeName + ", " + assemblyNameWithVersion, false);
                    m_mappedTypeCache.Add(typeName, foundType);
                    return foundType;
                }
                string mapping = string.Empty;
                // Only the short name before the first comma is looked up, so any version of a
                // mapped assembly is redirected to the current one.
                var hasMapping = MappedAssemblyNames.TryGetValue(assemblyName.Split(',')[0].Trim(), out mapping);
                if (hasMapping)
                {
                    m_assemblyNameMappingCache.Add(assemblyName, mapping);
                }
                else
                {
                    m_assemblyNameMappingCache.Add(assemblyName, null);
                }
                // The cache now holds assemblyName, so this recursion goes exactly one level deep.
                return BindToType(assemblyName, typeName); 
            }
        }
        /// <summary>
        /// Binds only the first type the serializer asks for, the root object, to CalibrationData.
        /// Every later request returns null and keeps default resolution. The flag never resets, so
        /// each instance serves a single read.
        /// </summary>
        private class TmDataComponentBinder : SerializationBinder
        {
            private bool m_firstType = true;
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (m_firstType)
                {
                    m_firstType = false;
                    return typeof (CalibrationData);
                }
                return null;
            }

        }

        /// <summary>
        /// Used to Deserialize CalibrationData that is version aware.
        /// </summary>
        private class CustomSerializationContext : ISerializationTypeResolver
        {
            private CustomBinder m_Binder;

            /// <summary>
            /// Initializes a new instance of the <see cref="CustomSerializationContext" /> class.
            /// </summary>
            /// <param name="binder">The binder.</param>
            public CustomSerializationContext(CustomBinder binder)
            {
                m_Binder = binder;
            }

            /// <summary>
            /// Gets the type for the string representation of the type name.
            /// </summary>
            /// <remarks>The Netdatacontract serializer injects the type name into the file.  A lot of these files don't include the version number, so we need to redo the version matching
            /// stuff that .NET does normally if it fails on us.</remarks>
            /// <param name="fullTypeName">String representation of the full type name.</param>
            /// <returns>
            /// Type instance for the string representation, null if no type could be found.
            /// </returns>
            public Type GetType(string fullTypeName)
            {
                if(string.IsNullOrEmpty(fullTypeName)) return null;
                var namePieces = fullTypeName.Split(new[]{','},2);
                if(namePieces.Length < 2) return null;
                return GetType(namePieces[0], namePieces[1]);
            }

            /// <summary>
            /// This method handles querying the assembly that is trying to deserialize to see if it has any idea where to find calibration data.  The data won't already be in the 
            /// loaded files because our serializer throws da fit when it can't find 
            /// </summary>
            /// <param name="assemblyName">Assembly name of the type.</param>
            /// <param name="typeName">Name of the type.</param>
            /// <returns></returns>
            public Type GetType(string typeName, string assemblyName)
            {
                if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(typeName)) return null;
                // Resolution order: the binder's mapping, then the exact name, then type and short
                // assembly name ignoring case.
                var boundType = m_Binder.BindToType(assemblyName, typeName);
                if (boundType != null) return boundType;
                var lookupKey = typeName + "," + assemblyName;
                boundType = Type.GetType(lookupKey, false);
                if(boundType != null) return boundType;
                var assemblyNameAndName = string.Join(",", lookupKey.Split(new[]{','}), 0, 2);
                // The third argument makes the lookup case-insensitive.
                boundType = Type.GetType(assemblyNameAndName, false, true);
                return boundType;
            }
        }

        #endregion

        #region Static fields

        /// <summary>
        /// A binder/typeResovlver class for the TmDataComponent to ensure that the version that we grab is the current version.
        /// </summary>
        private static readonly CustomBinder s_binder = new CustomBinder();
        private const bool BinarySerializationEnabled = true;

        #endregion

        #region Methods

        /// <summary>
        /// This method streams objects from a serialized form back into the object.
        /// </summary>
        /// <typeparam name="T">The type of the object within the data.</typeparam>
        /// <param name="data">The xml data in string form.</param>
        /// <returns>The desired typed object.</returns>
        public static T Deserialize<T>(string data)
        {
       return (T)Deserialize(typeof(T), data);
        }

        /// <summary>
        /// This method streams objects from a serialized form back into the object.
        /// </summary>
        /// <remarks>If you are serializing an object contract (a data object that is not listed as serializable) then you should use Deserialize or SerializeXml.</remarks>
        /// <param name="typeToDeserialize">The type to deserialize.</param>
        /// <param name="data">The xml data in string form.</param>
        /// <returns>The desired typed object.</returns>
        public static object Deserialize(Type typeToDeserialize, string data)
        {
            // Null input gives null. Input starting with '<' is read as text XML, and anything
            // else as Base64 of the binary form that Serialize writes.
            if (data == null) return null;
            if (data.Length > 0 && data[0] != '<')
            {
                // Convert the Base64 string data to a byte array
                byte[] buffer = Convert.FromBase64String(data); 

                // Create XmlDictionaryReader 
                using (XmlDictionaryReader binaryReader = XmlDictionaryReader.CreateBinaryReader(buffer, XmlDictionaryReaderQuotas.Max))
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateDictionaryReader(AddClrTypes(XDocument.Load(binaryReader, LoadOptions.PreserveWhitespace)).CreateReader()))
                {
                    // Return the deserialized object.
                    var serializer = new NetDataContractSerializer();
                    // Unlike the text branch, no binder or type resolver is attached here. Types
                    // resolve as the document names them after AddClrTypes.
                    var returnVal = serializer.ReadObject(reader, true);
                    return returnVal;
                }
            }
            else
            {
                // AddClrTypes runs before the serializer sees the document. PreserveWhitespace
                // with DisableFormatting keeps string content unchanged through the reparse.
                using (TextReader textReader = new StringReader(AddClrTypes(XDocument.Parse(data, LoadOptions.PreserveWhitespace)).ToString(SaveOptions.DisableFormatting)))
                using (XmlReader xmlReader = XmlReader.Create(textReader))
                using (XmlDictionaryReader dictReader = XmlDictionaryReader.CreateDictionaryReader(xmlReader))
                {
                    // The shared binder remaps old assembly versions. The streaming context hands
                    // the same binder to objects that resolve types themselves while being read.
                    var serializer = new NetDataContractSerializer()
                    {
                        Binder = s_binder,
                        Context = new StreamingContext(StreamingContextStates.All, new CustomSerializationContext(s_binder))
                    };

                    // The true argument makes the serializer verify that the reader is at the root
                    // object.
                    var returnVal = serializer.ReadObject(dictReader, true);
                    return returnVal;
                }
            }
        }

        /// <summary>
        /// This method streams objects into a serialized form (base64 for 1.1).  This form can 
        /// safely travel between AppDomains.
        /// </summary>
        /// <typeparam name="T">The expected type parameter of the object being serialized.</typeparam>
        /// <param name="obj">An typed instance that is being serialized.</param>
        /// <returns>An xml string of the data.</returns>
        public static string Serialize<T>(T obj)
        {
            // typeof(T) is passed along, but the serializer writes the runtime type of obj.
            return Serialize(typeof(T), (object)obj);
        }

        /// <summary>
        /// Serializes the specified object to the XML format with the specified type, this method should be used when Type is not known at compile time.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string SerializeXml<T>(T obj)
        {
            string xml = SerializeXml(typeof(T), obj);

            return xml;
        }

        /// <summary>
        /// This method streams objects into a serialized form (base64 for 1.1).  This form can 
        /// safely travel between AppDomains.
        /// </summary>
        /// <param name="type">The type of the <paramref name="value"/>.</param>
        /// <param name="value">An object to serialize.</param>
        /// <returns>An xml string of the data.</returns>
        public static string Serialize(Type type, object value)
        {
            // GetBuffer returns the whole internal buffer. The Length bound below keeps its unused
            // tail out of the Base64 text.
            MemoryStream memoryStream = new MemoryStream();

            using (XmlDictionaryWriter binWriter = XmlDictionaryWriter.CreateBinaryWriter(memoryStream))
            {
                NetDataContractSerializer serializer = new NetDataContractSerializer();

                serializer.WriteObject(binWriter, value);
                // The binary writer buffers, so it must be flushed before the stream is read or
                // the output is cut short.
                binWriter.Flush();
                string serializedValue = Convert.ToBase64String(memoryStream.GetBuffer(), 0,
                    (int)memoryStream.Length, Base64FormattingOptions.None);

                return serializedValue;
            }
        }

        /// <summary>
        /// This method serializes object into a text XML form using .NET serialization.
        /// </summary>
        /// <param name="type">The type of the <paramref name="value"/>.</param>
        /// <param name="value">An object to serialize.</param>
        /// <returns>An xml string of the data.</returns>
        public static string SerializeXml(Type type, object value)
        {

            // The output is text XML beginning with '<', so Deserialize reads it through its text
            // branch.
            var sBuilder = new StringBuilder(); 

            // Create XmlDictionaryWriter
            using (var xWriter = XmlWriter.Create(sBuilder))
            {
                var serializer = new NetDataContractSerializer();
                serializer.WriteObject(xWriter, value);
                // The flush must happen before reading the builder, or the last part of the XML
                // would be missing.
                xWriter.Flush();
                var serializedValue = sBuilder.ToString();
                return serializedValue;
            }

        }

        /// <summary>
        /// This method hastly attempts to transform a signed usercontrol instance of calibration data to an instance that can be safely loaded on TMDeveloper 1.1.1.  This should only be
        /// used for datasets retrieved from signed arrays or something like that.
        /// </summary>
        /// <param name="value">The source calibration data instance.</param>
        /// <returns>The new calibration data for TMDeveloper 1.1.1.</returns>
        public static TmDataComponent CoerceCalibrationData(TmDataComponent value)
        {
            // Round trip: write the value as text XML, then read it back with a binder that forces
            // the root to CalibrationData. Nested types keep default resolution.
            XmlObjectSerializer serializer = new NetDataContractSerializer();
            StringBuilder sBuilder = new StringBuilder();

            // Create XmlDictionaryWriter
            using (XmlWriter xWriter = XmlWriter.Create(sBuilder))
            {

                if (xWriter == null)
                {
                    throw new InvalidOperationException(Resources.ExceptionDataContractInfrastructure);
                }

                serializer.WriteObject(xWriter, value);
                xWriter.Flush();
            }
            NetDataContractSerializer ser = new NetDataContractSerializer()
                {Binder = new TmDataComponentBinder()};
            // The writer is disposed before parsing, so the builder holds the complete document.
            XDocument document = XDocument.Parse(sBuilder.ToString());
            AddClrTypes(document);
            using (XmlReader reader = document.CreateReader())
            {
                var newValue = (TmDataComponent)ser.ReadObject(reader);
                return newValue;
            }
        }

        /// <summary>
        /// Gives each value that carries only an xsi:type (as Mono's NetDataContractSerializer writes the items of an object array) the CLR type
        /// and assembly that the NetDataContractSerializer reads back.
        /// </summary>
        /// <param name="document">The serialized data.</param>
        /// <returns>The <paramref name="document"/>.</returns>
        private static XDocument AddClrTypes(XDocument document)
        {
            XName xsiType = XName.Get("type", "http://www.w3.org/2001/XMLSchema-instance");
            XNamespace serialization = "http://schemas.microsoft.com/2003/10/Serialization/";
            // Only elements with xsi:type and no z:Type are changed, so data that already carries
            // CLR types is left as is.
            foreach (XElement element in document.Descendants().Where(e => e.Attribute(xsiType) != null && e.Attribute(serialization + "Type") == null))
            {
                // For example, "q1:ArrayOfstring" in the Arrays namespace gives the name "string",
                // the built-in type String, and then String[].
                string[] contract = element.Attribute(xsiType).Value.Split(':');
                // Without a prefix, the element's default namespace is used.
                XNamespace contractNamespace = contract.Length > 1 ? element.GetNamespaceOfPrefix(contract[0]) : element.GetDefaultNamespace();
                // An array's contract is ArrayOf and its item's name, in the item's namespace or, for a built-in item type, in the arrays namespace.
                bool array = contract.Last().StartsWith("ArrayOf", StringComparison.Ordinal);
                string name = array ? contract.Last().Substring("ArrayOf".Length) : contract.Last();
                // Other namespaces resolve from the last path segment plus the contract name. For
                // example, ".../Ns.Sub" with "Foo" gives "Ns.Sub.Foo". anyType maps to object.
                Type type = contractNamespace != XmlSchema.Namespace && contractNamespace != "http://schemas.microsoft.com/2003/10/Serialization/Arrays"
                    ? Serialization.RuntimeDeserializer.ResolveType(null, contractNamespace.NamespaceName.Split('/').Last() + "." + name)
                    : name == "anyType" ? typeof(object) : XmlSchemaType.GetBuiltInSimpleType(new XmlQualifiedName(name, XmlSchema.Namespace)).Datatype.ValueType;
                type = array ? type.MakeArrayType() : type;
                // These are the z:Type and z:Assembly values the serializer reads to create each
                // instance.
                element.SetAttributeValue(serialization + "Type", type.FullName);
                element.SetAttributeValue(serialization + "Assembly", type.Assembly.FullName);
            }
            // The document is changed in place, and the same instance is returned so calls can be
            // chained.
            return document;
        }

        /// <summary>
        /// Coerces calibration data for calibration data versioning support.
        /// </summary>
        /// <param name="value">The value to coerce.</param>
        /// <param name="typeName">Type name to use for coercion</param>
        /// <param name="assemblyName">Assembly name to use for coercion</param>
        /// <example>
        /// <para>This function shouldn't be called directly, as Entity and the Executive both coerce calibration data.  You could theoretically use this to try to get 
        /// an instance to serialize correctly.</para>
        /// <code>var newData = DataContractSerializationHelper.CoerceCalibrationDataToType(data, typeof(CalibrationData).FullName, typeof(CalibrationData).Assembly.FullName);</code>
        /// </example>
        public static string CoerceCalibrationDataToType(string value, string typeName, string assemblyName)
        {
            return CoerceCalibrationData(value, typeName, assemblyName);
        }

        /// <summary>
        /// Coerces the calibration data to calibration data from any version.
        /// </summary>
        /// <param name="value">The value to coerce.</param>
        /// <example>
        /// <para>A common usage for adapters would be to deserialize typed data as follows.</para>
        /// <code>var data = (CalibrationData)DataContractSerializationHelper.Deserialize(tmData.GetType(), DataContractSerializationHelper.CoerceCalibrationDataToBaseType(tmData.AppData));</code>
        /// <para>This could be slightly issue as manipulating text is slower than objects.</para>
        /// </example>
        /// <returns></returns>
        public static string CoerceCalibrationDataToBaseType(string value)
        {
            return CoerceCalibrationData(value,  typeof(CalibrationData).FullName, typeof(CalibrationData).Assembly.FullName);
        }
        /// <summary>
        /// Coerces the calibration data.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <returns></returns>
        private static string CoerceCalibrationData(string value, string typeName, string assemblyName)
        {

            // Expects text XML, so a Base64 value from Serialize fails to parse. Only the root
            // element's z:Type and z:Assembly are rewritten, and nested elements keep their types.
            // The result is indented and has no XML declaration, but it still starts with '<'.
            var xmlData = XDocument.Parse(value);
            var records = xmlData.Elements().First();
            var typeAttribute = records.Attribute(XName.Get("Type", @"http://schemas.microsoft.com/2003/10/Serialization/"));
            if (typeAttribute != null)
            {
                typeAttribute.Value = typeName;
            }
            var assemblyAttribute = records.Attribute(XName.Get("Assembly", @"http://schemas.microsoft.com/2003/10/Serialization/"));
            if (assemblyAttribute != null)
            {
                assemblyAttribute.Value = assemblyName;
            }
            return xmlData.ToString();

        }

        /// <summary>
        /// The assembly mapping used when mapping old calibration data to the new assemblies.
        /// </summary>
        public static Dictionary<string, string> MappedAssemblyNames = new Dictionary<string, string>()
                                                                         {
                                                                             { typeof(CalibrationData).Assembly.GetName().Name, typeof(CalibrationData).Assembly.GetName().FullName }
                                                                         };
        #endregion
    }
}
