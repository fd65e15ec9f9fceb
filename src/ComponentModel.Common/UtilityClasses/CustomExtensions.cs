using System;
using System.ComponentModel;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;

namespace Agilent.TMFramework.ComponentModel
{
  ///<summary>
  /// The static class provides extensions to various class. The extensions are methods that will caused the compiler
  /// to produce alternative code.
  ///</summary>
  public static class TmExtensions
  {
    ///<param name="value"></param>
    public static AttributeCollection Attributes(this PropertyDescriptor value)
    {
      return value.Attributes;
    }

    ///<param name="collection"></param>
    public static Attribute[] ToArray(this AttributeCollection collection)
    {
      // The array is sized to Count; CopyTo fills it from index 0.
      Attribute[] attribs = new Attribute[collection.Count];
      collection.CopyTo(attribs,0);
      return attribs;
    }

    /// <summary>
    /// Converts a String to an int.  The number can be Hex if preppended by a 0x.
    /// </summary>
    /// <param name="value">The value to convert</param>
    /// <param name="intValue">The converted number, 0 if fails.</param>
    /// <returns>TRUE if conversion successful, false otherwise.</returns>
    public static bool Int32TryParse(this string value, out int intValue) 
    {
      // handle base 10 integers
      if (int.TryParse(value, out intValue))
        return true;

      // Remove 0x or 0X from beginning of the string
      char[] charsToTrim = {'0','x','X'};
      // Strips any leading run of '0', 'x' and 'X' characters, so "0x1F", "x1F" and "001F" all
      // reach the hex parse as "1F".
      string largeHexValue = value.TrimStart(charsToTrim);

      // A hex parse into int reads the bits as two's complement: "1F" gives 31 and "FFFFFFFF"
      // gives -1. On failure intValue is 0.
      return int.TryParse(largeHexValue, NumberStyles.HexNumber, new CultureInfo("en-US"), out intValue);
    }
  }
}
