/*
 * Writes a data component to an XML element named Custom: first its properties, then one Row child
 * per row. Reads such an element back into a component that is already on the serialization
 * context. CalibrationDataXmlDomSerializer uses the base logic unchanged.
 */
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Xml;
using Agilent.TMDeveloper.ComponentModel.Data;

namespace Agilent.TMDeveloper.ComponentModel.Serialization
{
    public class TmDataComponentXmlDomSerializer : XmlDomSerializer
    {

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            TmDataComponent data = (TmDataComponent)value;

            XmlFormatContext formatContext = new XmlFormatContext();
            formatContext.SuppressAllNamespaces = true;
            formatContext.UsePropertyNamesForElements = true;

            // The pop sits in finally so the manager's context stack stays balanced even when
            // writing throws.
            manager.Context.Push(formatContext);
            try
            {
                XmlNode root = CreateElement(manager, "Custom", BasePrefix, BaseNamespaceUri);
                WriteProperties(manager, TypeDescriptor.GetProperties(data), data, root, null);

                foreach (TmDataComponent.Row row in data.AllRows)
                {
                    XmlNode xmlRow = CreateElement(manager, "Row");
                    WriteProperties(manager, TypeDescriptor.GetProperties(row), row, xmlRow, null);
                    root.AppendChild(xmlRow);
                }
                return root;
            }
            finally
            {
                manager.Context.Pop();
            }
        }

        public override object Deserialize(IDesignerSerializationManager manager, object xml)
        {
            // Fills an existing component from the context instead of creating one, and always
            // returns null. With no component or no Custom element it does nothing.
            TmDataComponent data = (TmDataComponent)manager.Context[typeof(TmDataComponent)];
            if (null == data)
            {
                return null;
            }
            XmlNode root = ((XmlNode)xml)["Custom", BaseNamespaceUri];
            if (null == root)
            {
                return null;
            }
            foreach (XmlNode item in root)
            {
                // Non-Row children are read as component properties. Each Row element appends a
                // new row and reads its children onto it, so rows come back in document order.
                if (item.Name != "Row")
                {
                    ReadProperty(manager, item, data, null);
                }
                else
                {
                    TmDataComponent.Row row = data.AddRow();
                    foreach (XmlNode itemProp in item)
                    {
                        ReadProperty(manager, itemProp, row, null);
                    }
                }
            }
            return null;
        }
    }
    public class CalibrationDataXmlDomSerializer : TmDataComponentXmlDomSerializer
    {
    }
}
