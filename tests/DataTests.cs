/*
 * Tests the tabular data components: parametric table lookups, row selection and tags on driving
 * data, driving data handed to a test by the host, and the ways data is saved and restored.
 * LossTable is a two-column table with a Dependent Loss column and a Freq column whose type is
 * chosen at construction. Points builds the shared two-row fixture, with the second row
 * unselected. The serialization facts write data through binary, CodeDom, XML DOM and data
 * contract paths, then check that rows, selection, column attributes and calibration fields come
 * back. Writer, PrimitiveProvider and Evaluate let the CodeDom fact run a designer serializer and
 * read literal values back out of the generated code.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Xml;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Data;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Serialization;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.Host;
using Agilent.TMFramework.ComponentModel;
using Xunit;

namespace Agilent.TMDeveloper.ComponentModel.Tests
{
    [Serializable]
    public class LossTable : TmDataComponent
    {
        /// <summary>
        /// The default uses a double Freq column. The typed constructor lets a test use int keys to
        /// show that interpolation works on integral columns too.
        /// </summary>
        public LossTable() : this(typeof(double)) { }

        public LossTable(Type freqType)
        {
            Columns.Add("Freq", freqType);
            Columns.Add("Loss", typeof(double), new Attribute[] { ParametricAttribute.Dependent });
        }

        /// <summary>
        /// Values are given in column order, Freq first and then Loss.
        /// </summary>
        public void Add(double freq, double loss) { InternalAddRow(new object[] { freq, loss }); }

        /// <summary>
        /// Overrides the row factory so that rows are created as this table's own Row type.
        /// </summary>
        protected override TmDataComponent.Row InstantiateRow(object rawRow) { return new Row(rawRow, this); }

        public class Row : TmDataComponent.Row
        {
            public Row(object rawRow, TmDataComponent owner) : base(rawRow, owner) { }
        }
    }

    public class DataTests
    {
        /// <summary>
        /// Shared fixture: p1 at 1e9 is selected, and p2 at 2e9 is deselected through the row that
        /// AddRow returns. Selected-only views therefore see one row, while AllRows sees two.
        /// </summary>
        private static DrivingData Points()
        {
            DrivingData data = new DrivingData();
            data.Columns.Add("Freq", typeof(double));
            data.AddRow("p1", new object[] { 1e9 });
            data.AddRow("p2", new object[] { 2e9 }).Selected = false;
            return data;
        }

        [Fact]
        public void TablesLookUpExactAndInterpolatedValues()
        {
            using (new StandInHost())
            {
                LossTable table = new LossTable();
                table.Add(1e9, 0.5);
                table.Add(2e9, 0.7);
                Assert.Equal(0.5, table.LookupExact("Loss", new object[] { 1e9 }));
                // Halfway between 1e9 and 2e9, the loss lies halfway between 0.5 and 0.7, giving
                // 0.6, compared to 9 decimal places.
                Assert.Equal(0.6, table.LookupInterpolate("Loss", new object[] { 1.5e9 }, "Freq"), 9);
                // There is no row at 3e9, so the exact lookup throws ResultNotFoundException.
                Assert.Throws<ResultNotFoundException>(() => table.LookupExact("Loss", new object[] { 3e9 }));

                LossTable channels = new LossTable(typeof(int));
                channels.Add(10, 0.5);
                channels.Add(20, 0.7);
                // With int keys 10 and 20, the int 15 interpolates to the same 0.6.
                Assert.Equal(0.6, channels.LookupInterpolate("Loss", new object[] { 15 }, "Freq"), 9);
            }
        }

        [Fact]
        public void DrivingDataEnumeratesSelectedRowsAndMatchesTags()
        {
            using (new StandInHost())
            {
                DrivingData data = Points();
                // Enumerating the data itself yields only the selected p1, while AllRows also
                // includes p2.
                Assert.Equal(1, data.SelectedRowCount);
                Assert.Equal(new[] { "p1" }, data.Cast<DrivingData.Row>().Select(r => r.Name));
                DrivingData.Row row = (DrivingData.Row)data.AllRows.Cast<object>().First();
                // MatchesTag is true only for a value that appears in the row's tag array.
                row.Tags = new[] { "rf", "fast" };
                Assert.True(row.MatchesTag("rf"));
                Assert.False(row.MatchesTag("dc"));
            }
        }

        [Fact]
        public void TestTakesTheDrivingDataItLeavesNullFromTheHost()
        {
            using (StandInHost host = new StandInHost())
            {
                // Stored under Points, the name that the test's Resource field asks for.
                host.Data.SetData(null, "Points", Points());
                StoredPointsTest test = new StoredPointsTest();
                new TmContainer(host.ServiceManager).Add(test, "T");
                // Once the test is sited, its execution nodes come from the host's driving data.
                // With both flags true, the nodes include the unselected p2.
                Assert.Equal(new[] { "p1", "p2" }, ((ITestRuntime)test).GetExecutionNodes(true, true).Select(n => n.Name));
                // RemoveData reports success, after which a lookup by the same name and type
                // throws.
                Assert.True(host.Data.RemoveData(null, "Points", typeof(DrivingData)));
                Assert.Throws<DataComponentNotFoundException>(() => host.Data.GetData(null, "Points", typeof(DrivingData)));
            }
        }

        [Fact]
        public void CalibrationDataKeepsItsFieldsThroughBinarySerialization()
        {
            using (new StandInHost())
            {
                CalibrationData data = new CalibrationData { Agency = "Lab", Expiration = new DateTime(2030, 1, 1) };
                data.Columns.Add("Freq", typeof(double));
                data.AddRow(new object[] { 1e9 });
                CalibrationData copy = CoreTests.RoundTrip(data);
                Assert.Equal("Lab", copy.Agency);
                Assert.Equal(new DateTime(2030, 1, 1), copy.Expiration);
                Assert.Equal(1e9, copy[0]["Freq"]);
                // Freq was added without attributes, yet the copy's Freq column carries
                // Independent.
                Assert.Contains(ParametricAttribute.Independent, copy.Columns["Freq"].Attributes.Cast<Attribute>());
            }
        }

        /// <summary>
        /// Registers a variable reference named data as the expression for the object before
        /// calling Serialize, which returns the generated statements.
        /// </summary>
        private class Writer : DrivingDataCodeDomSerializer
        {
            public object Write(IDesignerSerializationManager manager, object data)
            {
                SetExpression(manager, data, new CodeVariableReferenceExpression("data"));
                return Serialize(manager, data);
            }
        }

        /// <summary>What a designer host provides: primitives written as literals.</summary>
        private class PrimitiveProvider : IDesignerSerializationProvider
        {
            /// <summary>
            /// Serves a serializer only when a CodeDomSerializer is requested for a primitive type
            /// or a string, and returns null for every other request.
            /// </summary>
            public object GetSerializer(IDesignerSerializationManager manager, object currentSerializer, Type objectType, Type serializerType)
            {
                return serializerType == typeof(CodeDomSerializer) && objectType != null && (objectType.IsPrimitive || objectType == typeof(string)) ? new Primitive() : null;
            }

            private class Primitive : CodeDomSerializer
            {
                public override object Serialize(IDesignerSerializationManager manager, object value) { return new CodePrimitiveExpression(value); }
            }
        }

        /// <summary>
        /// Rebuilds values from the literal code. A primitive yields its Value, and an array
        /// creation is evaluated element by element. A string-typed array comes back as string[],
        /// for example new string[] { "p1" } becomes string[] { "p1" }. Any other expression fails
        /// the cast.
        /// </summary>
        private static object Evaluate(CodeExpression expression)
        {
            CodeArrayCreateExpression array = expression as CodeArrayCreateExpression;
            if (array == null) return ((CodePrimitiveExpression)expression).Value;
            object[] values = array.Initializers.Cast<CodeExpression>().Select(Evaluate).ToArray();
            return array.CreateType.BaseType == typeof(string).FullName ? (object)values.Cast<string>().ToArray() : values;
        }

        [Fact]
        public void DesignerCodeRebuildsTheRows()
        {
            using (new StandInHost())
            {
                DrivingData data = Points();
                DesignerSerializationManager session = new DesignerSerializationManager();
                ((IDesignerSerializationManager)session).AddSerializationProvider(new PrimitiveProvider());
                // The writer runs inside an open serialization session, which is disposed when the
                // block ends.
                using (session.CreateSession())
                {
                    CodeStatementCollection code = (CodeStatementCollection)new Writer().Write(session, data);
                    CodeMethodInvokeExpression[] calls = code.OfType<CodeExpressionStatement>().Select(s => s.Expression).OfType<CodeMethodInvokeExpression>().ToArray();
                    // The first call emitted is Clear, ahead of the AddRow calls.
                    Assert.Equal("Clear", calls[0].Method.MethodName);

                    DrivingData rebuilt = new DrivingData();
                    rebuilt.Columns.Add("Freq", typeof(double));
                    foreach (CodeMethodInvokeExpression call in calls.Where(c => c.Method.MethodName == "AddRow"))
                    {
                        // A string[] returned by Evaluate still casts to object[] through array
                        // covariance.
                        rebuilt.AddRow((object[])Evaluate(call.Parameters[0]), (object[])Evaluate(call.Parameters[1]));
                    }
                    Assert.Equal(new[] { "p1", "p2" }, rebuilt.AllRows.Cast<DrivingData.Row>().Select(r => r.Name));
                    // Selection survives the replay: only one rebuilt row is selected.
                    Assert.Equal(1, rebuilt.SelectedRowCount);
                    Assert.Equal(2e9, rebuilt.AllRows.Cast<DrivingData.Row>().Last()["Freq"]);
                }
            }
        }

        [Fact]
        public void XmlKeepsEveryRowIncludingUnselectedOnes()
        {
            using (new StandInHost())
            {
                DrivingData data = Points();
                SimpleManager manager = new SimpleManager();
                // The XML serializer is obtained from the manager by data type.
                XmlDomSerializer serializer = (XmlDomSerializer)manager.GetSerializer(typeof(DrivingData), typeof(XmlDomSerializer));
                XmlNode custom = (XmlNode)serializer.Serialize(manager, data);
                // Deserialize is given a whole document here, so the returned node is appended as
                // that document's root first.
                XmlDocument document = custom.OwnerDocument;
                document.AppendChild(custom);

                DrivingData loaded = new DrivingData();
                loaded.Columns.Add("Freq", typeof(double));
                // Deserialize fills the object on top of the context stack, so the target is
                // pushed first with its Freq column already declared.
                manager.Context.Push(loaded);
                serializer.Deserialize(manager, document);
                Assert.Equal(new[] { "p1", "p2" }, loaded.AllRows.Cast<DrivingData.Row>().Select(r => r.Name));
                Assert.Equal(2e9, loaded.AllRows.Cast<DrivingData.Row>().Last()["Freq"]);
                // The unselected state of p2 is kept in the XML along with its values.
                Assert.False(loaded.AllRows.Cast<DrivingData.Row>().Last().Selected);

                CalibrationData calibration = new CalibrationData { Agency = "Lab" };
                XmlNode calNode = (XmlNode)((XmlDomSerializer)manager.GetSerializer(typeof(CalibrationData), typeof(XmlDomSerializer))).Serialize(manager, calibration);
                // Unlike the driving data, the calibration node is passed wrapped in a File
                // element instead of a document.
                XmlElement wrapper = calNode.OwnerDocument.CreateElement("File");
                wrapper.AppendChild(calNode);
                CalibrationData calLoaded = new CalibrationData();
                manager.Context.Push(calLoaded);
                ((XmlDomSerializer)manager.GetSerializer(typeof(CalibrationData), typeof(XmlDomSerializer))).Deserialize(manager, wrapper);
                Assert.Equal("Lab", calLoaded.Agency);
            }
        }

        [Fact]
        public void CalibrationRequestsMatchWithinTheirTimeWindow()
        {
            // Both the first and second arguments are semicolon-separated lists. The match accepts
            // the two parts of the first in reverse order, and finds Cal1 within Cal1;Cal2.
            CalibrationDataRequest request = new CalibrationDataRequest("E4440A;US123", "Cal1", typeof(CalibrationData));
            string typeName = typeof(CalibrationData).FullName;
            // A validity window that started a day ago and runs a year ahead matches. One that
            // ended a day ago does not.
            Assert.True(request.IsAMatch("US123;E4440A", "Cal1;Cal2", typeName, DateTime.Now.AddDays(-1), DateTime.Now.AddYears(1)));
            Assert.False(request.IsAMatch("US123;E4440A", "Cal1;Cal2", typeName, DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1)));
            // A clone is found in a hash set that holds the original, so equality and hashing
            // follow the request's values.
            Assert.Contains(request.Clone(), new HashSet<CalibrationDataRequest> { request });
        }

        [Fact]
        public void DataContractsRoundTrip()
        {
            ReadOnlyCollection<string> items = new ReadOnlyCollection<string>(new List<string> { "a", "b" });
            // Both the Serialize and SerializeXml forms read back into an equal read-only
            // collection.
            Assert.Equal(items, DataContractSerializationHelper.Deserialize<ReadOnlyCollection<string>>(DataContractSerializationHelper.Serialize(items)));
            Assert.Equal(items, DataContractSerializationHelper.Deserialize<ReadOnlyCollection<string>>(DataContractSerializationHelper.SerializeXml(items)));
            using (new StandInHost())
            {
                // A PathLossData is saved so the coercions have a derived type to turn into the
                // base CalibrationData.
                CalibrationData data = new PathLossData();
                data.Columns.Add("Freq", typeof(double));
                data.Columns.Add("Loss", typeof(double), new Attribute[] { ParametricAttribute.Dependent, new System.ComponentModel.DescriptionAttribute("Path loss") });
                data.AddRow(new object[] { 1e9, 0.5 });
                data.AddRow(new object[] { 2e9, 0.75 });
                data.Agency = "Cal lab";
                data.ProcedureName = "   ";
                data.Expiration = new DateTime(2030, 1, 2);
                // The XML is rewritten before reading so that it deserializes as CalibrationData,
                // not PathLossData, as the type check below asserts.
                CalibrationData coerced = (CalibrationData)DataContractSerializationHelper.Deserialize(typeof(CalibrationData),
                    DataContractSerializationHelper.CoerceCalibrationDataToBaseType(DataContractSerializationHelper.SerializeXml(data)));
                Assert.Equal(typeof(CalibrationData), coerced.GetType());
                // Four copies are made by different routes: coerced XML, direct coercion, and the
                // plain Serialize and SerializeXml round trips. The spaces-only name is checked on
                // the last two.
                CalibrationData[] copies = { coerced,
                    (CalibrationData)DataContractSerializationHelper.CoerceCalibrationData(data),
                    DataContractSerializationHelper.Deserialize<CalibrationData>(DataContractSerializationHelper.Serialize(data)),
                    DataContractSerializationHelper.Deserialize<CalibrationData>(DataContractSerializationHelper.SerializeXml(data)) };
                // A value of spaces only reads back as itself (the coercions parse their text without it).
                Assert.Equal(new[] { "   ", "   " }, copies.Skip(2).Select(c => c.ProcedureName));
                // Every copy keeps the rows in order, the calibration fields, and both attributes
                // on Loss. DescriptionAttribute instances compare equal by their text.
                foreach (CalibrationData copy in copies)
                {
                    Assert.Equal(new object[] { 1e9, 0.5, 2e9, 0.75 }, new[] { copy[0]["Freq"], copy[0]["Loss"], copy[1]["Freq"], copy[1]["Loss"] });
                    Assert.Equal(new object[] { "Cal lab", new DateTime(2030, 1, 2) }, new object[] { copy.Agency, copy.Expiration });
                    Assert.Contains(ParametricAttribute.Dependent, copy.Columns["Loss"].Attributes.Cast<Attribute>());
                    Assert.Contains(new System.ComponentModel.DescriptionAttribute("Path loss"), copy.Columns["Loss"].Attributes.Cast<Attribute>());
                }
                // Driving data round trips too, with both rows including the unselected one.
                DrivingData points = DataContractSerializationHelper.Deserialize<DrivingData>(DataContractSerializationHelper.Serialize(Points()));
                Assert.Equal(new object[] { 1e9, 2e9 }, points.AllRows.Cast<DrivingData.Row>().Select(r => r["Freq"]));
                // A request built with a plain object as its first argument still round trips its
                // label.
                CalibrationDataRequest request = new CalibrationDataRequest(new object(), "Path loss", typeof(CalibrationData));
                Assert.Equal("Path loss", DataContractSerializationHelper.Deserialize<CalibrationDataRequest>(DataContractSerializationHelper.SerializeXml(request)).Label);
            }
        }
    }
}
namespace Agilent.TMDeveloper.ComponentModel.Tests
{
    /// <summary>
    /// Calibration subtype with the serialization constructor that binary deserialization uses. It
    /// passes straight through to the base constructor.
    /// </summary>
    [Serializable]
    public class PathLossData : CalibrationData
    {
        public PathLossData() { }

        protected PathLossData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// A test whose only member is a driving-data resource named Points, which the host supplies
    /// from its data once the test is sited.
    /// </summary>
    public class StoredPointsTest : Test
    {
        [Resource(ResourceKind.DrivingData, "Points")]
        private DrivingData m_points;
    }
}
