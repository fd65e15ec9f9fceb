using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Properties;
using System.Collections.Specialized;
using System.Drawing.Design;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{

    /// <summary>
    /// Collection of path elements.  
    /// This collection takes care of ordering the
    /// element in the way it was added.
    /// </summary>
    [DesignerSerializer(typeof(PathElementCollectionConnectionSerializer), typeof(ConnectionSerializer))]
    public class PathElementCollection : IList<PathElement>, ICloneable, IFilterableConnectionElement
    {
        #region Inner Class - PathElementCollectionConnectionSerializer

        internal class PathElementCollectionConnectionSerializer : ConnectionSerializer
        {
            public override object Deserialize(IDesignerSerializationManager manager, object xml)
            {
                if (xml == null)
                    return null;
                XmlNode root = xml as XmlNode;
                PathElementCollection pathElemColl = (manager.Context[typeof(Path)] as Path).PathElements.Add();
                //Tuple list for each asset and its linked ports.
                ArrayList assets = new ArrayList();
                PropertyDescriptorCollection pdColl = TypeDescriptor.GetProperties(pathElemColl);
                if (root.Attributes["Filter"] != null)
                    SetAttributeValue(manager, pathElemColl, pdColl["Filter"], "Filter", root, true);
                // For each Asset .
                foreach (XmlNode assetNode in FindNodes(root, "Asset"))
                {

                    string assetName = string.Empty;
                    if (assetNode.Attributes["Name"] != null)
                        assetName = assetNode.Attributes["Name"].Value;
                    //Access the inner pathelement
                    InterPathElem assetElem = InterPathElem.GetFromList(assets, assetName, false);

                    foreach (XmlAttribute settingAttr in assetNode.Attributes)
                    {
                        if (Array.IndexOf(new string[] { "Name", "Ports" }, settingAttr.Name) < 0)
                            assetElem.settings.Add(settingAttr.Name, settingAttr.Value);
                    }
                }

                XmlNode[] nodes = FindNodes(root, "ConnectionPoint");
                ConnectionPointCollection points = new ConnectionPointCollection();
                foreach (XmlNode xNode in nodes)
                {
                    points.Add((ConnectionPoint)DeserializeObject(manager, typeof(ConnectionPoint), xNode));
                }
                pathElemColl.SetPathElement(assets, points);
                return pathElemColl;
            }

            public override object Serialize(IDesignerSerializationManager manager, object value)
            {
                PathElementCollection pel = value as PathElementCollection;
                XmlNode root = CreateElement(manager, "PathElements");
                AddAttribute(manager, root, "Filter", pel.Filter, string.Empty);
                foreach (ConnectionPoint point in pel.ConnectionPoints)
                {
                    root.AppendChild((XmlNode)SerializeObject(manager, point));
                }
                foreach (PathElement pathEle in pel)
                {
                    if (!pathEle.IsEnd)
                    {
                        XmlNode assetNode = CreateElement(manager, "Asset");
                        AddAttribute(manager, assetNode, "Name", pathEle.AssetName, null);
                        bool settingFound = false;
                        foreach (System.Collections.Generic.KeyValuePair<string, string> setting in pathEle.Settings)
                        {
                            settingFound = true;
                            AddAttribute(manager, assetNode, setting.Key, setting.Value, null);
                        }
                        if (settingFound)
                            root.AppendChild(assetNode);
                    }
                }
                return root;
            }
        }
        #endregion


        /// <summary>
        /// Inner list class to hold port name and linked port tuple list
        /// </summary>
        private class InterPathElem
        {
            public readonly ArrayList portNames = new ArrayList();
            readonly Hashtable linkedPorts = new Hashtable();
            readonly bool isEnd;
            readonly string assetName = string.Empty;
            public StringDictionary settings = new StringDictionary();

            private InterPathElem(string assetNm, bool isEd)
            {
                assetName = assetNm;
                isEnd = isEd;
            }

            public string AssetName
            {
                get { return assetName; }
            }

            public bool IsEnd
            {
                get { return isEnd; }
            }
            /// <summary>
            /// Get linked ports defined.
            /// </summary>
            /// <value>New linked ports</value>
            public PathElement.LinkedPort[] LinkedPorts
            {
                get
                {
                    PathElement.LinkedPort[] ports = new PathElement.LinkedPort[portNames.Count];
                    int i = 0;
                    foreach (string portName in portNames)
                    {
                        if (!linkedPorts.Contains(portName))
                            linkedPorts.Add(portName, new PathElement.LinkedPort(null));
                        ports[i] = linkedPorts[portName] as PathElement.LinkedPort;
                        i++;
                    }
                    return ports;
                }
            }
            /// <summary>
            /// Gets from list.
            /// </summary>
            /// <param name="list">The list.</param>
            /// <param name="assetName">Name of the asset.</param>
            /// <param name="isEnd">if set to <c>true</c> [is end].</param>
            /// <returns></returns>
            public static InterPathElem GetFromList(ArrayList list, string assetName, bool isEnd)
            {
                foreach (InterPathElem elem in list)
                {
                    if (elem.assetName == assetName)
                        return elem;
                }
                InterPathElem result = new InterPathElem(assetName, isEnd);
                list.Add(result);
                return result;
            }

            /// <summary>
            /// Adds in linked port.
            /// </summary>
            /// <param name="portName">The port name.</param>
            /// <param name="end">The end.</param>
            /// <returns>The new linked port</returns>
            public PathElement.LinkedPort AddLinkedPort(string portName, PathEnd end)
            {
                if (!portNames.Contains(portName))
                    portNames.Add(portName);
                PathElement.LinkedPort port = new PathElement.LinkedPort(end);
                if (linkedPorts.Contains(portName))
                {
                    linkedPorts[portName] = port;
                }
                else
                {
                    linkedPorts.Add(portName, port);
                }
                return port;
            }
        }

        /// <summary>
        /// The path end name.
        /// </summary>
        public const string cEndEquipment = "EndEquipment";
        private List<PathElement> InnerCollection = new List<PathElement>();
        private List<PathEnd> m_erroredEnds = new List<PathEnd>();
        private List<PathEnd> UnusedPathEnds = new List<PathEnd>();
        private string m_filter = string.Empty;
        private readonly Path m_path;
        private IExpressionEvaluator m_FilterExpression;


        /// <summary>
        /// Initializes a new instance of the <see cref="PathElementCollection"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        public PathElementCollection(Path path)
        {
            m_path = path;
            AddPathEnds();
        }
        #region Collection management methods


        /// <summary>
        /// Gets the <see cref="PathElement"/> at the specified index.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public PathElement this[int index]
        {
            get
            {
                if (InnerCollection[index] == null)
                {
                    return null;
                }
                return InnerCollection[index];
            }
            set
            {
                UpdatePreviousPathEnds(InnerCollection[index], value);
                InnerCollection[index] = value;
                if (value.LinkedPorts[value.PortNames[0]].PreviousPathEnd == null)
                    SetPrevious(index);

            }
        }

        /// <summary>
        /// Gets all the connection points represented by the collection of assets.
        /// </summary>
        /// <value>The collection of connection points</value>
        public ConnectionPointCollection ConnectionPoints
        {
            get
            {
                ConnectionPointCollection coll = new ConnectionPointCollection();
                if (InnerCollection.Count == 0)
                {
                    return coll;
                }
                ArrayList ends = new ArrayList();
                if (this[0] != null && this[0].GetLinkedPort(0) != null)
                {
                    foreach (string key in m_path.Ends.Keys)
                    {
                        PathEnd end = m_path.Ends[key];
                        if (end.IsEmpty)
                        {
                            end = PathEnd.CreateUnconnectedEnd(key);
                        }
                        ends.Add(end);
                    }
                }
                else
                {
                    return coll;
                }
                ArrayList completedEnds = new ArrayList();


                bool found = true;
                while (found)
                {
                    found = false;
                    ArrayList tempColl = new ArrayList();
                    foreach (PathEnd end in ends)
                    {
                        if (!completedEnds.Contains(end))
                        {
                            completedEnds.Add(end);
                            tempColl.AddRange(AddPoints(coll, end, ref completedEnds));
                        }
                    }
                    foreach (PathEnd end in tempColl)
                    {
                        if (!ends.Contains(end))
                        {
                            found = true;
                            ends.Add(end);
                        }
                    }
                }
                m_erroredEnds.Clear();
                foreach (PathElement pathElem in InnerCollection)
                {
                    foreach (PathElement.LinkedPort port in pathElem.LinkedPorts)
                    {
                        if (!completedEnds.Contains(port.End))
                        {
                            m_erroredEnds.Add(port.End);
                        }
                    }
                }
                return coll;
            }
        }


        object System.ICloneable.Clone()
        {
            return this.Clone();
        }



        #region ICollection<PathElement> Members

        /// <summary>
        /// Gets a value indicating whether access to the collection is synchronized.
        /// </summary>
        /// <value>Always false.</value>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the number of elements actually contained in the collection.
        /// </summary>
        /// <value>The number of all the PathElements in the colection.</value>
        public int Count
        {
            get { return InnerCollection.Count; }
        }

        /// <summary>
        /// Copies the path elements to an array starting at the specified index.
        /// </summary>
        /// <param name="array">The target array.</param>
        /// <param name="index">The start index.</param>
        public void CopyTo(PathElement[] array, int index)
        {
            InnerCollection.CopyTo(array, index);
        }


        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary>
        /// <value>The sync root.</value>
        public object SyncRoot
        {
            get { return ((System.Collections.ICollection)InnerCollection).SyncRoot; }
        }

        #endregion

        #region IEnumerable<PathElement> Members

        IEnumerator<PathElement> System.Collections.Generic.IEnumerable<PathElement>.GetEnumerator()
        {
            return ((IEnumerable<PathElement>)InnerCollection).GetEnumerator();
        }

        #endregion


        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through the path elements.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return ((System.Collections.IEnumerable)InnerCollection).GetEnumerator();
        }

        #endregion

        #region Additional Methods/Properties

        #region IFilterableConnectionElement Members

        /// <summary>
        /// Gets or sets the filter that overrides the connection selection for exact conditions in run-time.
        /// </summary>
        /// <value>The filter.</value>
        [Editor(typeof(FilterExpressionEditor), typeof(UITypeEditor))]
        [Description("An expression that is evaluated to determine which path element to use. ")]
        [ConnectionInheritance(true)]
        [DefaultValue("")]
        [FilterExpressionHelp(" Expression syntax: Any C-sharp expression.  TO use assets follow the syntax asset.IsModel, asset.HasOptions or asset.<any property or method>. Asset is the name of the asset added to the current connection file.")]
        public virtual string Filter
        {
            get { return this.m_filter; }
            set { this.m_filter = value; }
        }

        /// <summary>
        /// Gets the evaluator that can be used to evaluate the filter expression.
        /// </summary>
        /// <param name="filterProvider">The filter provider.</param>
        /// <returns>The expression evaluator.</returns>
        public virtual IExpressionEvaluator GetFilterExpression(IFilterProvider filterProvider)
        {
            if (m_FilterExpression == null)
            {
                m_FilterExpression = filterProvider.MakeExpression(this.Filter);
            }
            return m_FilterExpression;
        }
        #endregion

        #region IList<PathElement> Members

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// true if this instance is read only; otherwise, false.
        /// </value>
        public bool IsReadOnly
        {
            get { return IsDesignMode == false; }
        }

        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        public void Clear()
        {
            InnerCollection.Clear();
        }

        /// <summary>
        /// Gets value indicating whether the collection is of fixed size.
        /// </summary>
        /// <value>
        /// true if this instance is fixed size; otherwise, false.
        /// </value>
        public bool IsFixedSize
        {
            get { return ((IList)InnerCollection).IsFixedSize; }
        }

        /// <summary>
        /// Removes the path element at 
        /// the specified 
        /// index.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            UpdatePreviousPathEnds(InnerCollection[index], null);
            InnerCollection.RemoveAt(index);
            SetPrevious(index);
        }
        void System.Collections.Generic.IList<PathElement>.Insert(int index, PathElement value)
        {
            this.Insert(index, value);
        }
        /// <summary>
        /// Gets the index in the collection of the supplied path element.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int IndexOf(PathElement value)
        {
            return InnerCollection.IndexOf(value);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Renames the asset.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="assetName">Name of the asset.</param>
        /// <returns>renamed path element</returns>
        public PathElement RenameAsset(PathElement element, string assetName)
        {
            int index = IndexOf(element);
            PathElement.LinkedPort[] ports = new PathElement.LinkedPort[element.LinkedPorts.Count];
            int i = 0;
            foreach (string portName in element.PortNames)
            {
                ports[i] = element.LinkedPorts[portName];
                i++;
            }
            PathElement newElem = new PathElement(assetName, element.PortNames, ports, element.IsEnd);
            foreach (KeyValuePair<string, string> setting in element.Settings)
            {
                newElem.Settings.Add(setting.Key, setting.Value);
            }
            this[index] = newElem;
            return newElem;
        }

        /// <summary>
        /// Deletes the port and returns the new path element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="portName">Name of the port.</param>
        /// <returns>New path element.</returns>
        public PathElement DeletePort(PathElement element, string portName)
        {
            if (Array.IndexOf(element.PortNames, portName) < 0)
                throw new ConnectionException(string.Format(Resources.Culture, Resources.DeleteFailedMissingPortName, portName, element));
            int index = IndexOf(element);

            PathElement.LinkedPort[] ports = new PathElement.LinkedPort[element.LinkedPorts.Count - 1];
            string[] portNames = new string[element.LinkedPorts.Count - 1];
            int i = 0;
            foreach (string port in element.PortNames)
            {
                if (port != portName)
                {
                    portNames[i] = port;
                    ports[i] = element.LinkedPorts[port];
                    i++;
                }
            }
            PathElement newElem = new PathElement(element.AssetName, portNames, ports, element.IsEnd);
            foreach (KeyValuePair<string, string> setting in element.Settings)
            {
                newElem.Settings.Add(setting.Key, setting.Value);
            }
            this[index] = newElem;
            return newElem;
        }

        /// <summary>
        /// Add a port to the port collection of a path element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="portName">Name of the port.</param>
        /// <returns>New path element.</returns>
        public PathElement AddPort(PathElement element, string portName)
        {
            if (portName == string.Empty)
            {
                int index = element.PortNames.Length;
                while (Array.IndexOf(element.PortNames, index.ToString()) >= 0)
                    index++;
                portName = index.ToString();
            }
            if (Array.IndexOf(element.PortNames, (portName)) >= 0)
                throw new ConnectionException(string.Format(Resources.Culture, Resources.AddFailedPortExists, portName, element));
            int itemIndex = IndexOf(element);

            PathElement.LinkedPort[] ports = new PathElement.LinkedPort[element.LinkedPorts.Count + 1];
            string[] portNames = new string[element.LinkedPorts.Count + 1];
            int i = 0;
            foreach (string port in element.PortNames)
            {

                portNames[i] = port;
                ports[i] = element.LinkedPorts[port];
                i++;
            }
            portNames[element.LinkedPorts.Count] = portName;
            ports[element.LinkedPorts.Count] = null;

            PathElement newElem = new PathElement(element.AssetName, portNames, ports, element.IsEnd);
            foreach (KeyValuePair<string, string> setting in element.Settings)
            {
                newElem.Settings.Add(setting.Key, setting.Value);
            }
            this[itemIndex] = newElem;
            return newElem;
        }

        /// <summary>
        /// Rename a port on an instance of a <see cref="PathElement"/>.
        /// If the port name that needs to be changed does not exist then throws an <see cref="ConnectionException"/>.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="oldPortName">Name of the old port.</param>
        /// <param name="newPortName">New name of the port.</param>
        /// <returns>New path element.</returns>
        public PathElement RenamePort(PathElement element, string oldPortName, string newPortName)
        {
            if (Array.IndexOf(element.PortNames, oldPortName) < 0)
                throw new ConnectionException(string.Format(Resources.Culture, Resources.RenameFailedMissingPortName, oldPortName, element));
            int index = IndexOf(element);

            PathElement.LinkedPort[] ports = new PathElement.LinkedPort[element.LinkedPorts.Count];
            string[] portNames = new string[element.LinkedPorts.Count];
            int i = 0;
            foreach (string portName in element.PortNames)
            {
                if (portName == oldPortName)
                {
                    portNames[i] = newPortName;
                    ports[i] = element.LinkedPorts[portName];
                }
                else
                {
                    portNames[i] = portName;
                    ports[i] = element.LinkedPorts[portName];
                }
                i++;
            }
            PathElement newElement = new PathElement(element.AssetName, portNames, ports, element.IsEnd);
            foreach (KeyValuePair<string, string> setting in element.Settings)
            {
                newElement.Settings.Add(setting.Key, setting.Value);
            }
            this[index] = newElement;
            return newElement;
        }

        /// <summary>
        /// Adds a range of path elements to the collection
        /// </summary>
        /// <param name="c">The collection of path elements.</param>
        public void AddRange(IEnumerable<PathElement> c)
        {
            InnerCollection.AddRange(c);
        }

        /// <summary>
        /// Remove the path element ans returns true if removed correctly.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public bool Remove(PathElement element)
        {
            int index = InnerCollection.IndexOf(element);
            if (index >= 0)
            {
                RemoveAt(index);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Inserts the specified path element at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="element">The element.</param>
        public void Insert(int index, PathElement element)
        {
            InnerCollection.Insert(index, element);
            if (element.PortNames.Length > 0 && element.PortNames[0] != null &&
                element.LinkedPorts[element.PortNames[0]] != null && element.LinkedPorts[element.PortNames[0]].PreviousPathEnd == null)
                UpdateEndsOnInsert(index);
        }
        /// <summary>
        /// Determines whether the specified path element is contained.
        /// </summary>
        /// <param name="pathElement">The path element.</param>
        /// <returns>
        /// 	<c>true</c> if the specified path element contains path element; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(PathElement pathElement)
        {
            return InnerCollection.Contains(pathElement);
        }
        /// <summary>
        /// Adds a new path element with appropriate settings and returns it.
        /// </summary>
        /// <returns>New path element</returns>
        public PathElement Add()
        {
            int index = 0;
            string name = "PathAsset" + index;
            while (Array.IndexOf(GetAllAssets(), name) >= 0)
            {
                index++;
                name = "PathAsset" + index;
            }
            PathElement newElement = new PathElement(name);
            InnerCollection.Add(newElement);
            int i = InnerCollection.IndexOf(newElement);
            SetPrevious(i);
            return this[i];
        }

        /// <summary>
        /// Adds the specified path element and determines the previous ends.
        /// </summary>
        /// <param name="pathElement">The path element.</param>
        public void Add(PathElement pathElement)
        {
            InnerCollection.Add(pathElement);
            int i = InnerCollection.IndexOf(pathElement);
            PathElement.LinkedPort port = pathElement.GetLinkedPort(0);
            if (port != null && port.PreviousPathEnd == null)
                SetPrevious(i);
        }
        /// <summary>
        /// Adds the specified path element and arranges according to connection points.
        /// </summary>
        /// <param name="pathElement">The path element.</param>
        /// <param name="autoConnect">To arrange connection points or not.</param>
        private void Add(PathElement pathElement, bool autoConnect)
        {
            InnerCollection.Add(pathElement);
            int i = InnerCollection.IndexOf(pathElement);
            PathElement.LinkedPort port = pathElement.GetLinkedPort(0);
            if (port != null && port.PreviousPathEnd == null)
                if (autoConnect)
                    SetPrevious(i);
        }
        /// <summary>
        /// Rearranges the item at the specified index to the specified insertion location.
        /// </summary>
        /// <param name="itemIndex">The item index.</param>
        /// <param name="insertAt">The insert at.</param>
        public void ReArrange(int itemIndex, int insertAt)
        {
            PathElement obj = InnerCollection[itemIndex];
            InnerCollection.RemoveAt(itemIndex);
            SetPrevious(itemIndex);
            InnerCollection.Insert(insertAt - 1, obj);
            UpdateEndsOnInsert(insertAt - 1);
        }
        /// <summary>
        /// Connects the path ends.
        /// </summary>
        /// <param name="end1">The end1.</param>
        /// <param name="end2">The end2.</param>
        public void ConnectPathEnds(PathEnd end1, string end2)
        {
            if (end2 != null)
            {
                if (end2 == string.Empty)
                {
                    int index = -1;
                    PathElement element = GetPathElement(end1.AssetName, ref index);
                    if (element != null)
                        element.GetEndPort(end1).SetPreviousPathEnd(null);
                    PathElement connectedElement = GetPathElementConnectedTo(end1);
                    if (connectedElement != null)
                        connectedElement.GetPortConnectedTo(end1).SetPreviousPathEnd(null);
                }
                else
                {
                    string[] pathEnd = end2.Split(',');
                    if (pathEnd.Length == 2)
                        this.ConnectPathEnds(end1, new PathEnd(pathEnd[0].Trim(), pathEnd[1].Trim()));
                    if (pathEnd.Length == 1)
                        this.ConnectPathEnds(end1, new PathEnd(pathEnd[0].Trim(), string.Empty));
                }
            }
        }
        /// <summary>
        /// Connects the path ends.
        /// </summary>
        /// <param name="end1">The end1.</param>
        /// <param name="end2">The end2.</param>
        public void ConnectPathEnds(PathEnd end1, PathEnd end2)
        {
            int index1 = -1;
            int index2 = -1;
            PathElement pel1 = GetPathElement(end1.AssetName, ref index1);
            PathElement pel2 = GetPathElement(end2.AssetName, ref index2);
            if (pel2.PortNames.Length == 0 && end2.PortName == string.Empty || Array.IndexOf(pel2.PortNames, end2.PortName) < 0)
            {
                string[] portNames;
                PathElement.LinkedPort[] ports;
                if (pel2.PortNames.Length == 0 && end2.PortName == string.Empty)
                {
                    portNames = new string[] { "0", "1" };
                    if (GetPathElementConnectedTo(end1) != null)
                    {
                        PathElement.LinkedPort port = GetPathElementConnectedTo(end1).GetPortConnectedTo(end1);
                        pel1.GetEndPort(end1).SetPreviousPathEnd(null);
                        port.SetPreviousPathEnd(new PathEnd(pel2.AssetName, "1"));
                        ports = new PathElement.LinkedPort[] { new PathElement.LinkedPort(end1), new PathElement.LinkedPort(port.End) };
                    }
                    else
                    {
                        ports = new PathElement.LinkedPort[] { new PathElement.LinkedPort(end1), null };
                    }
                    end2 = new PathEnd(pel2.AssetName, "0");
                }
                else
                {
                    ports = new PathElement.LinkedPort[pel2.LinkedPorts.Count + 1];
                    pel2.LinkedPorts.CopyTo(ports, 0);
                    PathElement.LinkedPort port = new PathElement.LinkedPort(end1);
                    ports[pel2.LinkedPorts.Count] = port;
                    portNames = new string[pel2.PortNames.Length + 1];
                    pel2.PortNames.CopyTo(portNames, 0);
                    portNames[pel2.PortNames.Length] = end2.PortName;
                }
                PathElement newElement = new PathElement(pel2.AssetName, portNames, ports, pel2.IsEnd);
                this[index2] = newElement;
            }
            else
            {
                if (pel2.GetEndPort(end2).PreviousPathEnd != null)
                {
                    PathElement previousElem = GetPathElement(pel2.GetEndPort(end2).PreviousPathEnd);
                    PathElement.LinkedPort prevElemPath = previousElem.GetPortConnectedTo(end2);
                    if (prevElemPath != null)
                        prevElemPath.SetPreviousPathEnd(null);
                }
                pel2.GetEndPort(end2).SetPreviousPathEnd(end1);
            }
            if (Array.IndexOf(pel1.PortNames, end1.PortName) < 0)
            {
                PathElement.LinkedPort[] ports = new PathElement.LinkedPort[pel1.LinkedPorts.Count + 1];
                pel1.LinkedPorts.CopyTo(ports, 0);
                PathElement.LinkedPort port = new PathElement.LinkedPort(end2);
                ports[pel1.LinkedPorts.Count] = port;
                string[] portNames = new string[pel1.PortNames.Length + 1];
                pel1.PortNames.CopyTo(portNames, 0);
                portNames[pel1.PortNames.Length] = end1.PortName;
                PathElement newElement = new PathElement(pel1.AssetName, portNames, ports, pel1.IsEnd);
                this[index1] = newElement;
            }
            else
            {
                if (pel1.GetEndPort(end1).PreviousPathEnd != null)
                {
                    PathElement previousElem = GetPathElement(pel1.GetEndPort(end1).PreviousPathEnd);
                    PathElement.LinkedPort prevElemPath = previousElem.GetPortConnectedTo(end1);
                    if (prevElemPath != null)
                        prevElemPath.SetPreviousPathEnd(null);
                }
                pel1.GetEndPort(end1).SetPreviousPathEnd(end2);
            }
        }
        /// <summary>
        /// Gets the assets between two named ends of an equipment.
        /// Throws error if it can't find the end name or it can't find any within the existing connection
        /// Gets all the assets connected to the assets if named ends are empty.
        /// </summary>
        /// <param name="end1Name">The first end path name.</param>
        /// <param name="end2Name">The second end path name.</param>
        /// <returns>collection of strings containing assets names</returns>
        public string[] GetAssets(string end1Name, string end2Name)
        {
            PathEnd end1 = m_path.Ends[end1Name];
            if (end1.IsEmpty)
                end1 = PathEnd.CreateUnconnectedEnd(end1Name);

            PathEnd end2 = m_path.Ends[end2Name];
            if (end2.IsEmpty)
                end2 = PathEnd.CreateUnconnectedEnd(end2Name);

            return GetAssets(end1, end2);
        }

        /// <summary>
        /// Gets the assets between an end and a path name.
        /// </summary>
        /// <param name="end1">The first path end.</param>
        /// <param name="end2Name">Name of the second path end</param>
        /// <returns>collection of strings containing assets names</returns>
        public string[] GetAssets(PathEnd end1, string end2Name)
        {
            PathEnd end2 = m_path.Ends[end2Name];
            if (end2.IsEmpty)
                end2 = PathEnd.CreateUnconnectedEnd(end2Name);

            return GetAssets(end1, end2);
        }

        /// <summary>
        /// Gets the assets between an path name and an end.
        /// </summary>
        /// <param name="end1Name">The first path end.</param>
        /// <param name="end2">The second path name</param>
        /// <returns>collection of strings containing assets names</returns>
        public string[] GetAssets(string end1Name, PathEnd end2)
        {
            PathEnd end1 = m_path.Ends[end1Name];
            if (end1.IsEmpty)
                end1 = PathEnd.CreateUnconnectedEnd(end1Name);

            return GetAssets(end1, end2);
        }

        /// <summary>
        /// Gets the assets between two path ends.
        /// </summary>
        /// <param name="end1">The first path path end.</param>
        /// <param name="end2">The second path path end.</param>
        /// <returns>collection of strings containing assets names</returns>
        public string[] GetAssets(PathEnd end1, PathEnd end2)
        {
            if (end1.IsEmpty || end2.IsEmpty)
            {

                if (IsDesignMode == true)
                    throw new ArgumentException(String.Format(Resources.Culture, Resources.EmptyEndsInGetAsset, end1.IsEmpty ? "end1" : "end2"));
            }

            if (end1.IsEmpty || end2.IsEmpty)
            {
                return GetAllAssets();
            }

            ArrayList assets = new ArrayList();
            Hashtable missedEnds = new Hashtable();
            // Start with first element end one and find all assets till we reach the second path element
            PathEnd element = end1;

            // Keep all the path ends processed.
            ArrayList processedEnds = new ArrayList();
            processedEnds.Add(element);

            // loop to keep track of asset array in case of end1 is wrongly connected.
            bool found = true;

            // Flag to find out weather we have found a match for end2
            bool endFound = false;
            while (!endFound)
            {
                while (!element.IsEmpty && found == true)
                {

                    found = false;
                    // Go through all te asset collection and process each of the asset to see if any element is connected to it.
                    foreach (PathElement p in InnerCollection)
                    {
                        if (p.IsConnectedTo(element))
                        {
                            found = true;
                            PathElement.LinkedPort port = p.GetPortConnectedTo(element);
                            if (port.End.Equals(end2)) // break if we have found end2
                            {
                                endFound = true;
                                break;
                            }
                            else if (assets.Contains(p.AssetName) == false)
                            {
                                // Add the asset only once
                                assets.Add(p.AssetName);
                            }

                            processedEnds.Add(port.End);
                            bool setElementToNull = true;
                            // Look through the ports and for connected ports but not the port found
                            foreach (string portName in p.PortNames)
                            {
                                if (!p.LinkedPorts[portName].Equals(port) && !processedEnds.Contains(p.LinkedPorts[portName].End) && p.LinkedPorts[portName].PreviousPathEnd != null)
                                {
                                    if (setElementToNull)
                                    {
                                        element = p.LinkedPorts[portName].End;
                                        setElementToNull = false;
                                    }
                                    else
                                    {
                                        missedEnds.Add(p.LinkedPorts[portName].End, assets.Clone());
                                    }
                                }
                            }
                            // If there are no unmatched connections set the element to new empty and see if we reach end 2
                            if (setElementToNull)
                            {
                                element = new PathEnd();
                            }
                        }
                    }
                    if (endFound)
                        break;
                }
                if (endFound)
                    break;

                if (missedEnds.Count != 0)
                {
                    foreach (PathEnd end in missedEnds.Keys)
                    {
                        element = end;
                        break;
                    }
                    if (missedEnds.Contains(element))
                    {
                        assets = missedEnds[element] as ArrayList;
                        missedEnds.Remove(element);
                        found = true;
                    }
                }
                else
                    throw new Exception("The two ends are not connected to find the assets");
            }
            return assets.ToArray(typeof(string)) as string[];
        }

        /// <summary>
        /// Gets all assets.
        /// </summary>
        /// <returns></returns>
        public string[] GetAllAssets()
        {
            ArrayList assets = new ArrayList();
            foreach (PathElement item in InnerCollection)
            {
                if (!item.IsEnd)
                    assets.Add(item.AssetName);
            }

            return assets.ToArray(typeof(string)) as string[];
        }


        /// <summary>
        /// Updates the path ends.
        /// </summary>
        public void UpdatePathEnds()
        {

            foreach (string end in m_path.Ends.Keys)
            {
                int j = 0;
                bool found = false;
                foreach (PathElement p in InnerCollection)
                {
                    if (p.IsEnd && p.ContainsEnd(end))
                    {
                        found = true;
                        PathEnd nextEnd = m_path.Ends[end];
                        if (nextEnd.IsEmpty)
                            nextEnd = PathEnd.CreateUnconnectedEnd(end);

                        if (p.GetEndPort(end).End.Equals(nextEnd))
                        {
                            break;
                        }
                        else
                        {
                            //replace old with new.
                            InnerCollection.RemoveAt(j);
                            PathElement newEle = GetPathElement(nextEnd.AssetName, ref j);
                            newEle.AddPathEnd(nextEnd, end);
                            if (p.GetEndPort(end).PreviousPathEnd != null && !p.GetEndPort(end).PreviousPathEnd.IsEmpty)
                            {
                                newEle.LinkedPorts[nextEnd.PortName].SetPreviousPathEnd(p.GetEndPort(end).PreviousPathEnd);
                                if (GetPathElementConnectedTo(p.GetEndPort(end).End) != null && GetPathElementConnectedTo(p.GetEndPort(end).End).GetEndPort(p.GetEndPort(end).PreviousPathEnd) != null)
                                {
                                    GetPathElementConnectedTo(p.GetEndPort(end).End).GetEndPort(p.GetEndPort(end).PreviousPathEnd).SetPreviousPathEnd(nextEnd);
                                }
                                else
                                {
                                    PathEnd bigPreviousEnd = p.GetEndPort(end).PreviousPathEnd;
                                    //See if it is the case of missaligned connections.
                                    if (bigPreviousEnd.AssetName == p.AssetName)
                                    {
                                        int missalignedEleIndex = -1;
                                        PathElement missalignedElement = GetPathElement(p.AssetName, ref missalignedEleIndex);
                                        if (!missalignedElement.LinkedPorts.Contains(bigPreviousEnd.PortName))
                                        {
                                            missalignedElement.AddPathEnd(bigPreviousEnd, p.GetEndPort(bigPreviousEnd).endName);
                                            missalignedElement.LinkedPorts[bigPreviousEnd.PortName].SetPreviousPathEnd(nextEnd);
                                        }
                                    }
                                }
                            }
                            foreach (string port in p.PortNames)
                            {
                                if (p.LinkedPorts[port].endName != end)
                                {
                                    int missalignedEleIndex = -1;
                                    PathElement missalignedElement = GetPathElement(p.AssetName, ref missalignedEleIndex);
                                    if (!missalignedElement.LinkedPorts.Contains(port))
                                        missalignedElement.AddPathEnd(p.LinkedPorts[port].End, p.LinkedPorts[port].endName);
                                }
                            }

                            break;
                        }

                    }
                    j++;
                }
                if (!found && m_path.Ends[end] != null)
                {
                    //Conditions for newly added end.
                    j = -1;
                    if (!m_path.Ends[end].IsEmpty)
                    {
                        PathElement newEle = GetPathElement(m_path.Ends[end].AssetName, ref j);
                        newEle.AddPathEnd(m_path.Ends[end], end);
                        SetPrevious(j);
                    }
                    else
                    {
                        PathEnd nextEnd = PathEnd.CreateUnconnectedEnd(end);
                        PathElement newEle = GetPathElement(nextEnd.AssetName, ref j);
                        newEle.AddPathEnd(nextEnd, end);
                        SetPrevious(j);
                    }
                }


            }

        }
        /// <summary>
        /// Checks for un connected ends.
        /// </summary>
        /// <returns>array of paths which are not connected properly.</returns>
        public PathEnd[] CheckForUnConnectedEnds()
        {
            ConnectionPointCollection coll = this.ConnectionPoints;
            coll.GetHashCode();
            if (m_erroredEnds.Count == 0)
                return new PathEnd[0];
            return m_erroredEnds.ToArray();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Adds the points from the trail start and returns the incomplete ends.
        /// </summary>
        /// <param name="connPoints">The conn points.</param>
        /// <param name="trailStart">The trail start.</param>
        /// <param name="completedCollection">The list of ends completed </param>
        /// <returns>Collection of path ends.</returns>
        PathEnd[] AddPoints(ConnectionPointCollection connPoints, PathEnd trailStart, ref ArrayList completedCollection)
        {
            ArrayList incompleteEnds = new ArrayList();
            PathEnd element = trailStart;
            bool nullElementFound = false; bool found = true;
            // keep going through the collection till you dont find any elements connected to the point
            while (!nullElementFound && found != false)
            {

                found = false;
                foreach (PathElement p in InnerCollection)
                {
                    if (p.IsConnectedTo(element))
                    {
                        found = true;
                        PathElement.LinkedPort port = p.GetPortConnectedTo(element);
                        ConnectionPoint point = new ConnectionPoint(element, port.End, true);
                        completedCollection.Add(port.End);
                        connPoints.Add(point);
                        bool firstTime = true;
                        foreach (string portName in p.PortNames)
                        {
                            if (!p.LinkedPorts[portName].Equals(port) && !completedCollection.Contains(p.LinkedPorts[portName].End) && p.LinkedPorts[portName].PreviousPathEnd != null)
                            {
                                if (firstTime)
                                {
                                    element = p.LinkedPorts[portName].End;
                                    completedCollection.Add(element);
                                    firstTime = false;
                                }
                                else
                                {
                                    incompleteEnds.Add(p.LinkedPorts[portName].End);
                                }
                            }
                        }
                        if (firstTime)
                        { nullElementFound = true; }
                    }
                }

            }
            return incompleteEnds.ToArray(typeof(PathEnd)) as PathEnd[];
        }

        /// <summary>
        /// Sets the path element.
        /// </summary>
        /// <param name="assets">The assets.</param>
        /// <param name="points">The points.</param>
        internal void SetPathElement(string[] assets, ConnectionPointCollection points)
        {
            ArrayList assetColl = new ArrayList();
            foreach (string name in assets)
            {
                InterPathElem elem = InterPathElem.GetFromList(assetColl, name, false);
                elem.portNames.Add("0");
                elem.portNames.Add("1");
            }
            this.SetPathElement(assetColl, points);
        }

        /// <summary>
        /// Determines whether [is end path] [the specified end].
        /// </summary>
        /// <param name="end">The end.</param>
        /// <param name="name">The name.</param>
        /// <returns>
        /// 	<c>true</c> if [is end path] [the specified end]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsEnd(PathEnd end, ref string name)
        {

            foreach (string ePoint in m_path.Ends.Keys)
            {
                PathEnd pEnd = m_path.Ends[ePoint];
                if (pEnd.IsEmpty)
                    pEnd = PathEnd.CreateUnconnectedEnd(ePoint);
                if (pEnd.Equals(end))
                {
                    name = ePoint;
                    return true;
                }

            }
            return false;
        }
        /// <summary>
        /// Connects elements by connection points.
        /// </summary>
        /// <param name="assets">The assets.</param>
        /// <param name="points">The points.</param>
        private void SetPathElement(ArrayList assets, ConnectionPointCollection points)
        {
            //If there are no connections then insert the assets in order.
            if (points == null || points.Count == 0)
            {
                int index = 1;
                foreach (InterPathElem elem in assets)
                {

                    this.Insert(index, new PathElement(elem.AssetName, (string[])elem.portNames.ToArray(typeof(string)), elem.LinkedPorts, elem.IsEnd));
                    index++;
                }
                return;
            }
            ArrayList colle = new ArrayList();
            foreach (ConnectionPoint point in points)
            {
                InterPathElem assetElem = InterPathElem.GetFromList(assets, point.Point1.AssetName, false);
                InterPathElem assetElem2 = null;
                string endName = string.Empty;
                if (IsEnd(point.Point1, ref endName))
                {
                    assetElem2 = InterPathElem.GetFromList(colle, assetElem.AssetName, true);
                }
                else
                {
                    assetElem2 = InterPathElem.GetFromList(colle, assetElem.AssetName, assetElem.IsEnd);
                }
                if (assetElem2.portNames.Contains(point.Point1.PortName) == false)
                    assetElem2.portNames.Add(point.Point1.PortName);
                assetElem2.settings = assetElem.settings;

                PathElement.LinkedPort port = assetElem2.AddLinkedPort(point.Point1.PortName, point.Point2);
                if (IsEnd(point.Point1, ref endName))
                {
                    port.endName = endName;
                }

                InterPathElem assetElem3 = InterPathElem.GetFromList(assets, point.Point2.AssetName, false);
                InterPathElem assetElem4 = null;
                if (IsEnd(point.Point2, ref endName))
                {
                    assetElem4 = InterPathElem.GetFromList(colle, assetElem3.AssetName, true);
                }
                else
                {
                    assetElem4 = InterPathElem.GetFromList(colle, assetElem3.AssetName, assetElem3.IsEnd);
                }
                if (assetElem4.portNames.Contains(point.Point2.PortName) == false)
                    assetElem4.portNames.Add(point.Point2.PortName);
                assetElem4.settings = assetElem3.settings;
                PathElement.LinkedPort port2 = assetElem4.AddLinkedPort(point.Point2.PortName, point.Point1);
                if (IsEnd(point.Point2, ref endName))
                {
                    port2.endName = endName;
                }
            }

            this.Clear();
            foreach (InterPathElem elem in colle)
            {
                this.Add(new PathElement(elem.AssetName, (string[])elem.portNames.ToArray(typeof(string)), elem.LinkedPorts, elem.IsEnd));
            }
        }
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public PathElementCollection Clone()
        {
            PathElementCollection newElem = new PathElementCollection(this.m_path);
            newElem.Clear();
            newElem.Filter = this.Filter;
            foreach (PathElement pel in this.InnerCollection)
            {
                newElem.Add(pel.Clone(), false);
            }
            return newElem;
        }
        /// <summary>
        /// Gets a value indicating whether this instance in design mode.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is design mode; otherwise, <c>false</c>.
        /// </value>
        bool IsDesignMode
        {
            get
            {
                return (m_path != null && m_path.Module != null && m_path.Module.Site != null && m_path.Module.Site.DesignMode);
            }
        }

        PathElement GetPathElement(PathEnd end)
        {
            foreach (PathElement pel in InnerCollection)
            {
                if (pel.ContainsEnd(end))
                    return pel;
            }
            return null;
        }

        PathElement GetPathElementConnectedTo(PathEnd end)
        {
            foreach (PathElement pel in InnerCollection)
            {
                if (pel.IsConnectedTo(end))
                    return pel;
            }
            return null;
        }
        /// <summary>
        /// Updates the previous path ends.
        /// </summary>
        /// <param name="oldElement">The old element.</param>
        /// <param name="newElement">The new element.</param>
        private void UpdatePreviousPathEnds(PathElement oldElement, PathElement newElement)
        {
            int index = -1;
            foreach (string portName in oldElement.PortNames)
            {
                index++;
                PathElement connectedTo = GetPathElementConnectedTo(oldElement.LinkedPorts[portName].End);
                if (connectedTo == oldElement)
                    connectedTo = newElement;
                if (connectedTo != null)
                {
                    PathElement.LinkedPort connectedPort = connectedTo.GetPortConnectedTo(oldElement.LinkedPorts[portName].End);
                    bool set = false;
                    if (newElement != null && newElement.LinkedPorts != null && connectedPort != null)
                    {
                        if (Array.IndexOf(newElement.PortNames, portName) >= 0)
                        {
                            PathElement.LinkedPort port = newElement.LinkedPorts[portName];
                            if (port.PreviousPathEnd == null || port.PreviousPathEnd.Equals(oldElement.LinkedPorts[portName].PreviousPathEnd))
                            {
                                port.SetPreviousPathEnd(oldElement.LinkedPorts[portName].PreviousPathEnd);
                                connectedPort.SetPreviousPathEnd(port.End);
                                set = true;
                            }
                        }
                        else
                        {
                            foreach (PathElement.LinkedPort port in newElement.LinkedPorts)
                            {
                                if (Array.IndexOf(newElement.PortNames, portName) < 0)
                                {
                                    if (port.PreviousPathEnd == null || port.PreviousPathEnd.Equals(oldElement.LinkedPorts[portName].PreviousPathEnd))
                                    {
                                        port.SetPreviousPathEnd(oldElement.LinkedPorts[portName].PreviousPathEnd);
                                        connectedPort.SetPreviousPathEnd(port.End);
                                        set = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (!set)
                    {
                        if (connectedPort != null)
                            connectedPort.SetPreviousPathEnd(null);
                    }
                }
                if (UnusedPathEnds.Contains(oldElement.LinkedPorts[portName].End))
                {
                    int unIndex = UnusedPathEnds.IndexOf(oldElement.LinkedPorts[portName].End);
                    UnusedPathEnds.RemoveAt(unIndex);
                    if (newElement != null && newElement.PortNames.Length > index)
                    {
                        UnusedPathEnds.Insert(unIndex, newElement.GetLinkedPort(index).End);
                    }
                }
            }
            if (newElement != null && newElement.PortNames.Length > oldElement.PortNames.Length)
            {
                for (int i = oldElement.PortNames.Length; i < newElement.PortNames.Length; i++)
                {
                    UnusedPathEnds.Add(newElement.GetLinkedPort(i).End);
                }
            }
        }
        /// <summary>
        /// Updates the ends on insert.
        /// </summary>
        /// <param name="i">The i.</param>
        private void UpdateEndsOnInsert(int i)
        {
            if (i > 0 && i < InnerCollection.Count - 1)
            {
                PathElement to = this[i];
                PathElement from = this[i - 1];
                PathElement next = this[i + 1];
                int count = 0;
                bool found = false;
                foreach (string portName in from.PortNames)
                {
                    if (next.ContainsEnd(from.LinkedPorts[portName].PreviousPathEnd))
                    {
                        if (to.PortNames.Length > count)
                        {
                            if (from.IsEnd && to.PortNames.Length > 1)
                                count++;
                            to.GetLinkedPort(count).SetPreviousPathEnd(from.LinkedPorts[portName].PreviousPathEnd);
                            next.GetEndPort(from.LinkedPorts[portName].PreviousPathEnd).SetPreviousPathEnd(to.GetLinkedPort(count).End);
                        }
                        from.LinkedPorts[portName].SetPreviousPathEnd(to.GetLinkedPort(0).End);
                        to.GetLinkedPort(0).SetPreviousPathEnd(from.LinkedPorts[portName].End);
                        found = true;
                        break;
                    }
                    count++;
                }

                if (!found)
                {
                    if (UnusedPathEnds.Count > 0)
                    {
                        to.GetLinkedPort(0).SetPreviousPathEnd(UnusedPathEnds[0]);
                        PathElement.LinkedPort port = GetPathElement(UnusedPathEnds[0]).GetEndPort(UnusedPathEnds[0]);
                        if (port != null)
                            port.SetPreviousPathEnd(to.GetLinkedPort(0).End);
                        UnusedPathEnds.RemoveAt(0);


                    }
                }
                foreach (string portName in to.PortNames)
                {
                    if (to.LinkedPorts[portName].PreviousPathEnd == null)
                        UnusedPathEnds.Add(to.LinkedPorts[portName].End);
                }
            }
            else if (i > 0)
            {
                SetPrevious(i);
            }
            else if (i < InnerCollection.Count - 1)
            {
                SetPrevious(i + 1);
            }
        }
        /// <summary>
        /// Internals the connect.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="lP">The lp.</param>
        /// <param name="lPP">The lpp.</param>
        private void internalConnect(PathElement element, PathElement.LinkedPort lP, PathElement.LinkedPort lPP)
        {
            bool setCurrentAnyway = true;

            if (lPP.PreviousPathEnd != null)
            {
                setCurrentAnyway = false;
                foreach (string name in element.PortNames)
                {
                    //If cross section then don't mess with the ports since it will be connected in pairs.
                    if (name != lP.Name)
                    {
                        if (element.LinkedPorts[name].PreviousPathEnd == null && !setCurrentAnyway)
                        {
                            ConnectPathEnds(lPP.PreviousPathEnd, element.LinkedPorts[name].End);
                            setCurrentAnyway = true;
                        }
                        else
                        {
                            if (!UnusedPathEnds.Contains(element.LinkedPorts[name].End))
                                UnusedPathEnds.Add(element.LinkedPorts[name].End);

                        }

                    }//  port is not the same
                }// loop through all ports
            }// if previous path is set
            if (setCurrentAnyway)
            {
                lP.SetPreviousPathEnd(lPP.End);
                lPP.SetPreviousPathEnd(lP.End);
            }
        }
        /// <summary>
        /// After insert or add this function assigns previous path ends.
        /// </summary>
        /// <param name="i">The index from where to start.</param>
        private void SetPrevious(int i)
        {
            if (i > 0 && i < InnerCollection.Count)
            {
                PathElement element = this[i];
                PathElement previousElement = this[i - 1];
                // if there are two ports on the path element 
                // and it is not an end path connect respectively.
                if (previousElement.LinkedPorts.Count == 2 &&
                    !previousElement.IsEnd)
                {

                    PathElement.LinkedPort current = element.GetLinkedPort(0);
                    PathElement.LinkedPort prev = previousElement.GetLinkedPort(1);
                    this.internalConnect(element, current, prev);
                }
                //if it is an EndPath or only has one port connect one element with previous.
                else if (previousElement.LinkedPorts.Count == 1 || previousElement.IsEnd)
                {
                    if (UnusedPathEnds.Count > 0 && previousElement.GetLinkedPort(0).PreviousPathEnd != null)
                    {
                        element.GetLinkedPort(0).SetPreviousPathEnd(UnusedPathEnds[0]);
                        PathElement.LinkedPort port = GetPathElement(UnusedPathEnds[0]).GetEndPort(UnusedPathEnds[0]);
                        if (port != null)
                            port.SetPreviousPathEnd(element.GetLinkedPort(0).End);
                        UnusedPathEnds.RemoveAt(0);
                    }
                    else
                    {
                        PathElement.LinkedPort current = element.GetLinkedPort(0);
                        PathElement.LinkedPort prev = previousElement.GetLinkedPort(0);
                        this.internalConnect(element, current, prev);

                    }
                }
                else // cross element connecting across the previous element. 
                {
                    bool firstTime = false;
                    foreach (string port in previousElement.PortNames)
                    {
                        if (previousElement.LinkedPorts[port].PreviousPathEnd == null)
                        {
                            if (!firstTime)
                            {
                                PathElement.LinkedPort current = element.GetLinkedPort(0);
                                PathElement.LinkedPort prev = previousElement.LinkedPorts[port];
                                this.internalConnect(element, current, prev);
                                firstTime = true;
                            }
                            else
                            {
                                if (!UnusedPathEnds.Contains(previousElement.LinkedPorts[port].End))
                                    UnusedPathEnds.Add(previousElement.LinkedPorts[port].End);
                            }
                        }
                    }
                }
            }
        }

        private void AddPathEnds()
        {
            foreach (string name in m_path.Ends.Keys)
            {
                if (m_path.Ends[name] != null)
                {
                    int j = -1;
                    if (m_path.Ends[name].IsEmpty)
                    {
                        PathEnd end = PathEnd.CreateUnconnectedEnd(name);
                        GetPathElement(end.AssetName, ref j).AddPathEnd(end, name);
                        SetPrevious(j);
                    }
                    else
                    {
                        GetPathElement(m_path.Ends[name].AssetName, ref j).AddPathEnd(m_path.Ends[name], name);
                        SetPrevious(j);
                    }
                }
            }

        }

        private PathElement GetPathElement(string assetName, ref int i)
        {
            int count = 0;
            foreach (PathElement element in InnerCollection)
            {
                if (element.AssetName == assetName)
                {
                    i = count;
                    return element;
                }
                count++;
            }
            if (i == -1)
            {
                PathElement endPath = new PathElement(assetName, true);
                InnerCollection.Add(endPath);
                i = InnerCollection.IndexOf(endPath);
            }
            else
            {
                InnerCollection.Insert(i, new PathElement(assetName, true));
            }

            return InnerCollection[i];
        }
        #endregion
        #endregion
    }
}
