/*
 * Holds an ordered list of FilteredPromptInfo entries from which an IFilterProvider picks the one
 * that applies, and supplies the design-time and XML support for such lists. In the property grid,
 * FilteredPromptCollectionEditor wraps each entry in a FilteredPromptUIWrapper, lets the user edit
 * it, and writes the wrapped entries back into the same collection. PromptConnectionSerializer
 * turns a Prompt into zero or more prompt elements and back. A single element without a Filter
 * attribute becomes a Simple prompt; several elements, or any filtered one, become a Filtered
 * prompt. Old-style filter text is converted while reading.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Drawing.Design;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// FilteredPromptCollection - Ordered collection of FilteredPromptInfo
	/// Useful when multiple prompts maybe valid in a given situation.
	/// For example when a connection needs to prompt the user for the analog bus
	/// depends on the option installed.
	/// To get a FilteredPromptInfo from a collection get the apprpriate prompt
	/// info from a PromptKind.Filtered property:
	/// public FilteredPromptInfo Prompt {
	///		get { 
	///			return ApplyFilter(FilteredPrompts);
	///		}
	/// }
	/// </summary>
	/// 
	[Editor(typeof(FilteredPromptCollectionEditor), typeof(UITypeEditor))]
	[TypeConverter(typeof(FilteredPromptCollectionConverter))]
	public class FilteredPromptCollection : System.Collections.ObjectModel.Collection<FilteredPromptInfo>, ICloneable
	{
		#region ICloneable Members
		object ICloneable.Clone()
		{
			return Clone();
		}
		#endregion

		/// <summary>
		/// Adds the items of another collection in their order. The same FilteredPromptInfo values
		/// are added; no per-item clone is made.
		/// </summary>
		public void AddRange(FilteredPromptCollection items)
		{
			foreach (FilteredPromptInfo prompt in items)
			{
				Add(prompt);
			}
		}

		public PromptInfo GetPrompt(IFilterProvider filterProvider)
		{
			// The filter provider chooses from this collection. Its result is returned only if it
			// is a PromptInfo; otherwise the method returns null.
			object o = filterProvider.ApplyFilter(this);
			if (o != null)
				return o as PromptInfo;
			else
				return null;
		}

		#region Equals

		public override bool Equals(object obj)
		{
			// Null or an object of another type compares unequal before the typed overload runs.
			FilteredPromptCollection fPC = obj as FilteredPromptCollection;
			if (fPC == null) 
				return false;
			
			return this.Equals(obj as FilteredPromptCollection);
		}

		public bool Equals(FilteredPromptCollection fPC)
		{
			// Order matters: collections are equal only with the same count and an equal item at
			// each position, so [A, B] and [B, A] differ.
			if (fPC.Count != this.Count) 
				return false;

			for (int i = 0; i < this.Count; i++)
			{
				if (!(this[i].Equals(fPC[i]))) return false;
			}

			return true;
		}
		#endregion

		public override int GetHashCode()
		{
			// Uses the inherited hash rather than combining item hashes.
			return base.GetHashCode();
		}

		public FilteredPromptCollection Clone()
		{
			// The copy is a new list holding the same items, so it can be reordered or resized
			// without touching this one.
			FilteredPromptCollection fPC = new FilteredPromptCollection();
			fPC.AddRange(this);
			return fPC;
		}
	}

	internal class FilteredPromptCollectionConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string)) 
			{
				// Shown in the grid as a count; three items give "Prompts (3)".
				return "Prompts (" + ((FilteredPromptCollection)value).Count + ")";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	internal class FilteredPromptCollectionEditor : CollectionEditor
	{
		[TypeConverter(typeof(FilteredPromptUIWrapperConverter))]
		private class FilteredPromptUIWrapper
		{
			/// <summary>
			/// The wrapped entry. Each setter below replaces it with a new FilteredPromptInfo that
			/// differs in one value, and SetItems reads the final one back through the
			/// FilteredPromptInfo property.
			/// </summary>
			private FilteredPromptInfo m_prompt;

			public FilteredPromptUIWrapper(FilteredPromptInfo prompt)
			{
				m_prompt = prompt;
			}

			#region Filtered Prompt Properties

			[MergableProperty(false)]
			[Browsable(false)]
			public string Name
			{
				get { return "Prompt"; }
			}

			[Browsable(false)]
			public FilteredPromptInfo FilteredPromptInfo
			{
				get { return m_prompt; }
			}

			/// <summary>
			/// RefreshProperties.All makes the grid re-query the properties. Switching IsHtml
			/// therefore swaps between the HTML and text property sets chosen by
			/// FilteredPromptUIWrapperConverter.
			/// </summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsHtml 
			{ 
				get { return m_prompt.IsHtml; } 
				set 
				{ 
					m_prompt = new FilteredPromptInfo(value, m_prompt.HtmlFile, m_prompt.GraphicFile, m_prompt.Text, m_prompt.Filter);
				}
			}

			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Editor(typeof(HtmlFileNameEditor), typeof(UITypeEditor))]
			public string HtmlFile 
			{ 
				get{ return m_prompt.HtmlFile; } 
				set 
				{
					m_prompt = new FilteredPromptInfo(m_prompt.IsHtml, value, m_prompt.GraphicFile, m_prompt.Text, m_prompt.Filter);
				}
			}

			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Editor(typeof(GraphicFileNameEditor), typeof(UITypeEditor))]
			public string GraphicFile 
			{ 
				get{ return m_prompt.GraphicFile; } 
				set 
				{ 
					m_prompt = new FilteredPromptInfo(m_prompt.IsHtml, m_prompt.HtmlFile, value, m_prompt.Text, m_prompt.Filter);
				}
			}

			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string Text 
			{ 
				get { return m_prompt.Text; } 
				set { m_prompt = new FilteredPromptInfo(m_prompt.IsHtml, m_prompt.HtmlFile, m_prompt.GraphicFile, value, m_prompt.Filter);} 
			}


			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Editor(typeof(TMDeveloper.ComponentModel.Utility.FilterExpressionEditor), typeof(UITypeEditor))]
			public string Filter 
			{ 
				get { return m_prompt.Filter; }
				set  { m_prompt = new FilteredPromptInfo(m_prompt.IsHtml, m_prompt.HtmlFile, m_prompt.GraphicFile, m_prompt.Text, value); }
			}

			#region ShouldSerializeProperty methods
			/// <summary>
			/// These methods and the Hidden visibility keep the designer from serializing the
			/// wrapper's properties. Edited values reach the collection only through SetItems.
			/// </summary>
			private bool ShouldSerializeIsHtml()
			{
				return false;
			}

			private bool ShouldSerializeHtmlFile()
			{
				return false;
			}

			private bool ShouldSerializeGraphicFile()
			{
				return false;
			}

			private bool ShouldSerializeText()
			{
				return false;
			}

			private bool ShouldSerializeFilter()
			{
				return false;
			}
			#endregion
			#endregion
		}

		internal class FilteredPromptUIWrapperConverter : ConnectionElementConverter
		{
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				PropertyDescriptorCollection props = base.GetProperties(context, value, attributes);
				// HTML prompts show the HTML file and the filter; text prompts show the graphic
				// file, text and filter instead. IsHtml appears in both sets so the mode can be
				// switched back.
				if ((value as FilteredPromptCollectionEditor.FilteredPromptUIWrapper).IsHtml)
				{
					return FilterProperties(props, new string[] { "IsHtml", "HtmlFile", "Filter" });
				}
				else
				{
					return FilterProperties(props, new string[] { "IsHtml", "GraphicFile", "Text", "Filter" });
				}
			}
		}

		#region CollectionEditor overrides
		public FilteredPromptCollectionEditor() 
			: base(typeof(FilteredPromptCollection))
		{
		}

		/// <summary>
		/// Transform ArrayList to Array
		/// </summary>
		/// <param name="editValue"></param>
		/// <returns></returns>
		protected override object[] GetItems(object editValue)
		{
			// Each stored entry is wrapped, so the editor works on wrappers and never edits a
			// FilteredPromptInfo directly.
			ArrayList a = new ArrayList();
			foreach (FilteredPromptInfo p in (FilteredPromptCollection)editValue)
			{
				a.Add(new FilteredPromptUIWrapper(p));
			}
			return a.ToArray();
		}

		/// <summary>
		/// Assumes all items in value are FilteredPromptUIWrappers
		/// </summary>
		/// <param name="editValue"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		protected override object SetItems(object editValue, object[] value)
		{
			FilteredPromptCollection f = editValue as FilteredPromptCollection;
			// The original collection is cleared and refilled in the edited order, so removals and
			// reordering take effect and the same instance is returned.
			f.Clear();
			foreach (object o in value)
			{
				f.Add((o as FilteredPromptUIWrapper).FilteredPromptInfo);
			}
			return f;
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(FilteredPromptUIWrapper);
		}

		protected override object CreateInstance(Type itemType) 
		{
			// A new item starts from a default FilteredPromptInfo.
			return new FilteredPromptUIWrapper(new FilteredPromptInfo());		
		}
		#endregion
	}

	/// <summary>
	/// Serializer is needed to support multiple child elements of the same name.
	/// (Default base class will look for one element of type Prompt)
	/// </summary>
	internal class PromptConnectionSerializer : ConnectionSerializer
	{
		/// <summary>
		/// Derived serializers override this so they write and find a different element name, as
		/// the disconnect serializer does with DisconnectPrompt.
		/// </summary>
		protected virtual string ElementName
		{
			get { return "Prompt"; }
		}

		#region Deserialization
		/// <summary>
		/// The deserialization will yield either a single Prompt object
		/// if just a single Prompt node is found, or a PromptKind.Filtered
		/// Prompt if multiple Prompt nodes are present.
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="xml"></param>
		/// <returns></returns>
		public override object Deserialize(IDesignerSerializationManager manager, object xml)
		{
			System.Xml.XmlNode[] prompts = xml as System.Xml.XmlNode[];
			if (prompts == null || prompts.Length == 0)
			{
				return new Prompt(PromptKind.None);
			}
			// A single element counts as Simple only when it has no Filter attribute. One filtered
			// element still yields a Filtered prompt with one entry.
			if (prompts.Length == 1 && prompts[0].Attributes["Filter"] == null)
			{
				return new Prompt(PromptKind.Simple, (PromptInfo)GetFilteredPrompt(manager, prompts[0]));
			}
			else
			{
				FilteredPromptCollection filteredPrompts = new FilteredPromptCollection();
				foreach (System.Xml.XmlNode node in prompts)
				{
					filteredPrompts.Add(GetFilteredPrompt(manager, node));
				}
				return new Prompt(PromptKind.Filtered, filteredPrompts);
			}
		}

		protected FilteredPromptInfo GetFilteredPrompt(IDesignerSerializationManager manager, System.Xml.XmlNode node)
		{
			// Text is kept as written, while file names are trimmed. IsHtml is derived from a
			// non-empty HtmlFile, so a whitespace-only HtmlFile reads as a text prompt.
			string text = node.Attributes["Text"] != null ? node.Attributes["Text"].Value : String.Empty;
			string htmlFile = node.Attributes["HtmlFile"] != null ? node.Attributes["HtmlFile"].Value.Trim() : String.Empty;
			string graphicFile = node.Attributes["GraphicFile"] != null ? node.Attributes["GraphicFile"].Value.Trim() : String.Empty;
			string filter = String.Empty;
			if (node.Attributes["Filter"] != null)
			{
				string filterAttribValue = node.Attributes["Filter"].Value;
				// Old filter syntax is converted by MatchEquipment. If the match reports failure,
				// the attribute text is kept unchanged instead of the conversion result.
				if (this.IsFilterSyntaxOld(filterAttribValue))
				{
					bool tryToMatchWasBad;
					string whyTryToMatchWasBad;

					filter = TMDeveloper.ComponentModel.Utility.ModelOptionFilterConverter.MatchEquipment(node.Attributes["Filter"].Value, out tryToMatchWasBad,out whyTryToMatchWasBad);

					if (tryToMatchWasBad == true)
					{
						filter = filterAttribValue;
					}
				}
				else
				{
					filter = filterAttribValue;
				}
			}
			return new FilteredPromptInfo(htmlFile != String.Empty, htmlFile, graphicFile, text, filter);
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Creates the node for a single filtered prompt.
		/// Returns null if no attribute was needed.
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="filteredPrompt"></param>
		/// <returns></returns>
		private System.Xml.XmlNode GetPromptNode(IDesignerSerializationManager manager, FilteredPromptInfo filteredPrompt)
		{
			//Create element
			System.Xml.XmlNode promptNode = CreateElement(manager, this.ElementName);
			
			// HTML prompts write only HtmlFile; text prompts write Text and GraphicFile. Filter is
			// written in both cases, and String.Empty is passed as the default for each attribute.
			bool attribUsed = false;
			//Append attributes
			if (filteredPrompt.IsHtml)
			{
				attribUsed = AddAttribute(manager, promptNode, "HtmlFile", filteredPrompt.HtmlFile, String.Empty);
			}
			else
			{
				attribUsed = AddAttribute(manager, promptNode, "Text", filteredPrompt.Text, String.Empty);
				attribUsed |= AddAttribute(manager, promptNode, "GraphicFile", filteredPrompt.GraphicFile, String.Empty);
			}
			attribUsed |= AddAttribute(manager, promptNode, "Filter", filteredPrompt.Filter, String.Empty);
	
			if (attribUsed)  //only if an attribute was needed will prompt property be serialized.
				return promptNode;
			else 
				return null;
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			Prompt prompt = value as Prompt;
			if (prompt == null) return null;

			if (prompt.Kind == PromptKind.None)
				return new System.Xml.XmlNode[]{};

			if (prompt.Kind == PromptKind.Simple)
			{
				bool attribUsed = false;
				System.Xml.XmlNode promptNode = CreateElement(manager, this.ElementName);
				// Simple prompts write no Filter attribute. A Simple prompt with nothing to write
				// serializes to an empty array, just like None.
				if (prompt.IsHtml)
				{
					attribUsed = AddAttribute(manager, promptNode, "HtmlFile", prompt.HtmlFile, String.Empty);
				}
				else
				{
					attribUsed = AddAttribute(manager, promptNode, "Text", prompt.Text, String.Empty);
					attribUsed |= AddAttribute(manager, promptNode, "GraphicFile", prompt.GraphicFile, String.Empty);
				}

				if (attribUsed)
					return new System.Xml.XmlNode[]
						{
							promptNode
						};
				else return new System.Xml.XmlNode[]
						{
						};
			}

			if (prompt.Kind == PromptKind.Filtered)
			{
				System.Collections.ArrayList nodeColl = new System.Collections.ArrayList();
				// Entries for which GetPromptNode returns null are skipped, so there can be fewer
				// nodes than entries in the collection.
				foreach (FilteredPromptInfo info in prompt.FilteredPrompts)
				{
					System.Xml.XmlNode promptNode = GetPromptNode( manager, info );
					if (promptNode != null)
					{
						nodeColl.Add( GetPromptNode( manager, info ) );
					}
				}
				return nodeColl.ToArray(typeof(System.Xml.XmlNode));
			}

			// Kinds other than None, Simple and Filtered produce null.
			return null;
		}
		#endregion
	}
}
