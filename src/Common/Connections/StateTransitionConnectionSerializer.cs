/*
 * Writes a StateTransition as a TransitionFrom element: a Ref attribute holding its name,
 * PreviousState, NoPrompt and Filter attributes, and nested Prompt nodes. Serialize resets
 * NodeUsed before writing and returns the element only if NodeUsed was set, otherwise null.
 * Deserialize requires a Ref or a PreviousState attribute. It reuses a transition of the State
 * currently on the manager's context stack when the names match, and creates a new one otherwise.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    class StateTransitionConnectionSerializer : ConnectionSerializer
    {
        /// <summary>
        /// Holds the element being built, so the GetNode override can hand it to base helpers and
        /// Prompt children attach under it.
        /// </summary>
        XmlNode m_stateTransitionNode;

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            StateTransition stateTransition = value as StateTransition;
            if (stateTransition == null)
                return null;

            NodeUsed = false;
            m_stateTransitionNode = CreateElement(manager, "TransitionFrom");

            AddAttribute(manager, m_stateTransitionNode, "Ref", stateTransition.Name, null);

            PropertyDescriptorCollection properties = GetProperties(stateTransition);

            AddAttribute(manager, "PreviousState", stateTransition, properties["PreviousState"], true);
            AddAttribute(manager, "NoPrompt", stateTransition, properties["NoPrompt"], false);
            AddAttribute(manager, "Filter", stateTransition, properties["Filter"], false);

            // Prompt nodes are written only when the property descriptor reports that the value
            // should be serialized.
            if (properties["Prompt"].ShouldSerializeValue(stateTransition))
            {
                XmlNode[] nodes = (XmlNode[])SerializeObject(manager, stateTransition.Prompt);
                foreach (XmlNode node in nodes)
                {
                    GetNode().AppendChild(node);
                }
            }

            return NodeUsed ? m_stateTransitionNode : null;
        }

        /// <summary>
        /// The base result is discarded, so the base call matters only for its effects; returning
        /// the transition element makes appended nodes nest inside TransitionFrom.
        /// </summary>
        protected override XmlNode GetNode()
        {
            base.GetNode();
            return m_stateTransitionNode;
        }

        /// <summary>
        /// Static, so names are shared across every instance and every load in the process and are
        /// never cleared. Two Ref-less transitions from "Idle" become "Idle1" and then "Idle2", and
        /// a later load continues at "Idle3".
        /// </summary>
        static readonly ArrayList nameColl = new ArrayList();

        string GetUniqueName(string baseName)
        {
            var i = 1;
            var strName = baseName + i;
            while (nameColl.Contains(strName))
            {
                i++;
                strName = baseName + i;
            }
            nameColl.Add(strName);
            return strName;
        }

        public override object Deserialize(IDesignerSerializationManager manager, object xml)
        {
            XmlNode node = xml as XmlNode;
            // Without either attribute there is nothing to name the transition by, so the error is
            // reported to the manager and also thrown.
            if (node.Attributes["Ref"] == null && node.Attributes["PreviousState"] == null)
            {
                manager.ReportError(Resources.MissingPreviousStateinTransitionFrom);
                throw new Exception(Resources.MissingPreviousStateinTransitionFrom);
            }

            string stateTransitionName = string.Empty;
            // A Ref made only of spaces counts as missing, and the name is then generated from
            // PreviousState instead.
            if (node.Attributes["Ref"] != null &&
                node.Attributes["Ref"].Value.Replace(" ", "") != string.Empty)
            {
                stateTransitionName = node.Attributes["Ref"].Value.Replace(" ", "");
            }
            else
            {
                stateTransitionName = GetUniqueName(node.Attributes["PreviousState"].Value.Replace(" ", ""));
            }

            StateTransition stateTransition = null;
            // Looking the name up in the current State lets the XML update an existing transition
            // instead of adding a duplicate.
            if (manager.Context.Current != null && manager.Context.Current is State)
                stateTransition = (manager.Context.Current as State).StateTransitions[stateTransitionName];
            if (stateTransition == null)
                stateTransition = (StateTransition)manager.CreateInstance(typeof(StateTransition), new object[0], stateTransitionName, true);
            stateTransition.Name = stateTransitionName;

            PropertyDescriptorCollection attributes = TypeDescriptor.GetProperties(stateTransition);

            SetAttributeValue(manager, stateTransition, attributes["PreviousState"],
                "PreviousState", node, false);
            SetAttributeValue(manager, stateTransition, attributes["NoPrompt"],
                "NoPrompt", node, false);
            SetAttributeValue(manager, stateTransition, attributes["Filter"],
                "Filter", node, false);

            // A Prompt failure is reported with the transition's PreviousState for context, then
            // rethrown, so the caller still receives the original exception.
            try
            {
                if (FindNodes(node, "Prompt").Length > 0)
                {
                    stateTransition.Prompt = (Prompt)DeserializeObject(manager, typeof(Prompt),
                        FindNodes(node, "Prompt"));
                }
            }
            catch (Exception)
            {
                manager.ReportError(string.Format(Resources.Culture, Resources.TransitionFromDeserializationError, stateTransition.PreviousState));
                // error exit
                throw;
            }

            // now return the object
            return stateTransition;
        }
    }
}
