/*
 * Writes a State component as a TestConnectionState element and rebuilds it from one. Serialize
 * adds the scalar properties as attributes, then appends the prompt nodes, one child per state
 * transition and a ConnectionPaths list. All of these go to the element held in m_stateNode, which
 * GetNode returns to the base-class helpers. Deserialize picks a component name, creates the State
 * through the designer manager and copies attributes back into properties. It then reads prompts,
 * paths and transitions, with the state pushed onto the manager's context while transitions are
 * read. An instance remembers the names it generated, so filtered states read through it get
 * distinct names.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Xml;

using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// Serializer for State components.
	/// </summary>
	internal class StateConnectionSerializer : ConnectionSerializer
	{
		/// <summary>
		/// The element being built by the current Serialize call. GetNode hands it out, so the
		/// shared helpers append to it.
		/// </summary>
		private XmlNode m_stateNode;

		/// <summary>
		/// Names handed out by GetUniqueName. It is only ever added to, so names stay distinct
		/// across every Deserialize call made through this instance.
		/// </summary>
		private readonly ArrayList nameColl = new ArrayList();

		#region Serialization

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			State state = value as State;
			if (state == null)
				return null;

			// Reset for each state, so whether an element is returned depends only on what this
			// call added.
			NodeUsed = false;
			m_stateNode = CreateElement(manager, "TestConnectionState");
			AddAttribute(manager, m_stateNode, "Ref", state.Site.Name, null);

			// Get a collection of property descriptors and setup relation
			// lists to state components
			PropertyDescriptorCollection properties = GetProperties(state);
			AddAttribute(manager, "Name", state, properties["AcquisitionName"], true);
			AddAttribute(manager, "RestrictTransition", state, properties["RestrictTransition"], false);
			AddAttribute(manager, "NoPrompt", state, properties["NoPrompt"], false);
			AddAttribute(manager, "Filter", state, properties["Filter"], false);
			AddAttribute(manager, "DirectTransition", state, properties["DirectTransition"], false);
			AddAttribute(manager, "Type", state, properties["Type"], false);
			AddAttribute(manager, "GroupFailure", state, properties["GroupFailure"], false);

			XmlNode[] promptNodes;
			// Prompt nodes are appended directly as children; a None prompt yields no nodes.
			if (properties["Prompt"].ShouldSerializeValue(state))
			{
				promptNodes = (XmlNode[])SerializeObject(manager, state.Prompt);
				foreach (XmlNode node in promptNodes)
				{
					GetNode().AppendChild(node);
				}
			}

			foreach (StateTransition transition in state.StateTransitions)
			{
				XmlNode tNode = (XmlNode)SerializeObject(manager, transition);
				if (tNode != null)
					GetNode().AppendChild(tNode);
			}

			// Paths are written when the property can be reset or the state is not imported. The
			// ConnectionPaths element is appended even when there are no paths.
			if (properties["Paths"].CanResetValue(state) || !IsImported(manager, state))
			{
				XmlNode pathsNode = this.CreateElement(manager, "ConnectionPaths");
				foreach (string path in state.Paths)
				{
					XmlNode pathNode = this.CreateElement(manager, "ConnectionPath");
					AddAttribute(manager, pathNode, "Name", path, null);
					pathsNode.AppendChild(pathNode);
				}
				GetNode().AppendChild(pathsNode);
			}
			// A state that added nothing to its element serializes to null.
			return this.NodeUsed ? this.m_stateNode : null;
		}

		protected override XmlNode GetNode()
		{
			// The base call still runs, but children appended through GetNode go to the
			// TestConnectionState element.
			base.GetNode();
			return m_stateNode;
		}

		#endregion
		string GetUniqueName(string baseName)
		{
			//will keep getting appended numbers until uniqueness has been acheived
			int suffix = 1;
			// Example: for "Meas_Filtered" the first call returns "Meas_Filtered1". A second call
			// returns "Meas_Filtered2" because the first name is already recorded.
			string proposedName = baseName + suffix;
			while (nameColl.Contains(proposedName))
			{
				suffix++;
				proposedName = baseName + suffix;
			}
			nameColl.Add(proposedName);
			return proposedName;

		}
		#region Deserialization

		public override object Deserialize(IDesignerSerializationManager manager, object xml)
		{
			XmlNode stateNode = xml as XmlNode;
			// Either Name or Ref is required. If both are missing, the error is reported to the
			// manager and also thrown.
			if (stateNode.Attributes["Name"] == null && stateNode.Attributes["Ref"] == null)
			{
				manager.ReportError(global::Agilent.TMDeveloper.ComponentModel.Properties.Resources.MissingNameinState + Environment.NewLine);
				throw new Exception(global::Agilent.TMDeveloper.ComponentModel.Properties.Resources.MissingNameinState);
			}
			#region Filter
			
			//With the addition of the "Filter" attribute to multiple states since develop32, E5092A_D00, D5090A.
			//Need to change the name of the state so no collisions occur.
			//No two states can have the same.

			string _attrName = string.Empty;
			if (stateNode.Attributes["Name"] != null)
			{
				_attrName = stateNode.Attributes["Name"].Value.Replace(" ", "");
			}

			string _stateName = _attrName;
			// Ref wins as the component name. Without it, a filtered state gets a generated name
			// so that several filtered states with the same Name do not collide. Spaces are
			// removed in both cases, so "Main State" becomes "MainState".
			if (stateNode.Attributes["Ref"] != null)
			{
				_stateName = stateNode.Attributes["Ref"].Value.Replace(" ", "");
			}
			else if (stateNode.Attributes["Filter"] != null)
			{
				_stateName = this.GetUniqueName(_attrName + "_Filtered");
			}

			#endregion
			State state = (State)manager.CreateInstance(typeof(State), new object[0], _stateName, true);
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(state);
			SetAttributeValue(manager, state, properties["AcquisitionName"], "Name", stateNode, false);
			// When no Name was read, the acquisition name falls back to the component's site name.
			if (state.AcquisitionName == String.Empty && state.Site != null)
			{
				state.AcquisitionName = state.Site.Name;
			}
			SetAttributeValue(manager, state, properties["DirectTransition"], "DirectTransition", stateNode, false);
			SetAttributeValue(manager, state, properties["RestrictTransition"], "RestrictTransition", stateNode, false);
			SetAttributeValue(manager, state, properties["NoPrompt"], "NoPrompt", stateNode, false);
			SetAttributeValue(manager, state, properties["Filter"], "Filter", stateNode, false);
			SetAttributeValue(manager, state, properties["Type"], "Type", stateNode, false);
			SetAttributeValue(manager, state, properties["GroupFailure"], "GroupFailure", stateNode, false);

			try
			{
				if (this.FindNodes(stateNode, "Prompt").Length != 0)
				{
					state.Prompt = (Prompt)DeserializeObject(manager, typeof(Prompt), FindNodes(stateNode, "Prompt"));
				}

				foreach (XmlNode pathsNode in FindNodes(stateNode, "ConnectionPaths"))
				{
					// Paths are cleared for each ConnectionPaths element, so with several such
					// elements only the last one's entries remain.
					state.Paths.Clear();
					foreach (XmlNode pathNode in FindNodes(pathsNode, "ConnectionPath"))
					{
						state.Paths.Add(pathNode.Attributes["Name"].Value.Replace(" ", ""));
					}
				}

				// The state stays on the context stack while transitions are read and is popped in
				// finally, even if one of them fails.
				manager.Context.Push(state);
				try
				{
					foreach (XmlNode transitionNode in FindNodes(stateNode, "TransitionFrom"))
					{
						StateTransition transition = DeserializeObject(manager, typeof(StateTransition), transitionNode) as StateTransition;
						// A transition whose Name is already present is skipped.
						if (transition != null && !(state.StateTransitions.Contains(transition.Name)))
							state.StateTransitions.Add(transition);
					}
				}
				finally
				{
					manager.Context.Pop();
				}
			}
			catch (Exception)
			{
				// Any failure while reading prompts, paths or transitions is reported with the
				// state's acquisition name and then rethrown.
				manager.ReportError(String.Format(Resources.Culture, Resources.StateDeserializationError, state.AcquisitionName) + Environment.NewLine);
				throw;
			}
			
			return state;
		}

		#endregion

	}

}
