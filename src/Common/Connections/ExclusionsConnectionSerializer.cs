/*
 * Writes an ExclusivePaths group as an ExclusiveConnectionPaths element with a Description
 * attribute and one ConnectionPath child per name, and reads that shape back. Deduced is not
 * written, and reading goes through the parameterless constructor, so restored groups count as
 * non-deduced.
 */
using System.ComponentModel.Design.Serialization;
using System.Xml;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    class ExclusionsConnectionSerializer : ConnectionSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            ExclusivePaths paths = value as ExclusivePaths;
            XmlNode node = CreateElement(manager, "ExclusiveConnectionPaths");
            // A value that is not an ExclusivePaths still yields the bare element, with no
            // attributes and no children.
            if (paths == null)
                return node;

            AddAttribute(manager, node, "Description", paths.Description, string.Empty);
            foreach (string pathName in paths.ExcludedPaths)
            {
                XmlNode pathNode = CreateElement(manager, "ConnectionPath");
                AddAttribute(manager, pathNode, "Name", pathName, string.Empty);
                node.AppendChild(pathNode);
            }

            return node;
        }

        public override object Deserialize(IDesignerSerializationManager manager, object xml)
        {
            XmlNode node = xml as XmlNode;
            var exclusivePaths = (ExclusivePaths)manager.CreateInstance(typeof(ExclusivePaths), new object[0], string.Empty, true);
            if (node == null)
                return exclusivePaths;

            exclusivePaths.Description = node.Attributes["Description"] != null ?
                node.Attributes["Description"].Value : string.Empty;

            foreach (XmlNode pathNode in FindNodes(node, "ConnectionPath"))
            {
                // Spaces are removed from each name, so "Path A" is read back as "PathA"; a
                // ConnectionPath with no Name attribute causes a NullReferenceException.
                exclusivePaths.ExcludedPaths.Add(pathNode.Attributes["Name"].Value.Replace(" ", ""));
            }

            return exclusivePaths;
        }
    }
}
