using System;
using System.Configuration;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
namespace Agilent.TMFramework.ComponentModel.Services.Data
{
    /// <summary>
    /// A read only adapter that gets data from the application config file which is the .exe.config file.
    /// </summary>
    /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataManager" />
    /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataAdapter"/>
    public class ConfigurationDataAppConfigFileAdapter : ConfigurationDataAdapter
    {
        /// <summary>
        /// Overrides the base class to indicate whether or not this adapter is read-only.
        /// This adapter throws an exception when invoked for writing. 
        /// Always true.
        /// </summary>
        /// <value></value>
        /// <returns>true if this adapter does not support invocations for writing; otherwise, false.
        /// </returns>
        /// <see cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataManager" />
        /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataAdapter"/>
        [Browsable(false)]
        public override bool IsReadOnly
        {
            get
            {
                // Always true. SetData always throws InvalidOperationException, and RemoveData
                // always returns false.
                return true;
            }
        }

        #region Properties

        /// <summary>
        /// Gets the application's app.config file path.
        /// </summary>
        [Browsable(false)]
        public string AppConfigFile
        {
            get
            {
                // Path of the current AppDomain's configuration file. It may not exist, so callers
                // check it with File.Exists first.
                return AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            }
        }
        #endregion

        /// <summary>
        /// Gets the data for the link and type.
        /// </summary>
        /// <param name="key">The specific key.</param>
        /// <param name="type">The type of data.</param>
        /// <returns></returns>
        /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataManager" />
        /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataAdapter"/>
        public override object GetData(string key, Type type)
        {
            // A key must have the form "section/key" or "group/section/key". A key with no '/'
            // cannot name a value, so it is a miss.
            if (key.IndexOf('/') == -1)
                return null;

            object result = null;

            // appSettings is read through AppSettingsReader, which also converts the value to the
            // requested type. This branch returns before the file check and the section scan
            // below.
            if (key.StartsWith("appSettings/"))
            {
                // Handling Normal AppSettings
                key = key.Remove(0, "appSettings/".Length);

                try
                {
                    AppSettingsReader reader = new AppSettingsReader();
                    // AppSettingsReader throws InvalidOperationException when the key is missing
                    // or its value cannot be converted to type. Both cases are reported as a miss.
                    result = reader.GetValue(key, type);
                }
                catch (InvalidOperationException) // InvalidOperationException 
                {
                    result = null;
                }

                return result;
            }

            // Custom section names come from scanning the raw file, so no custom section can match
            // without it.
            if (!File.Exists(AppConfigFile))
                return null;

            List<string> customSectionNames = CustomSection(AppConfigFile);

            string sectionKey = string.Empty;
            // The first declared section name, in document order, that is a prefix of the key is
            // used. For example, with section "tools/paths", the key "tools/paths/root" selects
            // that section.
            foreach (string possibleKey in customSectionNames)
            {
                if (key.StartsWith(possibleKey))
                {
                    sectionKey = possibleKey;
                    break;
                }
            }

            if (sectionKey.Length == 0)
                return null;

            // GetSection returns whatever the section handler built. Only NameValueCollection and
            // IDictionary results are read below, and any other type yields null.
            object section = System.Configuration.ConfigurationManager.GetSection(sectionKey);

            if (section == null)
                return null;

            // Drops the section name and its separating '/'. "tools/paths/root" with section
            // "tools/paths" leaves "root".
            string valueKey = key.Remove(0, sectionKey.Length + 1);

            if (section is NameValueCollection)
            {
                NameValueCollection valueList = (NameValueCollection)section;
                // For a key that holds several values, NameValueCollection.Get returns them joined
                // with commas.
                result = valueList.Get(valueKey);
            }
            else if (section is IDictionary)
            {
                result = GetDictionaryValue((IDictionary)section, valueKey);
            }

            return result;
        }

        /// <summary>
        /// Descends one '/' segment at a time, so "a/b/c" returns dictionary["a"]["b"]["c"]. A
        /// missing or non-dictionary intermediate entry gives null. Only a '/' after the first
        /// character splits the key, so a key starting with '/' is looked up whole.
        /// </summary>
        private object GetDictionaryValue(IDictionary dictionary, string valueKey)
        {
            if (valueKey.IndexOf('/') > 0)
            {
                string subDictionaryKey = valueKey.Substring(0, valueKey.IndexOf('/'));
                valueKey = valueKey.Remove(0, subDictionaryKey.Length + 1);

                IDictionary subDictionary = dictionary[subDictionaryKey] as IDictionary;

                if (subDictionary == null)
                    return null;

                return GetDictionaryValue(subDictionary, valueKey);
            }
            else
            {
                return dictionary[valueKey];
            }
        }

