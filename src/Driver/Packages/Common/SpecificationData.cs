/*
 * Holds rows with no fields beyond what TmDataComponent stores. Empty, the indexer and AddRow cast
 * base results to SpecificationData types, and InstantiateRow creates SpecificationData.Row so
 * those casts hold. Binary serialization and policies go through the base. Design-time persistence
 * uses the serializers named in the attributes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using Agilent.TMDeveloper.ComponentModel.Serialization;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;
using Convert = System.Convert;

namespace Agilent.TMDeveloper.ComponentModel.Data
{
	[
	Serializable,
	Designer("Agilent.TMDeveloper.Design.TmDataComponentRootDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(System.ComponentModel.Design.IRootDesigner)),
	DesignerSerializer(typeof(SpecificationDataCodeDomSerializer), typeof(CodeDomSerializer)),
	DesignerSerializer(typeof(SpecificationDataXmlDomSerializer), typeof(XmlDomSerializer)),
	RootDesignerSerializer("Agilent.TMDeveloper.Design.Serialization.TmDataComponentRootXmlDomSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(XmlDomSerializer), true),
	Generator("Agilent.TMDeveloper.Design.TmDataComponentGenerator, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9"),
	TmComponentCategory("SpecificationData"),
	]
	public class SpecificationData : TmDataComponent, System.Runtime.Serialization.ISerializable
	{
		public SpecificationData() : base()
		{
		}

		/// <summary>
		/// There are no fields of its own to restore; the base constructor reads the stored state.
		/// </summary>
		protected SpecificationData(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}

		new public static SpecificationData Empty
		{
			get
			{
				return (SpecificationData)TmDataComponent.GetEmpty(typeof(SpecificationData));
			}
		}
		new public Row this[int index]
		{
			get
			{
				return (Row)base.GetRowAt(index);
			}
		}

		new public Row AddRow()
		{
			return (Row)base.InternalAddRow();
		}
		new public Row AddRow(object[] parametricDataArray)
		{
			return (Row)base.InternalAddRow(parametricDataArray);
		}

		protected override TmDataComponent.Row InstantiateRow(object rawRow)
		{
			return new Row(rawRow, this);
		}

        /// <summary>
        /// Writes only what the base InternalGetObjectData writes, since this class does not
        /// override it.
        /// </summary>
        void System.Runtime.Serialization.ISerializable.GetObjectData(
			System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context)
		{
			this.InternalGetObjectData(info, context);
		}


		/// <summary>
		/// Hides the base property with the typed PolicyData that CreatePolicies supplies. The
		/// as-cast returns null for any other type.
		/// </summary>
		new protected PolicyData Policies 
		{
			get
			{
				return base.Policies as PolicyData;
			}
		}

		protected override TMDeveloper.ComponentModel.Utility.PolicyData CreatePolicies()
		{
			return new PolicyData(this);
		}

		/// <summary>
		/// The PolicyData is owned by the service provider rather than a component, and is passed
		/// to the base helper that lists policy properties.
		/// </summary>
		public static PropertyDescriptorCollection GetAllPolicies(IServiceProvider sp)
		{
			PolicyData policies = new PolicyData(sp);
			return TMDeveloper.ComponentModel.Utility.PolicyData.GetAllPolicies(policies);
		}

		public class Row : TmDataComponent.Row
		{
			protected internal Row(object rawRow, SpecificationData owner) : base(rawRow, owner)
			{
			}
		} 
		
		public class PolicyData : TMDeveloper.ComponentModel.Utility.PolicyData
		{
			public PolicyData(object owner) : base(owner)
			{
			}

		}
	}
}
