/*
 * Pairs a prompt with the name of a state to apply after a disconnect, and moves that pair between
 * Prompt objects, the property grid and XML. DisconnectPromptConverter lets the base converter
 * build a plain Prompt from the edited values, then copies it into a DisconnectPrompt through
 * CreateFromPrompt and adds the State value. DisconnectPromptConnectionSerializer reuses its
 * base's prompt element format under the element name DisconnectPrompt. It carries State as a
 * TestConnectionState attribute on the prompt nodes it writes and reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Xml;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// Prompt shown on disconnect, together with the State to set afterwards.
	/// </summary>
	[TypeConverter(typeof(DisconnectPromptConverter))]
	[DesignerSerializer(typeof(DisconnectPromptConnectionSerializer), typeof(ConnectionSerializer))]
	public class DisconnectPrompt : Prompt, ICloneable
	{
		/// <summary>
		/// Set only by the constructors, and there is no setter. The parameterless constructor
		/// leaves it empty, so a different state needs a new instance.
		/// </summary>
		private readonly string m_State = String.Empty;
		public DisconnectPrompt()
		{}

		public DisconnectPrompt(PromptKind kind, string state)
			:base(kind)
		{
			m_State = state;
		}
		public DisconnectPrompt(PromptKind kind, FilteredPromptCollection prompts, string state)
			:base(kind, prompts)
		{
			m_State = state;
		}
		public DisconnectPrompt(PromptKind kind, bool isHtml, string htmlFile, string graphicFile, string text, string state)
			:base(kind, isHtml, htmlFile, graphicFile, text)
		{
			m_State = state;
		}
		public DisconnectPrompt(PromptKind kind, FilteredPromptInfo filteredPrompt, string state)
			:base(kind, filteredPrompt)
		{
			m_State = state;
		}
		public DisconnectPrompt(PromptKind kind, PromptInfo promptInfo, string state):base(kind, promptInfo)
		{
			m_State = state;
		}
		#region properties
		[TypeConverter("Agilent.TMDeveloper.Design.Connections.StateNameListConverter, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9")]
		[Description("The State to which the connection should be set after the Disconnect.")]
		public string State 
		{
			get{ return m_State; }
		}

		#endregion

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion

		/// <summary>
		/// Copies the kind-specific data of an existing Prompt into a DisconnectPrompt. None keeps
		/// only the kind, Simple copies the HTML flag, file names and text, and Filtered passes the
		/// same FilteredPrompts collection. Any other kind yields null.
		/// </summary>
		internal static DisconnectPrompt CreateFromPrompt(Prompt prompt, string state)
		{
			switch (prompt.Kind)
			{
				case PromptKind.None:
					return new DisconnectPrompt(prompt.Kind, state);
				case PromptKind.Simple:
					return new DisconnectPrompt(prompt.Kind, prompt.IsHtml, prompt.HtmlFile, prompt.GraphicFile, prompt.Text, state);
				case PromptKind.Filtered:
					return new DisconnectPrompt(prompt.Kind, prompt.FilteredPrompts, state);
				default:
					return null;
			}
		}

		public override int GetHashCode()
		{
			// Combines the base hash with the State hash by bitwise OR, so prompts that compare
			// equal also hash equal.
			return base.GetHashCode() | this.State.GetHashCode();
		}

		#region Compare
		public override bool  Equals(object obj)
		{
			// Null, plain Prompt instances and other types compare unequal; otherwise the typed
			// overload decides.
			DisconnectPrompt dP = obj as DisconnectPrompt;
			if (dP == null) 
				return false;
			else
				return this.Equals(obj as DisconnectPrompt);
		}

		public bool Equals(DisconnectPrompt disprompt)
		{
			// Both the inherited prompt content and the State string must match, so equal prompts
			// with different states are unequal.
			if (base.Equals(disprompt) && this.State == disprompt.State)
			{
				return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// For Filtered, the copy gets a new FilteredPromptCollection holding the same items, so
		/// adding or removing prompts on it leaves the original list alone. Unknown kinds return
		/// null.
		/// </summary>
		public DisconnectPrompt Clone()
		{
			if (this.Kind == PromptKind.None)
			{
				return new DisconnectPrompt(this.Kind, this.State);
			}
			else if (this.Kind == PromptKind.Simple)
			{
				return new DisconnectPrompt(this.Kind, this.SimplePrompt, this.State);
			}
			else if (this.Kind == PromptKind.Filtered)
			{
				return new DisconnectPrompt(this.Kind, this.FilteredPrompts.Clone(), this.State);
			}
			else 
				return null;
		}
	}

	internal class DisconnectPromptConverter : PromptConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);
			// State is offered in the grid only when the prompt shows something; for Kind None it
			// is left out. The result is sorted with Kind first.
			if ((value as DisconnectPrompt).Kind != PromptKind.None)
			{
				properties = MergeProperties(properties, System.ComponentModel.TypeDescriptor.GetProperties(value, attributes)["State"]);
			}
			return properties.Sort(new string[]{"Kind"});
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			Prompt p = (Prompt)base.CreateInstance(context, propertyValues);
			// The base converter builds a plain Prompt from the edited values. State comes from
			// the same dictionary, or is empty when absent. CreateFromPrompt returns null for a
			// kind it does not handle.
			return DisconnectPrompt.CreateFromPrompt(p, propertyValues.Contains("State") ? (string)propertyValues["State"] : string.Empty);
			
		}
	}

	internal class DisconnectPromptConnectionSerializer : PromptConnectionSerializer
	{
		protected override string ElementName
		{
			get
			{
				return "DisconnectPrompt";
			}
		}

		#region Deserializtion
		/// <summary>
		/// Makes the same choice of kind as the base deserializer, but also reads
		/// TestConnectionState. No nodes give None with an empty state, and one node without Filter
		/// gives Simple. Anything else gives Filtered, with the state read from the first node.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object xml)
		{
			System.Xml.XmlNode[] nodes = xml as System.Xml.XmlNode[];
			if (nodes == null || nodes.Length == 0)
			{
				return new DisconnectPrompt(PromptKind.None, String.Empty);
			}
			if (nodes.Length == 1 && nodes[0].Attributes["Filter"] == null)
			{
				string state = nodes[0].Attributes["TestConnectionState"] != null ? nodes[0].Attributes["TestConnectionState"].Value : String.Empty;
				return new DisconnectPrompt(PromptKind.Simple, GetFilteredPrompt(manager, nodes[0]), state);
			}
			else
			{
				FilteredPromptCollection filteredPrompts = new FilteredPromptCollection();
				string state = String.Empty;
				foreach (System.Xml.XmlNode node in nodes)
				{
					state = nodes[0].Attributes["TestConnectionState"] != null ? nodes[0].Attributes["TestConnectionState"].Value : String.Empty;
					filteredPrompts.Add(GetFilteredPrompt(manager, node));
				}
				return new DisconnectPrompt(PromptKind.Filtered, filteredPrompts, state);
			}
		}
		#endregion

		#region Serialization

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			// The base writes zero nodes for a None prompt. In that case no TestConnectionState
			// attribute is written, and the state reads back as empty.
			XmlNode[] nodes = (XmlNode[])base.Serialize(manager, value);
			foreach (XmlNode node in nodes)
			{
				AddAttribute(manager, node, "TestConnectionState", (value as DisconnectPrompt).State, String.Empty);
			}
			return nodes;
		}
		#endregion
	}
}