        /// <summary>
        /// Get custom section from application config file 
        /// </summary>
        /// <param name="appFileName">the app config/exe file name</param>
        /// <returns>list of section names as string</returns>
        private List<string> CustomSection(string appFileName)
        {
            // Returns every declared section as a path. A section at depth 2
            // (configuration/configSections/section) is added by name alone. A section inside
            // sectionGroup elements gets the group path as prefix, e.g. "outer/inner/mySection".
            List<String> sectionList = new List<String>();

            // handling current section group
            // If the current section is defined in the section group, the name need to list section group first,
            // then section's name, separated by /
            string currentSectionGroup = string.Empty;

            XmlTextReader reader = new XmlTextReader(appFileName);
            reader.WhitespaceHandling = WhitespaceHandling.None;
            // With a null resolver, no external DTD or entity is fetched while reading the file.
            reader.XmlResolver = null;

            while (reader.Read())
            {
                // reader.Name is the element name for start and end tags alike, so each
                // sectionGroup element is seen twice.
                switch (reader.Name)
                {
                    // custom sections
                    case "section":
                        if (reader.Depth.Equals(2))
                        {
                            sectionList.Add(reader.GetAttribute("name"));
                        }
                        else
                        {
                            sectionList.Add(currentSectionGroup + reader.GetAttribute("name"));
                        }
                        continue;

                    case "sectionGroup":
                        string groupName = reader.GetAttribute("name");

                        // The end tag of a sectionGroup has no attributes, so a missing name marks
                        // the point where the reader leaves the group.
                        if (string.IsNullOrEmpty(groupName))
                        {
                            // end of a section group, go back to its parent group
                            int index = currentSectionGroup.TrimEnd('/').LastIndexOf("/");
                            // Pops the last group. "a/b/" trims to "a/b", LastIndexOf gives 1, and
                            // Substring(0, 2) leaves "a/". For "a/" the index is -1 and the result
                            // is "".
                            currentSectionGroup = currentSectionGroup.Substring(0, index + 1);
                            continue;
                        }

                        // The group path always ends with '/', so a section name can be appended
                        // directly.
                        currentSectionGroup = currentSectionGroup + groupName + "/";
                        continue;

                    default:
                        continue;
                }

            }

            return sectionList;
        }

        /// <summary>
        /// Output data to result IDictionary. 
        /// If node is not a section defined in configSection, then do clone node. else do nothing
        /// Recursive this method to handle all child of config
        /// </summary>
        /// <param name="nodeChild">Child node to be reviewed</param>
        /// <param name="dataList">The Key-Value list</param>
        /// <param name="customSectionNames">A custom section names</param>/
        /// <param name="sectionGName">Earlier section group name</param>
        private void OutputChild(XmlNode nodeChild, NameValueCollection dataList, IList<string> customSectionNames, ref string sectionGName)
        {
            // Walks the tree by recursing into the first child and then the next sibling, joining
            // element names with '/'. sectionGName is the current path prefix. It is passed by ref
            // so that, when a child chain returns, the prefix points at the parent again. A text
            // node is named "#text", so <myRoot><item>v</item></myRoot> yields "myRoot/item/#text"
            // = "v".
            int index;

            // if it's not a comment and not a section defined in customSectionNames
            if (!ExcludeNameCheck(nodeChild, customSectionNames))
            {
                if (nodeChild.HasChildNodes)
                {
                    // if the node have name, then we assume it has child and change the section group name
                    sectionGName = sectionGName + nodeChild.Name + '/';
                    OutputChild(nodeChild.FirstChild, dataList, customSectionNames, ref sectionGName);
                }
                else
                {
                    // NameValueCollection.Add appends to an existing key, so repeated paths
                    // collect comma-joined values instead of overwriting each other.
                    dataList.Add(sectionGName + nodeChild.Name, nodeChild.Value);
                }
            }

            // add the attribute and move to next sibling
            AddAttribute(nodeChild, dataList, sectionGName);

            // Siblings share the current prefix. The prefix is shortened only after the last
            // sibling in a chain.
            if (nodeChild.NextSibling != null)
            {
                XmlNode xn = nodeChild.NextSibling;
                OutputChild(xn, dataList, customSectionNames, ref sectionGName);

                return;
            }

            // at end of node
            if (sectionGName.Equals(String.Empty))
                return;

            // if the section Group name end with /, remove it
            if (sectionGName[sectionGName.Length - 1].Equals('/'))
                sectionGName = sectionGName.Remove(sectionGName.Length - 1, 1);

            // Pops one level. "a/b/" becomes "a/b", the index is 1, and Remove leaves "a/". "a"
            // has no '/', so the prefix becomes "".
            index = sectionGName.LastIndexOf('/');
            // because we put the sectionName at end of the sectionGName
            if (index >= 1)
                sectionGName = sectionGName.Remove(index + 1, sectionGName.Length - index - 1); // adjust the group name for upper layer
            else
                sectionGName = string.Empty;
        }

