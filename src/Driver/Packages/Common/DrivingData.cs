/*
 * Stores rows that carry five standard fields beside their parametric data: Breakpoint, Name,
 * Tags, Selected and Locked, each kept in the underlying row's column of that name. Enumerating a
 * DrivingData yields only selected rows, and SelectedRows and SelectedRowCount use the same
 * filter. Locked stops a selected row from being deselected. Names must be unique within the row's
 * DataTable, and tags are kept as one comma-joined string. The AddRow(object[], object[]) overload
 * rebuilds a row from the standard-field array that DrivingDataCodeDomSerializer emits.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Agilent.TMDeveloper.ComponentModel.Serialization;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;
using Convert = System.Convert;

namespace Agilent.TMDeveloper.ComponentModel.Data
{
	[
	Serializable,
	Generator("Agilent.TMDeveloper.Design.TmDataComponentGenerator, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9"),
	Designer("Agilent.TMDeveloper.Design.TmDataComponentRootDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(System.ComponentModel.Design.IRootDesigner)),
	DesignerSerializer(typeof(DrivingDataCodeDomSerializer), typeof(CodeDomSerializer)),
	DesignerSerializer(typeof(DrivingDataXmlDomSerializer), typeof(XmlDomSerializer)),
	RootDesignerSerializer("Agilent.TMDeveloper.Design.Serialization.TmDataComponentRootXmlDomSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(XmlDomSerializer), true),
	TmComponentCategory("DrivingData"),
	]
	public class DrivingData : TmDataComponent, IEnumerable, System.Runtime.Serialization.ISerializable
	{
		public DrivingData() : base()
		{
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
		protected DrivingData(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}

		new public static DrivingData Empty
		{
			get
			{
				return (DrivingData)TmDataComponent.GetEmpty(typeof(DrivingData));
			}
		}
		new public Row this[int index]
		{
			get
			{
				return (Row)base.GetRowAt(index);
			}
		}
        /// <summary>
        /// Each read scans every row into a fresh list, so it reflects the current selection at the
        /// cost of a full pass.
        /// </summary>
        [Browsable(false)]
        public int SelectedRowCount
        {
            get
            {
                return GetSelectedRows().Count;
            }
        }
        [Browsable(false)]
		[PublishAction(PublishActions.DoNotPublish)]
		public IEnumerable SelectedRows
		{
			get
			{
				return GetSelectedRows();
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
		public Row AddRow(string name) 
		{
			Row row = (Row)AddRow();
			row.Name = name;
			return row;
		}

		public Row AddRow(string name, object[] parametricDataArray) 
		{
			Row row = (Row)AddRow(parametricDataArray);
			row.Name = name;
			return row;
		}
		/// <summary>
		/// standardData must hold Breakpoint, Name, Tags, Selected and Locked at indices 0 to 4
		/// with exactly those types, or the casts throw; a duplicate name throws
		/// DuplicateNameException. Locked is assigned last because the Selected setter ignores
		/// writes on a locked, selected row, so locking first could drop a deselect.
		/// </summary>
		public Row AddRow(object[] standardData, object[] parametricData) 
		{
			Row row = AddRow(parametricData);
            row.Breakpoint = (bool)standardData[0];
			row.Name = (string)standardData[1];
            row.Tags = (string[])standardData[2];
            row.Selected = (bool)standardData[3];
            row.Locked = (bool)standardData[4];
			return row;
		}
		public void SelectAllRows()
		{
			IList list = this.GetAllRows();
			foreach(Row r in list )
			{
				r.Selected = true;
			}
		}
		/// <summary>
		/// Locked rows that are already selected stay selected, because their Selected setter
		/// returns without writing.
		/// </summary>
		public void DeselectAllRows()
		{
			IList list = this.GetAllRows();
			foreach(Row r in list)
			{
				r.Selected = false;
			}
		}

		protected override TmDataComponent.Row InstantiateRow(object rawRow)
		{
			return new Row(rawRow, this);
		}

		/// <summary>
		/// Returns a snapshot list, so selection changes made during a caller's iteration do not
		/// alter that iteration.
		/// </summary>
		protected virtual IList GetSelectedRows()
		{
			ArrayList list = new ArrayList();
			foreach(Row row in this.GetAllRows())
			{
				if (row.Selected) 
				{
					list.Add(row);
				}
			}
			return list;
		}

		/// <summary>
		/// Implemented explicitly, so foreach over a DrivingData visits only the selected rows.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator() 
		{
			return GetSelectedRows().GetEnumerator();
		}

        void System.Runtime.Serialization.ISerializable.GetObjectData(
			System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context)
		{
			this.InternalGetObjectData(info, context);
		}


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

		public static PropertyDescriptorCollection GetAllPolicies(IServiceProvider sp)
		{
			PolicyData policies = new PolicyData(sp);
			return TMDeveloper.ComponentModel.Utility.PolicyData.GetAllPolicies(policies);
		}

		public class Row : TmDataComponent.Row
		{
			protected internal Row(object rawRow, DrivingData owner) : base(rawRow, owner)
			{}

            /// <summary>
            /// Each standard property reads or writes the row's column of the same name and casts
            /// it, so the column must exist and hold the matching type.
            /// </summary>
            [DefaultValue(false)]
            [PublishAction(PublishActions.DoNotPublish)]
			[Category("Standard"), StandardAttribute(true)]
            public bool Breakpoint 
			{
				get
				{
                    return (bool)this["Breakpoint"];
				}
				set
				{
                    this["Breakpoint"] = value;
				}
			}
	
            [PublishAction(PublishActions.DoNotPublish)]
            [DefaultValue(false)]
			[Category("Standard"), StandardAttribute(true)]
            public bool Locked 
			{
				get
				{
                    return (bool)this["Locked"];
				}
				set
				{
                    this["Locked"] = value;
				}
			}

            /// <summary>
            /// An empty stored name reads back as DefaultName. The setter throws
            /// DuplicateNameException for a name that IsUniqueName rejects, and stores null as
            /// empty.
            /// </summary>
            [Category("Standard"), StandardAttribute(true)]
            [PublishAction(PublishActions.DoNotPublish)]
			[DefaultValue("")]
			public string Name 
			{
				get
				{
					if (((string)this["Name"]) == string.Empty)
					{
						return DefaultName;
					}
					else
					{
						return (string)this["Name"];
					}
				}
				set
				{
					if (!IsUniqueName(value))
					{
						throw new DuplicateNameException(string.Format(Properties.Resources.Culture, Properties.Resources.ExceptionDuplicateRowName, value));
					}
					this["Name"] = value ?? string.Empty;
				}
			}

            /// <summary>
            /// Locking blocks writes only while the row is selected. A locked, unselected row can
            /// still be selected, and from then on it stays selected.
            /// </summary>
            [PublishAction(PublishActions.DoNotPublish)]
			[Category("Standard"), StandardAttribute(true)]
            [DefaultValue(true)]
			public bool Selected 
			{
				get
				{
                    return (bool)this["Selected"];
				}
				set
				{
					bool curValue = (bool)this["Selected"];
					if (this.Locked) 
					{
						if (curValue) 
						{
							return;
						}
					}
                    this["Selected"] = value;
				}
			}

            /// <summary>
            /// Setting {"a", "b c"} stores "a,b c", and a stored "a, b" reads back as {"a", "b"}
            /// because each part is trimmed. A tag that itself contains a comma reads back as two
            /// tags. Null or an empty array reads back as an empty array.
            /// </summary>
            [PublishAction(PublishActions.DoNotPublish)]
			[Category("Standard"), StandardAttribute(true)]
			[DefaultValue(new string[] {}),]
			public string[] Tags
			{
				get
				{
					string value = (string)this["Tags"];
                    if (value == string.Empty)
                    {
                        return new string[0];
                    }
					string[] tags = value.Split(',');
				    string[] result = new string[tags.Length];
					for(int i=0; i<tags.Length; i++)
					{
						result[i]=tags[i].Trim();
					}
					return result;

				}
				set
				{
                    this["Tags"] = value == null ? string.Empty : string.Join(",", value);
				}
			}    
		
			/// <summary>
			/// Exact, case-sensitive match against the trimmed tags; a null tag never matches.
			/// </summary>
			public bool MatchesTag(string tag) 
			{   
				if (tag == null)
				{
					return false;
				}
				IList tags = Tags;
				return tags.Contains(tag);
			}
			/// <summary>
			/// Stops at the first matching tag. Null or empty input gives false.
			/// </summary>
			public bool MatchesAnyTag( string [] tags ) 
			{
                if (tags == null)
                {
                    return false;
                }
				bool match = false;
				foreach(string tag in tags)
				{
					if (MatchesTag(tag))
					{
						match=true;
						break;
					}
				}
				return match;
			}

			/// <summary>
			/// Empty is always accepted, so any number of rows can stay unnamed and fall back to
			/// DefaultName. A name equal to this row's current Name also passes. Otherwise no row's
			/// stored Name may equal it, compared case-sensitively: with rows "A" and "B", renaming
			/// B to "A" throws, but renaming it to "a" succeeds.
			/// </summary>
			bool IsUniqueName(string name)
			{
				if (name == string.Empty)
				{
					return true;
				}
				if (name == this.Name)
				{
					return true;
				}
				bool isUnique = true;
				DataTable table = this.RawRow.Table;
				foreach (DataRow row in table.Rows)
				{
					if (((string)(row["Name"])) == name)
					{
						isUnique = false;
						break;
					}
				}
				return isUnique;
			}

		} 
		
		public class PolicyData : TMDeveloper.ComponentModel.Utility.PolicyData
		{
			public PolicyData(object owner) : base(owner)
			{
			}

            /// <summary>
            /// Read from the policy store under the key ApplyTag and cast to string. The attributes
            /// only shape how the value is edited and described.
            /// </summary>
            [TypeConverter(typeof(TmStringArrayTypeConverter))]
			[DefaultValue(new string[] {}),]
			[Description("The Tags that should be used to filter the DrivingData Rows.")]
			public string ApplyTag
			{
				get
				{
					return (string)GetPolicy("ApplyTag");
				}
			}
		}
	}
}
