using System;
using System.ComponentModel.Design.Serialization;			// for IDesignerSerializationManager
using System.Xml;											// for XmlNode


namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	class PathEndConnectionSerializer : ConnectionSerializer
	{
		/// <summary>
		/// Provides deserialization to convert a connection XML string representation to a corresponding connection object instance.
		/// </summary>
		/// <param name="manager">Serialization manager.</param>
		/// <param name="xml">Attribute value string.</param>
		/// <returns></returns>
		public override object Deserialize(IDesignerSerializationManager manager, object xml)
		{
			// Default the instance
			if(xml == null)
			{
				// With no XML, the result is an empty end, whose IsEmpty is true.
				return new PathEnd();
			}

			XmlNode node = xml as XmlNode;
			// A missing Asset or Port attribute reads as an empty string, so an end with neither
			// attribute comes back as IsEmpty.
			string assetName = (node.Attributes["Asset"] != null) ? node.Attributes["Asset"].Value : String.Empty;
			string portName = (node.Attributes["Port"] != null) ? node.Attributes["Port"].Value : String.Empty;

			return new PathEnd(assetName, portName);
		}


		/// <summary>
		/// Provides serialization to serialize a connection object to an equivalent subset XML representation.
		/// </summary>
		/// <param name="manager">Serialization manager.</param>
		/// <param name="value">Data to serialize.</param>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			PathEnd pathEnd = value as PathEnd;
			// The element name "End" is what DeSerializePathEnds looks for. SerializePathEnds adds
			// the Name attribute afterwards.
			XmlNode end = CreateElement(manager, "End");

			AddAttribute(manager, end, "Asset", pathEnd.AssetName, null);
			AddAttribute(manager, end, "Port", pathEnd.PortName, null);
			return end;
		}
	}
}
