/*
 * Marks a class, property or field with a list of compatible equipment names, plus optional
 * descriptor type, expression and display-list properties. Every constructor funnels into the
 * params overload, which stores the names as a string array without an empty entry.
 * IsDefaultAttribute treats the attribute as default when no non-empty name remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Design-time code generation for this attribute goes to the serializer type named here, which
    /// is loaded by its assembly-qualified name.
    /// </summary>
    [System.ComponentModel.Design.Serialization.DesignerSerializer("Agilent.TMDeveloper.Design.CompatibleEquipmentAttributeSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
	[AttributeUsage(AttributeTargets.Class |AttributeTargets.Property |
		AttributeTargets.Field 
		)]
	public class CompatibleEquipmentAttribute : Attribute
	{	
		/// <summary>
		/// The names are copied through an ArrayList so that Remove can drop an empty entry before
		/// the array is rebuilt. For example, ("A", "") yields {"A"}.
		/// </summary>
		public CompatibleEquipmentAttribute( params string[] vals )
		{
			ArrayList strings = new ArrayList( vals );
			strings.Remove( string.Empty );

			this.CompatibleEquipment = ( string[] ) strings.ToArray( typeof( string ) );
		}

		/// <summary>
		/// The fixed-arity overloads simply wrap their arguments in an array for the params
		/// constructor.
		/// </summary>
		public CompatibleEquipmentAttribute( string val )
            : this(new string[] { val })
		{
		}

		public CompatibleEquipmentAttribute( string val1, string val2 )
            : this(new string[] { val1, val2 })
		{
		}

        public CompatibleEquipmentAttribute( string val1, string val2, string val3 )
            : this(new string[] {val1, val2, val3})
        {
        }

		public string[] CompatibleEquipment { get; set; }

		public Type AssetDescriptorType { get; set; }

		public string Expression { get; set; }

		public bool IsExpression { get; set; }

		public string UserFriendlyList { get; set; }

		/// <summary>
		/// Returns true when every stored name is empty, and also when the array has no names at
		/// all.
		/// </summary>
		public override bool IsDefaultAttribute()
		{
			foreach(string str in this.CompatibleEquipment)
			{
				if(str != string.Empty)
				{
					return false;
				}
			}
			return true;
		}
	}
}