        private void AddAttribute(XmlReader tr, NameValueCollection dataList, string sectionGName)
        {
            if (tr == null)
            {
                throw new ArgumentNullException("tr");
            }

            string key = sectionGName + tr.GetAttribute("name");

            if (tr.HasAttributes)
            {
                tr.MoveToFirstAttribute();
                while (tr.MoveToNextAttribute() && !tr.Name.Equals("name"))
                {
                    dataList.Add(key + "/@" + tr.Name, tr.Value);
                }
            }
        }

        private void AddAttribute(XmlNode node, NameValueCollection dataList, string sectionGName)
        {
            if (node.Attributes == null)
                return;

            // Attributes of top-level elements, whose prefix is empty, are never listed.
            if (sectionGName.Equals(String.Empty))
                return;

            XmlAttributeCollection attr = node.Attributes;

            // Keys take the form prefix + element + "/@" + attribute name, e.g.
            // "myRoot/item/@type". By the time this runs, the element's own subtree has already
            // restored the prefix to the parent path.
            string key = sectionGName + node.Name;

            for (int index = 0; index < attr.Count; index++)
            {
                dataList.Add(key + "/@" + attr[index].Name, attr[index].Value);
            }
        }

        /// <summary>
        /// Check if the node's name is not system define or config section in
        /// </summary>
        /// <param name="xname">the node's name</param>
        /// <param name="CustomSectionNames">the custom section that defined in a config file</param>
        /// <returns>true: it is not a system define name</returns>
        private bool ExcludeNameCheck(XmlNode xname, IList<string> CustomSectionNames)
        {
            // Skips end elements, comments, appSettings, configSections, and any node whose name
            // begins a declared section path, such as group "g" when "g/s" is declared. ListAll
            // reads those sections through ConfigurationManager, so walking their raw XML as well
            // would list them twice. The children of a skipped node are not walked, but its
            // siblings still are.
            string name = xname.Name;

            if (xname.NodeType.Equals(XmlNodeType.EndElement) || xname.NodeType.Equals(XmlNodeType.Comment))
                return true;

            IEnumerator ie = CustomSectionNames.GetEnumerator();
            while (ie.MoveNext())
            {
                string ss = (string)ie.Current;
                if (ss.StartsWith(name))
                    return true;
            }

            string[] sa = { "appSettings", "configSections" };
            foreach (string s in sa)
            {
                if (name.Equals(s))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets all application settings data from custom section with specific name if possible
        /// </summary>
        /// <param name="result">the NameValueCollection object </param>
        /// <param name="customSectionNames">the custom section name</param>
        private void ListAll(NameValueCollection result, IList<string> customSectionNames)
        {
            // adding appSettings section not using GetSection while do xml read
            customSectionNames.Add("appSettings");

            // "appSettings" is appended so that this loop lists it through GetSection too. It is
            // removed again at the end, leaving the caller's list as it was.
            for (int i = 0; i < customSectionNames.Count; i++)
            {
                object getSectionResult = System.Configuration.ConfigurationManager.GetSection(customSectionNames[i]);

                if (getSectionResult is NameValueCollection)
                {
                    NameValueCollection section = (NameValueCollection)getSectionResult;

                    for (int j = 0; j < section.Count; j++)
                    {
                        // Keys are "section/key", so the appSettings key "Port" becomes
                        // "appSettings/Port".
                        string newKey = customSectionNames[i] + "/" + section.GetKey(j);
                        result.Add(newKey, section.Get(j));
                    }
                }
                else if (getSectionResult is IDictionary)
                {
                    ListDictionary(result, (IDictionary)getSectionResult, customSectionNames[i]);
                }
            }

            customSectionNames.Remove("appSettings");
        }

        /// <summary>
        /// Gets values in the nested dictionary.
        /// </summary>
        /// <param name="result">the NameValueCollection object</param>
        /// <param name="dictionary">the section to pull values from</param>
        /// <param name="dictionaryKey">the section's key</param>
        private void ListDictionary(NameValueCollection result, IDictionary dictionary, string dictionaryKey)
        {
            // Nested dictionaries are flattened with '/' between levels. Values that are neither
            // dictionaries nor strings are left out.
            foreach (DictionaryEntry entry in dictionary)
            {
                string newKey = dictionaryKey + "/" + entry.Key;

                if (entry.Value is IDictionary)
                {
                    ListDictionary(result, (IDictionary)entry.Value, newKey);
                }
                else if (entry.Value is string)
                {
                    result.Add(newKey, (string)entry.Value);
                }
            }
        }

        /// <summary>
        /// Filters the data for specified key
        /// </summary>
        /// <param name="result">The data to be filtered</param>
        /// <param name="filter">The specific key</param>
        private void ListFilter(NameValueCollection result, string filter)
        {
            // A null or empty filter keeps every entry.
            if (string.IsNullOrEmpty(filter))
                return;

            // Keys to drop are collected first and removed afterwards, because removing entries
            // while enumerating the collection invalidates the enumerator.
            ArrayList removeList = new ArrayList();

            // remove the section that does not need
            IEnumerator ie = result.GetEnumerator();
            while (ie.MoveNext())
            {
                string s = (string)ie.Current;
                if (!s.StartsWith(filter))
                {
                    removeList.Add(s);
                }
            }

            foreach (string s in removeList)
            {
                result.Remove(s);
            }
        }

        #region CoreAPIs

        /// <summary>
        /// Lists all the data of the application config file whose keys start with the section name.
        /// </summary>
        /// <param name="sectionName">Name of the section. Empty string means all the data.</param>
        /// <returns>The data as NameValueCollection</returns>
        /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataManager" />
        /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataAdapter"/>
        public override object ListData(string sectionName)
        {
            NameValueCollection result = new NameValueCollection();

            // for do reading
            string sectionGName = string.Empty;

            // this will not change because this Adapter is "READ ONLY".
            string filename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

            // A missing config file gives an empty collection, not null.
            if (!File.Exists(filename))
            {
                return result; // empty
            }

            List<string> customSectionNames = CustomSection(filename);

            XmlDocument doc = new XmlDocument();
            // With a null resolver, loading the document fetches no external resources.
            doc.XmlResolver = null;

            doc.Load(filename);

            if (doc.DocumentElement != null)
            {
                XmlNode root = doc.DocumentElement.SelectSingleNode("//configuration");

                // put all data to NameValueCollection
                OutputChild(root.FirstChild, result, customSectionNames, ref sectionGName);
            }

            // Runs after the raw XML walk, so entries from both the walk and ListAll go through
            // the filter below.
            ListAll(result, customSectionNames);

            ListFilter(result, sectionName);

            return result;
        }

        /// <summary>
        /// Sets the value for the specified key
        /// </summary>
        /// <param name="key">The specific key</param>
        /// <param name="valueOfKey">The value for setting</param>
        /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataManager" />
        /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataAdapter"/>
        public override void SetData(string key, object valueOfKey)
        {
            throw new InvalidOperationException("This adapter does not support writing to application configuration file.");
        }

        /// <summary>
        /// Always returns false because this adapter
        /// does not support key removal
        /// </summary>
        /// <param name="key">The specific key</param>
        /// <returns>false because this adapter
        /// does not support key removal</returns>
        /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataManager" />
        /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataAdapter"/>
        public override bool RemoveData(string key)
        {
            return false;
        }

        #endregion

        #region Optional APIs
        /// <summary>
        /// Do nothing
        /// </summary>
        /// <see cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataManager" />
        /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataAdapter"/>
        public override void Flush()
        {

        }

        /// <summary>
        /// Do nothing
        /// </summary>
        /// <see cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataManager" />
        /// <seealso cref="Agilent.TMFramework.ComponentModel.Services.Data.ConfigurationDataAdapter"/>
        public override void Refresh()
        {

        }

        #endregion
    }
}
