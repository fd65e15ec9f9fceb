/*
 * Wraps a DataTable in a component whose columns come from attributes on properties of a nested
 * Row class. The columns are kept in a fixed order: hidden, then standard, then independent
 * parametric, then dependent parametric. The constructor builds that schema once, and
 * ColumnCollection enforces the order and keeps the counts that position-based accessors use to
 * skip hidden and standard columns. Named fixed values sit beside the table, and rows and fixed
 * values reach designers through custom property descriptors, with edits reported to the site's
 * change service. Lookup filters rows on the independent values, checks interval columns in memory
 * and can interpolate linearly over one numeric column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Serialization;
using Agilent.TMDeveloper.ComponentModel.Utility;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Data
{
    /// <summary>
    /// Base class for components that enforce static schema.
    /// </summary>
    [Serializable]
    [DesignerSerializer ( "Agilent.TMDeveloper.Design.Serialization.TmDataComponentXmlDomSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", "Agilent.TMDeveloper.ComponentModel.Serialization.XmlDomSerializer, Agilent.TMDeveloper.ComponentModel.Common, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9" )]
    [ClassDesignerSerializationVisibility ( DesignerSerializationVisibility.Content )]
    [Editor ( typeof ( TmDataComponentUITypeEditor ), typeof ( System.Drawing.Design.UITypeEditor ) )]
    [DesignerSerializer ( typeof ( TmDataComponentCodeDomSerializer ), typeof ( CodeDomSerializer ) )]
    [TypeConverter ( typeof ( Utility.TmDataComponentTypeConverter ) )]
    public abstract class TmDataComponent : MarshalByValueComponent, IEnumerable, ICloneable, ISerializable, ICustomTypeDescriptor, ITmDataTableView
    {
        #region Column class
        /// <summary>
        /// A column containing measured data
        /// </summary>
        public class Column
        {
            /// <summary>
            /// Hidden column count at the moment this wrapper was made. Position subtracts it from
            /// the raw ordinal, so hidden columns such as RowId are not counted. The field is
            /// readonly, so a wrapper keeps this count even if hidden columns are added after it
            /// was created.
            /// </summary>
            private readonly int m_positionOffset;
            /// <summary>
            /// The wrapped DataColumn. Every property of Column reads or writes it directly, so a
            /// change made through one wrapper is seen through every other wrapper of the same
            /// column.
            /// </summary>
            private readonly DataColumn m_rawColumn;

            /// <summary>
            /// Only ColumnCollection creates wrappers, passing its current hidden column count. A
            /// new wrapper is made on every indexer call, which is why equality is defined on the
            /// raw column rather than on the wrapper.
            /// </summary>
            internal Column(DataColumn rawColumn, int positionOffset)
            {
                this.m_rawColumn = rawColumn;
                this.m_positionOffset = positionOffset;
            }

            /// <summary>
            /// Column name
            /// </summary>
            public string ColumnName
            {
                get
                {
                    return m_rawColumn.ColumnName;
                }
            }

            /// <summary>
            /// Data type for column
            /// </summary>
            public Type DataType
            {
                get
                {
                    return m_rawColumn.DataType;
                }
            }


            /// <summary>
            /// Gets or sets the default value for the column.
            /// </summary>
            /// <value>Default Value.</value>
            public object DefaultValue
            {
                get
                {
                    // A DataColumn with no default reports DBNull.Value; it is mapped to null
                    // here. The setter passes its value straight to the raw column.
                    if (m_rawColumn.DefaultValue == DBNull.Value)
                    {
                        return null;
                    }
                    else
                    {
                        return m_rawColumn.DefaultValue;
                    }
                }
                set
                {
                    m_rawColumn.DefaultValue = value;
                }
            }

            /// <summary>
            /// Zero based index of where this column occurs in a row.
            /// </summary>
            public int Position
            {
                get
                {
                    // Visible position is the raw ordinal minus the hidden count. With RowId as
                    // the only hidden column (ordinal 0), the column at ordinal 3 reports position
                    // 2, which is the index the Row position indexer and ColumnCollection[int]
                    // expect.
                    return m_rawColumn.Ordinal - m_positionOffset;
                }
            }

            /// <summary>
            /// Gets or sets whether the column is unique.
            /// </summary>
            public bool Unique
            {
                get
                {
                    // Passes straight to DataColumn.Unique, which refuses to become true while
                    // existing rows hold duplicate values.
                    return m_rawColumn.Unique;
                }
                set
                {
                    m_rawColumn.Unique = value;
                }
            }

            /// <summary>
            /// Gets or sets whether column values are auto-incremented when rows are added.
            /// </summary>
            /// <seealso cref="Unique"/>
            public bool AutoIncrement
            {
                get
                {
                    // Used for the RowId column; the DataColumn hands out the next value whenever
                    // a new row is created from the table.
                    return m_rawColumn.AutoIncrement;
                }
                set
                {
                    m_rawColumn.AutoIncrement = value;
                }
            }

            /// <summary>
            /// The attributes associated with this column
            /// </summary>
            public AttributeCollection Attributes
            {
                get
                {
                    // Reads the attribute set stored under the "Attributes" extended property when
                    // the column was added or deserialized. The cast yields null if no set was
                    // stored under that key.
                    return (AttributeCollection)m_rawColumn.ExtendedProperties["Attributes"];
                }
            }

            #region Utility
            /// <summary>
            /// Equivalent to 'Object.Equals(object,object)'
            /// </summary>
            /// <param name="col1"></param>
            /// <param name="col2"></param>
            /// <returns></returns>
            public static bool operator ==(Column col1, Column col2)
            {
                // Uses Object.Equals, so two null references are equal, null and non-null are not,
                // and otherwise the Equals override below compares raw columns.
                return Object.Equals(col1, col2);
            }

            /// <summary>
            /// Equivalent to '!Object.Equals(object,object)'
            /// </summary>
            /// <param name="col1"></param>
            /// <param name="col2"></param>
            /// <returns></returns>
            public static bool operator !=(Column col1, Column col2)
            {
                return !Object.Equals(col1, col2);
            }

            /// <summary>
            /// Two Columns are equal if their underlying raw columns are equal.
            /// </summary>
            /// <param name="obj">Object to compare to</param>
            /// <returns>True if the underlying raw columns are equal.</returns>
            public override bool Equals(Object obj)
            {
                if (!(obj is Column))
                {
                    return false;
                }
                Column column = (Column)obj;
                // Compares the underlying DataColumn objects, so two wrappers made by separate
                // indexer calls for the same column are equal.
                return Object.Equals(m_rawColumn, column.m_rawColumn);
            }

            /// <summary>
            /// Delegates to underlying raw column's GetHashCode() method.
            /// </summary>
            /// <returns>
            /// The hash code of the underlying raw column.
            /// </returns>
            public override int GetHashCode()
            {
                // Hashes the raw column, so wrappers that are equal under Equals give equal hash
                // codes.
                return m_rawColumn.GetHashCode();
            }
            #endregion
        }
        #endregion

        #region ColumnCollection class

        /// <summary>
        /// A collection of columns containing measured data
        /// </summary>
        public class ColumnCollection
        {
            /// <summary>
            /// Cached from column attributes, the counters are bumped by the Add methods and
            /// recomputed wholesale by RefreshColumnCounts. Every position-to-ordinal conversion in
            /// the component depends on them being current.
            /// </summary>
            private int m_hiddenColumnCount;
            /// <summary>
            /// Names of hidden columns in the order they were added, handed out unchanged through
            /// ITmDataTableView.HiddenColumnNames.
            /// </summary>
            private ArrayList m_hiddenColumnNames = new ArrayList();
            /// <summary>
            /// Counts independent parametric columns. ValidateLookup compares it with the length of
            /// the caller's value array, and Lookup iterates that many columns.
            /// </summary>
            private int m_independentParametricCount;
            /// <summary>
            /// The component whose DataTable this collection reads. The collection holds no columns
            /// of its own, only counters and names derived from them.
            /// </summary>
            private readonly TmDataComponent m_owner;
            /// <summary>
            /// Number of standard columns. Independent columns begin at this visible position,
            /// because standard columns directly follow the hidden ones.
            /// </summary>
            private int m_standardColumnCount;


            internal ColumnCollection(TmDataComponent owner)
            {
                this.m_owner = owner;
            }

            /// <summary>
            /// Returns the named column
            /// </summary>
            public TmDataComponent.Column this[string name]
            {
                get
                {
                    // DataColumnCollection's string indexer returns null for an unknown name. That
                    // null is passed on to the caller instead of an exception, and the validation
                    // code tests for it.
                    DataColumn col = this.m_owner.m_rawDataTable.Columns[name];
                    if (col == null)
                    {
                        return null;
                    }
                    else
                    {
                        // Wraps with the current hidden count, so the wrapper's Position is
                        // relative to the visible columns.
                        return new Column(col, this.HiddenColumnCount);
                    }
                }
            }

            /// <summary>
            /// Returns the column at the specified index (zero-based)
            /// </summary>
            public TmDataComponent.Column this[int position]
            {
                get
                {
                    // Shifts the visible position past the hidden columns: with one hidden column,
                    // position 0 reads raw ordinal 1. A position outside the raw range throws from
                    // the DataColumnCollection indexer.
                    DataColumn col = this.RawColumns[position + this.HiddenColumnCount];
                    return new Column(col, this.HiddenColumnCount);
                }
            }

            /// <summary>
            /// Number of columns
            /// </summary>
            public int Count
            {
                get
                {
                    // The visible count excludes hidden columns but still includes standard ones:
                    // six raw columns with one hidden column gives 5.
                    return RawColumns.Count - this.HiddenColumnCount;
                }
            }

            /// <summary>
            /// Add a new column with independent column attribute
            /// </summary>
            /// <param name="name"></param>
            /// <param name="type"></param>
            /// <returns></returns>
            public TmDataComponent.Column Add(string name, Type type)
            {
                // Defaults the column to independent parametric. It therefore follows that
                // category's order rule and throws once a dependent column has been added.
                return Add(name, type, new Attribute[] { ParametricAttribute.Independent });
            }

            /// <summary>
            /// Add a new column with specified attributes
            /// </summary>
            /// <param name="name"></param>
            /// <param name="type"></param>
            /// <param name="attributes"></param>
            /// <returns></returns>
            public TmDataComponent.Column Add(string name, Type type, Attribute[] attributes)
            {
                // A null attribute list is treated as empty, which sends the column down the
                // independent parametric path.
                if (attributes == null)
                {
                    attributes = new Attribute[0];
                }

                AttributeCollection collection = new AttributeCollection(attributes);
                // Category is chosen by priority: hidden first, then standard, then dependent,
                // otherwise independent. A list carrying both StandardAttribute.Yes and
                // ParametricAttribute.Dependent becomes a standard column.
                if (collection.Contains(HiddenAttribute.Yes))
                {
                    return AddHiddenColumn(name, type, attributes);
                }
                else if (collection.Contains(StandardAttribute.Yes))
                {
                    return AddStandardColumn(name, type, attributes);
                }
                else if (collection.Contains(ParametricAttribute.Dependent))
                {
                    return AddDependentParametricColumn(name, type, attributes);
                }
                else
                {
                    return AddIndependentParametricColumn(name, type, attributes);
                }
            }

            /// <summary>
            /// Gets all visible property descriptors by delegating to the GetProperties( Attribute[] filter ) method.
            /// </summary>
            /// <returns>The visible property descriptors.</returns>
            public PropertyDescriptorCollection GetProperties()
            {
                // An empty filter makes Match accept every column descriptor.
                return GetProperties(new Attribute[0]);
            }

            /// <summary>
            /// Gets all visible property descriptors whose attributes match the specified filter.
            /// </summary>
            /// <param name="filter">Property must match all attributes in this filter.</param>
            /// <returns>The properties found.</returns>
            public PropertyDescriptorCollection GetProperties(Attribute[] filter)
            {
                // A null filter is treated as empty, so only the standard attribute restricts the
                // reflected properties below.
                if (filter == null)
                {
                    filter = new Attribute[0];
                }

                ArrayList props = new ArrayList();

                // Add in standard properties
                Attribute[] standardFilter = new Attribute[filter.Length + 1];
                // StandardAttribute.Yes goes first and the caller's filter is copied after it. The
                // reflected standard properties of the nested Row type must satisfy both.
                standardFilter[0] = StandardAttribute.Yes;
                filter.CopyTo(standardFilter, 1);
                // Standard values come from the reflected properties of the Row class found by
                // GetNestedRowType, not from column wrappers.
                PropertyDescriptorCollection coll = TypeDescriptor.GetProperties(GetNestedRowType(this.m_owner.GetType()), standardFilter);
                props.AddRange(coll);

                // Visible columns are scanned by position. Hidden columns never reach this loop,
                // because Count and the int indexer both exclude them.
                for (int i = 0; i < Count; i++)
                {
                    Column col = this[i];
                    // standard attribute check fixes situation where multiple parentity columns have
                    // standard attribute and therefore also duplicate fixedvalues (FvComponent filtering bug)
                    if (!col.Attributes.Contains(StandardAttribute.Yes))
                    {
                        ColumnPropertyDescriptor desc = new ColumnPropertyDescriptor(col);
                        // The caller's filter is applied to each column descriptor through Match,
                        // which tests the column's stored attribute set.
                        if (Match(desc.Attributes, filter))
                        {
                            props.Add(desc);
                        }
                    }
                }

                // The result lists standard properties first, then the non-standard columns in
                // visible position order.
                return new PropertyDescriptorCollection((PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor)));
            }

            /// <summary>
            /// Exposes one column as a property of Row, so TypeDescriptor and property grids see
            /// each column as a settable property of every row of this component.
            /// </summary>
            private class ColumnPropertyDescriptor : PropertyDescriptor
            {
                private readonly Column m_column;

                /// <summary>
                /// The descriptor's name is the column name, and its attributes are the column's
                /// attribute set at construction time.
                /// </summary>
                public ColumnPropertyDescriptor(Column column) : base(column.ColumnName, column.Attributes.ToArray())
                {
                    m_column = column;
                }

                public override Type ComponentType
                {
                    get
                    {
                        return typeof(Row);
                    }
                }

                public override bool IsReadOnly
                {
                    get
                    {
                        return false;
                    }
                }

                public override Type PropertyType
                {
                    get
                    {
                        return m_column.DataType;
                    }
                }

                /// <summary>
                /// Reads through the row's name indexer, which turns a DBNull cell into null. A
                /// component that is not a Row makes the cast throw InvalidCastException.
                /// </summary>
                public override object GetValue(object row)
                {
                    Row row2 = (Row)row;
                    return row2[m_column.ColumnName];
                }

                public override void SetValue(object row, object value)
                {
                    Row row2 = (Row)row;
                    // Writes through the row indexer, which surrounds the write with component
                    // change notifications.
                    row2[m_column.ColumnName] = value;
                }

                /// <summary>
                /// Reset does nothing, and CanResetValue reports false, so designers never offer a
                /// reset for a column.
                /// </summary>
                public override void ResetValue(object component)
                {
                }

                public override bool ShouldSerializeValue(object component)
                {
                    // A cell is serialized only when its value is not null.
                    return (GetValue(component) != null);
                }

                public override bool CanResetValue(object component)
                {
                    return false;
                }
            }

            internal int HiddenColumnCount
            {
                get
                {
                    return m_hiddenColumnCount;
                }
            }

            internal ArrayList HiddenColumnNames
            {
                get
                {
                    return m_hiddenColumnNames;
                }
            }

            internal int StandardColumnCount
            {
                get
                {
                    return m_standardColumnCount;
                }
            }

            internal int IndependentParametricColumnCount
            {
                get
                {
                    return m_independentParametricCount;
                }
            }

            /// <summary>
            /// Recomputes all three counters and the hidden name list from each column's stored
            /// attribute set. The deserializing constructor calls it after reattaching those sets,
            /// because the counters themselves are not serialized. Every raw column must already
            /// hold an "Attributes" entry.
            /// </summary>
            internal void RefreshColumnCounts()
            {
                m_hiddenColumnCount = 0;
                // A new list replaces the old one, so a list obtained earlier through
                // HiddenColumnNames no longer reflects later changes.
                m_hiddenColumnNames = new ArrayList();
                m_standardColumnCount = 0;
                m_independentParametricCount = 0;

                foreach (DataColumn dc in RawColumns)
                {
                    AttributeCollection attrs = (AttributeCollection)dc.ExtendedProperties["Attributes"];
                    // The three checks are independent: a column flagged both hidden and standard
                    // is counted by both counters.
                    if (attrs.Contains(HiddenAttribute.Yes))
                    {
                        m_hiddenColumnCount++;
                        m_hiddenColumnNames.Add(dc.ColumnName);
                    }
                    if (attrs.Contains(StandardAttribute.Yes))
                    {
                        m_standardColumnCount++;
                    }
                    if (attrs.Contains(ParametricAttribute.Independent))
                    {
                        m_independentParametricCount++;
                    }
                }
            }

            /// <summary>
            /// Hidden columns are allowed only on an empty table or directly after another hidden
            /// column, so all of them occupy the lowest ordinals.
            /// </summary>
            internal TmDataComponent.Column AddHiddenColumn(string name, Type type, Attribute[] attributes)
            {
                if (attributes == null)
                {
                    attributes = new Attribute[0];
                }

                bool addAllowed = false;
                int lastColIndex = this.RawColumns.Count - 1;
                if (lastColIndex < 0)
                {
                    addAllowed = true;
                }
                else
                {
                    // Only the last raw column is checked. Because each Add method keeps the
                    // order, the last column's category is the highest category already present.
                    String colName = this.RawColumns[lastColIndex].ColumnName;
                    bool isHidden = this[colName].Attributes.Matches(HiddenAttribute.Yes);
                    if (isHidden)
                    {
                        addAllowed = true;
                    }
                }

                if (addAllowed)
                {
                    // The column enters the DataTable before its attribute set exists. this[name]
                    // below can then wrap it through the string indexer.
                    DataColumn col = this.RawColumns.Add(name, type);
                    ArrayList attr = new ArrayList();
                    attr.AddRange(attributes);
                    // HiddenAttribute.Yes is appended when the caller left it out, so
                    // RefreshColumnCounts counts the column again after deserialization.
                    if (!attr.Contains(HiddenAttribute.Yes))
                    {
                        attr.Add(HiddenAttribute.Yes);
                    }
                    AttributeCollection collection = new AttributeCollection((Attribute[])attr.ToArray(typeof(Attribute)));
                    col.ExtendedProperties.Add("Attributes", collection);
                    // Counted after the raw add, so the wrapper returned by this[name] already
                    // excludes this column from positions.
                    this.m_hiddenColumnCount++;
                    this.m_hiddenColumnNames.Add(name);
                    return this[name];
                }
                else
                {
                    // The message names the column and the category whose order rule was broken.
                    // Nothing is added to the table in this branch.
                    throw new InvalidOperationException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.TmdcInvalidOpMsgWrongColumnAddOrder, name, HiddenAttribute.Yes));
                }
            }

            /// <summary>
            /// Standard columns may open an empty table or follow hidden or standard columns only.
            /// </summary>
            internal TmDataComponent.Column AddStandardColumn(string name, Type type, Attribute[] attributes)
            {
                if (attributes == null)
                {
                    attributes = new Attribute[0];
                }

                bool addAllowed = false;
                int lastColIndex = RawColumns.Count - 1;
                if (lastColIndex < 0)
                {
                    addAllowed = true;
                }
                else
                {
                    String colName = RawColumns[lastColIndex].ColumnName;
                    bool isHidden = this[colName].Attributes.Matches(HiddenAttribute.Yes);
                    bool isStandard = this[colName].Attributes.Matches(StandardAttribute.Yes);
                    if (isHidden || isStandard)
                    {
                        addAllowed = true;
                    }
                }

                if (addAllowed)
                {
                    DataColumn col = this.RawColumns.Add(name, type);
                    ArrayList attr = new ArrayList();
                    attr.AddRange(attributes);
                    // StandardAttribute.Yes is ensured so that GetProperties and
                    // RefreshColumnCounts recognise the column. Standard columns get no
                    // PositionAttribute rewriting.
                    if (!attr.Contains(StandardAttribute.Yes))
                    {
                        attr.Add(StandardAttribute.Yes);
                    }

                    AttributeCollection collection = new AttributeCollection((Attribute[])attr.ToArray(typeof(Attribute)));
                    col.ExtendedProperties.Add("Attributes", collection);
                    this.m_standardColumnCount++;
                    return this[name];
                }
                else
                {
                    throw new InvalidOperationException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.TmdcInvalidOpMsgWrongColumnAddOrder, name, StandardAttribute.Yes));
                }
            }

            /// <summary>
            /// Independent columns may follow hidden, standard or other independent columns, but
            /// never a dependent one.
            /// </summary>
            internal TmDataComponent.Column AddIndependentParametricColumn(string name, Type type, Attribute[] attributes)
            {
                if (attributes == null)
                {
                    attributes = new Attribute[0];
                }

                bool addAllowed = false;
                int lastColIndex = RawColumns.Count - 1;
                if (lastColIndex < 0)
                {
                    addAllowed = true;
                }
                else
                {
                    String colName = RawColumns[lastColIndex].ColumnName;
                    bool isHidden = this[colName].Attributes.Matches(HiddenAttribute.Yes);
                    bool isStandard = this[colName].Attributes.Matches(StandardAttribute.Yes);
                    bool isIndependent = this[colName].Attributes.Matches(ParametricAttribute.Independent);
                    bool isDependent = this[colName].Attributes.Matches(ParametricAttribute.Dependent);
                    if (isHidden || isStandard || isIndependent)
                    {
                        addAllowed = true;
                    }
                }

                if (addAllowed)
                {
                    DataColumn col = RawColumns.Add(name, type);
                    ArrayList attr = new ArrayList();
                    // Position is read after the raw add, so it is the new column's own visible
                    // position. With one hidden and two standard columns, the first independent
                    // column gets 2.
                    int posIndex = this[name].Position;
                    foreach (Attribute attribute in attributes)
                    {
                        // Any PositionAttribute supplied by the caller is replaced by one holding
                        // the actual position. The type test is exact, so a subclass of
                        // PositionAttribute passes through unchanged.
                        if (attribute.GetType() == typeof(PositionAttribute))
                        {
                            attr.Add(new PositionAttribute(posIndex));
                        }
                        else
                        {
                            attr.Add(attribute);
                        }
                    }
                    // ParametricAttribute.Independent is ensured, so ValidateLookup's attribute
                    // check accepts the column as an interpolation axis.
                    if (!attr.Contains(ParametricAttribute.Independent))
                    {
                        attr.Add(ParametricAttribute.Independent);
                    }

                    AttributeCollection collection = new AttributeCollection((Attribute[])attr.ToArray(typeof(Attribute)));
                    col.ExtendedProperties.Add("Attributes", collection);
                    // Only independent columns are counted. ValidateLookup compares this count
                    // with the length of the caller's independent value array.
                    this.m_independentParametricCount++;
                    return this[name];
                }
                else
                {
                    throw new InvalidOperationException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.TmdcInvalidOpMsgWrongColumnAddOrder, name, ParametricAttribute.Independent));
                }
            }

            /// <summary>
            /// Dependent columns may follow any category, so they always end the raw column list.
            /// </summary>
            internal TmDataComponent.Column AddDependentParametricColumn(string name, Type type, Attribute[] attributes)
            {
                if (attributes == null)
                {
                    attributes = new Attribute[0];
                }

                bool addAllowed = false;
                int lastColIndex = RawColumns.Count - 1;
                if (lastColIndex < 0)
                {
                    addAllowed = true;
                }
                else
                {
                    String colName = RawColumns[lastColIndex].ColumnName;
                    bool isHidden = this[colName].Attributes.Matches(HiddenAttribute.Yes);
                    bool isStandard = this[colName].Attributes.Matches(StandardAttribute.Yes);
                    bool isIndependent = this[colName].Attributes.Matches(ParametricAttribute.Independent);
                    bool isDependent = this[colName].Attributes.Matches(ParametricAttribute.Dependent);
                    if (isHidden || isStandard || isIndependent || isDependent)
                    {
                        addAllowed = true;
                    }
                }

                if (addAllowed)
                {
                    DataColumn col = RawColumns.Add(name, type);
                    ArrayList attr = new ArrayList();
                    int posIndex = this[name].Position;
                    foreach (Attribute attribute in attributes)
                    {
                        if (attribute.GetType() == typeof(PositionAttribute))
                        {
                            attr.Add(new PositionAttribute(posIndex));
                        }
                        else
                        {
                            attr.Add(attribute);
                        }
                    }
                    // ParametricAttribute.Dependent is ensured, which ValidateLookup requires of a
                    // result column. No counter is kept for dependent columns.
                    if (!attr.Contains(ParametricAttribute.Dependent))
                    {
                        attr.Add(ParametricAttribute.Dependent);
                    }

                    AttributeCollection collection = new AttributeCollection((Attribute[])attr.ToArray(typeof(Attribute)));
                    col.ExtendedProperties.Add("Attributes", collection);
                    return this[name];
                }
                else
                {
                    throw new InvalidOperationException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.TmdcInvalidOpMsgWrongColumnAddOrder, name, ParametricAttribute.Dependent));
                }
            }


            /// <summary>
            /// The owner's live column collection. All index arithmetic in this class is relative
            /// to its ordinals.
            /// </summary>
            private DataColumnCollection RawColumns
            {
                get
                {
                    return this.m_owner.m_rawDataTable.Columns;
                }
            }


            /// <summary>
            /// Removes the item from the collection
            /// </summary>
            [Obsolete ( "Columns can no longer be removed. Assumed no current use. Contact Jane Roe if you get this error.", true )]
            public void Remove(string name)
            {
                // Marked obsolete as an error, so no code can compile a call to it.
                this.RawColumns.Remove(name);
            }
        }

        #endregion

        #region FixedValueCollection class

        /// <summary>
        /// Collection of fixed values accessable by name
        /// </summary>
        [Serializable]
        public class FixedValueCollection : ISerializable, IDeserializationCallback
        {
            /// <summary>
            /// Holds one fixed value: name, declared type, attribute set and current value. Name,
            /// type and attributes are fixed at construction; only Value changes afterwards.
            /// </summary>
            [Serializable]
            internal class FixedValueObject : ISerializable, ICloneable
            {
                private readonly AttributeCollection m_attributes;
                private readonly Type m_dataType;
                private readonly string m_name = string.Empty;

                private object m_value;

                /// <summary>
                /// Delegates with an empty attribute array.
                /// </summary>
                public FixedValueObject(string name, Type dataType) : this(name, dataType, new Attribute[0])
                {
                }

                public FixedValueObject(string name, Type dataType, Attribute[] attributes)
                {
                    m_name = name;
                    m_dataType = dataType;
                    // The attributes are copied into an AttributeCollection, which cannot be
                    // changed afterwards.
                    m_attributes = new AttributeCollection(attributes);
                }

                /// <summary>
                /// Name and type are read before the value, because the value is fetched as
                /// m_dataType. The attribute set is read with an empty key prefix, matching
                /// GetObjectData.
                /// </summary>
                protected FixedValueObject(SerializationInfo info, StreamingContext context)
                {
                    m_name = (String)info.GetValue("m_name", typeof(String));
                    m_dataType = (Type)info.GetValue("m_dataType", typeof(Type));
                    m_value = info.GetValue("m_value", m_dataType);
                    m_attributes = AttributeSerializationHelper.DeserializeAttributeCollection(info, context, "");
                }

                public String Name
                {
                    get
                    {
                        return m_name;
                    }
                }

                public Type DataType
                {
                    get
                    {
                        return m_dataType;
                    }
                }


                public Object Value
                {
                    get
                    {
                        return m_value;
                    }
                    set
                    {
                        m_value = value;
                    }
                }

                public AttributeCollection Attributes
                {
                    get
                    {
                        return m_attributes;
                    }
                }

                #region ICloneable Members
                /// <summary>
                /// Makes a new entry with the same name, type and attributes. The value is cloned
                /// when it implements ICloneable; otherwise the reference is shared, so a mutable
                /// value that cannot be cloned is seen by both copies.
                /// </summary>
                object ICloneable.Clone()
                {
                    Attribute[] attrs = new Attribute[Attributes.Count];
                    Attributes.CopyTo(attrs, 0);
                    FixedValueObject item = new FixedValueObject(Name, DataType, attrs);

                    if (Value is ICloneable)
                    {
                        item.Value = ((ICloneable)Value).Clone();
                    }
                    else
                    {
                        item.Value = Value;
                    }

                    return item;
                }
                #endregion

                #region ISerializable Members
                void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
                {
                    // Writes the keys that the protected constructor reads back, with the
                    // attribute set under an empty prefix.
                    info.AddValue("m_name", m_name);
                    info.AddValue("m_dataType", m_dataType);
                    info.AddValue("m_value", m_value);
                    AttributeSerializationHelper.SerializeAttributeCollection(info, "", m_attributes);
                }
                #endregion
            }

            /// <summary>
            /// Owner through which the indexer setter raises change notifications.
            /// </summary>
            private readonly TmDataComponent m_owner;
#pragma warning disable 169
            /// <summary>
            /// Keeps the SerializationInfo from the deserializing constructor, so that
            /// OnDeserialization can read the value list once the object graph is complete.
            /// </summary>
            private readonly SerializationInfo m_sinfo;
#pragma warning restore 169
            /// <summary>
            /// Maps each name to its FixedValueObject. OnDeserialization replaces it with a freshly
            /// built table.
            /// </summary>
            private Hashtable m_hashtable = new Hashtable();

            internal FixedValueCollection(TmDataComponent owner)
            {
                this.m_owner = owner;
            }

            /// <summary>
            /// Stores only the owner and the SerializationInfo. The entries are restored in
            /// OnDeserialization, so the collection stays empty until that callback runs.
            /// </summary>
            protected FixedValueCollection(SerializationInfo info, StreamingContext context)
            {
                this.m_sinfo = info;

                // OWNER
                m_owner = (TmDataComponent)info.GetValue("m_owner", typeof(TmDataComponent));
            }

            /// <summary>
            /// Get/Set an item using its name.  Returns <b>null</b> if item does not exist.
            /// </summary>
            public Object this[string name]
            {
                get
                {
                    // A missing name returns null, and so does a present entry whose value is
                    // null, so Contains is needed to tell the two apart.
                    if (!m_hashtable.ContainsKey(name))
                    {
                        return null;
                    }
                    else
                    {
                        return ((FixedValueObject)m_hashtable[name]).Value;
                    }
                }
                set
                {
                    // Only existing entries can be set; new names must go through Add. The write
                    // is surrounded by OnComponentChanging and OnComponentChanged, with the old
                    // and new values.
                    if (m_hashtable.ContainsKey(name))
                    {
                        object oldValue = ((FixedValueObject)m_hashtable[name]).Value;
                        // The descriptor is looked up by name among the properties TypeDescriptor
                        // reports for this collection, and is null when no property of that name
                        // exists.
                        m_owner.OnComponentChanging(this, TypeDescriptor.GetProperties(this)[name], oldValue, value);
                        ((FixedValueObject)m_hashtable[name]).Value = value;
                        m_owner.OnComponentChanged(this, TypeDescriptor.GetProperties(this)[name], oldValue, value);
                    }
                    else
                    {
                        throw new System.ArgumentException(String.Format(Properties.Resources.TmdcArgMsgFixedValueNotFound, name));
                    }
                }
            }

            /// <summary>
            /// Number of items
            /// </summary>
            public int Count
            {
                get
                {
                    return m_hashtable.Count;
                }
            }

            /// <summary>
            /// Collection of item names
            /// </summary>
            public string[] Names
            {
                get
                {
                    // Names come from the Hashtable keys, whose order is not defined. A new array
                    // is returned on every call.
                    ICollection keys = m_hashtable.Keys;
                    string[] names = new string[keys.Count];
                    keys.CopyTo(names, 0);
                    return names;
                }
            }

            /// <summary>
            /// Adds a new fixed value to the collection.
            /// </summary>
            /// <param name="name">Name of the new fixed value</param>
            /// <param name="dataType">Data type of the new fixed value</param>
            /// <remarks>
            /// Attributes passed with this method will automatically
            /// include the <see cref="System.ComponentModel.BrowsableAttribute" />
            /// with the value <see cref="System.ComponentModel.BrowsableAttribute.Yes" />.
            ///
            /// The value will have its <see cref="Value">value</see> set to the
            /// default value of the data type.
            /// </remarks>
            public void Add(string name, Type dataType)
            {
                // Delegates with no extra attributes. The value stays null until it is set.
                Add(name, dataType, new Attribute[0]);
            }

            /// <summary>
            /// Adds a new fixed value to the collection using the
            /// type of the associated provided.
            /// </summary>
            /// <param name="name">Name of the new fixed value.</param>
            /// <param name="dataValue">Initial value of the parameter.
            /// This object's type will be used when defining the parameter.</param>
            /// <remarks>
            /// Attributes passed with this method will automatically
            /// include the <see cref="System.ComponentModel.BrowsableAttribute" />
            /// with the value <see cref="System.ComponentModel.BrowsableAttribute.Yes" />.
            ///
            /// The value will have its <see cref="Value" /> set to the
            /// <paramref name="dataValue" />.
            /// </remarks>
            public void Add(string name, object dataValue)
            {
                Add(name, dataValue, new Attribute[0]);
            }

            /// <summary>
            /// Adds a new fixed value to the collection.
            /// </summary>
            /// <param name="name">Name of the new fixed value.</param>
            /// <param name="dataType">Data type of the new fixed value.</param>
            /// <param name="attributes">List of attributess for use by design, apply and feedback.</param>
            /// <remarks>
            /// Attributes passed with this method will automatically
            /// include the <see cref="System.ComponentModel.BrowsableAttribute" />
            /// with the value <see cref="System.ComponentModel.BrowsableAttribute.Yes" />.
            ///
            /// The value will have its <see cref="Value" /> set to the
            /// default value of the data type.
            /// </remarks>
            public void Add(string name, Type dataType, Attribute[] attributes)
            {
                // BrowsableAttribute.Yes is appended after the caller's attributes. A null
                // attribute array makes the ArrayList constructor in AddAttribute throw.
                attributes = AddAttribute(attributes, new Attribute[] { BrowsableAttribute.Yes });
                FixedValueObject val = new FixedValueObject(name, dataType, attributes);
                // Assignment through the Hashtable indexer replaces any entry of the same name,
                // unlike the internal Add overload, which throws on a duplicate.
                m_hashtable[name] = val;
            }

            /// <summary>
            /// Adds a new fixed value to the collection.
            /// </summary>
            /// <param name="name">Name of the new fixed value.</param>
            /// <param name="dataValue">Initial value of the parameter.
            /// This object's type will be used when defining the parameter.</param>
            /// <param name="attributes">List of attributes for use by design, apply and feedback.</param>
            /// <remarks>
            /// Attributes passed with this method will automatically
            /// include the <see cref="System.ComponentModel.BrowsableAttribute" />
            /// with the value <see cref="System.ComponentModel.BrowsableAttribute.Yes" />.
            ///
            /// The value will have its <see cref="Value" /> set to the
            /// <paramref name="dataValue" />.
            /// </remarks>
            public void Add(string name, object dataValue, Attribute[] attributes)
            {
                // The declared type is the value's runtime type, and a null value gets type
                // object. Add("Gain", 2.5) declares a Double entry holding 2.5.
                Type type = dataValue == null ? typeof(object) : dataValue.GetType();
                attributes = AddAttribute(attributes, new Attribute[] { BrowsableAttribute.Yes });
                FixedValueObject val = new FixedValueObject(name, type, attributes);
                val.Value = dataValue;

                m_hashtable[name] = val;
            }

            /// <summary>
            /// Check if item is in the collection.
            /// </summary>
            /// <param name="name">Name of the item.</param>
            public bool Contains(string name)
            {
                // Looks only at names, so an entry whose value is null still counts as present.
                return m_hashtable.ContainsKey(name);
            }

            /// <summary>
            /// Removes the item from the collection.
            /// </summary>
            /// <param name="name">Name of the item to remove.</param>
            public void Remove(string name)
            {
                // Removing a name that is not present does nothing.
                m_hashtable.Remove(name);
            }

            /// <summary>
            /// Gets all visible property descriptors.
            /// </summary>
            /// <returns>The properties found.</returns>
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[0]);
            }

            /// <summary>
            /// Gets all visible property descriptors whose attributes
            /// match the specified filter.
            /// </summary>
            /// <param name="filter">Property must match all attributes in this filter.</param>
            /// <returns>The properties found.</returns>
            public PropertyDescriptorCollection GetProperties(Attribute[] filter)
            {
                ArrayList props = new ArrayList();

                foreach (object name in m_hashtable.Keys)
                {
                    // Each entry becomes a FixedValuePropertyDescriptor bound to that entry.
                    FixedValueObject obj = (FixedValueObject)m_hashtable[name];
                    FixedValuePropertyDescriptor desc = new FixedValuePropertyDescriptor(obj);
                    // A null filter keeps every entry; otherwise Match checks the entry's
                    // attribute set against the filter.
                    if ((filter == null) || Match(desc.Attributes, filter))
                    {
                        props.Add(desc);
                    }
                }

                return new PropertyDescriptorCollection((PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor)));
            }

            /// <summary>
            /// Returns null for an unknown name. Clone uses it to reach the raw entry so that the
            /// entry can be cloned whole.
            /// </summary>
            internal FixedValueObject GetFixedValueObject(string name)
            {
                return (FixedValueObject)m_hashtable[name];
            }

            internal void Add(FixedValueObject obj)
            {
                // Hashtable.Add throws ArgumentException when the name already exists, so Clone
                // adds only to a freshly created collection.
                m_hashtable.Add(obj.Name, obj);
            }


            /// <summary>
            /// Exposes a fixed value as a property of the component. Each descriptor is bound to
            /// one entry, so the component argument of GetValue and SetValue is ignored.
            /// </summary>
            private class FixedValuePropertyDescriptor : PropertyDescriptor
            {
                private readonly FixedValueObject m_fixedValue;

                public FixedValuePropertyDescriptor(FixedValueObject fixedValue) : base(fixedValue.Name, fixedValue.Attributes.ToArray())
                {
                    m_fixedValue = fixedValue;
                }

                public override string DisplayName
                {
                    get
                    {
                        // When a LabelAttribute is present, its text is used as the display name;
                        // otherwise the entry name is. A null ToString result becomes the empty
                        // string.
                        Attribute attr = this.Attributes[typeof(LabelAttribute)];
                        if (attr != null)
                        {
                            return attr.ToString() ?? string.Empty;
                        }
                        else
                        {
                            return base.DisplayName;
                        }
                    }
                }

                public override Type ComponentType
                {
                    get
                    {
                        return typeof(TmDataComponent);
                    }
                }

                public override bool IsReadOnly
                {
                    get
                    {
                        return false;
                    }
                }

                public override Type PropertyType
                {
                    get
                    {
                        return m_fixedValue.DataType;
                    }
                }

                public override object GetValue(object dataComponent)
                {
                    return m_fixedValue.Value;
                }

                public override void SetValue(object dataComponent, object value)
                {
                    // Sets the entry directly, so unlike the collection indexer this path raises
                    // no change notifications.
                    m_fixedValue.Value = value;
                }

                public override void ResetValue(object dataComponent)
                {
                }

                public override bool ShouldSerializeValue(object dataComponent)
                {
                    // A fixed value is serialized only when its value is not null.
                    return (m_fixedValue.Value != null);
                }

                public override bool CanResetValue(object dataComponent)
                {
                    return false;
                }
            }


            #region ISerializable Members

            /// <summary>
            /// Writes the owner and the entries as an ArrayList; the Hashtable itself is not
            /// stored.
            /// </summary>
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // OWNER
                info.AddValue("m_owner", m_owner);

                // FIX BEING SERIALIZED
                ArrayList fixedArrayList = new ArrayList();
                foreach (FixedValueObject item in m_hashtable.Values)
                {
                    fixedArrayList.Add(item);
                }

                info.AddValue("FixedValueArrayList", fixedArrayList);

            }

            #endregion

            #region IDeserializationCallback Members

            /// <summary>
            /// Runs after the whole graph is deserialized, when the owner and every
            /// FixedValueObject are complete. The Hashtable is rebuilt from the saved list, and a
            /// later duplicate name replaces an earlier one.
            /// </summary>
            void IDeserializationCallback.OnDeserialization(object sender)
            {
                m_hashtable = new Hashtable();
                ArrayList fixedValueArray = (ArrayList)m_sinfo.GetValue("FixedValueArrayList", typeof(ArrayList));

                foreach (FixedValueObject obj in fixedValueArray)
                {
                    m_hashtable[obj.Name] = obj;
                }
            }
            #endregion
        }

        #endregion

        #region Row class

        /// <summary>
        /// A row class.
        /// </summary>
        public abstract class Row : ICustomTypeDescriptor
        {
            /// <summary>
            /// Back-reference used for column counts, column lookup and change notifications.
            /// </summary>
            private readonly TmDataComponent m_owner;
            /// <summary>
            /// The wrapped DataRow; row equality and hashing rest on it.
            /// </summary>
            private readonly DataRow m_rawRow;

            protected internal Row(object rawRow, TmDataComponent owner)
            {
                // The cast throws InvalidCastException if rawRow is not a DataRow.
                this.m_rawRow = (DataRow)rawRow;
                this.m_owner = owner;
            }

            /// <summary>
            /// Row's owner.
            /// </summary>
            [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
            public TmDataComponent Owner
            {
                get
                {
                    return m_owner;
                }
            }

            /// <summary>
            /// This indexer is by column name. Index by position is also supported.
            /// </summary>
            public Object this[string columnName]
            {
                get
                {
                    // DBNull cells come back as null, so callers never see DBNull.Value through
                    // this indexer.
                    if (m_rawRow.IsNull(columnName))
                    {
                        return null;
                    }
                    else
                    {
                        return m_rawRow[columnName];
                    }
                }
                set
                {
                    // The raw value, possibly DBNull, is captured as the old value before the
                    // write.
                    object oldVal = m_rawRow[columnName];
                    // The descriptor comes from this row's own property list, which the owner's
                    // ColumnCollection builds. It is null when no property of that name is listed.
                    m_owner.OnComponentChanging(this, TypeDescriptor.GetProperties(this)[columnName], oldVal, value);
                    m_rawRow[columnName] = value;
                    m_owner.OnComponentChanged(this, TypeDescriptor.GetProperties(this)[columnName], oldVal, value);
                }
            }

            /// <summary>
            /// This indexer is by column position. Index by name is also supported.
            /// </summary>
            public Object this[int position]
            {
                get
                {
                    // Positions are visible-relative, so the hidden count is added to reach the
                    // raw index: with RowId hidden, position 0 reads raw index 1.
                    if (m_rawRow.IsNull(position + m_owner.Columns.HiddenColumnCount))
                    {
                        return null;
                    }
                    else
                    {
                        return m_rawRow[position + m_owner.Columns.HiddenColumnCount];
                    }
                }
                set
                {
                    object oldVal = m_rawRow[position + m_owner.Columns.HiddenColumnCount];
                    // The column name is needed to find the property descriptor for the
                    // notifications.
                    string columnName = m_owner.Columns[position].ColumnName;
                    m_owner.OnComponentChanging(this, TypeDescriptor.GetProperties(this)[columnName], oldVal, value);
                    m_rawRow[position + m_owner.Columns.HiddenColumnCount] = value;
                    m_owner.OnComponentChanged(this, TypeDescriptor.GetProperties(this)[columnName], oldVal, value);
                }
            }

            /// <summary>
            /// Get or sets the independent and dependent measured data for the row.  Use
            /// this instead of the <b>DataArray</b> property because <b>DataArray</b>
            /// is obsolete.
            /// </summary>
            [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
            public virtual object[] ParametricDataArray
            {
                get
                {
                    // Parametric data starts after the hidden and standard columns. With one
                    // hidden and three standard columns in a nine-column row, the array holds the
                    // five values at raw indexes 4 to 8.
                    int parentityColumnCount = (m_owner.Columns.HiddenColumnCount
                                                + m_owner.Columns.StandardColumnCount);

                    object[] val = new object[m_rawRow.ItemArray.Length - parentityColumnCount];
                    for (int i = 0; i < val.Length; i++)
                    {
                        val[i] = m_rawRow.ItemArray[i + parentityColumnCount];
                    }
                    return val;
                }
                set
                {
                    int parentityColumnCount = (m_owner.Columns.HiddenColumnCount
                                                + m_owner.Columns.StandardColumnCount);

                    // value[i] goes to raw index i plus the offset. A shorter array leaves the
                    // later cells unchanged, and no change notifications are raised here.
                    for (int i = 0; i < value.Length; i++)
                    {
                        m_rawRow[i + parentityColumnCount] = value[i];
                    }
                }
            }

            /// <summary>
            /// Removes the row from the component's measured data table.
            /// </summary>
            public void Delete()
            {
                // The notifications name the owner as the component and pass the raw row as the
                // old value, because the row itself is what gets removed.
                m_owner.OnComponentChanging(m_owner, null, m_rawRow, null);
                // DataRow.Delete removes a row added since the last AcceptChanges at once.
                // Otherwise it only marks the row deleted, and the row still counts in Rows.
                m_rawRow.Delete();
                m_owner.OnComponentChanged(m_owner, null, m_rawRow, null);
            }

            /// <summary>
            /// Check if the named column is null
            /// </summary>
            public bool IsNull(string columnName)
            {
                return m_rawRow.IsNull(columnName);
            }

            /// <summary>
            /// Subclasses reach the raw DataRow through this property. It carries the same
            /// HiddenAttribute that marks hidden columns.
            /// </summary>
            [Hidden(true)]
            protected internal DataRow RawRow
            {
                get
                {
                    return m_rawRow;
                }
            }

            protected int RowId
            {
                get
                {
                    // Reads the hidden auto-increment RowId column created by InitHiddenColumns,
                    // unboxed as int.
                    return (int)this["RowId"];
                }
            }

            protected string DefaultName
            {
                get
                {
                    // Joins table name and row id, giving for example "Readings.3".
                    return m_owner.TableName + "." + RowId;
                }
            }

            /// <summary>
            /// Holds the visible values: every column except the hidden ones, so standard values
            /// come first and parametric ones after them. RowComparer compares rows through this
            /// array.
            /// </summary>
            internal object[] FullDataArray
            {
                get
                {
                    // Hidden column count is include because the HiddenAttributes may contain defaultValues.
                    // Hidden values will return 0, which is valid, but should not be counted.  This solution,
                    // worked best when dealing with GPIL and SCPI instrument component drivers.
                    int hideCount = m_owner.Columns.HiddenColumnCount;

                    object[] val = new object[m_rawRow.ItemArray.Length - hideCount];
                    for (int i = 0; i < val.Length; i++)
                    {
                        val[i] = m_rawRow.ItemArray[i + hideCount];
                    }
                    return val;
                }
                set
                {
                    int hideCount = m_owner.Columns.HiddenColumnCount;

                    for (int i = 0; i < value.Length; i++)
                    {
                        m_rawRow[i + hideCount] = value[i];
                    }
                }
            }

            #region Utility

            /// <summary>
            /// Equivalent to 'Object.Equals(object,object)'
            /// </summary>
            public static bool operator ==(Row row1, Row row2)
            {
                // Uses Object.Equals, so null compares equal only to null, and otherwise the
                // Equals override compares raw rows.
                return Object.Equals(row1, row2);
            }

            /// <summary>
            /// Equivalent to '!Object.Equals(object,object)'
            /// </summary>
            public static bool operator !=(Row row1, Row row2)
            {
                return !Object.Equals(row1, row2);
            }

            /// <summary>
            /// Two rows are equal if their underlying <b>DataRow</b> objects are equal.
            /// </summary>
            /// <param name="obj">Object to compare to</param>
            /// <returns>True if the underlying <b>DataRows</b>s are equal.</returns>
            public override bool Equals(Object obj)
            {
                if (!(obj is Row))
                {
                    return false;
                }
                Row row = (Row)obj;
                // Two Row wrappers made by separate GetRowAt calls for the same DataRow compare
                // equal.
                return Object.Equals(m_rawRow, row.m_rawRow);
            }

            /// <summary>
            /// Delegates to underlying DataRow's GetHashCode() method.
            /// </summary>
            /// <returns>
            /// The hash code of the underlying DataRow.
            /// </returns>
            public override int GetHashCode()
            {
                // Hashes the raw row, so equal wrappers share a hash code.
                return m_rawRow.GetHashCode();
            }
            #endregion

            #region ICustomTypeDescriptor Members

            TypeConverter ICustomTypeDescriptor.GetConverter()
            {
                // Passing true asks TypeDescriptor for the reflected description, which keeps
                // these calls from coming back into this interface.
                return TypeDescriptor.GetConverter(this, true);
            }

            EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
            {
                return TypeDescriptor.GetEvents(this, attributes, true);
            }

            EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
            {
                return TypeDescriptor.GetEvents(this, true);
            }

            string ICustomTypeDescriptor.GetComponentName()
            {
                return TypeDescriptor.GetComponentName(this, true);
            }

            object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
            {
                // The row itself owns every property it exposes, column descriptors included.
                return this;
            }

            AttributeCollection ICustomTypeDescriptor.GetAttributes()
            {
                return TypeDescriptor.GetAttributes(this, true);
            }

            PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
            {
                // Calls TypeDescriptor without bypassing the custom descriptor, so it lands in
                // GetProperties(Attribute[]) below and yields the column-based list.
                return TypeDescriptor.GetProperties(this, new Attribute[0]);
            }

            object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
            {
                return TypeDescriptor.GetEditor(this, editorBaseType, true);
            }

            PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
            {
                return TypeDescriptor.GetDefaultProperty(this, true);
            }

            EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
            {
                return TypeDescriptor.GetDefaultEvent(this, true);
            }

            string ICustomTypeDescriptor.GetClassName()
            {
                return TypeDescriptor.GetClassName(this, true);
            }

            PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
            {
                // Row properties come from the owner's schema: the reflected standard properties
                // of the Row class plus one descriptor per non-standard visible column.
                return m_owner.Columns.GetProperties(attributes);
            }
            #endregion

            #region OBSOLETE BLOCK
            /// <summary>
            /// Get/Set the underlying data array.
            /// </summary>
            [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obsolete("Use ParametricDataArray property to access the row's parametric data as an array.", true), Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
            public virtual object[] DataArray
            {
                get
                {
                    // Gives the same content as FullDataArray. The property is obsolete as an
                    // error, so no code can compile against it.
                    int hideCount = m_owner.Columns.HiddenColumnCount;

                    object[] val = new object[m_rawRow.ItemArray.Length - hideCount];
                    for (int i = 0; i < val.Length; i++)
                    {
                        val[i] = m_rawRow.ItemArray[i + hideCount];
                    }
                    return val;
                }
                set
                {
                    int hideCount = m_owner.Columns.HiddenColumnCount;

                    for (int i = 0; i < value.Length; i++)
                    {
                        m_rawRow[i + hideCount] = value[i];
                    }
                }
            }

            /// <summary>
            /// Returns the ID of the row
            /// </summary>
            [Obsolete("Replaced by 'Name' property for driving", true)]
            public String GetRowId()
            {
                // Returns RowId as text; obsolete as an error.
                return RowId.ToString();
            }
            #endregion

            [Obsolete("Use IsNull(string name) instead.", true)]
            public bool IsNull(int position)
            {
                // Offsets only by hidden columns, matching the int indexer.
                int parentityColumnCount = m_owner.Columns.HiddenColumnCount;
                return m_rawRow.IsNull(position + parentityColumnCount);
            }
        }

        #endregion

        #region SuppressExceptionPropertyDescripter class

        /// <summary>
        /// Wraps a fixed value descriptor for the component's property list. Only GetValue swallows
        /// exceptions and returns null; every other member passes straight to the wrapped
        /// descriptor, which the base constructor also copies for name and attributes.
        /// </summary>
        private class SuppressExceptionPropertyDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor m_originalDescriptor;

            public SuppressExceptionPropertyDescriptor(PropertyDescriptor originalDescriptor) : base(originalDescriptor)
            {
                m_originalDescriptor = originalDescriptor;
            }

            public override Type PropertyType
            {
                get
                {
                    return m_originalDescriptor.PropertyType;
                }
            }

            public override Type ComponentType
            {
                get
                {
                    return m_originalDescriptor.ComponentType;
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return m_originalDescriptor.IsReadOnly;
                }
            }

            public override TypeConverter Converter
            {
                get
                {
                    return m_originalDescriptor.Converter;
                }
            }

            public override object GetEditor(Type type)
            {
                return m_originalDescriptor.GetEditor(type);
            }

            public override bool CanResetValue(object component)
            {
                return m_originalDescriptor.CanResetValue(component);
            }

            public override object GetValue(object component)
            {
                try
                {
                    // Any exception from the wrapped getter is discarded and null is returned.
                    return m_originalDescriptor.GetValue(component);
                }
                catch
                {
                }

                return null;
            }

            public override void ResetValue(object component)
            {
                m_originalDescriptor.ResetValue(component);
            }

            public override void SetValue(object component, object value)
            {
                // Exceptions from the wrapped setter are not caught here.
                m_originalDescriptor.SetValue(component, value);
            }

            public override bool ShouldSerializeValue(object component)
            {
                return m_originalDescriptor.ShouldSerializeValue(component);
            }

            public override void AddValueChanged(object component, EventHandler handler)
            {
                m_originalDescriptor.AddValueChanged(component, handler);
            }

            public override void RemoveValueChanged(object component, EventHandler handler)
            {
                m_originalDescriptor.RemoveValueChanged(component, handler);
            }
        }

        #endregion

        #region RowComparer class

        /// <summary>
        /// Orders rows or raw value arrays. Rows are first compared by each of the first
        /// m_condCount values except the interpolated position, in index order, then by the
        /// interpolated value. Rows that share all other conditions therefore end up ordered along
        /// the interpolation axis.
        /// </summary>
        private class RowComparer : IComparer
        {
            private readonly int m_condCount;
            private readonly int m_interpolatedCondColumnPos;

            public RowComparer(int interpolatedColumnPosition, int conditionCount)
            {
                m_interpolatedCondColumnPos = interpolatedColumnPosition;
                m_condCount = conditionCount;
            }

            public int Compare(object row1, object row2)
            {
                // Accepts Row objects, compared through FullDataArray, or plain object arrays, so
                // rows and query arrays can be compared with each other.
                object[] data1 = row1 is Row ? ((Row)row1).FullDataArray : (object[])row1;
                object[] data2 = row2 is Row ? ((Row)row2).FullDataArray : (object[])row2;
                for (int i = 0; i < m_condCount; i++)
                {
                    if (i != m_interpolatedCondColumnPos)
                    {
                        // Comparer.Default orders values through IComparable, and null sorts
                        // before any value. With m_condCount 3 and interpolated position 1,
                        // indexes 0 and 2 are compared first, then index 1.
                        int retVal = Comparer.Default.Compare(data1[i], data2[i]);
                        if (retVal != 0)
                        {
                            return retVal;
                        }
                    }
                }
                return Comparer.Default.Compare(data1[m_interpolatedCondColumnPos], data2[m_interpolatedCondColumnPos]);
            }
        }
        #endregion

        #region Member Variables

        /// <summary>
        /// Created once per instance. The deserializing constructor creates it last, so the table
        /// it reads already exists.
        /// </summary>
        private readonly ColumnCollection m_columns;
        /// <summary>
        /// The backing table, which holds every row and every column, hidden ones included.
        /// </summary>
        private readonly DataTable m_rawDataTable;

        /// <summary>
        /// Not readonly, because Clone replaces the new instance's collection.
        /// </summary>
        private FixedValueCollection m_fixedValues;
        private string m_description = string.Empty;
        /// <summary>
        /// Null means StructureTypename reports the runtime type's assembly-qualified name.
        /// </summary>
        private string m_structureTypename;
        private string m_version = string.Empty;

        /// <summary>
        /// Created on first use by the Policies property.
        /// </summary>
        private PolicyData m_Policies;

        #endregion


        /// <summary>
        /// Subclasses wrap a raw DataRow in their own Row type. Every row this class hands out is
        /// made here, so each access returns a new wrapper.
        /// </summary>
        protected abstract Row InstantiateRow(object rawRow);

        #region Constructors

        /// <summary>
        /// Construct new TmDataComponent
        /// </summary>
        protected TmDataComponent()
        {
            // The table is named after the runtime type, the same name TableName falls back to
            // when set to null.
            m_rawDataTable = new DataTable();
            m_rawDataTable.TableName = GetType().Name;
            // The column collection must exist before InitStaticSchema adds columns through it.
            // Because this runs in the base constructor, the schema reflects the runtime
            // subclass's Row class before the subclass constructor body runs.
            m_columns = new ColumnCollection(this);
            m_fixedValues = new FixedValueCollection(this);
            // Builds every column and fixed value entry, so a newly constructed component already
            // has its full static schema and no rows.
            InitStaticSchema();
        }

        protected TmDataComponent(SerializationInfo info, StreamingContext context)
        {
            // Reads the keys written by InternalGetObjectData.
            m_description = info.GetString("m_description");
            m_version = info.GetString("m_version");
            m_structureTypename = info.GetString("m_structureTypename");

            // RAW DATATABLE
            m_rawDataTable = (DataTable)info.GetValue("m_rawDataTable", typeof(DataTable));

            // FIXED VALUES
            m_fixedValues = (FixedValueCollection)info.GetValue("m_fixedValues", typeof(FixedValueCollection));

            // COLUMN ATTRIBUTES
            for (int j = 0; j < m_rawDataTable.Columns.Count; j++)
            {
                DataColumn col = m_rawDataTable.Columns[j];
                // Each column's attributes were written under "Column_" plus its index, so the
                // table's column order must match the order at serialization. The third column
                // reads keys prefixed "Column_2_".
                AttributeCollection attrColl = AttributeSerializationHelper.DeserializeAttributeCollection(info, context, "Column_" + j + "_");
                col.ExtendedProperties["Attributes"] = attrColl;
            }

            // Initialize ColumnCollection after other fields have been deserialized.
            m_columns = new ColumnCollection(this);
            // Counts are not serialized and are rebuilt here from the attribute sets just
            // attached. Without this call all counters stay zero, and every column would be
            // treated as visible and non-standard.
            m_columns.RefreshColumnCounts();
        }
        #endregion

        /// <summary>
        /// Name of the nested row class.
        /// </summary>
        public static String NestedRowClassName
        {
            get
            {
                // GetNestedRowType looks for a public nested type with this name.
                return "Row";
            }
        }

        /// <summary>
        /// Gets the dataComponent row at specified index (delegates to GetRowAt( index ) ).
        /// </summary>
        /// <param name="index">Index to fetch</param>
        /// <returns></returns>
        public Row this[int index]
        {
            get
            {
                // The index is into the table's Rows; an index out of range throws from
                // DataRowCollection.
                return GetRowAt(index);
            }
        }

        #region Standard columns

        /// <summary>
        /// Defines the name of the table column.  The name is stored in
        /// the underlying raw <see cref="System.Data.DataTable" /> object used by this
        /// component.
        /// </summary>
        [Category("Standard fields")]
        [DefaultValue(null)]
        [StandardAttribute(true)]
        public string TableName
        {
            get
            {
                return m_rawDataTable.TableName;
            }
            set
            {
                // Null resets the name to the runtime type name, which is also what Clear does
                // through the DefaultValue(null) attribute.
                if (value == null)
                {
                    m_rawDataTable.TableName = GetType().Name;
                }
                else
                {
                    m_rawDataTable.TableName = value;
                }
            }
        }

        /// <summary>
        /// The standard description field.
        /// </summary>
        [DefaultValue("")]
        [Category("Standard fields")]
        [StandardAttribute(true)]
        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                // Null becomes the empty string, so the getter never returns null.
                if (value == null)
                {
                    m_description = string.Empty;
                }
                else
                {
                    m_description = value;
                }
            }
        }

        /// <summary>
        /// Returns the Version field
        /// </summary>
        [StandardAttribute(true)]
        [DefaultValue("")]
        [Category("Standard fields")]
        public string Version
        {
            get
            {
                return m_version;
            }
            set
            {
                // Null becomes the empty string, matching the DefaultValue("") that Clear applies.
                if (value == null)
                {
                    m_version = string.Empty;
                }
                else
                {
                    m_version = value;
                }
            }
        }

        /// <summary>
        /// Returns the name of this component's structure type.
        /// </summary>
        [Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        [Browsable(false)]
        public string StructureTypename
        {
            get
            {
                // When no name was set, the runtime type's assembly-qualified name is reported.
                if (m_structureTypename != null)
                {
                    return m_structureTypename;
                }
                else
                {
                    return GetType().AssemblyQualifiedName;
                }
            }
            set
            {
                m_structureTypename = value;
            }
        }
        #endregion

        #region AllRows

        /// <summary>
        /// The number of rows
        /// </summary>
        [Browsable(false)]
        public int RowCount
        {
            get
            {
                // Includes rows marked deleted but not yet removed by AcceptChanges.
                return m_rawDataTable.Rows.Count;
            }
        }

        /// <summary>
        /// The rows of the component.
        /// </summary>
        [Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        [Browsable(false)]
        public IEnumerable AllRows
        {
            get
            {
                // Returns a fresh list of new Row wrappers, taken at the time of the call.
                return GetAllRows();
            }
        }
        #endregion

        #region FixedValueCollection methods and properties

        /// <summary>
        /// Exposes the collection itself; entries are added and read through it.
        /// </summary>
        [Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        public FixedValueCollection FixedValues
        {
            get
            {
                return m_fixedValues;
            }
        }
        #endregion

        #region Column collection methods and properties

        /// <summary>
        /// Returns the underlying <b>ColumnCollection</b>
        /// </summary>
        [Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        [Browsable(false)]
        public ColumnCollection Columns
        {
            get
            {
                return m_columns;
            }
        }

        [Agilent.TMFramework.ComponentModel.PublishAction(Agilent.TMFramework.ComponentModel.PublishActions.DoNotPublish)]
        [Browsable(false)]
        public object SyncRoot
        {
            get
            {
                // The component itself serves as the lock object.
                return this;
            }
        }

        #endregion

        #region Public row manipulation methods

        /// <summary>
        /// Add a row to the collection with static schema.
        /// </summary>
        /// <seealso cref="TmDataComponent.Row" />
        public Row AddRow()
        {
            // The new row carries the column defaults and the next RowId.
            return InternalAddRow();
        }

        /// <summary>
        /// Add a row to the collection with static schema.  The row will be added with the
        /// specified parametric data.
        /// </summary>
        /// <seealso cref="TmDataComponent.Row" />
        public Row AddRow(object[] parametricDataArray)
        {
            return InternalAddRow(parametricDataArray);
        }

        /// <summary>
        /// Remove all rows
        /// </summary>
        public void Clear()
        {
            // Clears rows only. DataTable.Clear keeps the columns, so the schema stays intact.
            m_rawDataTable.Clear();

            foreach (string name in m_fixedValues.Names)
            {
                // Each fixed value is set through the indexer, which raises change notifications.
                // The entries remain, holding null.
                m_fixedValues[name] = null;
            }

            // Standard properties that declare a DefaultValueAttribute are reset to that value.
            // With the attributes in this class, TableName returns to the type name, and
            // Description and Version to empty strings.
            foreach (PropertyDescriptor pd in GetStandardProperties())
            {
                foreach (Attribute attr in pd.Attributes)
                {
                    if (attr is DefaultValueAttribute)
                    {
                        object defaultValue = ((DefaultValueAttribute)attr).Value;
                        pd.SetValue(this, defaultValue);
                    }
                }
            }
        }
        #endregion

        #region Lookup methods

        /// <summary>
        /// Lookup exact row given the condition array.
        /// </summary>
        public object LookupExact(string lookupColumnName, object[] independentDataArray)
        {
            // An empty interpolation column name disables interpolation in both ValidateLookup and
            // Lookup.
            return Lookup(lookupColumnName, independentDataArray, "");
        }

        /// <summary>
        /// Returns a double value coorelated to the conditons.
        /// </summary>
        public double LookupInterpolate(string lookupColumnName, object[] independentDataArray, string interpolatedColumnName)
        {
            // The boxed result of Lookup is unboxed as double; with interpolation enabled the
            // value comes from Interpolate.
            return (double)Lookup(lookupColumnName, independentDataArray, interpolatedColumnName);
        }

        #endregion

        #region Other important methods

        public PropertyDescriptorCollection GetStandardProperties()
        {
            // Passing true bypasses this component's own ICustomTypeDescriptor, so the list comes
            // from reflection over the runtime type rather than from GetProperties below.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, new Attribute[] { new StandardAttribute(true) }, true);
            List<PropertyDescriptor> props = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in pdc)
            {
                // Each property is checked again, so only those actually carrying
                // StandardAttribute.Yes are kept. An attribute filter can also let through
                // properties that lack the attribute when the filter value is the default.
                if (pd.Attributes.Contains(StandardAttribute.Yes))
                {
                    props.Add(pd);
                }
            }
            return new PropertyDescriptorCollection(props.ToArray());
        }
        #endregion

        #region ToString override for IDriverNotification

        public virtual string GetEvaluatedFilterString(object requestor, AssetDescriptor uut)
        {
            // Returns null here; subclasses may override it.
            return null;
        }
        #endregion

        #region Utility methods

        protected static Object GetEmpty(Type type)
        {
            // Creates a default instance of the type: zero for numeric value types. A reference
            // type needs a public parameterless constructor, or Activator throws.
            object retVal = Activator.CreateInstance(type);
            return retVal;
        }

        /// <summary>
        /// Returns the <b>Type</b> of the dataComponentType's nested row class.
        /// </summary>
        /// <param name="dataComponentType">Type of TmDataComponent</param>
        /// <returns>The nestedRow's Type</returns>
        protected static Type GetNestedRowType(Type dataComponentType)
        {
            // Only strict subclasses are accepted; TmDataComponent itself is rejected.
            if (!dataComponentType.IsSubclassOf(typeof(TmDataComponent)))
            {
                throw new ArgumentException("Type must derive from TmDataComponent.", "dataComponentType");
            }

            Type type = dataComponentType;
            Type row = null;
            // Walks from the given type up its base types and returns the first public nested
            // class named Row. Since TmDataComponent declares one, the walk ends there at the
            // latest, so the result is never null for an accepted type.
            while (type != null)
            {
                row = type.GetNestedType(NestedRowClassName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static);
                if (row != null)
                {
                    break;
                }
                type = type.BaseType;
            }
            return row;
        }
        #endregion

        #region Protected methods

        protected string GetPropertyNotSetExceptionString(string propertyName)
        {
            // Formats the resource message with the property name under the resource culture.
            return string.Format(Properties.Resources.Culture, Properties.Resources.PropertyNotSetException, propertyName);
        }

        protected virtual IList GetAllRows()
        {
            ArrayList allRows = new ArrayList();

            // Rows are wrapped in index order through GetRowAt, so the list is a snapshot that
            // does not follow later additions.
            for (int i = 0; i < RowCount; i++)
            {
                allRows.Add(GetRowAt(i));
            }
            return allRows;
        }

        protected Row GetRowAt(int index)
        {
            DataRow dataRowObj = m_rawDataTable.Rows[index];
            return InstantiateRow(dataRowObj);
        }

        protected System.Data.DataRow[] GetSortedRawRows(string sortExpression)
        {
            // A null filter selects every current row, ordered by a DataTable sort expression such
            // as "RowId DESC".
            return m_rawDataTable.Select(null, sortExpression);
        }

        protected Row[] GetSortedRows(string sortExpression)
        {
            System.Data.DataRow[] rows = m_rawDataTable.Select(null, sortExpression);
            return ToRows(rows);
        }

        protected Row InternalAddRow()
        {
            // NewRow fills the column defaults and assigns the next auto-increment RowId, but the
            // row is not in the table until Rows.Add.
            DataRow newDataRowObj = m_rawDataTable.NewRow();
            // The change service is told before and after the add, with the new raw row as the new
            // value.
            OnComponentChanging((object)this, null, null, (object)newDataRowObj);
            m_rawDataTable.Rows.Add(newDataRowObj);
            OnComponentChanged((object)this, null, null, (object)newDataRowObj);
            return InstantiateRow(newDataRowObj);
        }

        protected Row InternalAddRow(object[] parametricDataArray)
        {
            Row row = InternalAddRow();
            // A second pair of notifications surrounds the parametric data write, this time with
            // the Row wrapper as the new value.
            OnComponentChanging((object)this, null, null, (object)row);
            // The array is written starting at the first independent column, so its elements must
            // follow the parametric column order.
            row.ParametricDataArray = parametricDataArray;
            OnComponentChanged((object)this, null, null, (object)row);
            return row;
        }

        #endregion

        #region Private methods

        private PropertyDescriptorCollection GetStandardProperties(Attribute[] attributes)
        {
            // Like the public overload, but StandardAttribute.Yes is put before the caller's
            // filter; a null filter means the standard attribute alone.
            Attribute[] standardFilter = null;
            if (attributes == null)
            {
                standardFilter = new Attribute[] { StandardAttribute.Yes };
            }
            else
            {
                standardFilter = new Attribute[attributes.Length + 1];
                attributes.CopyTo(standardFilter, 1);
                standardFilter[0] = StandardAttribute.Yes;
            }

            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, standardFilter, true);
            List<PropertyDescriptor> props = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in pdc)
            {
                if (pd.Attributes.Contains(StandardAttribute.Yes))
                {
                    props.Add(pd);
                }
            }

            return new PropertyDescriptorCollection(props.ToArray());
        }

        /// <summary>
        /// Returns true when every filter attribute is satisfied. If the collection holds an
        /// attribute of the same type, its Match must accept the filter attribute; if it holds
        /// none, the filter attribute must be its type's default. An empty filter matches anything.
        /// </summary>
        private static bool Match(AttributeCollection collection, Attribute[] filter)
        {
            foreach (Attribute attr in filter)
            {
                Attribute that = collection[attr.GetType()];
                if (that == null)
                {
                    if (!attr.IsDefaultAttribute())
                    {
                        return false;
                    }
                }
                else
                {
                    if (!that.Match(attr))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void InitStaticSchema()
        {
            // Order matters: each Add method rejects a category that comes before one already
            // present, so hidden, standard and parametric columns must be added in this sequence.
            // Fixed values do not touch the table.
            InitHiddenColumns();
            InitStdColumns();
            InitParametricColumns();
            InitFixedValues();
        }

        private void InitHiddenColumns()
        {
            // RowId
            Attribute[] attrs = new Attribute[] { HiddenAttribute.Yes };
            // RowId is the only hidden column created here. It is unique and auto-incrementing, so
            // every new row gets its own id and Row.RowId can read it.
            TmDataComponent.Column col = Columns.Add("RowId", typeof(int), attrs);
            col.Unique = true;
            col.AutoIncrement = true;
        }

        private void InitStdColumns()
        {
            // Standard columns come from properties of the nested Row class that carry
            // StandardAttribute.Yes. Each becomes a column named and typed after the property,
            // taking its DefaultValueAttribute value as the column default.
            Type dataType = GetNestedRowType(this.GetType());
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(dataType, new Attribute[] { StandardAttribute.Yes });
            foreach (PropertyDescriptor pd in pdc)
            {
                // NOTE: Tags must be a string not a string[] because the stratois code is setup like this.
                // I did not spend too much time fixing it because a string[] param was never used.
                if (pd.Name == "Tags")
                {
                    // The DefaultValueAttribute carried into the column's attributes holds an
                    // empty string array, while the column default set below is the empty string.
                    Attribute[] standardTagsAttrs = new Attribute[] { StandardAttribute.Yes, new DefaultValueAttribute(new string[0]) };
                    TmDataComponent.Column col = Columns.Add("Tags", typeof(string), standardTagsAttrs);
                    col.DefaultValue = string.Empty;
                    continue;
                }

                Attribute[] attrs = new Attribute[pd.Attributes.Count];
                pd.Attributes.CopyTo(attrs, 0);
                // Every attribute of the property goes to Add, which routes the column by
                // category. A property also carrying HiddenAttribute.Yes would therefore become a
                // hidden column.
                TmDataComponent.Column column = Columns.Add(pd.Name, pd.PropertyType, attrs);
                // A missing or null default leaves the column without one, so its cells start as
                // DBNull.
                object defaultValue = (pd.Attributes[typeof(DefaultValueAttribute)] != null) ? ((DefaultValueAttribute)pd.Attributes[typeof(DefaultValueAttribute)]).Value : null;
                if (defaultValue != null)
                {
                    column.DefaultValue = defaultValue;
                }
            }
        }

        private void InitParametricColumns()
        {
            Type nestedType = GetNestedRowType(this.GetType());
            int index = 0;
            while (true)
            {
                // Probes positions 0, 1, 2 and so on, asking TypeDescriptor for Row properties
                // whose PositionAttribute matches. The first position with no property ends the
                // loop, so a gap in the numbering leaves later properties without columns.
                Attribute attr = new PositionAttribute(index++);
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(nestedType, new Attribute[] { attr });
                if (pdc.Count == 0)
                {
                    break;
                }

                // Only the first property found at a position is used.
                PropertyDescriptor pd = pdc[0];
                Attribute[] attrs = new Attribute[pd.Attributes.Count];
                pd.Attributes.CopyTo(attrs, 0);
                // Add routes on the property's attributes: ParametricAttribute.Dependent makes a
                // dependent column, and anything not hidden or standard otherwise becomes
                // independent. All independent positions must therefore come before dependent
                // ones, or the add throws.
                Columns.Add(pd.Name, pd.PropertyType, attrs);
            }
        }

        private static Attribute[] AddAttribute(Attribute[] attrs1, Attribute[] attrs2)
        {
            // Concatenates two arrays into a new one, keeping duplicates. A null first array makes
            // the ArrayList constructor throw.
            ArrayList list = new ArrayList(attrs1);
            list.AddRange(attrs2);
            return (Attribute[])list.ToArray(typeof(Attribute));
        }

        private void InitFixedValues()
        {
            // Fixed values come from properties of the component type itself, not of its Row
            // class, selected by ParametricAttribute. They become entries in FixedValues with no
            // value set.
            Type type = this.GetType();

            Attribute attr = new ParametricAttribute(Parametric.Independent);
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(type, new Attribute[] { attr });
            foreach (PropertyDescriptor pd in pdc)
            {
                Attribute[] attrs = new Attribute[pd.Attributes.Count];
                pd.Attributes.CopyTo(attrs, 0);
                // Independent properties get BrowsableAttribute.Yes here, and FixedValues.Add
                // appends it once more.
                attrs = AddAttribute(attrs, new Attribute[] { BrowsableAttribute.Yes });
                FixedValues.Add(pd.Name, pd.PropertyType, attrs);
            }

            attr = new ParametricAttribute(Parametric.Dependent);
            pdc = TypeDescriptor.GetProperties(type, new Attribute[] { attr });
            foreach (PropertyDescriptor pd in pdc)
            {
                Attribute[] attrs = new Attribute[pd.Attributes.Count];
                pd.Attributes.CopyTo(attrs, 0);
                FixedValues.Add(pd.Name, pd.PropertyType, attrs);
            }
        }

        private object Lookup(string lookupColumnName, object[] independentParametricData, string interpolatedColumnName)
        {
            // Validation runs first: afterwards the columns exist, the value array length equals
            // the independent column count, and the column types are supported.
            ValidateLookup(lookupColumnName, independentParametricData, interpolatedColumnName);

            int parametricColumnCount = independentParametricData.Length;
            // Independent columns start at visible position StandardColumnCount, so element i of
            // the value array belongs to the column at i plus that offset.
            int independentColumnFirstPosition = Columns.StandardColumnCount;

            bool hasIntervalType = false;
            bool hasInterpolateValue = false;
            int interpolatedColumnPos = -1;

            ArrayList conditions = new ArrayList();
            ArrayList conditions2 = new ArrayList();
            for (int i = 0; i < parametricColumnCount; i++)
            {
                int tempPos = i + independentColumnFirstPosition;
                string columnName = Columns[tempPos].ColumnName;
                Type colDataType = Columns[tempPos].DataType;
                string condFormat;
                // Strings are quoted, doubles use the round-trip format, and other types are
                // unquoted, all formatted under the invariant culture. Each condition is padded
                // with spaces so the joined conditions stay separated.
                if (colDataType == typeof(string))
                {
                    condFormat = " {0} = '{1}' ";
                }
                else if (colDataType == typeof(double))
                {
                    // Round trip format is used to support double representation for column supporting ==, Note the value must be formatted using invariant
                    condFormat = " {0} = {1:R} ";
                }
                else
                {
                    condFormat = " {0} = {1} ";
                }

                // This unescaped copy of every condition, interval and interpolated ones included,
                // is used only for the not-found message.
                conditions2.Add(string.Format(
                    System.Globalization.CultureInfo.InvariantCulture, condFormat, columnName, (object)independentParametricData[i]));

                object condValue = independentParametricData[i];
                if (colDataType == typeof(string) && condValue != null)
                {
                    // Single quotes are doubled for the DataTable filter syntax, so a'b becomes
                    // a''b.
                    condValue = condValue.ToString().Replace("'", "''");
                }

                // Interval columns stay out of the query and are filtered after it. The
                // interpolated column stays out too, because rows on both sides of the requested
                // value are needed.
                if (colDataType == typeof(Interval))
                {
                    hasIntervalType = true;
                }
                else
                {
                    if (columnName == interpolatedColumnName)
                    {
                        hasInterpolateValue = true;
                        interpolatedColumnPos = i;
                    }
                    else
                    {
                        conditions.Add(string.Format(
                                           System.Globalization.CultureInfo.InvariantCulture, condFormat, columnName, condValue));
                    }
                }
            }

            string[] condsArray = (string[])conditions.ToArray(typeof(string));
            // With independent columns A (double) and B (string), no interpolation, and values 1.5
            // and "x", the query is " A = 1.5 AND B = 'x' ". When every condition was left out,
            // the empty query selects all rows.
            string query = string.Join("AND", condsArray);

            // Select returns the current rows, which are wrapped through InstantiateRow.
            DataRow[] rawRows = m_rawDataTable.Select(query);
            Row[] rows = ToRows(rawRows);

            // post process rows based on additional search types: range/masked, interpolation
            if (hasIntervalType)
            {
                // Each interval column narrows the rows in turn: a row stays only if its interval
                // contains the caller's value for that column, unboxed as double.
                for (int i = 0; i < parametricColumnCount; i++)
                {
                    int tempPos = i + independentColumnFirstPosition;
                    if (Columns[tempPos].DataType == typeof(Interval))
                    {
                        ArrayList rowList = new ArrayList();
                        foreach (Row rawRow in rows)
                        {
                            Interval interval = (Interval)rawRow[tempPos];
                            if (interval.Contains((double)independentParametricData[i]))
                            {
                                rowList.Add(rawRow);
                            }
                        }
                        rows = (Row[])rowList.ToArray(typeof(Row));
                    }
                }
            }

            // The message lists every condition from the unescaped copy, joined by commas.
            if (rows.Length == 0)
            {
                // No Results
                string[] messages = (string[])conditions2.ToArray(typeof(string));
                string msg = string.Format(Properties.Resources.ResultNotFoundException, lookupColumnName, string.Join(",", messages));
                throw new ResultNotFoundException(msg);
            }
            else
            {
                // With interpolation, the rows matched on all other conditions go to Interpolate
                // with the requested value converted to double. Otherwise the first matching row's
                // value is returned, or null for a DBNull cell.
                if (hasInterpolateValue)
                {
                    // Two or more Results, Interpolate Value
                    return Interpolate(lookupColumnName, interpolatedColumnName, rows, Convert.ToDouble(independentParametricData[interpolatedColumnPos]));
                }
                else
                {
                    // Single Result
                    return rows[0][lookupColumnName];
                }
            }
        }
        #endregion

        #region Interpolation support methods

        /// <summary>
        /// Scans the candidates once, keeping the two nearest rows below the requested value
        /// (rowLessB nearest, rowLessA next), the two nearest above (rowGreaterA nearest,
        /// rowGreaterB next), and any exact match, which wins over all others.
        /// </summary>
        private double Interpolate(string lookupColumnName, string interpolatedColumnName, Row[] rows, double independentValue)
        {
            Row rowLessA = null;
            Row rowLessB = null;
            Row rowEqual = null;
            Row rowGreaterA = null;
            Row rowGreaterB = null;

            // With rows at x 1, 3 and 5, a request of 2 is interpolated between x=1 and x=3. A
            // request of 7 finds only rows below, so the line through x=5 and x=3 is extrapolated.
            // A single candidate's value is returned unchanged, and an empty array gives 0.
            foreach (Row row in rows)
            {
                // Interpolation values are converted to double, so any numeric column type works
                // here.
                double curhdata = Convert.ToDouble(row[interpolatedColumnName]);
                if (curhdata < independentValue)
                {
                    if (rowLessB == null)
                    {
                        rowLessB = row;
                    }
                    else if (curhdata > Convert.ToDouble(rowLessB[interpolatedColumnName]))
                    {
                        // A closer row below pushes the previous nearest into second place. A row
                        // that is not closer but beats the current second replaces that second.
                        rowLessA = rowLessB;
                        rowLessB = row;
                    }
                    else if (rowLessA == null || curhdata > Convert.ToDouble(rowLessA[interpolatedColumnName]))
                    {
                        rowLessA = row;
                    }
                }
                else if (curhdata == independentValue)
                {
                    // With several exact matches, the last one scanned is kept.
                    rowEqual = row;
                }
                else if (curhdata > independentValue)
                {
                    if (rowGreaterA == null)
                    {
                        rowGreaterA = row;
                    }
                    else if (curhdata < Convert.ToDouble(rowGreaterA[interpolatedColumnName]))
                    {
                        // Mirror of the branch below: a closer row above demotes the previous
                        // nearest to rowGreaterB.
                        rowGreaterB = rowGreaterA;
                        rowGreaterA = row;
                    }
                    else if (rowGreaterB == null || curhdata < Convert.ToDouble(rowGreaterB[interpolatedColumnName]))
                    {
                        rowGreaterB = row;
                    }
                }
            }

            // interpolate--this code always returns a value; between, above or below existing values.
            if (rowEqual != null)
            {
                // Exact equal
                return (double)rowEqual[lookupColumnName];
            }
            else if (rowGreaterA != null && rowLessB != null)
            {
                // Above<----Between--->Below
                return InterpolateLinear2Point(rowGreaterA, rowLessB, lookupColumnName, interpolatedColumnName, independentValue);
            }
            else if (rowGreaterA != null && rowGreaterB != null)
            {
                // Above<----Between--->Above
                return InterpolateLinear2Point(rowGreaterA, rowGreaterB, lookupColumnName, interpolatedColumnName, independentValue);
            }
            else if (rowLessA != null && rowLessB != null)
            {
                // Below<----Between--->Below
                return InterpolateLinear2Point(rowLessB, rowLessA, lookupColumnName, interpolatedColumnName, independentValue);
            }
            else if (rowGreaterA == null)
            {
                // exhausted lower vals
                if (rowLessB == null)
                {
                    // exhausted all vals
                    return 0;
                }
                else
                {
                    // *Below
                    return (double)rowLessB[lookupColumnName];
                }
            }
            // exhausted upper vals; residue must be Above
            return (double)rowGreaterA[lookupColumnName];
        }

        /// <summary>
        /// Returns value X for linear line A<-->X<-->B via rowA & rowB coordinates with line respecting 'independentValue'
        /// </summary>
        /// <remarks>
        /// Note this Linear-Interpolation function can work for cases when you do not wish to interpolate at all. To use without interpolation
        /// rowA and rowB should represent the same datapoint (their lookup and interpolated values are equal) and the valueY input is the desired lookupOut column
        /// </remarks>
        private double InterpolateLinear2Point(Row rowA, Row rowB, string lookupColumnName, string interpolatedColumnName, double independentValue)
        {
            double rowX1 = Convert.ToDouble(rowA[interpolatedColumnName]);
            double rowX2 = Convert.ToDouble(rowB[interpolatedColumnName]);
            double rowY1 = (double)rowA[lookupColumnName];
            double rowY2 = (double)rowB[lookupColumnName];

            // Handle single lookup. When values are close there is no interpolation
            if (rowX2 == rowX1)
            {
                // Two points at the same x with the same y return that y without computing a
                // slope. With different y no line exists, and InvalidOperationException is thrown;
                // this happens when two candidate rows share an interpolation value.
                if (rowY2 == rowY1)
                {
                    // No Interpolation
                    return rowY1;
                }
                else
                {
                    // This exception implies two points on same domain with different range value
                    throw new InvalidOperationException();
                }
            }
            // Points (3, 30) and (1, 10) give slope (10 - 30) / (1 - 3) = 10, so a request of 2
            // yields 30 + 10 * (2 - 3) = 20.
            double m = (rowY2 - rowY1) / (rowX2 - rowX1);
            double x = rowY1 + (m * (independentValue - rowX1));
            return x;
        }
        #endregion

        #region Support methods for public Lookup methods
        private void ValidateLookup(string lookupColumnName, object[] independentParametricDataArray, string interpolatedColumnName)
        {
            int numCols = Columns.Count;

            bool interpolationEnabled = true;
            // Interpolation is disabled only by the empty string.
            if (interpolatedColumnName == "")
            {
                interpolationEnabled = false;
            }

            if (interpolationEnabled)
            {
                // Disallow interpolation of filter column
                Column col = Columns[interpolatedColumnName];
                // The interpolated column must exist, be independent parametric and have a numeric
                // type; each failure throws DataTableLookupException with its own message.
                if (col == null)
                {
                    throw new DataTableLookupException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.SpecifiedColumnDoesNotExist, interpolatedColumnName));
                }
                else
                if (!col.Attributes.Contains(ParametricAttribute.Independent))
                {
                    throw new DataTableLookupException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.InterpolateColumnMissingAttribute, interpolatedColumnName, ParametricAttribute.Independent));
                }
                Type type = col.DataType;
                if (!IsTypeConvertableToDouble(type))
                {
                    throw new DataTableLookupException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.InterpolateColumnUnsupportedType, interpolatedColumnName, type.Name));
                }
            }

            // Validate lookup result
            Column col2 = Columns[lookupColumnName];
            // The result column must exist and be dependent parametric, and for interpolated
            // lookups it must also be numeric.
            if (col2 == null)
            {
                throw new DataTableLookupException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.SpecifiedColumnDoesNotExist, lookupColumnName));
            }
            else
            if (!col2.Attributes.Contains(ParametricAttribute.Dependent))
            {
                throw new DataTableLookupException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.LookupColumnMissingAttribute, lookupColumnName, ParametricAttribute.Dependent));
            }
            if (interpolationEnabled)
            {
                // Disallow return of non-double result for interpolated lookup
                Type type = col2.DataType;
                if (!IsTypeConvertableToDouble(type))
                {
                    throw new DataTableLookupException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.LookupColumnUnsupportedType, lookupColumnName, type.Name));
                }
            }

            int numIndependentColumns = Columns.IndependentParametricColumnCount;
            // The caller must pass exactly one value per independent column, in column order; with
            // two independent columns an array of three throws.
            if (numIndependentColumns != independentParametricDataArray.Length)
            {
                throw new DataTableLookupException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.InvalidParametricArraySize, independentParametricDataArray.Length, numIndependentColumns));
            }

            for (int j = 0; j < numIndependentColumns; j++)
            {
                // Checks each independent column other than the interpolated one. Numeric types,
                // Interval, string and bool are accepted; others such as DateTime or char throw.
                int tempPos = j + Columns.StandardColumnCount;
                Column tempCol = Columns[tempPos];
                if (tempCol.ColumnName == interpolatedColumnName)
                {
                    // ok, the interpolated column was already validated above
                }
                else
                {
                    Type tempType = tempCol.DataType;

                    // Disallow lookup using supported and unsupported column types
                    // Disallow Characters, Binary, TimeSpan, DateTime, and arrays there of
                    if (!IsTypeConvertableToDouble(tempType)
                        && !(tempType == typeof(Interval))
                        && !(tempType == typeof(string))
                        && !(tempType == typeof(bool))
                        )
                    {
                        throw new DataTableLookupException(string.Format(Agilent.TMDeveloper.ComponentModel.Properties.Resources.Culture, Agilent.TMDeveloper.ComponentModel.Properties.Resources.UnsupportedColumnType, tempCol.ColumnName, tempType.Name));
                    }
                }
            }
        }

        private bool IsTypeConvertableToDouble(Type typeToConvert)
        {
            // Double is accepted directly, before the TypeCode test.
            if (typeToConvert == typeof(double))
            {
                return true;
            }

            // Numeric TypeCodes run contiguously from SByte to Double, so the range test accepts
            // the signed and unsigned integer types, Single and Double, and rejects Boolean, Char,
            // Decimal, DateTime and String. An enum reports its underlying type's code, so an
            // int-based enum passes.
            TypeCode typeCode = Type.GetTypeCode(typeToConvert);

            uint unsignedType = (uint)typeCode;
            if (unsignedType >= (uint)TypeCode.SByte && unsignedType <= (uint)TypeCode.Double)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a not-found message of name=value pairs: every condition other than the
        /// interpolated one, named by its independent column, then the interpolated condition last,
        /// joined by commas.
        /// </summary>
        private string BuildResultNotFoundMsg(int resultColumnPos, object[] conditions, int interpolatedColumnPosition)
        {
            string columnName = Columns[resultColumnPos].ColumnName;
            int condCount = conditions.Length;
            ArrayList messages = new ArrayList();
            int independentColumnFirstPosition = Columns.StandardColumnCount;
            for (int i = 0; i < condCount; i++)
            {
                if (i != interpolatedColumnPosition)
                {
                    string condName = Columns[i + independentColumnFirstPosition].ColumnName;
                    string condVal = conditions[i].ToString();
                    messages.Add(condName + "=" + condVal);
                }
            }

            if (interpolatedColumnPosition != -1)
            {
                string condName = Columns[interpolatedColumnPosition].ColumnName;
                string condVal = conditions[interpolatedColumnPosition].ToString();
                messages.Add(condName + "=" + condVal);
            }
            string[] messageArr = (string[])messages.ToArray(typeof(string));
            string message = string.Join(", ", messageArr);
            return string.Format(Properties.Resources.ResultNotFoundException, columnName, message);
        }
        #endregion

        #region TmDataComponent.Row util methods

        /// <summary>
        /// Wraps each raw row through InstantiateRow, keeping the order Select returned.
        /// </summary>
        private Row[] ToRows(DataRow[] rawRows)
        {
            ArrayList arr = new ArrayList();
            foreach (DataRow rawRow in rawRows)
            {
                arr.Add(InstantiateRow(rawRow));
            }
            return (Row[])arr.ToArray(typeof(Row));
        }
        #endregion

        #region ICloneable Members

        object ICloneable.Clone()
        {
            // The new instance runs its constructor, so it already has the full static schema and
            // fixed value entries of its type; only extra columns need copying.
            TmDataComponent newOne = (TmDataComponent)Activator.CreateInstance(this.GetType());

            // Clone Columns
            int cnt = Columns.Count;
            for (int i = 0; i < cnt; i++)
            {
                TmDataComponent.Column col = Columns[i];
                // Columns added after construction are recreated by name, type and attributes and
                // appended to the new table, so the usual order rules apply to them.
                if (newOne.Columns[col.ColumnName] == null)
                {
                    Attribute[] attrs = new Attribute[col.Attributes.Count];
                    col.Attributes.CopyTo(attrs, 0);
                    newOne.Columns.Add(col.ColumnName, col.DataType, attrs);
                }
            }
            // Clone rows
            foreach (DataRow row in m_rawDataTable.Rows)
            {
                // Rows are copied as value arrays, RowId included, so the copy keeps the same ids.
                // Values are matched to the new table's columns by position.
                newOne.m_rawDataTable.Rows.Add(row.ItemArray);
            }

            // Clone fixedValues
            // ICloneable is supported for objects that are marked 'Serializable'
            // ICloneable not supported for logger object 'NetTextFileTraceListener' used in TmFramework.log
            // as result.  Code is replaced with direct copy below
            newOne.m_fixedValues = new FixedValueCollection(newOne);
            // The constructor-built fixed values are replaced by a fresh collection holding clones
            // of this instance's entries. Cloning copies ICloneable values and shares the others.
            foreach (string name in m_fixedValues.Names)
            {
                newOne.m_fixedValues.Add((FixedValueCollection.FixedValueObject)((ICloneable)m_fixedValues.GetFixedValueObject(name)).Clone());
            }

            // Clone standard properties
            PropertyDescriptorCollection pdc = GetStandardProperties();
            foreach (PropertyDescriptor pd in pdc)
            {
                // Standard property values such as TableName, Description and Version are copied
                // through their reflected descriptors.
                pd.SetValue(newOne, pd.GetValue(this));
            }

            // The field itself is copied, so a copy of an instance that never set it also falls
            // back to its own type name.
            newOne.m_structureTypename = m_structureTypename;

            return newOne;
        }
        #endregion

        #region Support methods for interface implementations
        /// <summary>
        /// Notifications go out only when the component is sited and the site offers
        /// IComponentChangeService; otherwise nothing happens. The changing call passes only the
        /// component and descriptor.
        /// </summary>
        private void OnComponentChanging(object component, PropertyDescriptor descriptor, object oldValue, object newValue)
        {
            if (Site != null)
            {
                IComponentChangeService svc = Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (svc != null)
                {
                    svc.OnComponentChanging(component, descriptor);
                }
            }
        }

        /// <summary>
        /// Passes the component, the descriptor and both values to the service.
        /// </summary>
        private void OnComponentChanged(object component, PropertyDescriptor descriptor, object oldValue, object newValue)
        {
            if (Site != null)
            {
                IComponentChangeService svc = Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (svc != null)
                {
                    svc.OnComponentChanged(component, descriptor, oldValue, newValue);
                }
            }
        }
        #endregion

        #region ICustomTypeDescriptor Members

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            // Routes through the attribute overload with an empty filter.
            return ((ICustomTypeDescriptor)this).GetEvents(new Attribute[0]);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            // Reports an empty component name.
            return "";
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// The component's properties are its standard properties followed by its fixed values.
        /// Table columns are not included; they are exposed through Row.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            ArrayList arr = new ArrayList();

            // Get standard properties
            PropertyDescriptorCollection pdc = GetStandardProperties(attributes);
            // Standard properties come from reflection over the runtime type, filtered by
            // StandardAttribute.Yes and the caller's attributes.
            foreach (PropertyDescriptor pd in pdc)
            {
                arr.Add(pd);
            }

            // Get fixed properties
            pdc = FixedValues.GetProperties(attributes);
            foreach (PropertyDescriptor pd in pdc)
            {
                // The wrapper class will prevent exceptions from being thrown when getting/setting the
                // value of the fixed property. This makes the Properties editor work. 'Reset' sets the
                // value to null.
                PropertyDescriptor smart = new TmDataComponent.SuppressExceptionPropertyDescriptor(pd);
                // Each fixed value descriptor is wrapped, so a failing getter yields null.
                arr.Add(smart);
            }

            pdc = new PropertyDescriptorCollection((PropertyDescriptor[])arr.ToArray(typeof(PropertyDescriptor)));
            return pdc;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[0]);
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            // No default property is reported.
            return null;
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            // No default event is reported.
            return null;
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            // Reports the runtime type's full name.
            return this.GetType().FullName;
        }
        #endregion

        #region ITmDataComponentView Members

        #region IEnumerable Members
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumerates a snapshot list of Row wrappers from GetAllRows, so rows added during
            // enumeration are not visited.
            return GetAllRows().GetEnumerator();
        }
        #endregion

        #region ITmDataComponentView Members

        DataView ITmDataTableView.GetView()
        {
            // Hands out the table's live DefaultView. The view includes hidden columns, and
            // HiddenColumnNames lists their names.
            return m_rawDataTable.DefaultView;
        }

        IList ITmDataTableView.HiddenColumnNames
        {
            get
            {
                // Returns the collection's own list, not a copy.
                return m_columns.HiddenColumnNames;
            }
        }
        #endregion

        #endregion

        #region ISerializable members

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Delegates to the virtual InternalGetObjectData, which subclasses can override.
            InternalGetObjectData(info, context);
        }

        protected virtual void InternalGetObjectData(SerializationInfo info, StreamingContext context)
        {

            // DataTable, FixedValueCollection
            info.AddValue("m_rawDataTable", m_rawDataTable);
            // The DataTable and the fixed value collection are stored as objects. The collection
            // stores its owner, which refers back to this component.
            info.AddValue("m_fixedValues", m_fixedValues);

            info.AddValue("m_description", m_description);
            info.AddValue("m_version", m_version);
            info.AddValue("m_structureTypename", m_structureTypename);

            // COLUMN ATTRIBUTES
            for (int j = 0; j < m_rawDataTable.Columns.Count; j++)
            {
                DataColumn col = m_rawDataTable.Columns[j];
                // Attribute sets live in ExtendedProperties and are written separately under
                // "Column_" plus the column index. The deserializing constructor reads them back
                // by the same index.
                AttributeCollection attrColl = (AttributeCollection)col.ExtendedProperties["Attributes"];

                // Col attributes
                AttributeSerializationHelper.SerializeAttributeCollection(info, "Column_" + j + "_", attrColl);
            }
        }
        #endregion

        #region Deprecated Members

        /// <summary>
        /// Policies specified by describeService.
        /// </summary>
        protected PolicyData Policies
        {
            get
            {
                // Created on first access by the virtual CreatePolicies and kept afterwards.
                if (m_Policies == null)
                {
                    m_Policies = CreatePolicies();
                }
                return m_Policies;
            }
        }

        protected virtual PolicyData CreatePolicies()
        {
            // Subclasses can override this to supply their own policy data.
            return new PolicyData(this);
        }

        /// <summary>
        /// Doesn't actually delete rows because the underlying data component is
        /// implemented as a dataRow. When all rows are delete they are removed
        /// from the table and the operation is not undoable. This method exists
        /// so if the implementation changes there is no code breakage.
        /// </summary>
        [Obsolete("Superceeded by Clear() method", true)]
        public void DeleteAllRows()
        {
            // Obsolete as an error. Each row is deleted through Row.Delete, which raises change
            // notifications per row.
            foreach (Row row in GetAllRows())
            {
                row.Delete();
            }
        }

        [Obsolete("Use overload LookupExact( string, object[] )", true)]
        public Object LookupExact(int lookupColumnPosition, object[] conditions)
        {
            // Obsolete as an error; the body only returns a new object.
            return new object();
        }

        [Obsolete("Use overload LookupInterpolate( string, string, object[] )", true)]
        public double LookupInterpolate(int lookupColumnPosition, object[] conditions, string interpolatedColumnPosition)
        {
            // Obsolete as an error; the body only returns 0.
            return 0;
        }

        #endregion
    }
}
