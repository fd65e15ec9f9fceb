using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    public class TypeInformationTypeConverter : ExpandableObjectConverter
    {
        #region Methods
        #region Static Methods
        private static string ParseValue(string value)
        {
            string contents = string.Empty;
            int eqPosition = value.IndexOf("=");
            if (eqPosition >= 0 && eqPosition + 1 < value.Length)
            {
                contents = value.Substring(eqPosition + 1).Trim();
            }
            return contents;
        }
        #endregion
        #endregion


        #region ExpandableObjectConverter Members
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo c, object value)
        {
            if (value is string)
            {
                // True only for the empty string. Whitespace-only input passes here but ends as
                // Empty below, because its first field trims to nothing.
                if (string.Compare((string)value, string.Empty) <= 0)
                {
                    return TypeInformation.Empty;
                }

                string fullTypeName = string.Empty;
                string assemblyType = string.Empty;
                string version = string.Empty;
                string culture = string.Empty;
                string publicKey = string.Empty;
                string codeBase = string.Empty;

                // Fields are positional: 0 is the type name, 1 the assembly, 2 Version=, 3
                // Culture= and 4 PublicKeyToken=. The keys before '=' are not checked, and any
                // further fields are ignored.
                string[] fields = ((string)value).Trim().Split(',');
                if (fields.Length > 0)
                {
                    fullTypeName = fields[0].Trim();
                }
                if (fields.Length > 1)
                {
                    assemblyType = fields[1].Trim();
                }
                if (fields.Length > 2)
                {
                    version = ParseValue(fields[2].Trim());
                }
                if (fields.Length > 3)
                {
                    culture = ParseValue(fields[3].Trim());
                }
                if (fields.Length > 4)
                {
                    publicKey = ParseValue(fields[4].Trim());
                    int indexOfCodebase = publicKey.IndexOf(";file:///");
                    if (indexOfCodebase >= 0)
                    {
                        codeBase = publicKey.Substring(indexOfCodebase + 1).Trim();
                        publicKey = publicKey.Substring(0, indexOfCodebase);
                    }
                }
                // Both the type name and the assembly name are required; missing either yields
                // Empty rather than a partial object.
                if (fullTypeName != string.Empty && assemblyType != string.Empty)
                {
                    return new TypeInformation(fullTypeName, assemblyType, version, culture, publicKey, codeBase);
                }

                return TypeInformation.Empty;
            }

            return base.ConvertFrom(context, c, value);
        }


        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            if (destinationType == typeof(AssemblyName))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }


        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is TypeInformation)
            {
                TypeInformation ti = (TypeInformation)value;
                if (string.Compare(ti.CodeBase, string.Empty) > 0)
                {
                    return string.Format("{0};{1}", ti.AssemblyQualifiedName, ti.CodeBase);
                }
                return ti.AssemblyQualifiedName;
            }
            else if (destinationType == typeof(AssemblyName) && value is TypeInformation)
            {
                TypeInformation ti = (TypeInformation)value;

                AssemblyName assemblyInfo;
                if (string.Compare(ti.CodeBase, string.Empty) > 0)
                {
                    try
                    {
                        // Reads the real metadata from the file first. Any exception, or a null
                        // result, falls back to building the name from the stored fields.
                        assemblyInfo = AssemblyName.GetAssemblyName(ti.CodebaseAsFilename());
                        if (assemblyInfo != null)
                        {
                            return assemblyInfo;
                        }
                    }
                    catch (System.Exception)
                    {
                        // If GetAssemblyName() failed, build the AssemblyName
                        // from the data stored in the TypeInformation object.
                    }
                }
                assemblyInfo = new AssemblyName();
                assemblyInfo.Name = ti.AssemblyName;
                try
                {
                    // All fields after Name sit in one try block. A bad version, unknown culture
                    // or non-hex token stops filling the rest, and the partly filled AssemblyName
                    // is still returned.
                    assemblyInfo.Version = new Version(ti.AssemblyVersion);
                    assemblyInfo.CodeBase = ti.CodeBase;
                    // An empty or "neutral" culture becomes the invariant culture, which is what
                    // CultureInfo(string.Empty) creates.
                    if (string.Compare(ti.AssemblyCulture, string.Empty) <= 0 || ti.AssemblyCulture == "neutral")
                    {
                        assemblyInfo.CultureInfo = new CultureInfo(string.Empty);
                    }
                    else
                    {
                        assemblyInfo.CultureInfo = new CultureInfo(ti.AssemblyCulture);
                    }
                    if (!string.IsNullOrEmpty(ti.AssemblyPublicKeyToken))
                    {
                        // Two hex digits make one byte, so "0a1b" yields { 0x0A, 0x1B }; an odd
                        // trailing digit is dropped.
                        int binLength = (ti.AssemblyPublicKeyToken.Length) / 2;
                        byte[] results = new byte[binLength];
                        for (int i = 0; i < binLength; i++)
                        {
                            results[i] = byte.Parse(ti.AssemblyPublicKeyToken.Substring(i * 2, 2), NumberStyles.HexNumber);
                        }
                        assemblyInfo.SetPublicKeyToken(results);
                    }
                }
                catch (System.Exception)
                {
                }
                return assemblyInfo;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Use the standard implementation to get the property collection.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);

            // Names listed here come first, in this order, when the collection is sorted.
            string[] namesInOrder = { "Name", "Namespace", "FullName", "AssemblyName", "AssemblyCulture", "AssemblyVersion", "AssemblyPublicKeyToken", "CodeBase" };

            // return a sorted subset of the properties
            return properties.Sort(namesInOrder);
        }


        /// <summary>
        /// Tells property grids that edits rebuild the object through CreateInstance.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }


        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Name and Namespace are not read, so a new value given for them through
            // CloneAndSetValue is lost. Each value must be a string or null, or the cast throws.
            TypeInformation ti = new TypeInformation((string)propertyValues["FullName"],
                                       (string)propertyValues["AssemblyName"],
                                       (string)propertyValues["AssemblyVersion"],
                                       (string)propertyValues["AssemblyCulture"],
                                       (string)propertyValues["AssemblyPublicKeyToken"],
                                       (string)propertyValues["CodeBase"]);
            return ti;
        }


        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        #endregion
    }
}
