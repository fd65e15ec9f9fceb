/*
 * Turns a data component into designer code. The generated code is a Clear call on the component,
 * then its property assignments, then one AddRow call per row with arguments that rebuild that
 * row. TmDataComponentCodeDomSerializer does this work, and derived serializers add per-type
 * standard row fields by overriding SerializeStandardRowFields; CalibrationDataCodeDomSerializer
 * adds nothing. Reading code back is handed to the serializer registered for TmDataComponent's
 * base type.
 */
using System;
using System.Reflection;
using System.Data;
using System.Collections;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using CodeStatementCollection=System.CodeDom.CodeStatementCollection;
using Agilent.TMDeveloper.ComponentModel.Data;

namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
    public class TmDataComponentCodeDomSerializer : CodeDomSerializer
    {
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            // This class has no reading logic of its own; the manager's serializer for
            // TmDataComponent's base type handles the code object.
            CodeDomSerializer ctr = (CodeDomSerializer)manager.GetSerializer(typeof(TmDataComponent).BaseType, typeof(CodeDomSerializer));
            return ctr.Deserialize(manager, codeObject);
        }
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            TmDataComponent component = value as TmDataComponent;

            // ensure static members are initialized
            PropertyInfo p = value.GetType().GetProperty("Empty", BindingFlags.Public | BindingFlags.Static);
            // Exceptions from the Empty getter are swallowed, so a failing static initializer does
            // not stop serialization.
            if (p != null)
            {
                try
                {
                    p.GetValue(value, null);
                }
                catch
                {
                    // ignore
                }
            }
            CodeExpression target = SerializeToReferenceExpression(manager, component);
            // Without a reference expression there is nothing to call Clear or AddRow on, so no
            // code is produced.
            if (target == null)
            {
                return null;
            }

            // make a statement collection and add a Clear call to it.
            CodeStatementCollection statements = new CodeStatementCollection();
            CodeExpression stmt = new CodeMethodInvokeExpression(target, "Clear");
            statements.Add(stmt);
            // Property assignments come after Clear and before any AddRow call.
            this.SerializeProperties(manager, statements, component, new Attribute[0]);

            // serialize all of the rows and their relations
            if (null != component)
            {
                ArrayList rowArgs;
                CodeExpression[] temp;
                CodeMethodInvokeExpression addRowCall;
                foreach (TmDataComponent.Row row in component.AllRows)
                {
                    rowArgs = new ArrayList();
                    temp = SerializeStandardRowFields(manager, row);
                    // When the subclass returns standard fields they become the first argument,
                    // giving AddRow(standard, parametric); otherwise the call is
                    // AddRow(parametric). A DrivingData row yields AddRow(new object[] {false,
                    // "R1", new string[] {...}, true, false}, new object[] {...}).
                    if (null != temp)
                    {
                        rowArgs.Add(new CodeArrayCreateExpression(typeof(object), SerializeStandardRowFields(manager, row)));
                    }
                    rowArgs.Add(new CodeArrayCreateExpression(typeof(object), SerializeParametricRowFields(manager, row)));
                    addRowCall = new CodeMethodInvokeExpression(target, "AddRow", (CodeExpression[])rowArgs.ToArray(typeof(CodeExpression)));
                    statements.Add(addRowCall);
                }
            }
            return statements;
        }
        protected virtual CodeExpression[] SerializeStandardRowFields(IDesignerSerializationManager manager, TmDataComponent.Row row)
        {
            return null;
        }
        /// <summary>
        /// Emits one expression per cell, in order. Null cells become a null literal, and other
        /// values use the serializer the manager gives for their type. A cell with no serializer,
        /// or with one that returns something other than a CodeExpression, throws and aborts
        /// serialization.
        /// </summary>
        protected virtual CodeExpression[] SerializeParametricRowFields(IDesignerSerializationManager manager, TmDataComponent.Row row)
        {
            object[] dataArray = row.ParametricDataArray;
            CodeExpression[] rowData = new CodeExpression[dataArray.Length];
            for (int i = 0; i < dataArray.Length; i++)
            {
                object d = dataArray[i];
                CodeExpression codeCellTemp = null;
                if (d == null)
                {
                    codeCellTemp = new CodePrimitiveExpression(null);
                }
                else
                {
                    CodeDomSerializer ser = (CodeDomSerializer)manager.GetSerializer(d.GetType(), typeof(CodeDomSerializer));
                    if (null != ser)
                    {
                        codeCellTemp = ser.Serialize(manager, d) as CodeExpression;
                    }
                }
                if (codeCellTemp == null)
                {
                    throw new Exception(string.Format("Unable to obtain serializer for data field of type '{0}'.", d.GetType()));
                }
                rowData[i] = codeCellTemp;
            }
            return rowData;
        }
    }
    public class CalibrationDataCodeDomSerializer : TmDataComponentCodeDomSerializer
    {
    }

}
