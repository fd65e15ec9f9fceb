using System;
using System.Collections;
using System.Collections.Generic;								// for Generics and LINQ
using System.ComponentModel;									// for TypeConnverter attribute
using System.ComponentModel.Design.Serialization;				// for IDesignerSerializationManager
using System.Xml;												// for XmlNode
using Agilent.TMDeveloper.ComponentModel.Properties;			// for localized resources


namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// Serializes Paths to and from connection files.
	/// </summary>
	public class PathConnectionSerializer : ConnectionSerializer
	{
		/// <summary>
		/// This holds the node being built by Serialize, and GetNode returns it, so one instance
		/// serializes one path at a time.
		/// </summary>
		XmlNode m_pathNode;

		/// <summary>
		/// Serialize the path attributes.
		/// </summary>
		public virtual void SerializeAttributes(IDesignerSerializationManager manager, object value)
		{
			foreach (PropertyDescriptor pd in GetProperties(value))
			{
				// PathEnd properties go under PathEnds, the prompts and ConnectionPoints go out as
				// child nodes, and PartText is skipped. Any name that contains "Asset" anywhere,
				// matched case-sensitively, is also skipped.
				if (!pd.PropertyType.Equals(typeof(PathEnd)) &&
					!pd.Name.Equals("Prompt") &&
					!pd.Name.Equals("DisconnectPrompt") &&
					!pd.Name.Equals("ConnectionPoints") &&
					!pd.Name.Equals("PartText") &&
					pd.SerializationVisibility != DesignerSerializationVisibility.Hidden &&
					pd.Name.IndexOf("Asset") < 0)
				{
					AddAttribute(manager, pd.Name, value, pd, false);
				}
			}
		}


		/// <summary>
		/// Serialize the path pathEnds.
		/// </summary>
		public virtual void SerializePathEnds(IDesignerSerializationManager manager, object value)
		{
			// Create the pathEnds fixture
			XmlNode pathEndsNode = CreateElement(manager, "PathEnds");
			// The PathEnds element is attached only if at least one end is written, so a path with
			// no ends gets no empty element.
			bool isUsed = false;

			// Add pathEnds from prop grid list, no filtering
			foreach (PropertyDescriptor pd in GetProperties(value))
			{
				if (pd.SerializationVisibility != DesignerSerializationVisibility.Hidden &&
					pd.PropertyType.Equals(typeof(PathEnd)) && CheckToSerialize(manager, value, pd, true))
				{
					isUsed = true;

					XmlNode node = (XmlNode)SerializeObject(manager, pd.GetValue(value));
					// The property name becomes the Name attribute, which DeSerializePathEnds uses
					// to find the end again.
					AddAttribute(manager, node, "Name", pd.Name, null);
					pathEndsNode.AppendChild(node);
				}
			}

			if (isUsed)
			{
				// GetNode returns m_pathNode, so this must run only after Serialize has created
				// that node.
				GetNode().AppendChild(pathEndsNode);
			}
		}


		/// <summary>
		/// Deserialize the path attributes.
		/// </summary>
		public virtual void DeSerializeAttributes(IDesignerSerializationManager manager, XmlNode xml, Path path)
		{
			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(path))
			{
				// PathEnd properties and names containing "Asset" are skipped, as in
				// SerializeAttributes.
				if (pd.SerializationVisibility != DesignerSerializationVisibility.Hidden &&
					!pd.PropertyType.Equals(typeof(PathEnd)) && pd.Name.IndexOf("Asset") < 0)
				{
					SetAttributeValue(manager, path, pd, pd.Name, xml, false);
				}
			}
		}


		/// <summary>
		/// Deserialize the path pathEnds.
		/// </summary>
		public virtual void DeSerializePathEnds(IDesignerSerializationManager manager, XmlNode xml, Path path)
		{
			ArrayList alPropertyNames = new ArrayList();

			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(path))
			{
				if (pd.SerializationVisibility != DesignerSerializationVisibility.Hidden &&
					pd.PropertyType.Equals(typeof(PathEnd)))
				{
					// An end missing from the file leaves that property's current value.
					if (FindNamedNode(xml["PathEnds"], "End", pd.Name) != null)
					{
						pd.SetValue(path, DeserializeObject(manager, typeof(PathEnd), FindNamedNode(xml["PathEnds"], "End", pd.Name)));
					}
					alPropertyNames.Add(pd.Name);
				}
			}
		}


		/// <summary>
		/// Provides deserialization to convert a connection XML string representation to a corresponding connection object instance.
		/// </summary>
		/// <param name="manager">Serialization manager.</param>
		/// <param name="xml">Attribute value string.</param>
		/// <returns></returns>
		public override object Deserialize(IDesignerSerializationManager manager, object xml)
		{
			Path path;
			XmlNode pathNode = xml as XmlNode;

			// The caller supplies the Path object through the manager's context. This method fills
			// that object in and does not create one.
			path = (Path)manager.Context[typeof(Path)];
			if (path == null)
			{
				// Error only
				manager.ReportError(Resources.MissingPathinContext);
				// The error is reported to the manager and also thrown, so deserialization stops
				// here.
				throw new Exception(Resources.MissingPathinContext);
			}
			if (pathNode.Attributes["Name"] == null)
			{
				manager.ReportError(Resources.MissingNameinPath);
				throw new Exception(Resources.MissingNameinPath);
			}
			// Spaces are removed, so "Main Path" becomes "MainPath".
			path.Name = pathNode.Attributes["Name"].Value.Replace(" ", "");

			// The Text property is from the PromptFragmentText converter and needs to be made visible for serialization
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(path);
			// Both the Text and the PartText attributes are read into PromptFragmentText, with
			// PartText read second.
			SetAttributeValue(manager, path, pdc["PromptFragmentText"], "Text", pathNode, true);
			SetAttributeValue(manager, path, pdc["PromptFragmentText"], "PartText", pathNode, true);

			// Any failure below is reported with the path name, which is already set, and then
			// rethrown unchanged.
			try
			{
				// Deserialize the path attributes
				DeSerializeAttributes(manager, pathNode, path);

				// Deserialize the path prompts
				if (FindNodes(pathNode, "Prompt").Length != 0)
				{
					path.Prompt = (Prompt)DeserializeObject(manager, typeof(Prompt), FindNodes(pathNode, "Prompt"));
				}

				// Deserialize the path disconnect prompts
				if (FindNodes(pathNode, "DisconnectPrompt").Length != 0)
				{
					path.DisconnectPrompt = (DisconnectPrompt)DeserializeObject(manager, typeof(DisconnectPrompt), FindNodes(pathNode, "DisconnectPrompt"));
				}

				// Deserialize the path pathEnd connections
				DeSerializePathEnds(manager, pathNode, path);

				XmlNode[] pathElementNodes = FindNodes(pathNode, "PathElements");
				// No PathElements node means the older file layout. A single element is then built
				// from the path's Asset attribute and its ConnectionPoint nodes.
				if (pathElementNodes.Length == 0)
				{
					// This is the version 1.0 and 1.1 connection file format
					// Fill in the single path element
					string[] assetNames = new string[0];
					if (pathNode.Attributes["Asset"] != null)
					{
						// This splits on commas without trimming, so "A, B" gives "A" and " B".
						assetNames = pathNode.Attributes["Asset"].Value.Split(',');
					}
					XmlNode[] connectionPointNodes = FindNodes(pathNode, "ConnectionPoint");
					ConnectionPointCollection connectionPoints = new ConnectionPointCollection();
					foreach (XmlNode connectionPointNode in connectionPointNodes)
					{
						connectionPoints.Add((ConnectionPoint)DeserializeObject(manager, typeof(ConnectionPoint), connectionPointNode));
					}
					// One element is added, and then element 0 is filled with the asset names and
					// connection points.
					path.PathElements.Add();
					path.PathElements[0].SetPathElement(assetNames, connectionPoints);
				}
				else
				{
					// This is a newer format connection file
					foreach (XmlNode pathElementNode in pathElementNodes)
					{
						DeserializeObject(manager, typeof(PathElementCollection), pathElementNode);
					}
				}
			}
			catch (Exception)
			{
				manager.ReportError(string.Format(Resources.Culture, Resources.PathDeserializationError, path.Name));
				throw;
			}

			return path;
		}


		/// <summary>
		/// Provides serialization to serialize a connection object to an equivalent subset XML representation.
		/// </summary>
		/// <param name="manager">Serialization manager.</param>
		/// <param name="value">Data to serialize.</param>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			Path path = value as Path;

			// Serialize the path as new element
			m_pathNode = CreateElement(manager, "ConnectionPath");

			// Serialize the path name as an attribute
			AddAttribute(manager, m_pathNode, "Name", path.Name, null);

			// Serialize attributes, PathEnds, Prompt and disconnect prompt, connection points and path parts
			NodeUsed = false;

			// Serialize the path attributes
			SerializeAttributes(manager, path);

			// Serialize the path pathEnds
			SerializePathEnds(manager, path);

			// Children are appended in this order: attributes, ends, Text, Prompt,
			// DisconnectPrompt, path elements. NodeUsed was reset above, so only what this call
			// writes decides whether a node is returned.
			PropertyDescriptorCollection pdc = GetProperties(path);
			// The Text attribute comes from PromptFragmentText, and Deserialize reads it back from
			// "Text".
			AddAttribute(manager, "Text", path, pdc["PromptFragmentText"], false);

			// Serialize the path prompt
			if (pdc["Prompt"].ShouldSerializeValue(path))
			{
				// Create path prompt
				XmlNode[] promptNodes = (XmlNode[])SerializeObject(manager, path.Prompt);
				// A prompt serializes to an array of nodes, and each node is appended directly
				// under the path node.
				foreach (XmlNode node in promptNodes)
				{
					GetNode().AppendChild(node);
				}
			}

			// Serialize the path disconnect prompt
			if (pdc["DisconnectPrompt"].ShouldSerializeValue(path))
			{
				// Create path prompt
				XmlNode[] promptNodes = (XmlNode[])SerializeObject(manager, path.DisconnectPrompt);
				foreach (XmlNode node in promptNodes)
				{
					GetNode().AppendChild(node);
				}
			}

			// Serialize the path PathElements
			if (!IsImported(manager, path))
			{
				// Imported paths are written without their path elements.
				foreach (PathElementCollection pathElement in path.PathElements)
				{
					XmlNode node = (XmlNode)SerializeObject(manager, pathElement);
					GetNode().AppendChild(node);
				}
			}

			// Add the path info as a node the collection
			if (NodeUsed)
			{
				// If nothing was marked as used, the result is null instead of a node.
				return m_pathNode;
			}
			else
			{
				return null;
			}
		}


		/// <summary>
		/// Gets the new XML element, if any has been created.
		/// </summary>
		/// <returns></returns>
		protected override XmlNode GetNode()
		{
			// The base result is discarded, so all children go onto this path's node.
			base.GetNode();
			return m_pathNode;
		}
	}
}
